// Stand-in for Microsoft.Web.WebView2.WinForms.WebView2 (the browser control; its native loader
// and the Edge runtime are not on Mono/Linux): a plain control, no browser engine. It shows the
// text of the page (local files are read, http(s) pages are fetched; no script runs), lists the
// page's links and its form's text fields with a submit button (a GET submit, as a browser does),
// and raises the navigation events as WebView2 does: initialisation waits for the window handle,
// NavigationStarting (Cancel honoured) then SourceChanged are raised from the message loop, a
// navigation started meanwhile supersedes the pending one, and setting Source to the address
// already set starts none.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class CoreWebView2CreationProperties { }

    public class WebView2 : Control, ISupportInitialize
    {
        private Uri m_Source;
        private CoreWebView2Environment m_Environment;
        private TaskCompletionSource<bool> m_Init;
        private readonly Queue<CoreWebView2WebResourceRequest> m_Pending = new Queue<CoreWebView2WebResourceRequest>();
        private bool m_Posted;
        private readonly TextBox m_Page = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, BackColor = Color.White };
        private readonly FlowLayoutPanel m_Actions = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };

        public WebView2()
        {
            Controls.Add(m_Page);
            Controls.Add(m_Actions);
        }

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2SourceChangedEventArgs> SourceChanged;
        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;

        public bool AllowExternalDrop { get; set; }
        public CoreWebView2CreationProperties CreationProperties { get; set; }
        public Color DefaultBackgroundColor { get { return m_Page.BackColor; } set { m_Page.BackColor = value; } }
        public double ZoomFactor { get; set; } = 1;

        /// <summary>Null until initialisation has completed (after the window handle exists).</summary>
        public CoreWebView2 CoreWebView2 { get; private set; }

        /// <summary>The page's text as shown (Text holds the same).</summary>
        public string PageText { get { return m_Page.Text; } }

        /// <summary>Setting a new address navigates (starting initialisation if needed); the same address again does nothing.</summary>
        public Uri Source
        {
            get { return m_Source; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                if (!value.IsAbsoluteUri)
                    throw new ArgumentException("Source must be an absolute URI.");
                bool changed = m_Source == null || m_Source.AbsoluteUri != value.AbsoluteUri;
                m_Source = value;
                if (CoreWebView2 == null)
                    EnsureCoreWebView2Async(null);
                else if (changed)
                    Navigate(new CoreWebView2WebResourceRequest { Uri = value.AbsoluteUri, Method = "GET" });
            }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            if (m_Init == null)
            {
                m_Environment = environment ?? new CoreWebView2Environment();
                m_Init = new TaskCompletionSource<bool>();
                if (IsHandleCreated)
                    Initialize();
            }
            return m_Init.Task;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (m_Init != null && CoreWebView2 == null)
                Initialize();
        }

        private void Initialize()
        {
            CoreWebView2 = new CoreWebView2(m_Environment, Navigate);
            CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs(true));
            m_Init.TrySetResult(true);
            if (m_Source != null)
                Navigate(new CoreWebView2WebResourceRequest { Uri = m_Source.AbsoluteUri, Method = "GET" });
        }

        private void Navigate(CoreWebView2WebResourceRequest request)
        {
            lock (m_Pending)
            {
                m_Pending.Enqueue(request);
                if (m_Posted)
                    return;
                m_Posted = true;
            }
            BeginInvoke((MethodInvoker)RunNavigations);
        }

        private void RunNavigations()
        {
            while (true)
            {
                CoreWebView2WebResourceRequest request;
                lock (m_Pending)
                {
                    if (m_Pending.Count == 0)
                    {
                        m_Posted = false;
                        return;
                    }
                    request = m_Pending.Dequeue();
                }
                CoreWebView2NavigationStartingEventArgs args = new CoreWebView2NavigationStartingEventArgs(request.Uri);
                NavigationStarting?.Invoke(this, args);
                lock (m_Pending)
                {
                    if (args.Cancel || m_Pending.Count > 0)
                        continue;
                }
                ShowPage(new Uri(request.Uri), Load(request));
                m_Source = new Uri(request.Uri);
                CoreWebView2.Source = request.Uri;
                SourceChanged?.Invoke(this, new CoreWebView2SourceChangedEventArgs());
            }
        }

        /// <summary>The page's HTML: a local file, or the body of an http(s) answer (error answers included).</summary>
        private static string Load(CoreWebView2WebResourceRequest request)
        {
            Uri uri = new Uri(request.Uri);
            try
            {
                if (uri.IsFile)
                    return File.ReadAllText(uri.LocalPath);
                HttpWebRequest web = (HttpWebRequest)WebRequest.Create(uri);
                web.Method = request.Method ?? "GET";
                web.Timeout = 10000;
                foreach (KeyValuePair<string, string> header in request.Headers)
                {
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        web.ContentType = header.Value;
                    else
                        web.Headers[header.Key] = header.Value;
                }
                if (request.Content != null)
                {
                    using (Stream body = web.GetRequestStream())
                        request.Content.CopyTo(body);
                }
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)web.GetResponse();
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    response = (HttpWebResponse)ex.Response;
                }
                using (response)
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                return "This page can't be reached: " + uri + " (" + ex.Message + ")";
            }
        }

        private void ShowPage(Uri uri, string html)
        {
            string text = Regex.Replace(html, @"<(style|script|head)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<\s*(br|/p|/tr|/div|/h\d|/li|/table|/form)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<\s*/t[dh]\s*>", "\t", RegexOptions.IgnoreCase);
            text = HttpUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            text = Regex.Replace(text, @"[ \t]*\n\s*", "\r\n").Trim();
            m_Page.Text = text;
            Text = text;

            m_Actions.Controls.Clear();
            foreach (Match link in Regex.Matches(html, @"<a\b[^>]*?href\s*=\s*(['""])(.*?)\1[^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            {
                string target = HttpUtility.HtmlDecode(link.Groups[2].Value);
                if (target.StartsWith("#") || target.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) || !Uri.TryCreate(uri, target, out Uri to))
                    continue;
                LinkLabel label = new LinkLabel { AutoSize = true, Text = HttpUtility.HtmlDecode(Regex.Replace(link.Groups[3].Value, "<[^>]*>", "")).Trim() };
                label.LinkClicked += (s, e) => Navigate(new CoreWebView2WebResourceRequest { Uri = to.AbsoluteUri, Method = "GET" });
                m_Actions.Controls.Add(label);
            }
            foreach (Match form in Regex.Matches(html, @"<form\b([^>]*)>(.*?)</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                AddForm(uri, Attribute(form.Groups[1].Value, "action"), form.Groups[2].Value);
        }

        /// <summary>A form's text fields and a submit button; hidden fields go along as they are.</summary>
        private void AddForm(Uri page, string action, string body)
        {
            List<KeyValuePair<string, Func<string>>> fields = new List<KeyValuePair<string, Func<string>>>();
            string submit = "Submit";
            foreach (Match input in Regex.Matches(body, @"<input\b([^>]*)>", RegexOptions.IgnoreCase))
            {
                string type = (Attribute(input.Groups[1].Value, "type") ?? "text").ToLowerInvariant();
                string name = Attribute(input.Groups[1].Value, "name");
                string value = Attribute(input.Groups[1].Value, "value") ?? "";
                if (type == "submit")
                {
                    submit = value == "" ? submit : value;
                    if (name != null)
                        fields.Add(new KeyValuePair<string, Func<string>>(name, () => value));
                }
                else if (name == null)
                    continue;
                else if (type == "hidden")
                    fields.Add(new KeyValuePair<string, Func<string>>(name, () => value));
                else
                {
                    TextBox box = new TextBox { Name = name, Text = value, Width = 300 };
                    m_Actions.Controls.Add(box);
                    fields.Add(new KeyValuePair<string, Func<string>>(name, () => box.Text));
                }
            }
            Button button = new Button { Text = submit, AutoSize = true };
            button.Click += (s, e) =>
            {
                Uri target = string.IsNullOrEmpty(action) ? page : new Uri(page, action);
                StringBuilder query = new StringBuilder();
                foreach (KeyValuePair<string, Func<string>> field in fields)
                    query.Append(query.Length == 0 ? "?" : "&").Append(HttpUtility.UrlEncode(field.Key)).Append('=').Append(HttpUtility.UrlEncode(field.Value()));
                Navigate(new CoreWebView2WebResourceRequest { Uri = target.GetLeftPart(UriPartial.Path) + query, Method = "GET" });
            };
            m_Actions.Controls.Add(button);
        }

        private static string Attribute(string tag, string name)
        {
            Match m = Regex.Match(tag, @"\b" + name + @"\s*=\s*(?:(['""])(.*?)\1|([^\s>]+))", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) : null;
        }
    }
}
