/*
 * Holds one app's version and license state as plain properties: current and server versions, an
 * update flag, license text and remaining duration.
 */
namespace BRIVATRA.Server.UserAccountNew
{
    public class AppVersionInfo
    {
        public string appName { get; set; }
        public string currentVersion { get; set; }

        public string serverVersion { get; set; }
        public bool requireUpdate { get; set; }

        public string license { get; set; }
        /// <summary>
        /// Remaining duration is kept as a string, so any parsing falls to the reader.
        /// </summary>
        public string license_duration_remaining { get; set; }
        public string swurl { get; set; }

    }
}
