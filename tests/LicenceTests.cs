using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppFrameWork;
using BRIVATRA.Server.UserAccountNew;
using LicenseServer;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

namespace Tests
{
    /// <summary>The licence screen (004) against the licence-server stand-in: a key is refused and the screen says so.</summary>
    public class LicenceTests : IDisposable
    {
        private readonly string work = Path.Combine(Path.GetTempPath(), "lictest-" + Guid.NewGuid().ToString("N"));
        private readonly string oldDir = Environment.CurrentDirectory;

        public LicenceTests()
        {
            Directory.CreateDirectory(work);
            Environment.CurrentDirectory = work;   // the screen writes its pages to C:\BRIVATRA\Server\
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDir;
            Directory.Delete(work, true);
        }

        private static void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 30000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        [Fact]
        public void ActivationIsRefusedAndTheScreenSaysSo()
        {
            using (LicenseServerStandIn server = new LicenseServerStandIn())
            {
                ServerSettings.LicenseServerURL = server.Url;
                if (BRIVATRALicenseManager.Instance == null)
                    new BRIVATRALicenseManager();
                // As the host's About opens it: the installed applications and their licence state.
                List<AppVersionInfo> apps = new List<AppVersionInfo> { new AppVersionInfo { appName = "FenvoDex", currentVersion = "1.0.0", license = "EXPIRED" } };
                using (MainLicenseManagement screen = new MainLicenseManagement(LicensePage.About, apps))
                {
                    WebView2 web = screen.Controls.OfType<WebView2>().Single();
                    screen.Show();
                    Pump(() => web.PageText.Contains("FenvoDex") && server.Requests.Any(r => r.Contains("grlapi_allapp")));
                    Assert.Contains("EXPIRED", web.PageText);

                    // "Go to License Page", then the page's activation form.
                    web.CoreWebView2.Navigate(new Uri(web.Source, "?action=gotolicensepage").AbsoluteUri);
                    Pump(() => web.Source.AbsolutePath.EndsWith("license.html") && web.PageText.Contains("License key"));

                    // The message box the screen shows: note its text and close it.
                    string said = null;
                    System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
                    closer.Tick += (s, e) =>
                    {
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != screen && f.Visible && f.Modal);
                        if (box == null)
                            return;
                        FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        said = text != null ? (string)text.GetValue(box) : box.Text;
                        box.Close();
                    };
                    closer.Start();
                    // As the page's activation form submits it: a made-up key of a real key's length.
                    web.CoreWebView2.Navigate(web.Source.GetLeftPart(UriPartial.Path) + "?action=Activate&licensekey=" + Uri.EscapeDataString("QUJDREVGR0hJSktMTU5PUFFSU1RVVldY"));
                    Pump(() => said != null);
                    closer.Stop();

                    Assert.StartsWith("ERROR:", said);
                    Assert.DoesNotContain(BRIVATRALicenseManager.Instance.AppLicenseList, l => l.License == LicenseType.PERM);
                    Pump(() => web.Source.Query == "" && web.PageText.Contains("Device License Summary"));
                }
            }
        }
    }
}
