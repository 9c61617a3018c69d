/*
 * A Windows Forms window hosts a WebView2 browser that shows support-ticket pages generated on
 * local disk and reacts to the query string of whatever page it lands on. Each page is built by
 * joining text read from embedded resources and written to a fixed folder, then opened by its file
 * path. When the current URL carries action=submitcode, the SourceChanged handler validates a
 * support code with a web service, zips the application's logs, settings and reports, and posts
 * the zip. With action=download it saves the zip locally as a .GRLlog file and opens its folder.
 * The steps hand results to each other through CurrentUUID, CurrentSupportCode and
 * CurrentMesssage, so the code check must succeed before an upload can send the uuid it returns.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Web;
using System.Windows;
using System.Windows.Forms;
using AppLicense = AppFrameWork.AppLicense;
using LicenseManager = AppFrameWork.BRIVATRALicenseManager;

namespace BRIVATRA.Server.UserAccountNew
{
    /// <summary>
    /// Form that owns one WebView2 control filling its client area; the four-argument constructor
    /// is the one that sets the application identity and paths that the ticket, upload and download
    /// logic depend on.
    /// </summary>
    public class GRLTIcket : Form
    {

        #region HTML Ticket

        /// <summary>
        /// Start address for the parameterless constructor only; the four-argument constructor
        /// replaces it with the local path of the freshly written ticket.html before the browser is
        /// started.
        /// </summary>
        private string homePage { get; set; } = ServerSettings.Resolve("https://portal.vendor.example/");
        /// <summary>
        /// Fixed absolute folder where ticket.html, success.html and error.html are written; each
        /// page generator creates it if it is missing, and each write overwrites the previous file
        /// of the same name.
        /// </summary>
        private string BaseDirectory { get { return "C:\\BRIVATRA\\Server\\"; } }
        /// <summary>
        /// Name matched against AppLicenseName to pick the license entry, and sent to the server as
        /// app_name and in the code-check query.
        /// </summary>
        private string BaseAppName { get; set; }
        /// <summary>
        /// Version string passed into the code-check query and written into AppMetaData.ini; only
        /// the four-argument constructor sets it.
        /// </summary>
        private string BaseAppVersion { get; set; }
        /// <summary>
        /// Folder name joined after BaseAppPath to form the application root; for example
        /// BaseAppPath "D:\Apps\" and BaseApp "Tool" give "D:\Apps\Tool\AppData\Log\RunStats.txt".
        /// </summary>
        private string BaseApp { get; set; }
        /// <summary>
        /// Parent path of the application folder; the upload and download methods append a trailing
        /// backslash when it lacks one. An empty or null value makes their first index expression
        /// throw, which their outer catch turns into false.
        /// </summary>
        private string BaseAppPath { get; set; }
        /// <summary>
        /// Product uuid returned by a successful HttpCheckCode and cleared when that check fails;
        /// HttpPostZipFile sends it as the uuid field and HttpPostComplete puts it in its query.
        /// </summary>
        private string CurrentUUID { get; set; }
        /// <summary>
        /// Starts as the code typed on the ticket page, then is replaced by the product_supportcode
        /// that a successful HttpCheckCode returns; HttpPostComplete sends this value.
        /// </summary>
        private string CurrentSupportCode { get; set; }
        /// <summary>
        /// Text for the next success or error page: set from server messages, from a fixed
        /// upload-failure text, or from the fixed download instruction.
        /// </summary>
        private string CurrentMesssage { get; set; }

        /// <summary>
        /// Never assigned in this class, so the null check in Dispose skips it and only the base
        /// form's disposal runs.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The browser control; created in InitializeComponent and used by every navigation and
        /// settings call below.
        /// </summary>
        WebView2 webView21;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The WebView2 control is in Controls, so base.Dispose disposes it along with the form
            // even though components stays null.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Always reached, whether or not disposing is true, so the base form releases its own
            // handle.
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            ((System.ComponentModel.ISupportInitialize)(this.webView21)).BeginInit();
            this.SuspendLayout();

            this.webView21.AllowExternalDrop = true;
            this.webView21.CreationProperties = null;
            this.webView21.DefaultBackgroundColor = System.Drawing.Color.White;
            this.webView21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webView21.Location = new System.Drawing.Point(0, 0);
            this.webView21.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.webView21.Name = "webView21";
            this.webView21.Size = new System.Drawing.Size(946, 636);
            this.webView21.TabIndex = 1;
            this.webView21.ZoomFactor = 1;

            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(946, 636);

            this.Controls.Add(this.webView21);
            this.Name = "GRLTIcket";
            this.Text = "GRLTIcket";
            ((System.ComponentModel.ISupportInitialize)(this.webView21)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Opens the homePage address and sizes the window to 60% of the primary screen's pixel
        /// bounds. InitializeBrowser is async void, so the constructor carries on once it first
        /// awaits and the event handlers below are attached while browser creation is still
        /// pending.
        /// </summary>
        public GRLTIcket()
        {
            InitializeComponent();

            // Browser start is requested before the handlers are attached; the navigation itself
            // happens later, after EnsureCoreWebView2Async completes on the UI thread.
            InitializeBrowser(homePage);

            // Both handlers are needed on this path too, so a license URL with a token is still
            // checked for connectivity and action query strings are still acted on.
            this.webView21.NavigationStarting += new EventHandler<CoreWebView2NavigationStartingEventArgs>(this.WebView21_NavigationStarting);
            this.webView21.SourceChanged += new EventHandler<CoreWebView2SourceChangedEventArgs>(this.WebView21_SourceChanged);

            
            // CoreWebView2 exists only after initialization succeeds; on failure it stays null, so
            // settings are touched only inside the success branch.
            this.webView21.CoreWebView2InitializationCompleted += delegate (object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs args)
            {
                if (args.IsSuccess)
                {
                    this.webView21.CoreWebView2.Settings.AreDevToolsEnabled = false;
                }
            };

            // Screen.Bounds are physical pixels, so no DPI correction is applied here; a 1920 by
            // 1080 screen gives a 1152 by 648 window.
            int screenWidth = (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width * 0.6);
            int screenHeigth = (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height * 0.6);

            this.Width = screenWidth;
            this.Height = screenHeigth;
        }

        /// <summary>
        /// Stores the application identity and paths, writes ticket.html and opens it, then locks
        /// down the browser and sizes the window by the DPI stored in the registry. The ticket page
        /// must be written before InitializeBrowser because the browser navigates to that file
        /// path.
        /// </summary>
        public GRLTIcket(string mBaseApp, string mBaseAppPath, string mBaseAppName, string Version)
        {
            InitializeComponent();
            BaseApp = mBaseApp;
            BaseAppPath = mBaseAppPath;
            BaseAppName = mBaseAppName;
            BaseAppVersion = Version;
            // Passing an empty message writes the page with no alert script; homePage becomes the
            // ticket.html path under BaseDirectory.
            homePage = GenerateHTMLTicket("");

            // Like the other constructor, this returns at the first await inside
            // InitializeBrowser; the handlers attached next are in place before the first page is
            // loaded.
            InitializeBrowser(homePage);
            this.webView21.NavigationStarting += new EventHandler<CoreWebView2NavigationStartingEventArgs>(this.WebView21_NavigationStarting);
            this.webView21.SourceChanged += new EventHandler<CoreWebView2SourceChangedEventArgs>(this.WebView21_SourceChanged);

            // Runs once the browser core is ready; the extra settings keep the user from opening
            // developer tools, browser keyboard shortcuts, the default right-click menu or the
            // status bar on the ticket pages.
            this.webView21.CoreWebView2InitializationCompleted += delegate (object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs args)
            {
                if (args.IsSuccess)
                {
                    this.webView21.CoreWebView2.Settings.AreDevToolsEnabled = false;
                    this.webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                    this.webView21.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                    this.webView21.CoreWebView2.Settings.IsStatusBarEnabled = false;
                }
            };

            // 96 is the baseline of a ratio of 1; it is kept when the registry read or parse
            // fails.
            int DpiMultiplier = 96;
            try
            {
                // Registry.GetValue returns null when the key is missing, and int.Parse(null) then
                // throws; a value stored as a number rather than a string fails the cast. Both
                // cases land in the catch.
                DpiMultiplier = int.Parse((string)Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\ThemeManager", "LastLoadedDPI", "96"));

            }
            catch (Exception e)
            {
                // Falls back to a ratio of 1 so the window is still sized from the unscaled screen
                // values.
                DpiMultiplier = 96;
            }

            // For example a stored DPI of 144 gives 144 / 96 = 1.5; float division keeps
            // fractional ratios such as 120 / 96 = 1.25.
            float ratio = (float)DpiMultiplier / 96;

            // SystemParameters reports device-independent units, so multiplying by the ratio gives
            // pixels: a 1280-unit-wide screen at ratio 1.5 gives 1280 * 0.6 * 1.5 = 1152 pixels.
            // Height uses FullPrimaryScreenHeight, the height available to a full-screen window.
            int screenWidth = (int)(System.Windows.SystemParameters.PrimaryScreenWidth * 0.6 * ratio);
            int screenHeigth = (int)(System.Windows.SystemParameters.FullPrimaryScreenHeight * 0.6 * ratio);

            this.Width = screenWidth;
            this.Height = screenHeigth;
        }

        /// <summary>
        /// Creates a browser environment whose profile folder sits under the roaming AppData
        /// folder, so cookies and cache persist between runs. It then waits for the control's core
        /// and only then sets Source. Both constructors pass a non-null url, because UriBuilder
        /// needs one.
        /// </summary>
        private async void InitializeBrowser(string url = null)
        {
            string userDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                       + @"\SoftwareName";
            CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync(
              userDataFolder: userDataFolder);
            // The environment must be passed before the control is first initialized; setting
            // Source earlier would start initialization with a default environment instead.
            await webView21.EnsureCoreWebView2Async(env);
            webView21.Source = new UriBuilder(url).Uri;
        }

        /// <summary>
        /// Writes ticket.html as header asset, then the offline ticket body, then an optional alert
        /// script, then the style block, then the footer and a closing html tag, and returns the
        /// file path. The style, header and footer resources are read outside any try, so a missing
        /// one throws to the caller. Only the body read is guarded, and a failure there leaves the
        /// body empty.
        /// </summary>
        private string GenerateHTMLTicket(string popup_message = "")
        {
            string ticketHTMLBody = "";
            if (!Directory.Exists(BaseDirectory))
            {
                Directory.CreateDirectory(BaseDirectory);
            }
            string strGenHtml = BaseDirectory + "ticket.html";

            // Opening the writer with a path truncates any existing ticket.html, so each call
            // produces a fresh page.
            StreamWriter zWrite = new StreamWriter(strGenHtml);
            var thisAssembly = Assembly.GetExecutingAssembly();
            string resourceName = "BRIVATRA.Server.resources.style.txt";

            string ticketHTMLStyle = "";
            string ticketHTMLasset = "";
            string ticketHTMLfooter = "";

            // GetManifestResourceStream returns null for an unknown resource name, and the
            // StreamReader constructor then throws.
            using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                ticketHTMLStyle = reader.ReadToEnd();
            }

            resourceName = "BRIVATRA.Server.resources.include_support.txt";

            using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                ticketHTMLasset = reader.ReadToEnd();
                // The logo is referenced by a local file path built from the running application's
                // base directory, so it resolves only for pages loaded from disk.
                string asset_html = "<img class='m-1' src='" + AppDomain.CurrentDomain.BaseDirectory + "resources/BRIVATRA-Full-Colored-Logo-resized.png' width='40' height='40' alt=''>";
                // The literal placeholder $$$$$ in the header text is replaced by the logo tag;
                // the ##### placeholder on the next line is removed outright.
                ticketHTMLasset = ticketHTMLasset.Replace("$$$$$", asset_html);
            }
            ticketHTMLasset = ticketHTMLasset.Replace("#####", "");

            resourceName = "BRIVATRA.Server.resources.footer.txt";

            using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                ticketHTMLfooter = reader.ReadToEnd();
            }

            try
            {
                // The ticket form body; it is the only resource read whose failure is swallowed.
                resourceName = "BRIVATRA.Server.resources.ticketbody_offline.txt";

                using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    ticketHTMLBody = reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {

            }

            string popupp = "";
            if (popup_message != "")
            {
                // The message is placed raw inside alert(...), so it must already be a JavaScript
                // expression: passing 'Saved' with its quotes yields alert('Saved'). The
                // constructor passes an empty string, so no script is written there.
                popupp = "<script>alert(" + popup_message + ");</script>";
            }


            // Written in this order: header, body, popup, style, footer, end tag; the success and
            // error generators keep the same sequence minus the popup.
            zWrite.WriteLine(ticketHTMLasset);
            zWrite.WriteLine(ticketHTMLBody);
            zWrite.WriteLine(popupp);
            zWrite.WriteLine(ticketHTMLStyle);
            zWrite.WriteLine(ticketHTMLfooter);
            zWrite.WriteLine("</html>");
            zWrite.Close();
            return strGenHtml;
        }

        /// <summary>
        /// Writes success.html in the same layout as the ticket page, but with the message
        /// HTML-encoded inside an h2 in place of the ticket body, and returns the path. For example
        /// "Done &lt;ok&gt;" is shown as text, encoded as "Done &amp;lt;ok&amp;gt;".
        /// </summary>
        private string GenerateHTMLTicketComplete(string popup_message = "")
        {
            string email_body = "";
            if (!Directory.Exists(BaseDirectory))
            {
                Directory.CreateDirectory(BaseDirectory);
            }
            string strGenHtml = BaseDirectory + "success.html";

            // Overwrites any earlier success.html, so only the latest message is shown.
            StreamWriter zWrite = new StreamWriter(strGenHtml);
            var thisAssembly = Assembly.GetExecutingAssembly();
            string resourceName = "BRIVATRA.Server.resources.style.txt";

            string ticketHTMLStyle = "";
            string ticketHTMLasset = "";
            string ticketHTMLfooter = "";

            using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                ticketHTMLStyle = reader.ReadToEnd();
            }

            resourceName = "BRIVATRA.Server.resources.include_support.txt";

            using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                ticketHTMLasset = reader.ReadToEnd();
                string asset_html = "<img class='m-1' src='" + AppDomain.CurrentDomain.BaseDirectory + "resources/BRIVATRA-Full-Colored-Logo-resized.png' width='40' height='40' alt=''>";
                ticketHTMLasset = ticketHTMLasset.Replace("$$$$$", asset_html);
            }
            ticketHTMLasset = ticketHTMLasset.Replace("#####", "");

            resourceName = "BRIVATRA.Server.resources.footer.txt";

            using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                ticketHTMLfooter = reader.ReadToEnd();
            }

            // HtmlEncode keeps server or query-string text from being read as markup; an empty
            // message gives an empty heading.
            email_body = "<div><h2>" + HttpUtility.HtmlEncode(popup_message) + "</h2></div>";


            zWrite.WriteLine(ticketHTMLasset);
            zWrite.WriteLine(email_body);
            zWrite.WriteLine(ticketHTMLStyle);
            zWrite.WriteLine(ticketHTMLfooter);
            zWrite.WriteLine("</html>");
            zWrite.Close();
            return strGenHtml;
        }

        /// <summary>
        /// Writes error.html with the encoded message in a red heading and a button that goes back
        /// to ticket.html, and returns the path.
        /// </summary>
        private string GenerateHTMLTicketError(string popup_message = "")
        {
            string email_body = "";
            if (!Directory.Exists(BaseDirectory))
            {
                Directory.CreateDirectory(BaseDirectory);
            }
            string strGenHtml = BaseDirectory + "error.html";

            // Truncates any earlier error.html in the shared folder.
            StreamWriter zWrite = new StreamWriter(strGenHtml);
            var thisAssembly = Assembly.GetExecutingAssembly();
            string resourceName = "BRIVATRA.Server.resources.style.txt";

            string ticketHTMLStyle = "";
            string ticketHTMLasset = "";
            string ticketHTMLfooter = "";

            using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                ticketHTMLStyle = reader.ReadToEnd();
            }

            resourceName = "BRIVATRA.Server.resources.include_support.txt";

            using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                ticketHTMLasset = reader.ReadToEnd();
                string asset_html = "<img class='m-1' src='" + AppDomain.CurrentDomain.BaseDirectory + "resources/BRIVATRA-Full-Colored-Logo-resized.png' width='40' height='40' alt=''>";
                ticketHTMLasset = ticketHTMLasset.Replace("$$$$$", asset_html);
            }
            ticketHTMLasset = ticketHTMLasset.Replace("#####", "");

            resourceName = "BRIVATRA.Server.resources.footer.txt";

            using (Stream stream = thisAssembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                ticketHTMLfooter = reader.ReadToEnd();
            }

            // The same encoding as the success page applies; a null message is encoded as an empty
            // string.
            email_body = "<div><h2 style='color:red;font-weight:bold;'>" + HttpUtility.HtmlEncode(popup_message) + "</h2></div>";
            email_body += "<div class='text-center'><button id = 'submitTicket'  onclick='myFunction()'  class='btn btn-secondary text-center mt-2'>Submit Again</button></div>";
            // The relative ticket.html link resolves because error.html is written to the same
            // folder; the ticket page exists there once the four-argument constructor has run.
            email_body += "<script>function myFunction(){window.location.href = \"ticket.html\";}</script>";



            zWrite.WriteLine(ticketHTMLasset);
            zWrite.WriteLine(email_body);
            zWrite.WriteLine(ticketHTMLStyle);
            zWrite.WriteLine(ticketHTMLfooter);
            zWrite.WriteLine("</html>");
            zWrite.Close();
            return strGenHtml;
        }

   

        /// <summary>
        /// Collects logs into a fresh LogTemp folder, zips it beside that folder, posts the zip,
        /// then reports completion, returning true only when both server calls report error "0".
        /// CurrentUUID must already be set by a successful HttpCheckCode, since the post sends it.
        /// Any unguarded failure in the outer block is swallowed and the method returns false.
        /// </summary>
        public async System.Threading.Tasks.Task<Boolean> UploadTicketInfo()
        {
            try
            {

                // Ensures a separator before BaseApp: "D:\Apps" becomes "D:\Apps\", while
                // "D:\Apps\" is left alone.
                if(BaseAppPath[BaseAppPath.Length - 1] != '\\')
                {
                    BaseAppPath = BaseAppPath + @"\";
                }

                string PathRunStat = BaseAppPath + BaseApp + @"\AppData\Log\RunStats.txt";
                string PathDebugLog = BaseAppPath + BaseApp + @"\AppData\Log\DebugConsole.txt";
                string PathPropertyLog = BaseAppPath + BaseApp + @"\AppData\PropertyFile.ini";
                string PathReport = BaseAppPath + BaseApp + @"\AppData\Report";
                string PathReportData = BaseAppPath + BaseApp + @"\AppData\Report\Data";
                string PathReportResult = BaseAppPath + BaseApp + @"\AppData\Report\Result";

                // Report staging folder sits inside LogTemp so it can be zipped and then removed
                // before LogTemp itself is zipped.
                string ReportTempDirectory = BaseAppPath + BaseApp + @"\AppData\Log\LogTemp\Report";

                string LogTempDirectory = BaseAppPath + BaseApp + @"\AppData\Log\LogTemp";
                // The final zip is placed beside LogTemp, not inside it, so the zip is never added
                // into itself.
                string LogTempDirectoryZip = BaseAppPath + BaseApp + @"\AppData\Log\LogTemp.zip";

                string PathBackupLog = BaseAppPath + BaseApp + @"\AppData\Log\BackupConsole";

                // Deleting and recreating LogTemp makes sure files from an earlier run are not
                // uploaded again.
                if (!Directory.Exists(LogTempDirectory))
                {
                    Directory.CreateDirectory(LogTempDirectory);
                }
                else
                {
                    Directory.Delete(LogTempDirectory, true);
                    Directory.CreateDirectory(LogTempDirectory);
                }

                // Each source file is optional: a missing or locked file is skipped and the
                // remaining steps still run.
                try
                {
                    File.Copy(PathRunStat, LogTempDirectory + @"\RunStats.txt", true);
                }
                catch (Exception x)
                {
                }

                try
                {
                    File.Copy(PathDebugLog, LogTempDirectory + @"\DebugConsole.txt", true);
                }
                catch (Exception x)
                {
                }

                try
                {
                    File.Copy(PathPropertyLog, LogTempDirectory + @"\PropertyFile.ini", true);
                }
                catch (Exception x)
                {
                }


                // When a Report folder exists, its Data and Result subfolders are copied to
                // staging, zipped into Report.GRLZIP inside LogTemp, and the staging copy is
                // deleted so only the zip is uploaded. Any failure skips the report but not the
                // upload.
                try
                {
                    if (Directory.Exists(PathReport))
                    {
                  
                        if (!Directory.Exists(ReportTempDirectory))
                        {
                            Directory.CreateDirectory(ReportTempDirectory);
                        }

                        if (Directory.Exists(PathReportData))
                        {
                            await this.CopyDirectory(PathReportData, ReportTempDirectory+@"\Data", true);
                        }

                        if (Directory.Exists(PathReportResult))
                        {
                            await this.CopyDirectory(PathReportResult, ReportTempDirectory + @"\Result", true);
                        }

                        // ZipFile.CreateFromDirectory throws if the target exists; LogTemp was
                        // just recreated, so Report.GRLZIP cannot already be there.
                        ZipFile.CreateFromDirectory(ReportTempDirectory, LogTempDirectory + @"\Report.GRLZIP");
                        Directory.Delete(ReportTempDirectory, true);
                    }
                  
                }
                catch (Exception x)
                {
                }

                // The backup console folder is zipped straight from its source without staging;
                // failure only drops it from the upload.
                try
                {
                    if (Directory.Exists(PathBackupLog))
                    {
                        ZipFile.CreateFromDirectory(PathBackupLog, LogTempDirectory + @"\BackupConsole.GRLZIP");
                    }
                }
                catch (Exception x)
                {
                }


                // An earlier LogTemp.zip must be removed first because CreateFromDirectory will
                // not overwrite an existing file.
                if (File.Exists(LogTempDirectoryZip))
                {
                    File.Delete(LogTempDirectoryZip);
                }

                // Outside any inner try: if this zip cannot be created, the outer catch ends the
                // method with false.
                ZipFile.CreateFromDirectory(LogTempDirectory, LogTempDirectoryZip);

                try
                {
                    // The first argument is an empty access token, and the post_action value tells
                    // the server which kind of data this is.
                    System.Boolean result = await this.HttpPostZipFile("", LogTempDirectoryZip, "post_runstat_log");

                    if (!result)
                    {
                        return false;
                    }
                }
                catch (Exception x)
                {
                    return false;
                }


                try
                {
                    // Runs only after the zip post returned true; its result becomes the method's
                    // result and its server message is left in CurrentMesssage for the success
                    // page.
                    System.Boolean rt = await this.HttpPostComplete();
                    return rt;
                }
                catch (Exception x)
                {
                    return false;
                }
            }
            catch (Exception x)
            {
            }

            // Reached only when the outer catch swallowed an exception.
            return false;
        }

        /// <summary>
        /// Same sequence as UploadTicketInfo but gathers only RunStats.txt, DebugConsole.txt and
        /// PropertyFile.ini, with no report or backup-console archives. It has the same dependency
        /// on CurrentUUID and the same true-only-when-both-posts-succeed result.
        /// </summary>
        public async System.Threading.Tasks.Task<Boolean> UploadTicketInfo_bk()
        {
            try
            {

                if (BaseAppPath[BaseAppPath.Length - 1] != '\\')
                {
                    BaseAppPath = BaseAppPath + @"\";
                }

                string PathRunStat = BaseAppPath + BaseApp + @"\AppData\Log\RunStats.txt";
                string PathDebugLog = BaseAppPath + BaseApp + @"\AppData\Log\DebugConsole.txt";
                string PathPropertyLog = BaseAppPath + BaseApp + @"\AppData\PropertyFile.ini";

                string LogTempDirectory = BaseAppPath + BaseApp + @"\AppData\Log\LogTemp";
                string LogTempDirectoryZip = BaseAppPath + BaseApp + @"\AppData\Log\LogTemp.zip";


                // Recreated empty so earlier files are not included again.
                if (!Directory.Exists(LogTempDirectory))
                {
                    Directory.CreateDirectory(LogTempDirectory);
                }
                else
                {
                    Directory.Delete(LogTempDirectory, true);
                    Directory.CreateDirectory(LogTempDirectory);
                }


                try
                {
                    File.Copy(PathRunStat, LogTempDirectory + @"\RunStats.txt", true);
                }
                catch (Exception x)
                {
                }

                try
                {
                    File.Copy(PathDebugLog, LogTempDirectory + @"\DebugConsole.txt", true);
                }
                catch (Exception x)
                {
                }

                try
                {
                    File.Copy(PathPropertyLog, LogTempDirectory + @"\PropertyFile.ini", true);
                }
                catch (Exception x)
                {
                }

                // Removed first because the zip call below cannot overwrite it.
                if (File.Exists(LogTempDirectoryZip))
                {
                    File.Delete(LogTempDirectoryZip);
                }

                ZipFile.CreateFromDirectory(LogTempDirectory, LogTempDirectoryZip);

                try
                {
                    System.Boolean result = await this.HttpPostZipFile("", LogTempDirectoryZip, "post_runstat_log");

                    if (!result)
                    {
                        return false;
                    }
                }
                catch (Exception x)
                {
                    return false;
                }


                try
                {
                    System.Boolean rt = await this.HttpPostComplete();
                    return rt;
                }
                catch (Exception x)
                {
                    return false;
                }
            }
            catch (Exception x)
            {
            }

            return false;
        }

        /// <summary>
        /// Writes AppMetaData.ini with license details, gathers it with the logs, reports and
        /// backup console into LogTemp, then zips that folder. The zip is renamed to
        /// LogInfo.GRLlog, copied into a fresh AppData\LogInfo folder, and that folder is opened
        /// for the user. Nothing is sent over the network. It returns true once the zip exists,
        /// even if the rename, copy or open step fails.
        /// </summary>
        public async System.Threading.Tasks.Task<Boolean> downloadTicketInfo()
        {
            try
            {

                if (BaseAppPath[BaseAppPath.Length - 1] != '\\')
                {
                    BaseAppPath = BaseAppPath + @"\";
                }

                string PathRunStat = BaseAppPath + BaseApp + @"\AppData\Log\RunStats.txt";
                string PathDebugLog = BaseAppPath + BaseApp + @"\AppData\Log\DebugConsole.txt";
                string PathPropertyLog = BaseAppPath + BaseApp + @"\AppData\PropertyFile.ini";
                // Written here before the copy step below, so the bundle always holds the metadata
                // written during this call.
                string PathMetaData = BaseAppPath + BaseApp + @"\AppData\AppMetaData.ini";

                string PathReport = BaseAppPath + BaseApp + @"\AppData\Report";
                string PathReportData = BaseAppPath + BaseApp + @"\AppData\Report\Data";
                string PathReportResult = BaseAppPath + BaseApp + @"\AppData\Report\Result";

                string ReportTempDirectory = BaseAppPath + BaseApp + @"\AppData\Log\LogTemp\Report";

                string LogTempDirectory = BaseAppPath + BaseApp + @"\AppData\Log\LogTemp";
                string LogTempDirectoryZip = BaseAppPath + BaseApp + @"\AppData\Log\LogTemp.zip";
                // The zip is renamed to this extension; its content is still a zip archive.
                string LogTempDirectoryBRIVATRALog = BaseAppPath + BaseApp + @"\AppData\Log\LogInfo.GRLlog";

                string PathBackupLog = BaseAppPath + BaseApp + @"\AppData\Log\BackupConsole";

                try
                {
                    //Create a new StreamWriter
                    StreamWriter sw = new StreamWriter(PathMetaData);
                    // The first license whose AppLicenseName equals BaseAppName supplies the
                    // values; when none matches, all four are written as empty strings.
                    List<AppLicense> LicenseList = LicenseManager.Instance.AppLicenseList;

                    String LicenseType = "";
                    String DaysLeft = "";
                    String ActivationType = "";
                    String SerialNo = "";

                    foreach (AppLicense ll in LicenseList)
                    {
                        if (ll.AppLicenseName == BaseAppName)
                        {
                            LicenseType = ll.License.ToString();
                            DaysLeft = ll.NumberOfDaysLeft.ToString();
                            ActivationType = ll.LicenseLockType.ToString();
                            SerialNo = LicenseManager.Instance.GetBoardId();
                            break;
                        }
                    }

                    // One key=value line per field, in a fixed order; for example App=Tool, then
                    // Version=2.1, and so on.
                    sw.WriteLine("App=" + BaseAppName);
                    sw.WriteLine("Version=" + BaseAppVersion);
                    sw.WriteLine("LicenseType=" + LicenseType);
                    sw.WriteLine("ActivationType=" + ActivationType);
                    sw.WriteLine("DaysLeft=" + DaysLeft);
                    sw.WriteLine("SerialNo=" + SerialNo);
                    sw.Close();
                }
                catch (Exception x)
                {
                }

                // LogTemp is cleared so only files from this call are bundled.
                if (!Directory.Exists(LogTempDirectory))
                {
                    Directory.CreateDirectory(LogTempDirectory);
                }
                else
                {
                    Directory.Delete(LogTempDirectory, true);
                    Directory.CreateDirectory(LogTempDirectory);
                }


                try
                {
                    File.Copy(PathRunStat, LogTempDirectory + @"\RunStats.txt", true);
                }
                catch (Exception x)
                {
                }

                try
                {
                    File.Copy(PathDebugLog, LogTempDirectory + @"\DebugConsole.txt", true);
                }
                catch (Exception x)
                {
                }

                try
                {
                    File.Copy(PathPropertyLog, LogTempDirectory + @"\PropertyFile.ini", true);
                }
                catch (Exception x)
                {
                }

                // Copies the metadata file written above; if that write failed, an earlier
                // metadata file or none at all is included.
                try
                {
                    File.Copy(PathMetaData, LogTempDirectory + @"\AppMetaData.ini", true);
                }
                catch (Exception x)
                {
                }

                // Same report staging as in UploadTicketInfo: Data and Result are copied, zipped
                // to Report.GRLZIP inside LogTemp, and the staging folder is deleted.
                try
                {
                    if (Directory.Exists(PathReport))
                    {

                        if (!Directory.Exists(ReportTempDirectory))
                        {
                            Directory.CreateDirectory(ReportTempDirectory);
                        }

                        if (Directory.Exists(PathReportData))
                        {
                            await this.CopyDirectory(PathReportData, ReportTempDirectory + @"\Data", true);
                        }

                        if (Directory.Exists(PathReportResult))
                        {
                            await this.CopyDirectory(PathReportResult, ReportTempDirectory + @"\Result", true);
                        }

                        ZipFile.CreateFromDirectory(ReportTempDirectory, LogTempDirectory + @"\Report.GRLZIP");
                        Directory.Delete(ReportTempDirectory, true);
                    }

                }
                catch (Exception x)
                {
                }

                try
                {
                    if (Directory.Exists(PathBackupLog))
                    {
                        ZipFile.CreateFromDirectory(PathBackupLog, LogTempDirectory + @"\BackupConsole.GRLZIP");
                    }
                }
                catch (Exception x)
                {
                }


                // Both the zip and the .GRLlog target are removed first, because
                // CreateFromDirectory and File.Move both fail when their destination already
                // exists.
                if (File.Exists(LogTempDirectoryZip))
                {
                    File.Delete(LogTempDirectoryZip);
                }


                if (File.Exists(LogTempDirectoryBRIVATRALog))
                {
                    File.Delete(LogTempDirectoryBRIVATRALog);
                }

                // Unguarded: if zipping fails, the outer catch returns false and no message is
                // set.
                ZipFile.CreateFromDirectory(LogTempDirectory, LogTempDirectoryZip);

                try
                {

                    // Renaming rather than zipping again keeps the same archive under the .GRLlog
                    // name.
                    File.Move(LogTempDirectoryZip, LogTempDirectoryBRIVATRALog);

                    String LogInfoDirectory = BaseAppPath + BaseApp + @"\AppData\LogInfo";
                    String LogInfoDirectoryBRIVATRALog = BaseAppPath + BaseApp + @"\AppData\LogInfo\LogInfo.GRLlog";

                    // LogInfo is recreated empty so the folder the user sees holds only the new
                    // file.
                    if (!Directory.Exists(LogInfoDirectory))
                    {
                        Directory.CreateDirectory(LogInfoDirectory);
                    }
                    else
                    {
                        Directory.Delete(LogInfoDirectory, true);
                        Directory.CreateDirectory(LogInfoDirectory);
                    }


                    File.Copy(LogTempDirectoryBRIVATRALog, LogInfoDirectoryBRIVATRALog);

                    // Asks the system to open the folder so the user can pick up the file; a
                    // failure here is swallowed and the method still returns true.
                    System.Diagnostics.Process.Start(LogInfoDirectory);
                }
                catch (Exception x)
                {
                }

                // Shown on the success page that the download branch of the SourceChanged handler
                // generates.
                CurrentMesssage = "Please share the .GRLlog file to your support representative";

                return true;

            }
            catch (Exception x)
            {
                // Only unguarded steps reach here, such as the path indexing, folder reset or zip
                // creation.
                return false;
            }
        }

        /// <summary>
        /// Same as downloadTicketInfo except that only the three log and settings files plus
        /// AppMetaData.ini are bundled, with no report or backup-console archives; it also saves
        /// LogInfo.GRLlog into a fresh LogInfo folder and opens it.
        /// </summary>
        public async System.Threading.Tasks.Task<Boolean> downloadTicketInfo_bk()
        {
            try
            {

                if (BaseAppPath[BaseAppPath.Length - 1] != '\\')
                {
                    BaseAppPath = BaseAppPath + @"\";
                }

                string PathRunStat = BaseAppPath + BaseApp + @"\AppData\Log\RunStats.txt";
                string PathDebugLog = BaseAppPath + BaseApp + @"\AppData\Log\DebugConsole.txt";
                string PathPropertyLog = BaseAppPath + BaseApp + @"\AppData\PropertyFile.ini";
                string PathMetaData = BaseAppPath + BaseApp + @"\AppData\AppMetaData.ini";

                string LogTempDirectory = BaseAppPath + BaseApp + @"\AppData\Log\LogTemp";
                string LogTempDirectoryZip = BaseAppPath + BaseApp + @"\AppData\Log\LogTemp.zip";
                string LogTempDirectoryBRIVATRALog = BaseAppPath + BaseApp + @"\AppData\Log\LogInfo.GRLlog";


                try
                {
                    //Create a new StreamWriter
                    StreamWriter sw = new StreamWriter(PathMetaData);
                    // First license matching BaseAppName fills the fields; no match leaves them
                    // empty.
                    List<AppLicense> LicenseList = LicenseManager.Instance.AppLicenseList;

                    String LicenseType = "";
                    String DaysLeft = "";
                    String ActivationType = "";
                    String SerialNo = "";

                    foreach (AppLicense ll in LicenseList)
                    {
                        if (ll.AppLicenseName == BaseAppName)
                        {
                            LicenseType = ll.License.ToString();
                            DaysLeft = ll.NumberOfDaysLeft.ToString();
                            ActivationType = ll.LicenseLockType.ToString();
                            SerialNo = LicenseManager.Instance.GetBoardId();
                            break;
                        }
                    }

                    sw.WriteLine("App=" + BaseAppName);
                    sw.WriteLine("Version=" + BaseAppVersion);
                    sw.WriteLine("LicenseType=" + LicenseType);
                    sw.WriteLine("ActivationType=" + ActivationType);
                    sw.WriteLine("DaysLeft=" + DaysLeft);
                    sw.WriteLine("SerialNo=" + SerialNo);
                    sw.Close();
                }
                catch (Exception x)
                {
                }

                if (!Directory.Exists(LogTempDirectory))
                {
                    Directory.CreateDirectory(LogTempDirectory);
                }
                else
                {
                    Directory.Delete(LogTempDirectory, true);
                    Directory.CreateDirectory(LogTempDirectory);
                }


                try
                {
                    File.Copy(PathRunStat, LogTempDirectory + @"\RunStats.txt", true);
                }
                catch (Exception x)
                {
                }

                try
                {
                    File.Copy(PathDebugLog, LogTempDirectory + @"\DebugConsole.txt", true);
                }
                catch (Exception x)
                {
                }

                try
                {
                    File.Copy(PathPropertyLog, LogTempDirectory + @"\PropertyFile.ini", true);
                }
                catch (Exception x)
                {
                }

                try
                {
                    File.Copy(PathMetaData, LogTempDirectory + @"\AppMetaData.ini", true);
                }
                catch (Exception x)
                {
                }


                // Both targets are cleared first because the zip and the move cannot overwrite.
                if (File.Exists(LogTempDirectoryZip))
                {
                    File.Delete(LogTempDirectoryZip);
                }


                if (File.Exists(LogTempDirectoryBRIVATRALog))
                {
                    File.Delete(LogTempDirectoryBRIVATRALog);
                }

                ZipFile.CreateFromDirectory(LogTempDirectory, LogTempDirectoryZip);

                try
                {

                    // Same archive, new extension; a failure here skips the LogInfo copy but the
                    // method still returns true.
                    File.Move(LogTempDirectoryZip, LogTempDirectoryBRIVATRALog);

                    String LogInfoDirectory = BaseAppPath + BaseApp + @"\AppData\LogInfo";
                    String LogInfoDirectoryBRIVATRALog = BaseAppPath + BaseApp + @"\AppData\LogInfo\LogInfo.GRLlog";

                    if (!Directory.Exists(LogInfoDirectory))
                    {
                        Directory.CreateDirectory(LogInfoDirectory);
                    }
                    else
                    {
                        Directory.Delete(LogInfoDirectory, true);
                        Directory.CreateDirectory(LogInfoDirectory);
                    }


                    File.Copy(LogTempDirectoryBRIVATRALog, LogInfoDirectoryBRIVATRALog);

                    System.Diagnostics.Process.Start(LogInfoDirectory);
                }
                catch (Exception x)
                {
                }

                CurrentMesssage = "Please share the .GRLlog file to your support representative";

                return true;

            }
            catch (Exception x)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies every file in sourceDir into destinationDir, creating it if needed, then repeats
        /// for each subfolder when recursive is true. A failure on one file stops the remaining
        /// files of that folder but not the subfolders. An error reading the source folder is
        /// printed and ends the copy quietly.
        /// </summary>
        private async System.Threading.Tasks.Task CopyDirectory(string sourceDir, string destinationDir, bool recursive)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(sourceDir);
                // Subfolders are listed before any copying; a missing source throws here and goes
                // to the outer catch.
                DirectoryInfo[] dirs = dir.GetDirectories();

                // If the destination directory doesn't exist, create it.
                if (!Directory.Exists(destinationDir))
                {
                    Directory.CreateDirectory(destinationDir);
                }

                // Get the files in the directory and copy them to the new location.
                try
                {
                    foreach (FileInfo file in dir.GetFiles())
                    {
                        string targetFilePath = Path.Combine(destinationDir, file.Name);
                        // Paths longer than 220 characters get the \\?\ prefix, which lets Win32
                        // file calls go past the usual 260-character limit; for example a
                        // 230-character target becomes \\?\ followed by the same path.
                        if (targetFilePath.Count() > 220)
                        {
                            targetFilePath = @"\\?\" + targetFilePath;
                        }

                        // FileInfo.CopyTo without an overwrite flag throws when the target exists,
                        // so an existing file is deleted first.
                        if (File.Exists(targetFilePath))
                        {
                            var fi2 = new FileInfo(targetFilePath);
                            fi2.Delete();
                        }

                        file.CopyTo(targetFilePath);
                    }
                }
                catch (Exception x)
                {
                }

                // If recursive and copying subdirectories, recursively call this method.
                if (recursive)
                {
                    foreach (DirectoryInfo subDir in dirs)
                    {
                        string newDestinationDir = Path.Combine(destinationDir, subDir.Name);
                        // The returned task is not awaited; because the method contains no await,
                        // each recursive call runs to completion before it returns, so subfolders
                        // are still copied in order.
                        this.CopyDirectory(subDir.FullName, newDestinationDir, true);
                       
                    }
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }

        }



        /// <summary>
        /// Public entry for the code check; besides the returned flag it leaves CurrentUUID,
        /// CurrentSupportCode and CurrentMesssage set as HttpCheckCode decided.
        /// </summary>
        public async System.Threading.Tasks.Task<Boolean> CheckSupportCode(string Code, string AppName, string LicenseType, string ActivationType, string DayLeft, string PCSerial, string Version)
        {
            Boolean status = await this.HttpCheckCode(Code, AppName, LicenseType, ActivationType, DayLeft, PCSerial, Version);
            return status;
        }

        /// <summary>
        /// Posts the zip as multipart form data with a signature header and reads the JSON reply,
        /// returning true only on a success status whose error field is "0". Only JsonException is
        /// caught here, so network failures, a null CurrentUUID or a reply without an error field
        /// throw to the caller. The accesstoken argument is not used in the request.
        /// </summary>
        private async System.Threading.Tasks.Task<Boolean> HttpPostZipFile(string accesstoken, string strZip, string strDataType)
        {
            try
            {
                string strHash = AppVersion.GenerateSignature();
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("signature", strHash);
                    string APIAttach = ServerSettings.Resolve("https://access.vendor.example?");

                    // The whole archive is read into memory and sent as one part named debuglog.
                    byte[] byteArray = File.ReadAllBytes(strZip);

                    var form = new MultipartFormDataContent();
                    form.Add(new ByteArrayContent(byteArray, 0, byteArray.Length), "debuglog");
                    form.Add(new StringContent(LicenseManager.Instance.GetBoardId()), "license_number");
                    form.Add(new StringContent(strDataType), "post_action");
                    // StringContent does not accept null, so this line throws unless an earlier
                    // successful code check has set CurrentUUID.
                    form.Add(new StringContent(this.CurrentUUID), "uuid");
                    form.Add(new StringContent("1"), "log_data");
                    form.Add(new StringContent(this.BaseAppName), "app_name");
                    form.Add(new StringContent("user@example.com"), "user_email");
                    var responseAttach = await client.PostAsync(APIAttach, form);
                    client.Dispose();
                    // A non-success status falls through to return false without changing
                    // CurrentMesssage.
                    if (responseAttach.IsSuccessStatusCode)
                    {
                        string responseContentAttach = await responseAttach.Content.ReadAsStringAsync();
                        Console.WriteLine("Response: " + responseContentAttach);
                        JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseContentAttach);
                        // Extract the values of specific fields
                        string resultAttach = jsonResponse["error"].Value<string>();
                        // The server's error field is compared as text, so only exactly "0" counts
                        // as success.
                        if (resultAttach == "0")
                        {
                            return true;
                        }
                        else
                        {
                            // Only a reply that parsed but reported an error sets this text; other
                            // failures leave the previous message.
                            this.CurrentMesssage = "Error Uploading Log Files. Please try again or Contact BRIVATRA for more support.";
                            return false;
                        }
                    }
                }
            }
            catch (JsonException ex)
            {
                Console.WriteLine($"Submit failed. Error: {ex.Message}");
            }



            return false;
        }



        /// <summary>
        /// Sends the support code with license and version details as a signed GET and, when the
        /// reply's error field is "0", stores the returned product uuid and support code and clears
        /// the message. Any other error value clears the uuid and keeps the server's message for
        /// the error page. Only JsonException is caught, so a failed request throws to the caller.
        /// </summary>
        private async System.Threading.Tasks.Task<Boolean> HttpCheckCode(string Code, string AppName, string LicenseType, string ActivationType, string DayLeft, string PCSerialNo, string Version)
        {
            // Values are joined into the query as they are; a null value adds nothing, so the
            // result is for example "&DaysLeft=&PCSerial=".
            string APIAttach = ServerSettings.Resolve("https://access.vendor.example?view=swapi&app_type=debug_code&supportcode=" + Code
                       + "&AppName=" + AppName
                       + "&LicenseType=" + LicenseType
                       + "&ActivationType=" + ActivationType
                       + "&DaysLeft=" + DayLeft
                       + "&PCSerial=" + PCSerialNo
                       + "&Version=" + Version);

            try
            {
                string strHash = AppVersion.GenerateSignature();
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("signature", strHash);
                    var responseAttach = await client.GetAsync(APIAttach);
                    client.Dispose();
                    if (responseAttach.IsSuccessStatusCode)
                    {
                        string responseContentAttach = await responseAttach.Content.ReadAsStringAsync();
                        Console.WriteLine("Response: " + responseContentAttach);
                        JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseContentAttach);
                        // Extract the values of specific fields

                        String error = jsonResponse["error"].Value<string>();
                        // Read before the branch, so the reply needs a message field even on
                        // success.
                        String message = jsonResponse["message"].Value<string>();
                        if (error == "0")
                        {
                            // The returned support code replaces the one the user typed, and the
                            // completion call sends the server's value.
                            string resultAttach = jsonResponse["product_uuid"].Value<string>();
                            this.CurrentUUID = resultAttach;
                            string resultAttachCode = jsonResponse["product_supportcode"].Value<string>();
                            this.CurrentSupportCode = resultAttachCode;
                            CurrentMesssage = "";
                            return true;
                        }
                        else
                        {
                            // Clearing the uuid means a later upload would fail at the uuid field
                            // rather than send a stale id.
                            this.CurrentUUID = "";
                            CurrentMesssage = message;
                            return false;
                        }
                    }
                }
            }
            catch (JsonException ex)
            {
                Console.WriteLine($"Submit failed. Error: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Reports completion with the stored support code and uuid as a signed GET, returning true
        /// only when the reply's error field is "0". On success the server's message goes into
        /// CurrentMesssage for the success page. On any other outcome CurrentMesssage keeps its
        /// earlier value, which after a successful code check is empty.
        /// </summary>
        private async System.Threading.Tasks.Task<Boolean> HttpPostComplete()
        {
            try
            {
                string strHash = AppVersion.GenerateSignature();
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("signature", strHash);
                    string APIAttach = ServerSettings.Resolve("https://access.vendor.example?view=swapi&app_type=debug_complete&supportcode=" + this.CurrentSupportCode + "&uuid=" + this.CurrentUUID);
                    var responseAttach = await client.GetAsync(APIAttach);
                    client.Dispose();
                    if (responseAttach.IsSuccessStatusCode)
                    {
                        string responseContentAttach = await responseAttach.Content.ReadAsStringAsync();
                        Console.WriteLine("Response: " + responseContentAttach);
                        JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseContentAttach);
                        // Extract the values of specific fields
                        string resultAttach = jsonResponse["error"].Value<string>();
                        // Error values other than "0" return false without reading the message
                        // field.
                        if (resultAttach == "0")
                        {
                            string msgf = jsonResponse["message"].Value<string>();
                            CurrentMesssage = msgf;
                            return true;
                        }
                        else { 
                            return false;
                        }
                    }
                }
            }
            catch (JsonException ex)
            {
                Console.WriteLine($"Submit failed. Error: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Probes a fixed address with a short, non-keep-alive request and then confirms an
        /// HttpClient can be created. The url argument is always replaced before use.
        /// HttpWebRequest.GetResponse throws for 4xx and 5xx replies, for timeouts and for network
        /// errors, so only a successful reply counts as connected. This runs synchronously and can
        /// block the caller for up to timeoutMs, 2000 ms by default.
        /// </summary>
        public Boolean CheckForInternetConnection(int timeoutMs = 2000, string url = null)
        {
            try
            {
                url = ServerSettings.Resolve("https://access.vendor.example/");

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.KeepAlive = false;
                request.Timeout = timeoutMs;
                // The response is disposed once the inner try finishes, whatever it returns.
                using (var response = (HttpWebResponse)request.GetResponse())
                try
                {

                    // Reached only after a successful probe; the result is the HttpClient creation
                    // check.
                    return this.GetHttpClient();

                }
                catch (Exception e)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        /// <summary>
        /// Returns true when an HttpClient can be constructed and false if the constructor throws;
        /// the instance is discarded.
        /// </summary>
        public Boolean GetHttpClient()
        {
            try
            {
                HttpClient httpClient = new System.Net.Http.HttpClient();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        #region Ticket Event Viewer

        /// <summary>
        /// Before a navigation to the portal's license path that carries a non-empty token
        /// parameter, it checks connectivity and cancels the navigation when the check fails. Other
        /// URLs pass through untouched. The check blocks the UI thread for up to its timeout.
        /// </summary>
        private void WebView21_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            string url = e.Uri;
            Uri myUri = new Uri(url);
            string query = myUri.Query;
            // ParseQueryString decodes the query, so parameters["token"] is null when the key is
            // absent and empty when the key has no value, and both skip the check.
            var parameters = HttpUtility.ParseQueryString(query);

            if (url.Contains("portal.vendor.example/license/") && !string.IsNullOrEmpty(parameters["token"]))
            {
                if (!CheckForInternetConnection())
                {
                    // Cancelling keeps the browser on its current page instead of loading the
                    // license page.
                    e.Cancel = true;
                    return;
                }
            }
        }


        /// <summary>
        /// Runs after every change of the browser's source and acts only when the query string
        /// carries an action parameter. For example a page at
        /// ticket.html?action=submitcode&amp;supportcode=AB12 starts the check, upload and result
        /// page. The generated result pages have no query string, so navigating to them triggers
        /// this handler again without effect. Exceptions the awaited methods let through, such as a
        /// failed HTTP request, leave this async void handler.
        /// </summary>
        private async void WebView21_SourceChanged(object sender, CoreWebView2SourceChangedEventArgs e)
        {
            Boolean hasCookie = false;
            string url = this.webView21.Source.ToString();
            Uri myUri = new Uri(url);
            string query = new Uri(url).Query;
            var parameters = HttpUtility.ParseQueryString(query);

            //get CookieManager through profile of one of the webviews
            var cookies = await this.webView21.CoreWebView2.CookieManager.GetCookiesAsync(null);

            // Without an action value nothing happens, which covers the first load of ticket.html
            // and every generated result page.
            if (!string.IsNullOrEmpty(parameters["action"]))
            {
                string actionSource = parameters["action"];

                switch (actionSource)
                {
                    // Order matters: the code check must succeed before the upload, because the
                    // upload sends the uuid and support code that the check stores.
                    case "submitcode":
                        string supportcode = parameters["supportcode"];
                        this.CurrentSupportCode = supportcode;
                        
                        // Only the stored value is normalized to an empty string; the raw value
                        // goes to CheckSupportCode, where a null simply adds nothing to the query.
                        if (this.CurrentSupportCode == null)
                        {
                            this.CurrentSupportCode = "";
                        }
                        // First license whose name matches BaseAppName; with no match, empty
                        // strings are sent for all four fields.
                        List<AppLicense> LicenseList = LicenseManager.Instance.AppLicenseList;

                        String LicenseType = "";
                        String DaysLeft = "";
                        String ActivationType = "";
                        String SerialNo = "";

                        foreach (AppLicense ll in LicenseList)
                        {
                            if (ll.AppLicenseName == BaseAppName)
                            {
                                LicenseType = ll.License.ToString();
                                DaysLeft = ll.NumberOfDaysLeft.ToString();
                                ActivationType = ll.LicenseLockType.ToString();
                                SerialNo = LicenseManager.Instance.GetBoardId();
                                break;
                            }
                        }

                        // A failed check goes straight to the error page with the server's
                        // message; a failed upload also shows the error page, with whatever text
                        // the upload steps left.
                        if (await this.CheckSupportCode(supportcode, this.BaseAppName, LicenseType, ActivationType, DaysLeft, SerialNo, this.BaseAppVersion))
                        {
                            if (await this.UploadTicketInfo())
                            {
                                string upload_message = this.CurrentMesssage;
                                string strLicenseHtml = GenerateHTMLTicketComplete(upload_message);
                                // Navigating to success.html fires this handler again, but that
                                // page has no action parameter, so no further work is done.
                                webView21.Source = new System.Uri(strLicenseHtml);
                            }
                            else
                            {
                                string strLicenseHtml = GenerateHTMLTicketError(this.CurrentMesssage);
                                webView21.Source = new System.Uri(strLicenseHtml);
                            }
                        }
                        else
                        {
                            string strLicenseHtml = GenerateHTMLTicketError(this.CurrentMesssage);
                            webView21.Source = new System.Uri(strLicenseHtml);
                        }
                        break;
                    // Builds the local .GRLlog bundle with no server call; on success the page
                    // shows the instruction text set by downloadTicketInfo.
                    case "download":
                        if (await this.downloadTicketInfo())
                        {
                            string download_message = this.CurrentMesssage;
                            string strLicenseHtml = GenerateHTMLTicketComplete(download_message);
                            webView21.Source = new System.Uri(strLicenseHtml);
                        }
                        else
                        {
                            string strLicenseHtml = GenerateHTMLTicketError(this.CurrentMesssage);
                            webView21.Source = new System.Uri(strLicenseHtml);
                        }
                        break;
                    case "error":
                        // The message is read but nothing is shown or navigated for this action.
                        string message = parameters["message"];
                        break;
                    case "thankyou":
                        {
                            // The decoded message from the query is shown HTML-encoded:
                            // message=Done%21 becomes the heading "Done!". A missing message gives
                            // an empty heading.
                            string strParam1 = parameters["message"];
                            string strLicenseHtml = GenerateHTMLTicketComplete(strParam1);
                            webView21.Source = new System.Uri(strLicenseHtml);
                        }
                        break;
                    // Recognized but does nothing; any action not listed here is also ignored.
                    case "submitlog":
                        break;

                }
            }
        }

        #endregion
    }
}
