/*
 * Hosts a WebView2 browser that shows HTML pages written to disk by this form, and relays clicks
 * on those pages to a remote license server. The constructors write a starting page under
 * BaseDirectory and start the browser. They also subscribe NavigationStarting and one of two
 * SourceChanged handlers, chosen by a connection probe. The Load handler then calls redirect,
 * which rebuilds and shows the page chosen by currentLicensePage. The navigation handlers read the
 * cmd or action query parameter to log in or out, open detail pages, or activate, attach and
 * detach licenses. On success they run a restart batch file. Login state is kept in token.txt,
 * AES-encrypted with a key built from the board id.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using AppLicense = AppFrameWork.AppLicense;
using LicenseManager = AppFrameWork.BRIVATRALicenseManager;


namespace BRIVATRA.Server.UserAccountNew
{
    public partial class MainLicenseManagement : Form
    {
        
        /// <summary>
        /// Resolved once when the form is built. Every server address below is this string with a
        /// relative path appended, for example BaseURL + "api/app/validate", so the concatenations
        /// rely on it ending with a slash. IsAppOrigin also compares the scheme, host and port of
        /// visited pages against it.
        /// </summary>
        private string BaseURL { get; set; } = ServerSettings.Resolve("https://softwaresuite.vendor.example/");
        /// <summary>
        /// Selects what the Load handler asks redirect to show. The constructors set it, and
        /// MainLicenseManagement_Load matches its lowercased name against "login" and "about".
        /// </summary>
        public LicensePage currentLicensePage { get; set; } = LicensePage.Login;
        /// <summary>
        /// Path of the generated license summary that buttons and failed commands return to. After
        /// a download action it is reassigned to the about page.
        /// </summary>
        private string homePage { get; set; }
        /// <summary>
        /// Path of the about page currently shown. It is either the generated about.html, or
        /// resources/blank.html for the About case of the constructor with mAllowLogin.
        /// thrCheckServer and redirect rewrite it later.
        /// </summary>
        private string aboutPage { get; set; }
        /// <summary>
        /// When false, generated pages get no account buttons. Every browser start and every source
        /// change also clears token.txt and all browser cookies, so no login carries over.
        /// </summary>
        public bool AllowLogin { get; set; } = false;
        /// <summary>
        /// Fixed folder for license.html, license_detail.html, about.html and token.txt. The page
        /// generators create it when missing, and StoreTokenToFile relies on that having happened.
        /// </summary>
        private string BaseDirectory { get { return "C:\\BRIVATRA\\Server\\"; } }
        /// <summary>
        /// Key material for token.txt: a fixed prefix followed by the board id. Methods rebuild it
        /// before decrypting. Its last 32 characters become the AES key and its last 16 the IV, so
        /// the IV is the tail of the key. The cookie branch of WebView21_SourceChanged encrypts
        /// with it as last assigned elsewhere.
        /// </summary>
        private string encryptionString { get; set; }
        /// <summary>
        /// GDI call that returns a capability value of a device context.
        /// GetWindowsScreenScalingFactor uses it with the two indices in DeviceCap.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps", SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern int GetDeviceCaps(IntPtr hDC, int nIndex);
        /// <summary>
        /// GDI capability indices. VERTRES is the vertical resolution as seen after display
        /// scaling, and DESKTOPVERTRES is the physical vertical resolution, so their ratio is the
        /// scaling factor.
        /// </summary>
        public enum DeviceCap
        {
            VERTRES = 10,
            DESKTOPVERTRES = 117
        }
        /// <summary>
        /// Reads both resolutions from the desktop device context and divides physical by logical,
        /// rounding to two decimals. Example: physical 2160 over logical 1440 gives 1.5, returned
        /// as 150 when percentage is true and as 1.5 otherwise.
        /// </summary>
        public static double GetWindowsScreenScalingFactor(bool percentage = true)
        {
            //create graphics object from the current windows handle
            Graphics GraphicsObject = Graphics.FromHwnd(IntPtr.Zero);
            //Get device context
            IntPtr DeviceContextHandle = GraphicsObject.GetHdc();
            //Call GetDeviceCaps with the VERTRES constant
            int intLogicalScreenHeight = GetDeviceCaps(DeviceContextHandle, (int)DeviceCap.VERTRES);
            //Call GetDeviceCaps with the DESKTOPVERTRES constant
            int intPhysicalScreenHeight = GetDeviceCaps(DeviceContextHandle, (int)DeviceCap.DESKTOPVERTRES);
            //Divide the Physical by the Logical to get the scaling factor
            Double ScreenScalingFactor = Math.Round((double)intPhysicalScreenHeight / (double)intLogicalScreenHeight, 2);
            // Convert to Percentage (optional)
            if (percentage)
            {
                // Rounding happens before this multiply, so a ratio of 1.25 comes back as exactly
                // 125.
                ScreenScalingFactor *= 100.0;
            }
            //release the device context
            GraphicsObject.ReleaseHdc(DeviceContextHandle);
            // The device context obtained by GetHdc is released before the Graphics object that
            // issued it is disposed.
            GraphicsObject.Dispose();
            //return the value to the caller
            return ScreenScalingFactor;
        }
        /// <summary>
        /// A call with no arguments binds here rather than to the mAllowLogin overload, because C#
        /// overload resolution prefers the candidate that needs no default arguments. Login stays
        /// disabled. A stored token is decrypted only when the server answers, and the result
        /// becomes the header of the first license page.
        /// </summary>
        public MainLicenseManagement()
        {
            // InitializeComponent creates webView21, so it must run before any of the browser
            // setup below.
            InitializeComponent();
            AllowLogin = false;
            currentLicensePage = LicensePage.Login;
            LicenseManager LicMng = new LicenseManager();
            List<AppLicense> LicenseList = LicenseManager.Instance.AppLicenseList;
            // Rebuilt from the board id. Both Substring calls count back from the end, so they
            // throw if the combined string is shorter than 32 characters.
            encryptionString = "YOUR_ENCRYPTION_STRING_PLACEHOLDER_0" + LicenseManager.Instance.GetBoardId();
            string encryptionKey = encryptionString.Substring(encryptionString.Length - 32);
            string encryptionIV = encryptionString.Substring(encryptionString.Length - 16);
            // ReadFromFile maps the bare name to BaseDirectory\token.txt and returns its last
            // line, or "" when the file does not exist.
            string encryptedString = ReadFromFile("token.txt");
            string loggedInfo = "";
            // An empty file means logged out. When offline, the stored token is left in place, but
            // the page is built as if logged out.
            if (encryptedString != "" && CheckForInternetConnection())
            {
                // DecryptString returns null for any failure. A token that cannot be decrypted is
                // then erased, so the next start does not try it again.
                loggedInfo = DecryptString(encryptedString, encryptionKey, encryptionIV);
                if (loggedInfo == null)
                {
                    loggedInfo = "";
                    StoreTokenToFile("");
                }
            }
            // Passing the decrypted JSON lets GenerateHTMLLicense read displayname, corporate and
            // accesstoken for the header banner.
            homePage = GenerateHTMLLicense(LicenseList, loggedInfo);
            // InitializeBrowser is async void and returns at its first await. The event
            // subscriptions below are therefore in place before the core browser finishes starting
            // and the first navigation runs.
            InitializeBrowser(homePage);
            try
            {
                webView21.NavigationStarting += WebView21_NavigationStarting;
            }
            catch (Exception ex)
            {

            }
            try
            {
                // The connection probe made here picks the SourceChanged handler for the life of
                // the form. The full handler with server commands is used when the probe
                // succeeded, the reduced one otherwise.
                if (CheckForInternetConnection())
                {
                    webView21.SourceChanged += WebView21_SourceChanged;
                }
                else
                {
                    // The reduced handler serves only the local home, detail and action links,
                    // without tokens, cookies or server calls.
                    webView21.SourceChanged += WebView21_SourceChanged_DotNETIncompatible;
                }
            }
            catch (Exception ex)
            {


            }
            // Subscribed after InitializeBrowser has started but before its await completes, so it
            // still receives the completion event. On success it turns off dev tools, browser
            // shortcut keys, the default context menu and the status bar.
            webView21.CoreWebView2InitializationCompleted += (sender, args) =>
            {
                if (args.IsSuccess)
                {
                    webView21.CoreWebView2.Settings.AreDevToolsEnabled = false;
                    webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                    webView21.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                    webView21.CoreWebView2.Settings.IsStatusBarEnabled = false;
                }
            };
            // The window size comes from the DPI recorded by Windows, where 96 means 100 percent.
            // Registry.GetValue returns the "96" default when the value is absent, but null when
            // the key is absent. The resulting exception is caught here and 96 is used.
            var dpi = 96;
            try
            {
                // Get the current DPI settings 
                dpi = int.Parse(Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\ThemeManager", "LastLoadedDPI", "96").ToString());
            }
            catch (Exception ex1)
            {
                dpi = 96;
            }
            // Example: LastLoadedDPI 144 gives a scaleFactor of 1.5.
            var scaleFactor = (float)dpi / 96;
            // SystemParameters reports WPF device-independent units, and the DPI ratio converts
            // them to pixels. Example: a primary screen 1280 units wide at 1.5 gives 1280 × 0.7 ×
            // 1.5 = 1344 pixels, that is 70 percent of the width. The height is 80 percent of the
            // full-screen client height.
            var width = (int)(System.Windows.SystemParameters.PrimaryScreenWidth * 0.7 * scaleFactor);
            var height = (int)(System.Windows.SystemParameters.FullPrimaryScreenHeight * 0.8 * scaleFactor);
            this.Width = width;
            this.Height = height;
        }
        /// <summary>
        /// Lighter start-up path: the browser first loads resources/blank.html from the application
        /// folder. No token is read, and the full SourceChanged handler is always used whatever the
        /// connectivity. The real summary page appears when Load calls redirect("license").
        /// </summary>
        public MainLicenseManagement(bool mAllowLogin = false)
        {
            InitializeComponent();
            AllowLogin = mAllowLogin;
            currentLicensePage = LicensePage.Login;
            // This local variable shadows the homePage property, so the property stays null until
            // redirect assigns it.
            string homePage = AppDomain.CurrentDomain.BaseDirectory + "resources/blank.html";
            InitializeBrowser(homePage);
            webView21.NavigationStarting += WebView21_NavigationStarting;
            webView21.SourceChanged += WebView21_SourceChanged;
            webView21.CoreWebView2InitializationCompleted += (sender, args) =>
            {
                if (args.IsSuccess)
                {
                    webView21.CoreWebView2.Settings.AreDevToolsEnabled = false;
                    webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                    webView21.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                    webView21.CoreWebView2.Settings.IsStatusBarEnabled = false;
                }
            };
            var dpi = 96;
            try
            {
                // Get the current DPI settings 
                dpi = int.Parse(Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\ThemeManager", "LastLoadedDPI", "96").ToString());
            }
            catch (Exception ex1)
            {
                dpi = 96;
            }
            var scaleFactor = (float)dpi / 96;
            var width = (int)(System.Windows.SystemParameters.PrimaryScreenWidth * 0.7 * scaleFactor);
            var height = (int)(System.Windows.SystemParameters.FullPrimaryScreenHeight * 0.8 * scaleFactor);
            this.Width = width;
            this.Height = height;
        }
        /// <summary>
        /// Creates a WebView2 environment whose user data, including cookies, lives in a folder
        /// under the roaming AppData directory, attaches it to webView21, and then opens url.
        /// UriBuilder turns a plain file path such as the generated license.html into a file URI.
        /// Any failure, including a null url, is shown in a message box. Being async void, it
        /// cannot be awaited by its callers.
        /// </summary>
        private async void InitializeBrowser(string url = null)
        {
            try
            {
                string userDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\SoftwareName";
                // Initialize WebView2 control
                CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
                // EnsureCoreWebView2Async raises CoreWebView2InitializationCompleted. Source is
                // set only afterwards, so CoreWebView2 is ready when the navigation handlers touch
                // it.
                await webView21.EnsureCoreWebView2Async(env);
                webView21.Source = new UriBuilder(url).Uri;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Chooses the first page from licensePage. About shows blank.html and keeps objApp for
        /// redirect, without contacting the server. Login builds the anonymous summary. Everything
        /// runs in one try, so any failure, even in InitializeComponent, only shows a message box.
        /// A call with exactly two arguments binds to the next overload instead, because that one
        /// needs no default argument.
        /// </summary>
        public MainLicenseManagement(LicensePage licensePage, List<AppVersionInfo> objApp, bool mAllowLogin = false)
        {
            try
            {
                // Set before the initialization callback below is registered, since that callback
                // reads it when the browser starts.
                AllowLogin = mAllowLogin;
                InitializeComponent();
                currentLicensePage = licensePage;
                List<AppLicense> AppLicenseList = LicenseManager.Instance.AppLicenseList;
                switch (currentLicensePage)
                {
                    case LicensePage.About:
                        // homePage is built on the About path too, so that the gotolicensepage
                        // action and the about page's download links have a target.
                        homePage = GenerateHTMLLicense(AppLicenseList);
                        // With this overload the About path starts on an empty page.
                        // redirect("about") later writes the about table from mobjApp.
                        aboutPage = AppDomain.CurrentDomain.BaseDirectory + "resources/blank.html";
                        InitializeBrowser(aboutPage);
                        mobjApp = objApp;
                        break;
                    case LicensePage.Login:
                        LicenseManager LicMng = new LicenseManager();
                        homePage = GenerateHTMLLicense(AppLicenseList);
                        InitializeBrowser(homePage);
                        break;
                    default:
                        break;
                }
                webView21.NavigationStarting += WebView21_NavigationStarting;
                try
                {
                    if (CheckForInternetConnection())
                    {
                        webView21.SourceChanged += WebView21_SourceChanged;
                    }
                    else
                    {
                        webView21.SourceChanged += WebView21_SourceChanged_DotNETIncompatible;
                    }
                }
                catch (Exception ex)
                {


                }
                webView21.CoreWebView2InitializationCompleted += (sender, args) =>
                {
                    if (args.IsSuccess)
                    {
                        webView21.CoreWebView2.Settings.AreDevToolsEnabled = false;
                        webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                        webView21.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                        webView21.CoreWebView2.Settings.IsStatusBarEnabled = false;
                        // With login disallowed, each browser start clears token.txt and every
                        // cookie, so a session from an earlier run cannot reappear.
                        if (AllowLogin == false)
                        {
                            //save token to file and clear the Webview2 cookies (logout)
                            StoreTokenToFile("");
                            webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                        }
                    }
                };
                var dpi = 96;
                try
                {
                    // Get the current DPI settings
                    dpi = int.Parse(Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\ThemeManager", "LastLoadedDPI", "96").ToString());
                }
                catch (Exception ex1)
                {
                    dpi = 96;
                }
                var scaleFactor = (float)dpi / 96;
                var width = (int)(System.Windows.SystemParameters.PrimaryScreenWidth * 0.7 * scaleFactor);
                var height = (int)(System.Windows.SystemParameters.FullPrimaryScreenHeight * 0.8 * scaleFactor);
                this.Width = width;
                this.Height = height;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// On the About path it shows an offline about table at once. thrCheckServer then fetches
        /// server versions on a worker thread and swaps in a table with update links. AllowLogin is
        /// forced false, so the browser start clears the token and the cookies.
        /// </summary>
        public MainLicenseManagement(LicensePage licensePage, List<AppVersionInfo> objApp)
        {
            try
            {
                AllowLogin = false;
                InitializeComponent();
                currentLicensePage = licensePage;
                List<AppLicense> AppLicenseList = LicenseManager.Instance.AppLicenseList;
                switch (currentLicensePage)
                {
                    case LicensePage.About:
                        homePage = GenerateHTMLLicense(AppLicenseList);
                        // The isInternetOK default of false produces the three-column table
                        // without server versions or download links.
                        aboutPage = GenerateHTMLAboutUs(objApp);
                        InitializeBrowser(aboutPage);
                        mobjApp = objApp;
                        // The thread receives objApp as its object argument, and it touches the
                        // browser only through Invoke.
                        Thread th = new Thread(thrCheckServer);
                        th.Start(objApp);
                        break;
                    case LicensePage.Login:
                        LicenseManager LicMng = new LicenseManager();
                        homePage = GenerateHTMLLicense(AppLicenseList);
                        InitializeBrowser(homePage);
                        break;
                    default:
                        break;
                }
                webView21.NavigationStarting += WebView21_NavigationStarting;
                try
                {
                    if (CheckForInternetConnection())
                    {
                        webView21.SourceChanged += WebView21_SourceChanged;
                    }
                    else
                    {
                        webView21.SourceChanged += WebView21_SourceChanged_DotNETIncompatible;
                    }
                }
                catch (Exception ex)
                {


                }
                webView21.CoreWebView2InitializationCompleted += (sender, args) =>
                {
                    if (args.IsSuccess)
                    {
                        webView21.CoreWebView2.Settings.AreDevToolsEnabled = false;
                        webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                        webView21.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                        webView21.CoreWebView2.Settings.IsStatusBarEnabled = false;
                        if (AllowLogin == false)
                        {
                            //save token to file and clear the Webview2 cookies (logout)
                            StoreTokenToFile("");
                            webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                        }
                    }
                };
                var dpi = 96;
                try
                {
                    // Get the current DPI settings
                    dpi = int.Parse(Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\ThemeManager", "LastLoadedDPI", "96").ToString());
                }
                catch (Exception ex1)
                {
                    dpi = 96;
                }
                var scaleFactor = (float)dpi / 96;
                var width = (int)(System.Windows.SystemParameters.PrimaryScreenWidth * 0.7 * scaleFactor);
                var height = (int)(System.Windows.SystemParameters.FullPrimaryScreenHeight * 0.8 * scaleFactor);
                this.Width = width;
                this.Height = height;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Divides the physical pixel width of the primary screen by its WPF width in
        /// device-independent units, times 100. Example: 1920 pixels over 1280 units gives 150. The
        /// division is done in double and the cast truncates any fraction.
        /// </summary>
        public static int GetWindowsScaling()
        {
            return (int)(100 * Screen.PrimaryScreen.Bounds.Width / System.Windows.SystemParameters.PrimaryScreenWidth);
        }
        /// <summary>
        /// Result of the last version comparison made by thrCheckServer. The download action
        /// rebuilds the about page from it. It stays empty until that thread succeeds.
        /// </summary>
        public List<AppVersionInfo> mLicenseList = new List<AppVersionInfo>();
        /// <summary>
        /// Blocking GET of the server's app list, sent with the signature header. The data
        /// collection is returned only when the HTTP status is a success and the JSON result field
        /// is the string "true". Any other status, a false result, an exception, or a body larger
        /// than the 256000-byte buffer gives null. It waits synchronously and is called from the
        /// worker thread in thrCheckServer.
        /// </summary>
        private ObservableCollection<AppVersionParam> RetrieveServerVersion()
        {
            try
            {
                string keyHashSHA512 = AppVersion.GenerateSignature();
                using (HttpClient client = new HttpClient())
                {
                    string APIValidateAPP = BaseURL + $"?view=grlapi_allapp";
                    client.MaxResponseContentBufferSize = 256000;
                    client.DefaultRequestHeaders.Add("signature", keyHashSHA512);

                    // The address contains no format placeholders, so string.Format returns it
                    // unchanged.
                    Uri uri = new Uri(string.Format(APIValidateAPP, string.Empty));
                    try
                    {
                        HttpResponseMessage response = client.GetAsync(uri).GetAwaiter().GetResult();
                        if (response.IsSuccessStatusCode)
                        {
                            string responseBody = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                            AppVersionResponse result = JsonConvert.DeserializeObject<AppVersionResponse>(responseBody);
                            if (result.result == "true")
                            {
                                var viewNextResult = result.data;
                                return viewNextResult;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch (Exception ex1)
                    {
                    }
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {

            }
            return null;
        }
        /// <summary>
        /// Matches each local app to a server entry by app_license_name, stores the server version
        /// in the input item, and compares the versions one dot-separated segment at a time. The
        /// first segment where the local number is lower sets requireUpdate and copies the download
        /// link, and the loop stops there. Example: local 1.2.3 against server 1.3.0; the first
        /// segments are equal, then 2 &lt; 3 flags the update. Apps with no server match keep their
        /// previous serverVersion and get requireUpdate false.
        /// </summary>
        public List<AppVersionInfo> CheckAppServerVersion(List<AppVersionInfo> objApp, ObservableCollection<AppVersionParam> LstAppInfo)
        {
            // This local list shadows the mLicenseList field. thrCheckServer assigns the returned
            // list to the field.
            List<AppVersionInfo> mLicenseList = new List<AppVersionInfo>();
            try
            {
                for (int i = 0; i < objApp.Count; i++)
                {
                    AppVersionParam currApp = LstAppInfo.FirstOrDefault(x => x.app_license_name == objApp.ElementAt(i).appName);
                    try
                    {
                        bool bRQ = false;
                        if (currApp != null)
                        {
                            objApp.ElementAt(i).serverVersion = currApp.official_release_version;
                            string[] serverVersion = objApp.ElementAt(i).serverVersion.Split('.');
                            string[] currentVersion = objApp.ElementAt(i).currentVersion.Split('.');
                            // swurl is cleared first, so a matched app carries a link only when
                            // this comparison flags it.
                            objApp.ElementAt(i).swurl = "";
                            int indx = 0;
                            foreach (var item in currentVersion)
                            {
                                try
                                {
                                    // A non-numeric segment throws here, as does a local version
                                    // with more segments than the server's. The catch skips that
                                    // segment and indx still advances.
                                    if (int.Parse(item) < int.Parse(serverVersion[indx]))
                                    {
                                        bRQ = true;
                                        objApp.ElementAt(i).swurl = currApp.official_release_download_link;
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {

                                }
                                indx++;
                            }
                        }
                        // Apps whose currentVersion is "-" are left out of the returned list,
                        // although their serverVersion and swurl were already changed in place.
                        if (objApp.ElementAt(i).currentVersion != "-")
                        {
                            // A new AppVersionInfo is built, so the returned list holds separate
                            // objects from the caller's list.
                            mLicenseList.Add(new AppVersionInfo()
                            {
                                currentVersion = objApp.ElementAt(i).currentVersion,
                                serverVersion = objApp.ElementAt(i).serverVersion,
                                requireUpdate = bRQ,
                                appName = objApp.ElementAt(i).appName,
                                swurl = objApp.ElementAt(i).swurl,
                                license = objApp.ElementAt(i).license,
                                license_duration_remaining = objApp.ElementAt(i).license_duration_remaining
                            });
                        }
                    }
                    catch (Exception ex1)
                    {

                    }
                }
            }
            catch (Exception ex)
            {

            }
            return mLicenseList;
        }
        /// <summary>
        /// Returns true only when a WebView2 runtime is installed and its version compares at or
        /// above 100.0.0.0. A missing runtime leaves version null, which gives false. Each outcome
        /// is also written to the console.
        /// </summary>
        public static bool CheckBrowser()
        {
            string version = null;
            try
            {
                version = CoreWebView2Environment.GetAvailableBrowserVersionString();
            }
            catch (WebView2RuntimeNotFoundException ex)
            {
                // No WebView2 Runtime installed.
            }
            if (version != null && CoreWebView2Environment.CompareBrowserVersions(version, "100.0.0.0") >= 0)
            {
                Console.WriteLine("Minimum version found");
                return true;
            }
            else
            {
                Console.WriteLine("Minimum version not found.");
                return false;
            }
        }
        /// <summary>
        /// Worker-thread body started by the About constructor. When the server answers and returns
        /// a list, it rebuilds about.html with server-version and download columns. When offline,
        /// it rebuilds the three-column table instead. The browser is driven only through Invoke on
        /// the UI thread, and an exception there is swallowed. A null server list leaves the shown
        /// page as it was.
        /// </summary>
        public void thrCheckServer(object App)
        {
            // The argument arrives as object; anything that is not this list type turns into null.
            List<AppVersionInfo> objApp = App as List<AppVersionInfo>;
            if (CheckForInternetConnection())
            {
                try
                {
                    ObservableCollection<AppVersionParam> getLicenseServer_RetrieveAppInfo = RetrieveServerVersion();
                    if (getLicenseServer_RetrieveAppInfo != null)
                    {
                        // The field is replaced here, so a later download action rebuilds the
                        // about page from this latest comparison.
                        mLicenseList = CheckAppServerVersion(objApp, getLicenseServer_RetrieveAppInfo);
                        aboutPage = GenerateHTMLAboutUs(mLicenseList, true);
                        try
                        {
                            this.Invoke((MethodInvoker)delegate ()
                            {
                                webView21.CoreWebView2.Navigate(aboutPage);
                            });
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }
                catch (Exception ex)
                {

                }

            }
            else
            {
                aboutPage = GenerateHTMLAboutUs(objApp, false);
                try
                {
                    this.Invoke((MethodInvoker)delegate ()
                    {
                        webView21.CoreWebView2.Navigate(aboutPage);
                    });
                }
                catch (Exception ex)
                {

                }
            }
        }
        /// <summary>
        /// App list kept by the About constructors. redirect("about") rebuilds the offline about
        /// table from it.
        /// </summary>
        List<AppVersionInfo> mobjApp = null;
        /// <summary>
        /// Writes BaseDirectory\about.html and returns its path. The table gets the server-version
        /// and update column only when isInternetOK is true. Rows flagged requireUpdate with a
        /// non-empty swurl get a Download link, which the SourceChanged handlers turn into opening
        /// the URL. Cell text is HTML-encoded. The file is assembled as header template, table,
        /// styles, footer and then a closing html tag, in that order.
        /// </summary>
        private string GenerateHTMLAboutUs(List<AppVersionInfo> lstAppLic, bool isInternetOK = false)
        {
            string strERROUTPUT = @"<table border='0' cellpadding='0' cellspacing='0' width='100%' class='table'>
                                     <thead class=''>
	                <tr>
		                <th width = '40%' >APP Name</th>
		                <th width = '20%' >Version</th>
		                <th width = '20%' >License Status</th>
                        <th width = '20%' >Updates</th>
	                </tr>
                </thead><tBody class=''>";
            // Offline, the header drops the Updates column so that it matches the three-cell rows
            // written below.
            if (!isInternetOK)
            {
                strERROUTPUT = @"<table border='0' cellpadding='0' cellspacing='0' width='100%' class='table'>
                                     <thead class=''>
	                <tr>
		                <th width = '40%' >App Name</th>
		                <th width = '20%' >Version</th>
		                <th width = '20%' >License Status</th>
	                </tr>
                </thead><tBody class=''>";
            }
            foreach (AppVersionInfo objApp in lstAppLic)
            {
                string hrefURL = "";
                if (objApp.requireUpdate == true && objApp.swurl != "")
                {
                    // The link points at homePage with ?action=download&url=… appended. The
                    // download address is URL-encoded as a query value, and the whole href is then
                    // attribute-encoded, so ampersands and quotes in swurl are encoded inside the
                    // attribute.
                    hrefURL = "<a class=\"btn btn-primary\" href=\"" + HttpUtility.HtmlAttributeEncode(homePage + "?action=download&url=" + HttpUtility.UrlEncode(objApp.swurl)) + "\">Download</a>";
                }
                var license = objApp.license.ToString();
                // Demo and subscription licenses, matched case-insensitively, also show the
                // remaining days. Example: a license of Demo with 12 days left reads "Demo (12days
                // remaining)".
                if (objApp.license.ToString().ToLower() == "demo"|| objApp.license.ToString().ToLower() == "subscription")
                {
                    license = objApp.license.ToString() + " (" + objApp.license_duration_remaining + "days remaining)";
                }
                if (!isInternetOK)
                {
                    strERROUTPUT = strERROUTPUT + @"<tr>
                    <td width = '40%'>" + HttpUtility.HtmlEncode(objApp.appName) + @"</td> 
                    <td width = '20%' > " + HttpUtility.HtmlEncode(objApp.currentVersion) + @"</td>
                    <td width = '20%' > " + HttpUtility.HtmlEncode(license) + @"</td>
                   
                    </tr>";
                }
                else
                {
                    strERROUTPUT = strERROUTPUT + @"<tr>
                    <td width = '40%'>" + HttpUtility.HtmlEncode(objApp.appName) + @"</td> 
                    <td width = '20%' > " + HttpUtility.HtmlEncode(objApp.currentVersion) + @"</td>
                    <td width = '20%' > " + HttpUtility.HtmlEncode(license) + @"</td>
                    <td width = '20%'> " + HttpUtility.HtmlEncode(objApp.serverVersion) + @"  " + hrefURL + "</td>" +
                    @"</tr>";
                }
            }
            strERROUTPUT += "</tBody></table></div>";
            //Generate Html File;
            if (System.IO.Directory.Exists(BaseDirectory) == false)
            {
                System.IO.Directory.CreateDirectory(BaseDirectory);
            }
            string path = BaseDirectory + "about.html";
            // StreamWriter truncates any earlier about.html. The file stays open until Close at
            // the end.
            StreamWriter writer = new StreamWriter(path);
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Resources are embedded in the assembly and read by their manifest names. A name with
            // no matching resource gives a null stream, and the StreamReader constructor then
            // throws.
            var resourceName = "BRIVATRA.Server.resources.style.txt";
            string styleString = "";
            string includeString = "";
            string footerString = "";
            //read style.txt file and get all css styles
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                styleString = reader.ReadToEnd();
            }
            //read include_about.txt file
            resourceName = "BRIVATRA.Server.resources.include_about.txt";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                //replace mylogo with real logo path
                includeString = reader.ReadToEnd();
                // The logo is referenced by the absolute path of the application folder, because
                // the page itself is written to BaseDirectory.
                string logoPath = "<img class='m-1' src='" + AppDomain.CurrentDomain.BaseDirectory + "resources/BRIVATRA-Full-Colored-Logo-resized.png' width='40' height='40' alt=''>";
                includeString = includeString.Replace("$$$$$", logoPath);
            }
            //add the button that leads back to the license page
            string loginButton = "<a type='button' id='gotolicense' class='m-2 btn btn-sm btn-secondary' href='#####'>Go to License Page</a>";
            // Replace acts on every occurrence. This line turns each ##### marker in the template
            // into the button, and the next line fills the ##### inside every inserted button with
            // the gotolicensepage query. Swapping the two lines would put the bare query where the
            // button belongs.
            includeString = includeString.Replace("#####", loginButton);
            includeString = includeString.Replace("#####", "?action=gotolicensepage");
            //footString
            resourceName = "BRIVATRA.Server.resources.footer.txt";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                footerString = reader.ReadToEnd();
            }
            //write completed html document
            writer.WriteLine(includeString);
            // The style block comes after the body content, between the table and the footer.
            writer.WriteLine(strERROUTPUT);
            writer.WriteLine(styleString);
            writer.WriteLine(footerString);
            writer.WriteLine("</html>");
            writer.Close();
            return path;
        }
        /// <summary>
        /// Short form of the license summary. It writes BaseDirectory\license.html with name and
        /// license type, plus the remaining days for licenses whose type lowercases to demo. A
        /// Login link is added only when online and AllowLogin is true; otherwise the marker is
        /// blanked. It shares the file name with the longer overload, so whichever ran last decides
        /// what license.html shows.
        /// </summary>
        private string GenerateHTMLLicense(List<AppLicense> lstAppLic)
        {
            string strERROUTPUT = @"<table border='0' cellpadding='0' cellspacing='0' width='100%' class='table'>
                     <thead class=''>
	                <tr>
		                <th width = '50%' >App Name</th>
		                <th width = '30%' >License Type</th>
		                <th width = '30%' >Day Left</th>
	                </tr>
                </thead><tBody class=''>";
            foreach (AppLicense objApp in lstAppLic)
            {
                string NumberOfDaysLeft = "";
                // Only demo licenses show a day count in this form; the longer overload also
                // counts subscriptions.
                if (objApp.License.ToString().ToLower() == "demo")
                {
                    NumberOfDaysLeft = objApp.NumberOfDaysLeft.ToString() + " days";
                }
                strERROUTPUT = strERROUTPUT + @"<tr>
                <td width = '50%'>" + objApp.AppLicenseName + @"</td> 
                <td width = '30%' > " + objApp.License.ToString() + @"</td>
                <td width = '30%'> " + NumberOfDaysLeft + @"</td>
                </tr>";
            }
            strERROUTPUT += "</tBody></table></div>";
            //Generate Html File;
            if (System.IO.Directory.Exists(BaseDirectory) == false)
            {
                System.IO.Directory.CreateDirectory(BaseDirectory);
            }
            string path = BaseDirectory + "license.html";
            StreamWriter writer = new StreamWriter(path);
            Assembly assembly = Assembly.GetExecutingAssembly();
            var resourceName = "BRIVATRA.Server.resources.style.txt";
            string styleString = "";
            string includeString = "";
            string hostIDString = "";
            string activationString = "";
            string footerString = "";
            //read style.txt file and get all css styles
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                styleString = reader.ReadToEnd();
            }
            //read include.txt file
            resourceName = "BRIVATRA.Server.resources.include.txt";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                //replace mylogo with real logo path
                includeString = reader.ReadToEnd();
                string logoPath = "<img class='m-1' src='" + AppDomain.CurrentDomain.BaseDirectory + "resources/BRIVATRA-Full-Colored-Logo-resized.png' width='40' height='40' alt=''>";
                includeString = includeString.Replace("$$$$$", logoPath);
            }
            //add login button
            if (CheckForInternetConnection() && AllowLogin == true)
            {
                string loginLogoutButton = "<a type='button' class='m-2 btn btn-sm btn-primary' href='#####'>Login</a>";
                // As in the about page, the first Replace inserts the button at every marker and
                // the second fills the marker inside the button with the server login address.
                includeString = includeString.Replace("#####", loginLogoutButton);
                includeString = includeString.Replace("#####", BaseURL + "?cmd=login");
            }
            else
            {
                includeString = includeString.Replace("#####", "");
            }
            //hostID
            resourceName = "BRIVATRA.Server.resources.hostid.txt";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                hostIDString = reader.ReadToEnd();
            }
            // The host-id block shows the system key from the license manager, the same value sent
            // to the server as host_id.
            hostIDString = hostIDString.Replace("#####", LicenseManager.Instance.GetSystemKey());
            //activationHTML
            resourceName = "BRIVATRA.Server.resources.activation.txt";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                activationString = reader.ReadToEnd();
            }
            //footString
            resourceName = "BRIVATRA.Server.resources.footer.txt";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                footerString = reader.ReadToEnd();
            }
            //write completed html document
            writer.WriteLine(includeString);
            writer.WriteLine(strERROUTPUT);
            writer.WriteLine(styleString);
            writer.WriteLine(hostIDString);
            writer.WriteLine(activationString);
            writer.WriteLine(footerString);
            writer.WriteLine("</html>");
            writer.Close();
            return path;
        }
        /// <summary>
        /// Writes license_detail.html for one app when page is "license_detail", with param as the
        /// app name, and otherwise license.html; it returns the path. accesstoken may be "", the
        /// decrypted JSON record holding displayname, corporate and accesstoken, or a bare token.
        /// If parsing fails, including when a field is missing, the original string is kept as the
        /// token and the name fields stay empty.
        /// </summary>
        private string GenerateHTMLLicense(List<AppLicense> lstAppLic, string accesstoken, string page = "home", string param = "")
        {
            // Both outputs go to BaseDirectory, which is created here when missing.
            if (System.IO.Directory.Exists(BaseDirectory) == false)
            {
                System.IO.Directory.CreateDirectory(BaseDirectory);
            }
            string path = BaseDirectory + "license.html";
            var displayName = "";
            var corporate = "";
            if (accesstoken != "")
            {
                try
                {
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(accesstoken);
                    displayName = jsonObject["displayname"].Value<string>();
                    corporate = jsonObject["corporate"].Value<string>();
                    // After a successful parse, accesstoken holds only the bare token for the rest
                    // of the method.
                    accesstoken = jsonObject["accesstoken"].Value<string>();
                }
                catch (Exception ex) { }
            }
            if (page == "license_detail")
            {
                path = BaseDirectory + "license_detail.html";
                string strERROUTPUT = "";
                // Only the first license whose name equals param is rendered. With no match the
                // body stays empty, but the page is still written.
                foreach (AppLicense objApp in lstAppLic)
                {
                    if (objApp.AppLicenseName == param)
                    {
                        // d-none is the CSS class that hides an element, and each optional row
                        // starts hidden. Demo and subscription licenses show the duration row, and
                        // every type except EXPIRED shows the type and activation-date rows. These
                        // comparisons are case-sensitive, unlike the lowercase test in the short
                        // overload.
                        string d_NotLifetime = "d-none";
                        string d_ShowExpire = "d-none";
                        string d_ShowDetailDate = "d-none";
                        if (objApp.License.ToString() == "DEMO" || objApp.License.ToString() == "SUBSCRIPTION") { d_NotLifetime = ""; }
                        if (objApp.License.ToString() != "EXPIRED") { d_ShowDetailDate = ""; d_ShowExpire = ""; }
                        strERROUTPUT = strERROUTPUT + @"<br>
					                <div class='row'>
						                <span class='text-end col-6'>App Name: </span>
						                <span class='text-start col-6'>" + objApp.AppLicenseName + @"</span>";
                        strERROUTPUT = strERROUTPUT + @"</div>
                                    <div class= 'row'>
                                    <span class= 'text-end col-6'> App Status: </span>
                                    <span class= 'text-start col-6'>" + GetDisplayAppStatus(objApp.License.ToString()) + @"</span>";
                        strERROUTPUT = strERROUTPUT + @"</div>
                                    <div class='row " + d_ShowExpire + "'>";
                        strERROUTPUT = strERROUTPUT + @"<span class='text-end col-6'> App License Type: </span>
                                    <span class='text-start col-6'>" + objApp.License.ToString() + @"</span>";
                        strERROUTPUT = strERROUTPUT + @" </div>
                                    <div class='row " + d_NotLifetime + "'>";
                        // Example: 30 days allowed with 12 left renders as "30(12 days left)".
                        strERROUTPUT = strERROUTPUT + @" <span class='text-end col-6'> App License Duration: </span>
                                    <span class='text-start col-6'>" + objApp.NumberOfDaysAllowed.ToString() + "(" + objApp.NumberOfDaysLeft + " days left)" + @"</span>";
                        strERROUTPUT = strERROUTPUT + @"</div>
                                    <div class='row " + d_ShowDetailDate + "'>";
                        strERROUTPUT = strERROUTPUT + @"<span class='text-end col-6'> App License Activation Date: </span>
                                    <span class='text-start col-6'>" + objApp.StartDate.ToString() + @"</span>";
                        strERROUTPUT += @"</div>";
                        break;
                    }
                }
                StreamWriter writer = new StreamWriter(path);
                Assembly assembly = Assembly.GetExecutingAssembly();
                var resourceName = "BRIVATRA.Server.resources.style.txt";
                string styleString = "";
                string includeString = "";
                string footerString = "";
                //read style.txt file and get all css styles
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    styleString = reader.ReadToEnd();
                }
                //read include.txt file
                resourceName = "BRIVATRA.Server.resources.include.txt";
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    //replace mylogo with real logo path
                    includeString = reader.ReadToEnd();
                    string logoPath = "<img class='m-1' src='" + AppDomain.CurrentDomain.BaseDirectory + "resources/BRIVATRA-Full-Colored-Logo-resized.png' width='40' height='40' alt=''>";
                    includeString = includeString.Replace("$$$$$", logoPath);
                }
                //add login/logout button
                includeString = includeString.Replace("########", "");
                includeString = includeString.Replace("#######", "href='" + homePage + "'");
                includeString = includeString.Replace("######", "License Detail of " + HttpUtility.HtmlEncode(param) + " on Device");
                
                // The header buttons depend on three things: whether login is allowed, whether the
                // probe reaches the server, and whether a token is present.
                if (AllowLogin == true)
                {
                    if (CheckForInternetConnection())
                    {
                        string loginButton = "<div class='nav-menu text-end'>";

                        if (accesstoken != "")
                        {

                            var dataString = LicenseManager.Instance.GetSystemKey() + ";" + accesstoken;
                            byte[] dataStringBytes = System.Text.Encoding.UTF8.GetBytes(dataString);
                            string base64AccessToken = Convert.ToBase64String(dataStringBytes);
                            string UrlEncodedAccessToken = HttpUtility.UrlEncode(base64AccessToken);
                            // The name banner appears only when both displayname and corporate are
                            // non-empty. Both are title-cased with the current culture and
                            // HTML-encoded.
                            if (displayName != "" && corporate != "")
                            {
                                loginButton += "<div class='logged-info'>";
                                if (displayName != "")
                                {
                                    loginButton += "Logged as: " + HttpUtility.HtmlEncode(CultureInfo.CurrentCulture.TextInfo.ToTitleCase(displayName));
                                }
                                if (corporate != "")
                                {
                                    loginButton += "(" + HttpUtility.HtmlEncode(CultureInfo.CurrentCulture.TextInfo.ToTitleCase(corporate)) + ")";
                                }
                                loginButton += "</div>";
                            }
                            // My Licenses and My Profile are plain links carrying cmd=licenses and
                            // cmd=profile. WebView21_SourceChanged sees that cmd after the page
                            // loads and sends it again as a signed POST that carries the token.
                            loginButton += "<a href = '" + BaseURL + "licenses?cmd=licenses' type='button' id='available-licenses' class='m-2 btn btn-sm btn-primary'>My Licenses</a>" +
                                "<a href = '" + BaseURL + "profile?cmd=profile' type='button' id='available-licenses' class='me-2 btn btn-sm btn-primary'>My Profile</a>" +
                                "<button type='button' id='logout' class='mt-2 mb-2 me-2 btn btn-sm btn-primary'>Logout</button>";
                            loginButton += "</div>";
                            includeString = includeString.Replace("#####", loginButton);
                        }
                        else
                        {
                            // Without a token, the header offers a link back to the summary and a
                            // server Login link with cmd=login.
                            loginButton = "<a type='button' id='login' class='mt-2 mb-2 me-2 btn btn-sm btn-primary' href='" + homePage + "'>Device License Summary</a>" +
                                "<a type='button' id='login' class='mt-2 mb-2 me-2 btn btn-sm btn-primary' href='" + BaseURL + "?cmd=login'>Login</a>";
                            loginButton += "</div>";
                            includeString = includeString.Replace("#####", loginButton);
                        }
                    }
                    else
                    {
                        // Offline, or with login disallowed, the detail page only links back to
                        // the summary.
                        string loginButton = "<div class='nav-menu text-end'>";
                        loginButton = "<a type='button' id='login' class='mt-2 mb-2 me-2 btn btn-sm btn-primary' href='" + homePage + "'>Device License Summary</a>";
                        loginButton += "</div>";
                        loginButton += "</div>";
                        includeString = includeString.Replace("#####", loginButton);
                    }
                }
                else
                {
                    string loginButton = "<div class='nav-menu text-end'>";
                    loginButton = "<a type='button' id='login' class='mt-2 mb-2 me-2 btn btn-sm btn-primary' href='" + homePage + "'>Device License Summary</a>";
                    loginButton += "</div>";
                    loginButton += "</div>";
                    includeString = includeString.Replace("#####", loginButton);
                }

                //footString
                resourceName = "BRIVATRA.Server.resources.footer.txt";
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    footerString = reader.ReadToEnd();
                }
                // In the detail footer, ###### becomes d-none, hiding that part, and ##### becomes
                // the system key; the longer marker again goes first.
                footerString = footerString.Replace("######", "d-none");
                footerString = footerString.Replace("#####", LicenseManager.Instance.GetSystemKey());

                //write completed html document
                writer.WriteLine(includeString);
                writer.WriteLine(strERROUTPUT);
                writer.WriteLine(styleString);
                writer.WriteLine(footerString);
                writer.WriteLine("</html>");
                writer.Close();
            }
            else
            {
                // Summary branch: one row per installed license, each with a Detail button leading
                // to the server's license page.
                string strERROUTPUT = @"<table border='0' cellpadding='0' cellspacing='0' width='100%' class='table'>
                                            <thead class=''>
	                                            <tr>
		                                            <th>App Name</th>
		                                            <th>License Type</th>
                                                    <th>Day Left</th>
                                                    <th class = 'action-col'></th>
                                                </tr>
                                            </thead><tbody class=''>";
                foreach (AppLicense objApp in lstAppLic)
                {
                    // Each Detail link carries the license type, allowed days, days left and start
                    // date joined by semicolons, then Base64-encoded and URL-encoded. Example:
                    // DEMO;30;12;<start date text> becomes Base64 text with its +, / and =
                    // escaped. Offline, WebView21_NavigationStarting cancels this link and renders
                    // the detail page locally.
                    string detailString = objApp.License.ToString() + ";" + objApp.NumberOfDaysAllowed.ToString() + ";" + objApp.NumberOfDaysLeft.ToString() + ";" + objApp.StartDate.ToString();
                    byte[] detailBytes = System.Text.Encoding.UTF8.GetBytes(detailString);
                    string basedetailAccessToken = Convert.ToBase64String(detailBytes);
                    string detailUrlEncodedAccessToken = HttpUtility.UrlEncode(basedetailAccessToken);
                    // Types other than demo and subscription show "-". A demo or subscription with
                    // zero or negative days left shows "1 day", so the column never reads 0 days;
                    // 12 days left shows "12 days".
                    string day_left = "-";
                    if (objApp.License.ToString() == "DEMO" || objApp.License.ToString() == "SUBSCRIPTION")
                    {
                        if (objApp.NumberOfDaysLeft > 0)
                        {
                            day_left = objApp.NumberOfDaysLeft.ToString() + " days";
                        }
                        else
                        {
                            day_left = "1 day";
                        }
                    }
                    strERROUTPUT = strERROUTPUT + @"<tr>
                                        <td class='w-50'>" + objApp.AppLicenseName + @"</td> 
                                        <td class='w-30'> " + objApp.License.ToString() + @"</td>
                                        <td class='w-30'> " + day_left + @"</td>
                                        <td class = 'action-col w-20'><a href = '" + BaseURL + @"license/" + HttpUtility.UrlEncode(objApp.AppLicenseName.ToString()) + "?token=" + detailUrlEncodedAccessToken + "&cmd=detail" + "' type = 'button' class='m-2 btn btn-sm btn-primary'>Detail</a></td></tr>";
                }
                strERROUTPUT += "</tbody></table></div>";
                //Generate Html File;
                StreamWriter writer = new StreamWriter(path);
                Assembly assembly = Assembly.GetExecutingAssembly();
                var resourceName = "BRIVATRA.Server.resources.style.txt";
                string styleString = "";
                string includeString = "";
                string hostIDString = "";
                string activationString = "";
                string footerString = "";
                //read style.txt file and get all css styles
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    styleString = reader.ReadToEnd();
                }
                //read include.txt file
                resourceName = "BRIVATRA.Server.resources.include.txt";
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    //replace mylogo with real logo path
                    includeString = reader.ReadToEnd();
                    string logoPath = "<img class='m-1' src='" + AppDomain.CurrentDomain.BaseDirectory + "resources/BRIVATRA-Full-Colored-Logo-resized.png' width='40' height='40' alt=''>";
                    includeString = includeString.Replace("$$$$$", logoPath);
                }
                //add login/logout button
                includeString = includeString.Replace("########", "Please contact BRIVATRA to purchase/activate license(s)");
                includeString = includeString.Replace("#######", "href='#' onclick='location.reload(); return false;'");
                includeString = includeString.Replace("######", "Device License Summary");

                // A token adds the name banner and the account buttons. No token shows only a
                // Login link. Offline or without login rights the marker is removed.
                if (AllowLogin == true)
                {
                    if (CheckForInternetConnection())
                    {
                        var dataString = LicenseManager.Instance.GetSystemKey() + ";" + accesstoken;
                        byte[] dataStringBytes = System.Text.Encoding.UTF8.GetBytes(dataString);
                        string base64AccessToken = Convert.ToBase64String(dataStringBytes);
                        string UrlEncodedAccessToken = HttpUtility.UrlEncode(base64AccessToken);
                        string loginButton = "<div class='nav-menu text-end'>";
                        if (accesstoken != "")
                        {
                            if (displayName != "" && corporate != "")
                            {
                                loginButton += "<div class='logged-info'>";
                                if (displayName != "")
                                {
                                    loginButton += "Logged as: " + HttpUtility.HtmlEncode(CultureInfo.CurrentCulture.TextInfo.ToTitleCase(displayName));
                                }
                                if (corporate != "")
                                {
                                    loginButton += "(" + HttpUtility.HtmlEncode(CultureInfo.CurrentCulture.TextInfo.ToTitleCase(corporate)) + ")";
                                }
                                loginButton += "</div>";
                            }
                            loginButton += "<a href = '" + BaseURL + "licenses?cmd=licenses' type='button' id='available-licenses' class='m-2 btn btn-sm btn-primary'>My Licenses</a>" +
                                "<a href = '" + BaseURL + "profile?cmd=profile' type='button' id='available-licenses' class='me-2 btn btn-sm btn-primary'>My Profile</a>" +
                                "<button type='button' id='logout' class='mt-2 mb-2 me-2 btn btn-sm btn-primary'>Logout</button>";
                            loginButton += "</div>";
                            includeString = includeString.Replace("#####", loginButton);
                        }
                        else
                        {
                            loginButton = "<a type='button' id='login' class='mt-2 mb-2 me-2 btn btn-sm btn-primary' href='" + BaseURL + "?cmd=login'>Login</a>";
                            loginButton += "</div>";
                            includeString = includeString.Replace("#####", loginButton);
                        }
                    }
                    else
                    {
                        includeString = includeString.Replace("#####", "");
                    }
                }
                else
                {
                    includeString = includeString.Replace("#####", "");
                }

                //hostID
                resourceName = "BRIVATRA.Server.resources.hostid.txt";
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    hostIDString = reader.ReadToEnd();
                }
                // The host-id block in the summary shows the same system key that the footer of
                // the detail page carries.
                hostIDString = hostIDString.Replace("#####", LicenseManager.Instance.GetSystemKey());

                //activationHTML
                resourceName = "BRIVATRA.Server.resources.activation.txt";
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    activationString = reader.ReadToEnd();
                }
                //footString
                resourceName = "BRIVATRA.Server.resources.footer.txt";
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    footerString = reader.ReadToEnd();
                }
                //write completed html document
                writer.WriteLine(includeString);
                writer.WriteLine(strERROUTPUT);
                writer.WriteLine(styleString);
                writer.WriteLine(hostIDString);
                writer.WriteLine(activationString);
                writer.WriteLine(footerString);
                writer.WriteLine("</html>");
                writer.Close();
            }
            return path;
        }
        /// <summary>
        /// Sends a GET to a fixed server address resolved through ServerSettings, with the given
        /// timeout (4000 ms by default). HttpWebRequest.GetResponse throws on timeouts,
        /// name-resolution failures and error status codes, and each of these returns false. It
        /// blocks the calling thread, and it is called from constructors, page generators and
        /// navigation handlers.
        /// </summary>
        public bool CheckForInternetConnection(int timeoutMs = 4000, string url = null)
        {
            try
            {
                url = ServerSettings.Resolve("https://solutionaccess.vendor.example");
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.KeepAlive = false;
                request.Timeout = timeoutMs;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    try
                    {
                        // A success status returns the result of GetHttpClient.
                        return GetHttpClient();
                    }
                    catch (Exception EX)
                    {
                        return false;
                    }
                }
            }
            catch (Exception EX)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true when an HttpClient can be constructed. The instance is neither used nor
        /// kept.
        /// </summary>
        public bool GetHttpClient()
        {
            try
            {
                var client = new HttpClient();
                return true;
            }
            catch (Exception EX)
            {
                return false;
            }
        }
        /// <summary>
        /// Asks the server whether this host's session and licenses are still valid, posting
        /// host_id and pc_serial. If the server answers true with force_deactivate, the browser is
        /// sent to a server URL with cmd=force_deactivate, upid and the encoded deactivation key.
        /// If it answers false, the session is dropped. A non-success HTTP status changes nothing.
        /// It is started from WebView21_NavigationStarting and runs in the background after its
        /// first await.
        /// </summary>
        private async void checkForForceDeactivation(string command, string loggedAccesstoken, List<AppLicense> LicenseList)
        {
            using (HttpClient client = new HttpClient())
            {
                var strHash = AppVersion.GenerateSignature();
                client.DefaultRequestHeaders.Add("signature", strHash);
                // Three headers: a signature from AppVersion.GenerateSignature, a fixed API access
                // token, and the user's token read from token.txt.
                client.DefaultRequestHeaders.Add("accesstoken", "YOUR_API_ACCESS_TOKEN");
                client.DefaultRequestHeaders.Add("loggedaccesstoken", loggedAccesstoken);
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                string APIValidateAPP = BaseURL + "api/app/validate";
                var formData = new Dictionary<string, string>
            {
                {"host_id",LicenseManager.Instance.GetSystemKey()},
                {"pc_serial",LicenseManager.Instance.GetBoardId()}
            };
                var encodedFormData = new FormUrlEncodedContent(formData);
                var responseValidateAPP = await client.PostAsync(APIValidateAPP, encodedFormData);
                var contentValidateAPP = await responseValidateAPP.Content.ReadAsStringAsync();
                client.Dispose();
                try
                {
                    //check if validate app is success
                    if (responseValidateAPP.IsSuccessStatusCode)
                    {
                        JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(contentValidateAPP);
                        var resultKey = jsonResponse["result"].Value<bool>();
                        // result false means the server no longer accepts the session. The token
                        // file and cookies are cleared and, except on a detail page, the anonymous
                        // summary is shown.
                        if (resultKey)
                        {
                            //check if must deactivate
                            var forceDeactivate = jsonResponse["force_deactivate"].Value<bool>();
                            // The message, deactivation_key and upid fields are read on every true
                            // result, even when no deactivation is forced. A missing field throws,
                            // and the catch below swallows it.
                            var resultMessage = jsonResponse["message"].Value<string>();
                            var deactivationKey = jsonResponse["deactivation_key"].Value<string>();
                            byte[] deactivationKeyBytes = System.Text.Encoding.UTF8.GetBytes(deactivationKey);
                            // The key is Base64-encoded and then URL-encoded for the query. The
                            // force_deactivate branch of WebView21_SourceChanged reverses both
                            // steps.
                            string encodedDeactivationKey = HttpUtility.UrlEncode(Convert.ToBase64String(deactivationKeyBytes));
                            string UPID = jsonResponse["upid"].Value<string>();
                            if (forceDeactivate)
                            {
                                // Navigating here hands control to WebView21_SourceChanged. It
                                // applies the key with ActivateLicense and, if that succeeds, asks
                                // the server to detach upid.
                                var newUrl = BaseURL + "?cmd=force_deactivate" + "&upid=" + UPID + "&key=" + encodedDeactivationKey;
                                webView21.CoreWebView2.Navigate(newUrl);
                            }
                        }
                        else
                        {
                            StoreTokenToFile("");
                            webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                            // A detail page keeps showing; every other page is replaced by the
                            // anonymous summary.
                            if(command != "detail")
                            {
                                string strPath1 = GenerateHTMLLicense(LicenseList, "");
                                webView21.CoreWebView2.Navigate(strPath1);
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Overwrites BaseDirectory\token.txt with token, where "" marks the user as logged out.
        /// File.Create makes sure the file exists, and the handle it returns is disposed right away
        /// so WriteAllText can open the file.
        /// </summary>
        private void StoreTokenToFile(string token)
        {
            var outputPath = BaseDirectory + "token.txt";
            if (File.Exists(outputPath) == false)
            {
                File.Create(outputPath).Dispose();
            }
            File.WriteAllText(outputPath, token);
        }
        /// <summary>
        /// Returns the last line of the file, or "" if the file is missing or empty. The bare name
        /// "token.txt" maps into BaseDirectory; any other value is used as a path.
        /// Convert.ToBase64String adds no line breaks, so for the token the last line is the whole
        /// ciphertext.
        /// </summary>
        private string ReadFromFile(string filePath = "token.txt")
        {
            string myString = "";
            if (filePath == "token.txt")
            {
                filePath = BaseDirectory + "token.txt";
            }
            if (File.Exists(filePath))
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        myString = line;
                    }
                }
            }
            else
            {
                myString = "";
            }
            return myString;
        }
        /// <summary>
        /// Runs before every navigation. Online, two cases reload the session from token.txt and
        /// start checkForForceDeactivation: a cmd other than logout, login or force_deactivate, and
        /// opening license.html without a cmd. A cmd=login navigation rebuilds the page with the
        /// bare token. Offline, server Detail links are cancelled and served locally, about.html is
        /// re-pointed at aboutPage, and any other page except blank.html is replaced by the local
        /// summary.
        /// </summary>
        private async void WebView21_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            var url = e.Uri;
            Uri uri = new Uri(url);
            // For a local file URI ending in license.html the last segment is "license.html"; the
            // branches below use it to recognize the generated pages.
            var urlLastSegment = uri.Segments[uri.Segments.Length - 1].ToString();
            string query = new Uri(url).Query;
            NameValueCollection parameters = HttpUtility.ParseQueryString(query);
            // Get the current license list
            List<AppLicense> LicenseList = LicenseManager.Instance.AppLicenseList;
            var loggedInfo = "";
            // Check for the command
            var command = "";
            if (!string.IsNullOrEmpty(parameters["cmd"]))
            {
                command = parameters["cmd"];
            }
            // Check for the internet connection
            if (CheckForInternetConnection())
            {
                // && binds tighter than ||, so the test reads: (cmd present and not logout, login
                // or force_deactivate) or (no cmd and the page is license.html). Example:
                // cmd=licenses and cmd=detail enter here, while cmd=logout matches neither branch
                // and its navigation proceeds untouched.
                if (command != "" &&
                    command != "logout" &&
                    command != "login" &&
                    command != "force_deactivate" ||
                    command == "" && urlLastSegment == "license.html"
                    )
                {
                    // Get the encryption key and IV from the encryption string
                    encryptionString = "YOUR_ENCRYPTION_STRING_PLACEHOLDER_0" + LicenseManager.Instance.GetBoardId();
                    // Key and IV are rebuilt from the board id on each use, in the same way as in
                    // the constructor.
                    string encryptionKey = encryptionString.Substring(encryptionString.Length - 32);
                    string encryptionIV = encryptionString.Substring(encryptionString.Length - 16);

                    // Read the user info from the file
                    string encryptedString = ReadFromFile("token.txt");

                    // An empty token file means logged out, and the branches at the end decide
                    // what to clear and show.
                    if (encryptedString != "")
                    {
                        try
                        {
                            // Decrypt the user info using the encryption key and IV
                            loggedInfo = DecryptString(encryptedString, encryptionKey, encryptionIV);
                            // A token that no longer decrypts, for example after a board id
                            // change, is erased along with the cookies, and the anonymous summary
                            // is shown.
                            if (loggedInfo == null)
                            {

                                loggedInfo = "";
                                StoreTokenToFile("");
                                webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                                string strPath = GenerateHTMLLicense(LicenseList, "");
                                webView21.CoreWebView2.Navigate(strPath);
                            }
                            else
                            {
                                // Parse the user info as JSON
                                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(loggedInfo);
                                var loggedAccesstoken = "";
                                // Check if the JSON object is not null
                                if (jsonObject != null)
                                {
                                    // A record without an accesstoken field throws here and lands
                                    // in the catch, which treats it as a lost session.
                                    loggedAccesstoken = jsonObject["accesstoken"].Value<string>();
                                    // Check if the command is empty and the URL ends with license.html
                                    if (command == "" && urlLastSegment == "license.html")
                                    {
                                        // Opening license.html rebuilds it with the logged-in
                                        // header from the decrypted JSON and points the browser at
                                        // it again.
                                        string strPath = GenerateHTMLLicense(LicenseList, loggedInfo);
                                        webView21.Source = new Uri(strPath);
                                    }
                                    try
                                    {
                                        // checkForForceDeactivation is async void and returns at
                                        // its first await. This catch therefore sees only
                                        // exceptions raised before that point.
                                        checkForForceDeactivation(command, loggedAccesstoken, LicenseList);
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                }
                                else
                                {
                                    StoreTokenToFile("");
                                    webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                                    string strPath = GenerateHTMLLicense(LicenseList, "");
                                    webView21.CoreWebView2.Navigate(strPath);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // Any exception, such as JSON that cannot be parsed, is handled as a
                            // corrupt session: the token and cookies are wiped and the anonymous
                            // summary is shown.
                            StoreTokenToFile("");
                            webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                            string strPath = GenerateHTMLLicense(LicenseList, "");
                            webView21.CoreWebView2.Navigate(strPath);
                        }
                    }
                    else
                    {
                        // Check if the URL ends with license.html
                        if (urlLastSegment == "license.html")
                        {
                            // Clear the file content and load the local HTML file
                            StoreTokenToFile("");
                            // With no stored token, opening license.html regenerates it without
                            // the session header.
                            string strPath = GenerateHTMLLicense(LicenseList, "");
                            webView21.Source = new Uri(strPath);
                        }
                        else if (command == "detail")
                        {
                            // Clear the file content and clear the cookies
                            StoreTokenToFile("");
                            // A detail request without a token only clears the cookies. The
                            // navigation continues, and the server page handles it.
                            webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                        }
                        else
                        {
                            // Clear the file content and clear the cookies
                            StoreTokenToFile("");
                            // Any other cmd without a token resets to the anonymous summary.
                            webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                            string strPath = GenerateHTMLLicense(LicenseList, "");
                            webView21.CoreWebView2.Navigate(strPath);
                        }
                    }
                }
                else if (command == "login")
                {
                    // Get the encryption key and IV from the encryption string
                    encryptionString = "YOUR_ENCRYPTION_STRING_PLACEHOLDER_0" + LicenseManager.Instance.GetBoardId();
                    // For cmd=login with a stored session, the summary is rebuilt from the bare
                    // accesstoken. Its JSON parse in GenerateHTMLLicense fails, so the header
                    // shows the account buttons without the name banner. With an empty token file
                    // nothing happens here, and the navigation goes on to the server login page.
                    string encryptionKey = encryptionString.Substring(encryptionString.Length - 32);
                    string encryptionIV = encryptionString.Substring(encryptionString.Length - 16);
                    // Read the user info from the file
                    string encryptedString = ReadFromFile("token.txt");
                    // Check if the user info is not empty
                    if (encryptedString != "")
                    {
                        try
                        {
                            // Decrypt the user info using the encryption key and IV
                            loggedInfo = DecryptString(encryptedString, encryptionKey, encryptionIV);
                            // Check if the decrypted user info is null
                            if (loggedInfo == null)
                            {
                                loggedInfo = "";
                                StoreTokenToFile("");
                                webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                            }
                            else
                            {
                                // Parse the user info as JSON
                                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(loggedInfo);
                                var loggedAccesstoken = "";
                                // Check if the JSON object is not null
                                if (jsonObject != null)
                                {
                                    loggedAccesstoken = jsonObject["accesstoken"].Value<string>();
                                    string strPath = GenerateHTMLLicense(LicenseList, loggedAccesstoken);
                                    webView21.CoreWebView2.Navigate(strPath);
                                }
                                else
                                {
                                    // Clear the file content and clear the cookies
                                    StoreTokenToFile("");
                                    webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure during decrypt or parse drops the session and falls back
                            // to the anonymous summary.
                            StoreTokenToFile("");
                            webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                            string strPath = GenerateHTMLLicense(LicenseList, "");
                            webView21.CoreWebView2.Navigate(strPath);
                        }
                    }
                }
            }
            else if (url.Contains(BaseURL + @"license/")&& !string.IsNullOrEmpty(parameters["token"]))
            {
                // Cancel the navigation
                e.Cancel = true;
                // Get the last part after / at the end of the URL.
                string lastDirectory = new Uri(url).Segments.LastOrDefault().TrimEnd('/');
                // Offline, a server Detail link cannot load, so it is cancelled and rendered from
                // local license data instead. The app name is the last path segment, URL-decoded.
                // Example: …/license/App%20One?token=… gives "App One".
                string appName = HttpUtility.UrlDecode(lastDirectory);
                // Generate the HTML license page with the app name parameter
                string strPath = GenerateHTMLLicense(LicenseList, loggedInfo, "license_detail", appName);
                webView21.CoreWebView2.Navigate(strPath);
            }
            else
            {
                // Offline, an about.html navigation is re-pointed at the current aboutPage. Any
                // other page apart from blank.html is replaced by the local summary, so remote
                // pages are not shown.
                if (urlLastSegment == "about.html")
                {
                    webView21.Source = new Uri(aboutPage);
                }
                else
                {
                    if (urlLastSegment != "blank.html")
                    {
                        string strPath = GenerateHTMLLicense(LicenseList, "");
                        webView21.Source = new Uri(strPath);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after each change of the browser's source and acts on the query. cmd drives session
        /// and license commands against the server; action drives the buttons of the local pages.
        /// Commands that need the account re-send the request as a signed POST whose token field is
        /// Base64 of "systemKey;accesstoken". Success in an attach, detach or forced deactivation
        /// ends in the restart prompt.
        /// </summary>
        private async void WebView21_SourceChanged(object sender, CoreWebView2SourceChangedEventArgs e)
        {
            // This wipe runs on every source change when login is disallowed, before the origin
            // check below.
            if (AllowLogin == false)
            {
                //save token to file and clear the Webview2 cookies (logout)
                StoreTokenToFile("");
                webView21.CoreWebView2.CookieManager.DeleteAllCookies();
            }
            var url = webView21.Source.ToString();
            var myUri = new Uri(url);
            var query = new Uri(url.ToString()).Query;
            NameValueCollection parameters = HttpUtility.ParseQueryString(query);
            // Cookies are read before the origin check. Only the fallback branch uses them, where
            // it looks for grlss_userdata.
            IReadOnlyList<CoreWebView2Cookie> cookies = await webView21.CoreWebView2.CookieManager.GetCookiesAsync(null);
            List<AppLicense> LicenseList = LicenseManager.Instance.AppLicenseList;
            if (!IsAppOrigin(myUri))
            {
                return;
            }
            // Check if the query string contains a parameter called "cmd"
            if (!string.IsNullOrEmpty(parameters["cmd"]))
            {
                // Get the value of the parameter called "cmd"
                var command = parameters["cmd"];
                // sid, duration and upid come from the server's redirect URL. The attach, detach
                // and force_deactivate branches forward them to the API.
                var subscriptionID = parameters["sid"];
                var duration = parameters["duration"];
                var upid = "";
                try
                {
                    upid = parameters["upid"];
                }
                catch (Exception ex) { }
                if (command == "login")
                {
                    // The login POST carries the system key and the raw ciphertext from token.txt,
                    // joined by a semicolon, Base64-encoded and URL-encoded. Example: system key
                    // ABC with an empty file gives "ABC;", Base64 "QUJDOw==", sent as
                    // QUJDOw%3d%3d.
                    string infoString = LicenseManager.Instance.GetSystemKey() + ";" + ReadFromFile("token.txt");
                    byte[] StringBytes = System.Text.Encoding.UTF8.GetBytes(infoString);
                    string Base64EncodedString = Convert.ToBase64String(StringBytes);
                    string URLEncodedString = HttpUtility.UrlEncode(Base64EncodedString);
                    Uri uri = new Uri(BaseURL);

                    string postData = "token=" + URLEncodedString;
                    MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(postData));

                    // NavigateWithWebResourceRequest makes the browser itself send the POST, so
                    // the server's response, cookies included, lands in this WebView. The
                    // signature header is added to the request.
                    CoreWebView2WebResourceRequest request = webView21.CoreWebView2.Environment.CreateWebResourceRequest(uri.ToString(), "POST", stream, "Content-Type: application/x-www-form-urlencoded");
                    var strHash = AppVersion.GenerateSignature();
                    request.Headers.SetHeader("signature", strHash);
                    webView21.CoreWebView2.NavigateWithWebResourceRequest(request);
                }
                else if (command == "logout")
                {
                    // Logout clears the stored token and cookies and shows the summary without a
                    // session.
                    StoreTokenToFile("");
                    webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                    string strPath = GenerateHTMLLicense(LicenseList, "");
                    webView21.Source = new Uri(strPath);
                }
                else if (command == "home")
                {
                    // cmd=home sends the browser back to the stored summary path.
                    webView21.Source = new Uri(homePage);
                }
                else if (command == "profile")
                {
                    //get loggedInfo
                    encryptionString = "YOUR_ENCRYPTION_STRING_PLACEHOLDER_0" + LicenseManager.Instance.GetBoardId();
                    // Profile needs the decrypted accesstoken to build the signed POST to the
                    // server's profile page.
                    string encryptionKey = encryptionString.Substring(encryptionString.Length - 32);
                    string encryptionIV = encryptionString.Substring(encryptionString.Length - 16);
                    string encryptedString = ReadFromFile("token.txt");
                    string loggedInfo = "";
                    try
                    {
                        // DecryptString returns null for anything it cannot decrypt, and null
                        // leads to the logged-out reset below.
                        loggedInfo = DecryptString(encryptedString, encryptionKey, encryptionIV);
                        if (loggedInfo == null)
                        {
                            loggedInfo = "";
                            StoreTokenToFile("");
                            webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                            string strPath = GenerateHTMLLicense(LicenseList, "");
                            webView21.Source = new Uri(strPath);
                        }
                        else
                        {
                            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(loggedInfo);
                            var displayName = "";
                            var corporate = "";
                            var loggedAccesstoken = "";
                            if (jsonObject != null)
                            {
                                displayName = jsonObject["displayname"].Value<string>();
                                corporate = jsonObject["corporate"].Value<string>();
                                loggedAccesstoken = jsonObject["accesstoken"].Value<string>();
                            }
                            else
                            {
                                StoreTokenToFile("");
                                webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                                string strPath = GenerateHTMLLicense(LicenseList, "");
                                webView21.Source = new Uri(strPath);
                            }
                            string infoString = LicenseManager.Instance.GetSystemKey() + ";" + loggedAccesstoken;
                            byte[] StringBytes = System.Text.Encoding.UTF8.GetBytes(infoString);
                            string Base64EncodedString = Convert.ToBase64String(StringBytes);
                            string URLEncodedString = HttpUtility.UrlEncode(Base64EncodedString);
                            Uri uri = new Uri(BaseURL + "profile");

                            string postData = "token=" + URLEncodedString;
                            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(postData));

                            CoreWebView2WebResourceRequest request = webView21.CoreWebView2.Environment.CreateWebResourceRequest(uri.ToString(), "POST", stream, "Content-Type: application/x-www-form-urlencoded");
                            var strHash = AppVersion.GenerateSignature();
                            request.Headers.SetHeader("signature", strHash);
                            webView21.CoreWebView2.NavigateWithWebResourceRequest(request);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while building the profile request shows an error and returns
                        // to homePage.
                        MessageBox.Show("Error Loading Profile Page", "BRIVATRA Software Suite", MessageBoxButtons.OK);
                        webView21.Source = new Uri(homePage);
                    }
                }
                else if (command == "detail")
                {
                    // The app name is the text after the last '/' and before '?', URL-decoded.
                    // Example: …/license/App%20One?token=X&cmd=detail gives "App One".
                    int lastSlashIndex = url.LastIndexOf('/');
                    string pathAfterLastSlash = url.Substring(lastSlashIndex + 1);
                    string appName = HttpUtility.UrlDecode(pathAfterLastSlash.Split('?')[0]);
                    // token is the license summary that GenerateHTMLLicense placed in the Detail
                    // link, and it is forwarded to the server.
                    var token = parameters["token"];
                    //get loggedInfo
                    encryptionString = "YOUR_ENCRYPTION_STRING_PLACEHOLDER_0" + LicenseManager.Instance.GetBoardId();
                    string encryptionKey = encryptionString.Substring(encryptionString.Length - 32);
                    string encryptionIV = encryptionString.Substring(encryptionString.Length - 16);
                    string encryptedString = ReadFromFile("token.txt");
                    string loggedInfo = "";
                    try
                    {
                        loggedInfo = DecryptString(encryptedString, encryptionKey, encryptionIV);
                        if (loggedInfo == null)
                        {
                            loggedInfo = "";
                            StoreTokenToFile("");
                            webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                            // Without a usable session, the detail page is rendered locally from
                            // license data.
                            string strPath = GenerateHTMLLicense(LicenseList, loggedInfo, "license_detail", appName);
                            webView21.Source = new Uri(strPath);
                        }
                        else
                        {
                            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(loggedInfo);
                            var displayName = "";
                            var corporate = "";
                            var loggedAccesstoken = "";
                            if (jsonObject != null)
                            {
                                displayName = jsonObject["displayname"].Value<string>();
                                corporate = jsonObject["corporate"].Value<string>();
                                loggedAccesstoken = jsonObject["accesstoken"].Value<string>();
                            }
                            else
                            {
                                StoreTokenToFile("");
                                webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                            }
                            string infoString = LicenseManager.Instance.GetSystemKey() +";"+ loggedAccesstoken;
                            byte[] StringBytes = System.Text.Encoding.UTF8.GetBytes(infoString);
                            string Base64EncodedString = Convert.ToBase64String(StringBytes);
                            string URLEncodedString = HttpUtility.UrlEncode(Base64EncodedString);
                            Uri uri = new Uri(BaseURL + "license/" + appName);

                            // The server receives the link's license summary, the Base64
                            // "systemKey;accesstoken" pair, and access=true or access=false taken
                            // from AllowLogin.
                            string postData = "token="+token + "&main="+ URLEncodedString + "&access=" + AllowLogin.ToString().ToLower();
                            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(postData));

                            CoreWebView2WebResourceRequest request = webView21.CoreWebView2.Environment.CreateWebResourceRequest(uri.ToString(), "POST", stream, "Content-Type: application/x-www-form-urlencoded");
                            var strHash = AppVersion.GenerateSignature();
                            request.Headers.SetHeader("signature", strHash);
                            webView21.CoreWebView2.NavigateWithWebResourceRequest(request);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure here also falls back to the locally rendered detail page.
                        string strPath = GenerateHTMLLicense(LicenseList, loggedInfo, "license_detail", appName);
                        webView21.Source = new Uri(strPath);
                    }
                }
                else if (command == "licenses")
                {
                    // The licenses page is posted only when the token decrypts to a JSON record.
                    // Otherwise no request is sent and the page stays as loaded.
                    encryptionString = "YOUR_ENCRYPTION_STRING_PLACEHOLDER_0" + LicenseManager.Instance.GetBoardId();
                    string encryptionKey = encryptionString.Substring(encryptionString.Length - 32);
                    string encryptionIV = encryptionString.Substring(encryptionString.Length - 16);
                    string encryptedString = ReadFromFile("token.txt");
                    string loggedInfo = "";
                    if (encryptedString != "")
                    {
                        loggedInfo = DecryptString(encryptedString, encryptionKey, encryptionIV);
                        if (loggedInfo == null)
                        {
                            loggedInfo = "";
                            StoreTokenToFile("");
                            webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                            string strPath = GenerateHTMLLicense(LicenseList, "");
                            webView21.CoreWebView2.Navigate(strPath);
                        }
                        else
                        {
                            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(loggedInfo);
                            var displayName = "";
                            var corporate = "";
                            var loggedAccesstoken = "";
                            if (jsonObject != null)
                            {
                                displayName = jsonObject["displayname"].Value<string>();
                                corporate = jsonObject["corporate"].Value<string>();
                                loggedAccesstoken = jsonObject["accesstoken"].Value<string>();
                                string infoString = LicenseManager.Instance.GetSystemKey() + ";" + loggedAccesstoken;
                                byte[] StringBytes = System.Text.Encoding.UTF8.GetBytes(infoString);
                                string Base64EncodedString = Convert.ToBase64String(StringBytes);
                                string URLEncodedString = HttpUtility.UrlEncode(Base64EncodedString);
                                Uri uri = new Uri(BaseURL + "licenses");

                                string postData = "token=" + URLEncodedString;
                                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(postData));

                                CoreWebView2WebResourceRequest request = webView21.CoreWebView2.Environment.CreateWebResourceRequest(uri.ToString(), "POST", stream, "Content-Type: application/x-www-form-urlencoded");
                                var strHash = AppVersion.GenerateSignature();
                                request.Headers.SetHeader("signature", strHash);
                                webView21.CoreWebView2.NavigateWithWebResourceRequest(request);
                            }
                        }
                    }

                }

                else if (command == "force_deactivate")
                {
                    // Reached after checkForForceDeactivation navigates here with the key and
                    // upid.
                    using (HttpClient client = new HttpClient())
                    {
                        var deactivationKey = "";
                        try
                        {
                            // The key parameter is URL-decoded, Base64-decoded and read as UTF-8,
                            // which undoes the encoding in checkForForceDeactivation. A malformed
                            // key leaves deactivationKey as "".
                            string encodedDeactivationKey = parameters["key"];
                            byte[] decodedDeactivationKey = System.Convert.FromBase64String(HttpUtility.UrlDecode(encodedDeactivationKey));
                            deactivationKey = System.Text.Encoding.UTF8.GetString(decodedDeactivationKey);
                        }
                        catch (Exception ex)
                        {

                        }
                        Console.WriteLine("Deactivation Key received");
                        // The deactivation key goes through ActivateLicense, and its text result
                        // decides whether the server is then asked to detach.
                        string activationProcess = LicenseManager.Instance.ActivateLicense(deactivationKey);
                        // From Dev Side
                        bool isValid = false;
                        if (!string.IsNullOrEmpty(activationProcess) && activationProcess != "Not a valid license key (NE0001)")
                        {
                            char[] delimiterChars = { ':', '\n' };
                            // The result is split on ':' and on newlines, trimmed, and counts as
                            // valid when an installed license name is followed by an entry other
                            // than "Invalid License". Example: "AppA: Valid\nAppB: Invalid
                            // License" gives [AppA, Valid, AppB, Invalid License]. If AppA is
                            // installed, "Valid" follows it and the result is valid.
                            List<string> responseActivationProcess = activationProcess.Trim().Split(delimiterChars).Select(p => p.Trim()).ToList();
                            foreach (AppLicense lic in LicenseManager.Instance.AppLicenseList)
                            {
                                if (responseActivationProcess.Contains((lic.AppLicenseName)))
                                {
                                    for (var i = 0; i < responseActivationProcess.Count; i++)
                                    {
                                        if (responseActivationProcess[i] == lic.AppLicenseName && responseActivationProcess[i + 1] != "Invalid License")
                                        {
                                            isValid = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // From Release Side
                        if (isValid)
                        {
                            using (HttpClient client1 = new HttpClient())
                            {
                                var strHash = AppVersion.GenerateSignature();
                                // Only the user's access token is needed for the detach call; key
                                // and IV are rebuilt from the board id as elsewhere.
                                encryptionString = "YOUR_ENCRYPTION_STRING_PLACEHOLDER_0" + LicenseManager.Instance.GetBoardId();
                                string encryptionKey = encryptionString.Substring(encryptionString.Length - 32);
                                string encryptionIV = encryptionString.Substring(encryptionString.Length - 16);
                                string encryptedString = ReadFromFile("token.txt");
                                var accesstoken = "";
                                var loggedInfo = "";
                                if (encryptedString != "")
                                {

                                    loggedInfo = DecryptString(encryptedString, encryptionKey, encryptionIV);
                                    if (loggedInfo != null)
                                    {
                                        // Parse the loggedInfo string as a JSON object
                                        JObject jsonObject = JsonConvert.DeserializeObject<JObject>(loggedInfo);
                                        if (jsonObject != null)
                                        {
                                            accesstoken = jsonObject["accesstoken"].Value<string>();
                                        }

                                    }
                                }

                                client1.DefaultRequestHeaders.Add("signature", strHash);
                                client1.DefaultRequestHeaders.Add("accesstoken", "YOUR_API_ACCESS_TOKEN");
                                client1.DefaultRequestHeaders.Add("loggedaccesstoken", accesstoken);
                                // The detach call names the user product (upid) and this host's
                                // system key.
                                string APIDetach = BaseURL + "api/license/detach";
                                var formDataDetach = new Dictionary<string, string>
                                    {
                                        {"user_product_id" , upid},
                                        {"host_id" , LicenseManager.Instance.GetSystemKey()}
                                    };
                                var contentDetach = new FormUrlEncodedContent(formDataDetach);
                                var responseDetach = await client1.PostAsync(APIDetach, contentDetach);
                                client.Dispose();
                                // A failed HTTP status, a false result, or an earlier invalid
                                // activation all lead to the server's license list with detach=0.
                                if (responseDetach.IsSuccessStatusCode)
                                {
                                    string responseContentDetach = await responseDetach.Content.ReadAsStringAsync();
                                    Console.WriteLine("Response: " + responseContentDetach);
                                    JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseContentDetach);
                                    var resultDetach = jsonResponse["result"].Value<bool>();
                                    if (resultDetach)
                                    {
                                        // On confirmation, restartHostApplication.bat from the
                                        // application folder is started, and this handler waits
                                        // for it to exit.
                                        DialogResult result = MessageBox.Show("Product license has been updated. Restart is required for the changes to take effect.", "BRIVATRA Software Suite", MessageBoxButtons.OK, MessageBoxIcon.Question);
                                        if (result == DialogResult.OK)
                                        {
                                            // Code to restart application after activation.
                                            ProcessStartInfo startInfo = new ProcessStartInfo();
                                            startInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "restartHostApplication.bat";
                                            var p = Process.Start(startInfo);
                                            p.WaitForExit();
                                        }
                                    }
                                    else
                                    {
                                        // Insert Deactivation Failed
                                        webView21.Source = new Uri(BaseURL + "licenses?detach=0");
                                        webView21.SourceChanged += WebView21_SourceChanged;
                                    }
                                }
                                else
                                {
                                    // Insert Deactivation Failed
                                    webView21.Source = new Uri(BaseURL + "licenses?detach=0");
                                    webView21.SourceChanged += WebView21_SourceChanged;
                                }
                            }
                        }
                        else
                        {
                            // Insert Deactivation Failed
                            webView21.Source = new Uri(BaseURL + "licenses?detach=0");
                            webView21.SourceChanged += WebView21_SourceChanged;
                        }
                    }
                }

                else
                {
                    // Any other cmd, such as logged, attach or detach, relies on the
                    // grlss_userdata cookie set by the server. Its value is URL-decoded,
                    // Base64-decoded and parsed as JSON with displayname, corporate and
                    // accesstoken.
                    if (cookies.Count > 0)
                    {
                        // Iterate over the cookies
                        foreach (CoreWebView2Cookie c in cookies)
                        {
                            // Check if the cookie name is grlss_userdata
                            if (c.Name == "grlss_userdata")
                            {
                                // Get the base64 encoded string of the cookie value
                                string encodedCookie = c.Value;
                                try
                                {
                                    encodedCookie = HttpUtility.UrlDecode(encodedCookie);
                                }
                                catch (Exception ex)
                                {

                                }
                                // Decode it from base64 to bytes
                                byte[] base64EncodedBytes = System.Convert.FromBase64String(encodedCookie);
                                // Convert it to a string using UTF8 encoding
                                string LoginCookies = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
                                // Check if the string is not empty
                                if (!string.IsNullOrEmpty(LoginCookies))
                                {
                                    try
                                    {
                                        // Parse the string as a JSON object
                                        JObject jsonObject = JsonConvert.DeserializeObject<JObject>(LoginCookies);
                                        // The stored record adds serial, set to the board id, to
                                        // the three cookie fields. It is encrypted with the key
                                        // and IV cut from the encryptionString field, and only the
                                        // logged command writes it to token.txt.
                                        dynamic loggedInfo = new JObject();
                                        loggedInfo.displayname = jsonObject["displayname"].Value<string>();
                                        loggedInfo.corporate = jsonObject["corporate"].Value<string>();
                                        loggedInfo.accesstoken = jsonObject["accesstoken"].Value<string>();
                                        loggedInfo.serial = LicenseManager.Instance.GetBoardId();
                                        string stringLoggedInfo = JsonConvert.SerializeObject(loggedInfo);
                                        string encryptionKey = encryptionString.Substring(encryptionString.Length - 32);
                                        string encryptionIV = encryptionString.Substring(encryptionString.Length - 16);
                                        string encryptedString = EncryptString(stringLoggedInfo, encryptionKey, encryptionIV);
                                        var accesstoken = jsonObject["accesstoken"].Value<string>();
                                        string infoString = LicenseManager.Instance.GetSystemKey() + ";" + accesstoken;
                                        byte[] StringBytes = System.Text.Encoding.UTF8.GetBytes(infoString);
                                        string Base64EncodedString = Convert.ToBase64String(StringBytes);
                                        string URLEncodedString = HttpUtility.UrlEncode(Base64EncodedString);
                                        var strHash = AppVersion.GenerateSignature();
                                        Console.WriteLine("Accesstoken received");
                                        // logged marks a completed server login. The encrypted
                                        // record is saved, and the summary is rebuilt with the
                                        // name banner from the plain JSON.
                                        if (command == "logged")
                                        {
                                            StoreTokenToFile(encryptedString);
                                            string strPath = GenerateHTMLLicense(LicenseList, stringLoggedInfo);
                                            webView21.Source = new Uri(strPath);
                                        }
                                        else if (command == "attach")
                                        {
                                            // attach reads the license key for upid and this host
                                            // from api/license/read and activates it locally. Only
                                            // if the activation text lists a valid installed
                                            // license is the server told to attach, with sid,
                                            // upid, duration and host_id.
                                            using (HttpClient client = new HttpClient())
                                            {
                                                client.DefaultRequestHeaders.Add("signature", strHash);
                                                client.DefaultRequestHeaders.Add("accesstoken", "YOUR_API_ACCESS_TOKEN");
                                                client.DefaultRequestHeaders.Add("loggedaccesstoken", accesstoken);
                                                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                                                var data = new Dictionary<string, string>
                                                {
                                                    { "hostid", LicenseManager.Instance.GetSystemKey() },
                                                    { "upid"  , upid }
                                                };
                                                var APIReadLicenseKey = $"{BaseURL}api/license/read?{string.Join("&", data.Select(x => $"{x.Key}={x.Value}"))}";
                                                var response = await client.GetAsync(APIReadLicenseKey);
                                                var content = await response.Content.ReadAsStringAsync();
                                                client.Dispose();
                                                JObject jsonObjectKey  = JsonConvert.DeserializeObject<JObject>(content);
                                                var resultKey = jsonObjectKey["result"].Value<bool>();
                                                // A false result means the server returned no key
                                                // for this upid and host; only a console line
                                                // records it.
                                                if (resultKey)
                                                {
                                                    var licenseKey = jsonObjectKey["data"]["license_key"].Value<string>();
                                                    Console.WriteLine("License Key received");
                                                    string activationProcess = LicenseManager.Instance.ActivateLicense(licenseKey);
                                                    // From Dev Side
                                                    bool isValid = false;
                                                    if (!string.IsNullOrEmpty(activationProcess) && activationProcess != "Not a valid license key (NE0001)")
                                                    {
                                                        char[] delimiterChars = { ':', '\n' };
                                                        List<string> responseActivationProcess = activationProcess.Trim().Split(delimiterChars).Select(p => p.Trim()).ToList();
                                                        foreach (AppLicense lic in LicenseManager.Instance.AppLicenseList)
                                                        {
                                                            if (responseActivationProcess.Contains((lic.AppLicenseName)))
                                                            {
                                                                for (var i = 0; i < responseActivationProcess.Count; i++)
                                                                {
                                                                    if (responseActivationProcess[i] == lic.AppLicenseName && responseActivationProcess[i + 1] != "Invalid License")
                                                                    {
                                                                        isValid = true;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // From Release Side
                                                    if (isValid)
                                                    {
                                                        using (HttpClient client1 = new HttpClient())
                                                        {
                                                            client1.DefaultRequestHeaders.Add("signature", strHash);
                                                            client1.DefaultRequestHeaders.Add("accesstoken", "YOUR_API_ACCESS_TOKEN");
                                                            client1.DefaultRequestHeaders.Add("loggedaccesstoken", accesstoken);
                                                            // The attach call reports the subscription, user
                                                            // product, duration and host to the server after the
                                                            // local activation succeeded.
                                                            string APIAttach = BaseURL + "api/license/attach";
                                                            var formDataAttach = new Dictionary<string, string>
                                                            {
                                                                {"subscription_id" , subscriptionID},
                                                                {"user_product_id" , upid},
                                                                {"duration" , duration},
                                                                {"host_id" , LicenseManager.Instance.GetSystemKey()}
                                                            };
                                                            var contentAttach = new FormUrlEncodedContent(formDataAttach);
                                                            var responseAttach = await client1.PostAsync(APIAttach, contentAttach);
                                                            client1.Dispose();
                                                            if (responseAttach.IsSuccessStatusCode)
                                                            {
                                                                string responseContentAttach = await responseAttach.Content.ReadAsStringAsync();
                                                                Console.WriteLine("Response: " + responseContentAttach);
                                                                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseContentAttach);
                                                                var resultAttach = jsonResponse["result"].Value<bool>();
                                                                if (resultAttach)
                                                                {
                                                                    DialogResult result = MessageBox.Show("Product license has been updated. Restart is required for the changes to take effect.", "BRIVATRA Software Suite", MessageBoxButtons.OK, MessageBoxIcon.Question);
                                                                    if (result == DialogResult.OK)
                                                                    {
                                                                        // Code to restart application after activation.
                                                                        ProcessStartInfo startInfo = new ProcessStartInfo();
                                                                        startInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "restartHostApplication.bat";
                                                                        var p = Process.Start(startInfo);
                                                                        p.WaitForExit();
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Insert Activation Failed
                                                                    MessageBox.Show("Error Activating License", "BRIVATRA Software Suite", MessageBoxButtons.OK);
                                                                    // A failed attach shows an error and returns to
                                                                    // homePage. The local activation already applied is
                                                                    // not undone here.
                                                                    webView21.Source = new Uri(homePage);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Insert Activation Failed
                                                                MessageBox.Show("Error Activating License", "BRIVATRA Software Suite", MessageBoxButtons.OK);
                                                                webView21.Source = new Uri(homePage);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Insert Activation Failed
                                                        MessageBox.Show("Error Activating License: "+activationProcess, "BRIVATRA Software Suite", MessageBoxButtons.OK);
                                                        webView21.Source = new Uri(homePage);
                                                    }
                                                }
                                                else
                                                {
                                                    Console.WriteLine("Failed to retrieve license key");
                                                }
                                            }
                                        }
                                        else if (command == "detach")
                                        {
                                            // detach repeats the read-and-activate sequence of
                                            // attach and then calls api/license/detach. On any
                                            // failure it shows the server's license list with
                                            // detach=0.
                                            using (HttpClient client = new HttpClient())
                                            {
                                                client.DefaultRequestHeaders.Add("signature", strHash);
                                                client.DefaultRequestHeaders.Add("accesstoken", "YOUR_API_ACCESS_TOKEN");
                                                client.DefaultRequestHeaders.Add("loggedaccesstoken", accesstoken);
                                                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                                                var data = new Dictionary<string, string>
                                                {
                                                    { "hostid", LicenseManager.Instance.GetSystemKey() },
                                                    { "upid"  , upid }
                                                };
                                                var APIReadLicenseKey = $"{BaseURL}api/license/read?{string.Join("&", data.Select(x => $"{x.Key}={x.Value}"))}";
                                                var response = await client.GetAsync(APIReadLicenseKey);
                                                var content = await response.Content.ReadAsStringAsync();
                                                client.Dispose();
                                                JObject jsonObjectKey = JsonConvert.DeserializeObject<JObject>(content);
                                                var resultKey = jsonObjectKey["result"].Value<bool>();
                                                if (resultKey)
                                                {
                                                    var licenseKey = jsonObjectKey["data"]["license_key"].Value<string>();
                                                    Console.WriteLine("License Key received");
                                                    string activationProcess = LicenseManager.Instance.ActivateLicense(licenseKey);
                                                    // From Dev Side
                                                    bool isValid = false;
                                                    if (!string.IsNullOrEmpty(activationProcess) && activationProcess != "Not a valid license key (NE0001)")
                                                    {
                                                        char[] delimiterChars = { ':', '\n' };
                                                        List<string> responseActivationProcess = activationProcess.Trim().Split(delimiterChars).Select(p => p.Trim()).ToList();
                                                        foreach (AppLicense lic in LicenseManager.Instance.AppLicenseList)
                                                        {
                                                            if (responseActivationProcess.Contains((lic.AppLicenseName)))
                                                            {
                                                                for (var i = 0; i < responseActivationProcess.Count; i++)
                                                                {
                                                                    if (responseActivationProcess[i] == lic.AppLicenseName && responseActivationProcess[i + 1] != "Invalid License")
                                                                    {
                                                                        isValid = true;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // From Release Side
                                                    if (isValid)
                                                    {
                                                        using (HttpClient client1 = new HttpClient())
                                                        {
                                                            client1.DefaultRequestHeaders.Add("signature", strHash);
                                                            client1.DefaultRequestHeaders.Add("accesstoken", "YOUR_API_ACCESS_TOKEN");
                                                            client1.DefaultRequestHeaders.Add("loggedaccesstoken", accesstoken);
                                                            string APIDetach = BaseURL + "api/license/detach";
                                                            var formDataDetach = new Dictionary<string, string>
                                                            {
                                                                {"user_product_id" , upid},
                                                                {"host_id" , LicenseManager.Instance.GetSystemKey()}
                                                            };
                                                            var contentDetach = new FormUrlEncodedContent(formDataDetach);
                                                            var responseDetach = await client1.PostAsync(APIDetach, contentDetach);
                                                            client.Dispose();
                                                            if (responseDetach.IsSuccessStatusCode)
                                                            {
                                                                string responseContentDetach = await responseDetach.Content.ReadAsStringAsync();
                                                                Console.WriteLine("Response: " + responseContentDetach);
                                                                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseContentDetach);
                                                                var resultDetach = jsonResponse["result"].Value<bool>();
                                                                if (resultDetach)
                                                                {
                                                                    DialogResult result = MessageBox.Show("Product license has been updated. Restart is required for the changes to take effect.", "BRIVATRA Software Suite", MessageBoxButtons.OK, MessageBoxIcon.Question);
                                                                    if (result == DialogResult.OK)
                                                                    {
                                                                        // Code to restart application after activation.
                                                                        ProcessStartInfo startInfo = new ProcessStartInfo();
                                                                        startInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "restartHostApplication.bat";
                                                                        var p = Process.Start(startInfo);
                                                                        p.WaitForExit();
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Insert Deactivation Failed
                                                                    webView21.Source = new Uri(BaseURL + "licenses?detach=0");
                                                                    webView21.SourceChanged += WebView21_SourceChanged;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Insert Deactivation Failed
                                                                webView21.Source = new Uri(BaseURL + "licenses?detach=0");
                                                                webView21.SourceChanged += WebView21_SourceChanged;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Insert Deactivation Failed
                                                        webView21.Source = new Uri(BaseURL + "licenses?detach=0");
                                                        webView21.SourceChanged += WebView21_SourceChanged;
                                                    }
                                                }
                                                else
                                                {
                                                    Console.WriteLine("Failed to retrieve license key");
                                                }
                                            }
                                        }
                                    }
                                    catch (JsonException ex)
                                    {
                                        // Handle the deserialization error
                                        Console.WriteLine("Deserialization failed. Error: " + ex.Message);
                                    }
                                    break;
                                }
                                // The loop ends after the first grlss_userdata cookie, whether or
                                // not its content could be used.
                                break;
                            }
                        }
                    }
                }
            }
            else if(!string.IsNullOrEmpty(parameters["action"]))
            {
                // action values come from links on the local pages. gotolicensepage is in the
                // about header, download is in the about table, and Activate carries a licensekey
                // parameter.
                switch (parameters["action"])
                {
                    case "gotolicensepage":
                        webView21.Source = new Uri(homePage);
                        break;
                    case "download":
                        var download_url = parameters["url"];
                        // Only an absolute http or https URL is passed to Process.Start, which
                        // opens it with the shell's default handler. Other values are ignored.
                        if (Uri.TryCreate(download_url, UriKind.Absolute, out Uri downloadUri) && (downloadUri.Scheme == Uri.UriSchemeHttp || downloadUri.Scheme == Uri.UriSchemeHttps))
                        {
                            Process.Start(download_url);
                        }
                        // homePage is reassigned to the rebuilt about page, so later home and
                        // gotolicensepage actions in this form lead to the about page.
                        homePage = GenerateHTMLAboutUs(mLicenseList, true);
                        webView21.Source = new Uri(homePage);
                        break;
                    case "Activate":
                        string param1 = HttpUtility.ParseQueryString(myUri.Query).Get("licensekey");
                        if (param1 != "")
                        {
                            // ActivateLicense returns a text report, which the next lines
                            // classify.
                            string activationProcess = LicenseManager.Instance.ActivateLicense(param1);
                            bool Invalid = true;
                            // Invalid starts true. It becomes false only when the text is
                            // non-empty, is not the NE0001 message, contains no "invalid" in any
                            // letter case, does not contain "Not a valid license", and does not
                            // start with "Error". Example: "AppA: Valid" is accepted and leads to
                            // the restart prompt; "Error: expired" and "AppA: Invalid License" are
                            // rejected.
                            if (!string.IsNullOrEmpty(activationProcess) && activationProcess != "Not a valid license key (NE0001)" && activationProcess.ToLower().IndexOf("invalid") < 0)
                            {
                                Invalid = activationProcess.IndexOf("Not a valid license") >= 0 || activationProcess.StartsWith("Error") ? true : false;
                            }
                            if (Invalid)
                            {
                                // A rejected key shows the activation text and returns to
                                // homePage.
                                MessageBox.Show("ERROR: " + activationProcess);
                                webView21.Source = new Uri(homePage);
                            }
                            else
                            {
                                DialogResult result = MessageBox.Show("Product license has been updated.\n" + activationProcess + "\nRestart is required for the changes to take effect.", "BRIVATRA Software Suite", MessageBoxButtons.OK, MessageBoxIcon.Question);
                                if (result == DialogResult.OK)
                                {
                                    // Code to restart application after activation.
                                    ProcessStartInfo startInfo = new ProcessStartInfo();
                                    startInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "restartHostApplication.bat";

                                    var p = Process.Start(startInfo);
                                    p.WaitForExit();
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Please enter valid license key");
                            webView21.Source = new Uri(homePage);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Handler chosen when the connection probe failed during construction. It handles
        /// cmd=home, shows a plain "detail" message for cmd=detail, and runs the same action cases
        /// as the full handler. It does no token, cookie or server work.
        /// </summary>
        private void WebView21_SourceChanged_DotNETIncompatible(object sender, CoreWebView2SourceChangedEventArgs e)
        {
            var url = webView21.Source.ToString();
            var myUri = new Uri(url);
            var query = new Uri(url.ToString()).Query;
            NameValueCollection parameters = HttpUtility.ParseQueryString(query);
            List<AppLicense> LicenseList = LicenseManager.Instance.AppLicenseList;
            // Only local file pages and pages on BaseURL's scheme, host and port are acted on.
            if (!IsAppOrigin(myUri))
            {
                return;
            }

            // Check if the query string contains a parameter called "cmd"
            if (!string.IsNullOrEmpty(parameters["cmd"]))
            {
                // Get the value of the parameter called "cmd"
                var command = parameters["cmd"];
                if (command == "home")
                {
                    webView21.Source = new Uri(homePage);
                }
                else if (command == "detail")
                {
                    MessageBox.Show("detail");
                }
            }
            else if (!string.IsNullOrEmpty(parameters["action"]))
            {
                switch (parameters["action"])
                {
                    case "gotolicensepage":
                        webView21.Source = new Uri(homePage);
                        break;
                    case "download":
                        var download_url = parameters["url"];
                        if (Uri.TryCreate(download_url, UriKind.Absolute, out Uri downloadUri) && (downloadUri.Scheme == Uri.UriSchemeHttp || downloadUri.Scheme == Uri.UriSchemeHttps))
                        {
                            Process.Start(download_url);
                        }
                        homePage = GenerateHTMLAboutUs(mLicenseList, true);
                        webView21.Source = new Uri(homePage);
                        break;
                    case "Activate":
                        string param1 = HttpUtility.ParseQueryString(myUri.Query).Get("licensekey");
                        if (param1 != "")
                        {
                            string activationProcess = LicenseManager.Instance.ActivateLicense(param1);
                            bool Invalid = true;
                            if (!string.IsNullOrEmpty(activationProcess) && activationProcess != "Not a valid license key (NE0001)" && activationProcess.ToLower().IndexOf("invalid") < 0)
                            {
                                Invalid = activationProcess.IndexOf("Not a valid license") >= 0 || activationProcess.StartsWith("Error") ? true : false;
                            }
                            if (Invalid)
                            {
                                MessageBox.Show("ERROR: " + activationProcess);
                                webView21.Source = new Uri(homePage);
                            }
                            else
                            {
                                DialogResult result = MessageBox.Show("Product license has been updated.\n" + activationProcess + "\nRestart is required for the changes to take effect.", "BRIVATRA Software Suite", MessageBoxButtons.OK, MessageBoxIcon.Question);
                                if (result == DialogResult.OK)
                                {
                                    // Code to restart application after activation.
                                    ProcessStartInfo startInfo = new ProcessStartInfo();
                                    startInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "restartHostApplication.bat";

                                    var p = Process.Start(startInfo);
                                    p.WaitForExit();
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Please enter valid license key");
                            webView21.Source = new Uri(homePage);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Maps the license type text to the status shown on the detail page. DEMO, PERM,
        /// PERM_DEVELOPER and SUBSCRIPTION read "Activated", EXPIRED reads "Not Activated", and
        /// anything else, including other letter case, reads "N/A".
        /// </summary>
        private string GetDisplayAppStatus(string AppLicense)
        {
            string strReturn = "";
            switch (AppLicense)
            {
                case "DEMO":
                case "PERM":
                case "PERM_DEVELOPER":
                case "SUBSCRIPTION":
                    strReturn = "Activated";
                    break;
                case "EXPIRED":
                    strReturn = "Not Activated";
                    break;
                default:
                    strReturn = "N/A";
                    break;
            }
            return strReturn;
        }
        private bool IsAppOrigin(Uri uri)
        {
            if (uri.IsFile)
            {
                return true;
            }
            return Uri.TryCreate(BaseURL, UriKind.Absolute, out Uri baseUri)
                && Uri.Compare(uri, baseUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
        }
        /// <summary>
        /// Drops the session and shows the anonymous summary: it clears token.txt and the cookies,
        /// then regenerates license.html.
        /// </summary>
        private void openOfflineLicensePage()
        {
            StoreTokenToFile("");
            webView21.CoreWebView2.CookieManager.DeleteAllCookies();
            List<AppLicense> AppLicenseList = LicenseManager.Instance.AppLicenseList;
            string strPath = GenerateHTMLLicense(AppLicenseList, "");
            webView21.CoreWebView2.Navigate(strPath);
        }
        /// <summary>
        /// AES with the Aes.Create defaults, which are CBC mode and PKCS7 padding. Key and IV are
        /// the UTF-8 bytes of the given strings, and the result is returned as Base64. The 32 and
        /// 16 checks count characters, so a multi-byte character passes them but yields the wrong
        /// byte length, and the Key setter throws. That and every other failure return null.
        /// </summary>
        private static string EncryptString(string plainText, string key, string iv)
        {
            // Check if the inputs are null or empty
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(iv))
            {
                Console.WriteLine("Key and IV cannot be null or empty.");
                return null;
            }

            // Check if the key and IV have valid length
            if (key.Length != 32)
            {
                Console.WriteLine("Invalid key length. AES-256 requires a 32-byte key.");
                return null;
            }
            if (iv.Length != 16)
            {
                Console.WriteLine("Invalid IV length. AES requires a 16-byte IV.");
                return null;
            }

            try
            {
                using (Aes aesAlg = Aes.Create())
                {
                    aesAlg.Key = Encoding.UTF8.GetBytes(key);
                    aesAlg.IV = Encoding.UTF8.GetBytes(iv);
                    ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                    using (MemoryStream msEncrypt = new MemoryStream())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {
                                // The writer and the CryptoStream are disposed before ToArray, so
                                // the final padded block is flushed into the MemoryStream; reading
                                // the buffer earlier would leave it out.
                                swEncrypt.Write(plainText);
                            }
                        }
                        // Return the encrypted string as base64 format
                        return Convert.ToBase64String(msEncrypt.ToArray());
                    }
                }
            }
            catch (CryptographicException ex)
            {
                return null;
            }
            catch (ArgumentException ex)
            {
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Reverses EncryptString with the same key and IV rules. It returns null for a missing or
        /// wrong-length key or IV, for text that is not Base64, and when padding fails. Callers
        /// read null as a lost session and clear token.txt.
        /// </summary>
        private static string DecryptString(string cipherText, string key, string iv)
        {
            // Check if the inputs are null or empty
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(iv))
            {
                Console.WriteLine("Key and IV cannot be null or empty.");
                return null;
            }

            // Check if the key and IV have valid length
            if (key.Length != 32)
            {
                Console.WriteLine("Invalid key length. AES-256 requires a 32-byte key.");
                return null;
            }
            if (iv.Length != 16)
            {
                Console.WriteLine("Invalid IV length. AES requires a 16-byte IV.");
                return null;
            }

            try
            {
                using (Aes aesAlg = Aes.Create())
                {
                    aesAlg.Key = Encoding.UTF8.GetBytes(key);
                    aesAlg.IV = Encoding.UTF8.GetBytes(iv);
                    ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                    // The Base64 ciphertext is decoded in full first; the CryptoStream then
                    // decrypts it as the reader consumes it.
                    using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {
                                // Return the decrypted string
                                return srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (CryptographicException ex)
            {
                return null;
            }
            catch (FormatException ex)
            {
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Runs page selection on a thread-pool thread, so the blocking connection probe and the
        /// file writes stay off the UI thread. Browser calls are marshalled through Invoke. The
        /// AllowLogin parameter shadows the property of the same name. "license" rebuilds the
        /// summary, with the session header only when login is allowed, a token exists and the
        /// server answers. "about" rebuilds the page chosen by currentLicensePage.
        /// </summary>
        public Task redirect(string Page, bool AllowLogin)
        {
            return Task.Run(() =>
            {
                try
                {
                    LicenseManager LicMng = new LicenseManager();
                    List<AppLicense> AppLicenseList = LicenseManager.Instance.AppLicenseList;
                    switch (Page)
                    {
                        // Key and IV are rebuilt here because the field may not have been set by
                        // the constructor in use.
                        case "license":
                            // Get the encryption key and IV from the encryption string
                            encryptionString = "YOUR_ENCRYPTION_STRING_PLACEHOLDER_0" + LicenseManager.Instance.GetBoardId();
                            string encryptionKey = encryptionString.Substring(encryptionString.Length - 32);
                            string encryptionIV = encryptionString.Substring(encryptionString.Length - 16);
                            string loggedAccesstoken = "";
                            string loggedInfo = "";
                            // Check if the user info is not empty
                            if (AllowLogin == true)
                            {
                                // Read the user info from the file
                                string encryptedString = ReadFromFile("token.txt");
                                // The stored session is used only when login is allowed, the file
                                // is non-empty and the connection probe succeeds.
                                if (encryptedString != "" && CheckForInternetConnection())
                                {
                                    // Decrypt the user info using the encryption key and IV
                                    loggedInfo = DecryptString(encryptedString, encryptionKey, encryptionIV);
                                    if (loggedInfo != null)
                                    {
                                        // The full decrypted JSON is passed on, and
                                        // GenerateHTMLLicense reads both the name fields and the
                                        // token from it.
                                        loggedAccesstoken = loggedInfo;
                                    }
                                }
                            }

                            homePage = GenerateHTMLLicense(AppLicenseList, loggedAccesstoken);
                            // Without login rights, the token file is cleared here, while cookie
                            // removal and navigation run on the UI thread.
                            if (AllowLogin == false)
                            {
                                StoreTokenToFile("");
                                this.Invoke((MethodInvoker)delegate ()
                                {
                                    webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                                    webView21.Source = new Uri(homePage);
                                });

                            }
                            else
                            {
                                // With no session, an anonymous license.html is generated again,
                                // the same file as homePage. The browser navigates to it and then
                                // sets Source to homePage.
                                if (loggedInfo == "" || loggedInfo == null)
                                {
                                    StoreTokenToFile("");
                                    string strPath = GenerateHTMLLicense(AppLicenseList, "");
                                    this.Invoke((MethodInvoker)delegate ()
                                    {
                                        webView21.CoreWebView2.CookieManager.DeleteAllCookies();
                                        webView21.CoreWebView2.Navigate(strPath);
                                        webView21.Source = new Uri(homePage);
                                    });
                                }
                                else
                                {
                                    this.Invoke((MethodInvoker)delegate ()
                                    {
                                        webView21.Source = new Uri(homePage);
                                    });

                                }
                            }
                            break;
                        case "about":
                            switch (currentLicensePage)
                            {
                                // For a Login form asked to show "about", the summary is
                                // regenerated and the browser re-initialized with it.
                                case LicensePage.Login:
                                    LicMng = new LicenseManager();
                                    homePage = GenerateHTMLLicense(AppLicenseList);
                                    InitializeBrowser(homePage);
                                    break;
                                case LicensePage.About:
                                    // For an About form, the offline about table is rebuilt from
                                    // mobjApp. thrCheckServer may later replace it with the online
                                    // version.
                                    aboutPage = GenerateHTMLAboutUs(mobjApp, false);
                                    this.Invoke((MethodInvoker)delegate ()
                                    {
                                        webView21.CoreWebView2.Navigate(aboutPage);
                                    });
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            });
        }
        /// <summary>
        /// Runs after construction. LicensePage.Login maps to redirect("license") and
        /// LicensePage.About to redirect("about"). Awaiting the thread-pool task keeps the UI
        /// responsive while pages are generated.
        /// </summary>
        private async void MainLicenseManagement_Load(object sender, EventArgs e)
        {
            switch (currentLicensePage.ToString().ToLower())
            {
                case "login":
                    await redirect("license", AllowLogin);
                    break;
                case "about":
                    await redirect("about", AllowLogin);
                    break;
                default:
                    break;
            }
        }
    }
}
