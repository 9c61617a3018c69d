/*
 * Response shapes pairing a result string and a message with a data payload, which is either a
 * collection of app version records, a single record, or a list of strings. Each record holds
 * names plus official and internal release details.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BRIVATRA.Server.UserAccountNew
{
    public class AppVersionResponse
    {
        public string result { get; set; }
        public string message { get; set; }
        /// <summary>
        /// ObservableCollection raises change notifications, so a bound view updates as items are
        /// added or removed.
        /// </summary>
        public ObservableCollection<AppVersionParam> data { get; set; }
    }

    public class AppVersionSingleResponse
    {
        public string result { get; set; }
        public string message { get; set; }
        public AppVersionParam data { get; set; }
    }

    public class BRIVATRAServerResponse
    {
        public string result { get; set; }
        public string message { get; set; }
        public List<string> data { get; set; }
    }

    /// <summary>
    /// Release versions, dates and links are all plain strings; nothing here parses or checks them.
    /// </summary>
    public class AppVersionParam
    {
        public string name { get; set; }
        public string short_name { get; set; }
        public string project_name { get; set; }
        public string project_short_name { get; set; }
        public string official_release_version { get; set; }
        public string official_release_date { get; set; }
        public string official_release_download_link { get; set; }
        public string official_release_changelog { get; set; }
        public string internal_release_version { get; set; }
        public string internal_release_date { get; set; }
        public string app_license_name { get; set; }
        public string status { get; set; }
        public string server_build_download_link { get; set; }
    }
}
