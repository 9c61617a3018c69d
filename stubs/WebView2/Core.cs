// Stand-in for Microsoft.Web.WebView2.Core (the WebView2 package needs the native WebView2Loader.dll
// and the Edge runtime, which Mono on Linux has not): no browser engine. Navigation goes to the
// WinForms control (WebView2.cs), which shows the page's text; no page script runs, so no page sets
// a cookie and the cookie store stays empty; no browser runtime is found.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    public class WebView2RuntimeNotFoundException : Exception
    {
        public WebView2RuntimeNotFoundException(string message) : base(message) { }
    }

    public class CoreWebView2EnvironmentOptions { }

    public class CoreWebView2Environment
    {
        public string UserDataFolder { get; private set; }

        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null, CoreWebView2EnvironmentOptions options = null)
        {
            return Task.FromResult(new CoreWebView2Environment { UserDataFolder = userDataFolder });
        }

        /// <summary>There is no WebView2 runtime here.</summary>
        public static string GetAvailableBrowserVersionString(string browserExecutableFolder = null)
        {
            throw new WebView2RuntimeNotFoundException("The WebView2 runtime is not available on this platform.");
        }

        /// <summary>Compares dotted version strings part by part: negative, zero or positive.</summary>
        public static int CompareBrowserVersions(string version1, string version2)
        {
            string[] a = (version1 ?? "").Split('.'), b = (version2 ?? "").Split('.');
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                long x = 0, y = 0;
                if (i < a.Length) long.TryParse(a[i], out x);
                if (i < b.Length) long.TryParse(b[i], out y);
                if (x != y)
                    return x < y ? -1 : 1;
            }
            return 0;
        }

        public CoreWebView2WebResourceRequest CreateWebResourceRequest(string uri, string Method, Stream postData, string Headers)
        {
            CoreWebView2WebResourceRequest request = new CoreWebView2WebResourceRequest { Uri = uri, Method = Method, Content = postData };
            foreach (string line in (Headers ?? "").Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    request.Headers.SetHeader(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }
            return request;
        }
    }

    public class CoreWebView2HttpRequestHeaders : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void SetHeader(string name, string value) { m_Headers[name] = value; }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_Headers.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class CoreWebView2WebResourceRequest
    {
        public string Uri { get; set; }
        public string Method { get; set; }
        public Stream Content { get; set; }
        public CoreWebView2HttpRequestHeaders Headers { get; } = new CoreWebView2HttpRequestHeaders();
    }

    public class CoreWebView2Settings
    {
        public bool AreDevToolsEnabled { get; set; } = true;
        public bool AreBrowserAcceleratorKeysEnabled { get; set; } = true;
        public bool AreDefaultContextMenusEnabled { get; set; } = true;
        public bool IsStatusBarEnabled { get; set; } = true;
    }

    public class CoreWebView2Cookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>No page sets cookies here, so the store stays empty.</summary>
    public class CoreWebView2CookieManager
    {
        public Task<IReadOnlyList<CoreWebView2Cookie>> GetCookiesAsync(string uri)
        {
            return Task.FromResult<IReadOnlyList<CoreWebView2Cookie>>(new List<CoreWebView2Cookie>());
        }

        public void DeleteAllCookies() { }
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        public CoreWebView2NavigationStartingEventArgs(string uri) { Uri = uri; }

        public string Uri { get; private set; }
        public bool Cancel { get; set; }
    }

    public class CoreWebView2SourceChangedEventArgs : EventArgs { }

    public class CoreWebView2InitializationCompletedEventArgs : EventArgs
    {
        public CoreWebView2InitializationCompletedEventArgs(bool isSuccess) { IsSuccess = isSuccess; }

        public bool IsSuccess { get; private set; }
    }

    /// <summary>The "browser" of one WebView2 control: navigation goes back to the control.</summary>
    public class CoreWebView2
    {
        private readonly Action<CoreWebView2WebResourceRequest> m_Navigate;

        internal CoreWebView2(CoreWebView2Environment environment, Action<CoreWebView2WebResourceRequest> navigate)
        {
            Environment = environment;
            m_Navigate = navigate;
        }

        public CoreWebView2Environment Environment { get; private set; }
        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();
        public CoreWebView2CookieManager CookieManager { get; } = new CoreWebView2CookieManager();

        /// <summary>The address of the page shown.</summary>
        public string Source { get; internal set; }

        /// <summary>Always starts a navigation (events follow from the message loop).</summary>
        public void Navigate(string uri) { m_Navigate(new CoreWebView2WebResourceRequest { Uri = new Uri(uri).AbsoluteUri, Method = "GET" }); }

        public void NavigateWithWebResourceRequest(CoreWebView2WebResourceRequest Request) { m_Navigate(Request); }
    }
}
