using System;
using System.Configuration;

namespace BRIVATRA.Server.UserAccountNew
{
    /// <summary>
    /// Where the screens reach the vendor's servers. The code names fixed addresses; when the
    /// program's .config sets the appSettings key "BRIVATRA.Server.LicenseServerURL" (or code sets
    /// LicenseServerURL), every one of them goes to that server instead, path and query kept, e.g.
    /// http://127.0.0.1:8089/ for the licence-server stand-in. Unset: the fixed addresses.
    /// </summary>
    public static class ServerSettings
    {
        public static string LicenseServerURL { get; set; } = ConfigurationManager.AppSettings["BRIVATRA.Server.LicenseServerURL"];

        public static string Resolve(string fixedUrl)
        {
            if (string.IsNullOrEmpty(LicenseServerURL))
                return fixedUrl;
            Uri server = new Uri(LicenseServerURL);
            UriBuilder url = new UriBuilder(fixedUrl) { Scheme = server.Scheme, Host = server.Host, Port = server.Port };
            return url.Uri.ToString();
        }
    }
}
