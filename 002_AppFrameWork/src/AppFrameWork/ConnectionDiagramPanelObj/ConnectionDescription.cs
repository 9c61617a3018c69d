using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

namespace AppFrameWork.ConnectionDiagramPanelObj
{
    /// <summary>
    /// One connection diagram: the set-up a test needs before it runs. Tests name it through
    /// TestNode.ConnectionTag. ConnectionText and ImageFile may hold "{name}" tokens, which are
    /// evaluated when the diagram is shown, so one entry can serve several set-ups (for example a
    /// device prefix kept in a variable).
    /// </summary>
    [Serializable]
    public class ConnectionDescription
    {
        public string Tag = "";
        public string ConnectionText = "";
        public string ImageFile = "";

        /// <summary>
        /// The connection text with each "{name}" token replaced by FWAppObj.Evaluate. A token that
        /// cannot be evaluated stays as written.
        /// </summary>
        public string GetModConnectionText()
        {
            return EvaluateTokens(ConnectionText);
        }

        /// <summary>
        /// The full path of the diagram picture after token evaluation. A relative name is looked
        /// up in the application config folder, then in the application folder. Empty when no
        /// picture is set.
        /// </summary>
        public string GetImagePath()
        {
            string strFile = EvaluateTokens(ImageFile);
            if (string.IsNullOrEmpty(strFile))
                return "";
            if (Path.IsPathRooted(strFile))
                return strFile;

            string strConfigFile = Path.Combine(FWAppObj.GetAppConfigPath(), strFile);
            if (File.Exists(strConfigFile))
                return strConfigFile;
            return Path.Combine(FWAppObj.GetAppPath(), strFile);
        }

        /// <summary>
        /// Reads the picture into memory so the file stays unlocked; null when it is missing or
        /// unreadable.
        /// </summary>
        public Image LoadImage()
        {
            try
            {
                string strPath = GetImagePath();
                if (strPath == "" || !File.Exists(strPath))
                    return null;
                using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(strPath)))
                {
                    return new Bitmap(Image.FromStream(ms));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string EvaluateTokens(string strText)
        {
            if (string.IsNullOrEmpty(strText))
                return "";

            return Regex.Replace(strText, @"\{[^{}]+\}", delegate (Match m)
            {
                try
                {
                    string strValue = FWAppObj.Evaluate(m.Value);
                    if (strValue == null)
                        return m.Value;
                    return strValue;
                }
                catch (Exception)
                {
                    return m.Value;
                }
            });
        }

        public override string ToString()
        {
            return Tag;
        }
    }
}
