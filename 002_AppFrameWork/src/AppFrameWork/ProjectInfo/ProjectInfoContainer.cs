/*
 * Holds one project's application settings and license choices and round-trips them through an XML
 * file with XmlSerializer. Only the public fields are written. The private License value is not
 * stored in the file and changes only through SetLicense. After reading, Load fills in defaults: a
 * null or empty AppLicenseName takes the value of AppName, and an empty panel list becomes null.
 * GetRequiredLicenseOption likewise supplies a one-entry list holding AppLicenseName when none was
 * stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace AppFrameWork.ProjectInfo
{
    public class ProjectInfoContainer
    {
        public string AppName;
        public string BaseAppName;
        public string AppLicenseName;

        /// <summary>
        /// These initial values stay in effect when the XML file has no element for the field.
        /// </summary>
        public string ParentAppName = "";
        public string DockMode = "Form";

        public string Version;
        public string Path;
        public string FileExtension;
        public string ProjectName;
        public int Height = 0;
        public bool LaunchAsBaseApp = true;
        public string BaseVersion;
        /// <summary>
        /// A null value is kept as null after Load; see the note in Load.
        /// </summary>
        public List<string> lIncludedPanels;

        // This object is for the list of options that is valid to be loaded into License Manager
        public List<List<string>> lRequiredLicenseNames;
        /// <summary>
        /// Returned unchanged by GetOptionalLicenseOption, so callers may receive null.
        /// </summary>
        public List<string> lOptionLicenseNames;

        /// <summary>
        /// Private, so XmlSerializer skips it; after Load it is DEMO until SetLicense is called.
        /// </summary>
        private LicenseType License = LicenseType.DEMO;

        public void SetLicense(LicenseType oLicense)
        {
            License = oLicense;
        }

        public LicenseType GetLicense()
        {
            return License;
        }

        public void Save(string strPath)
        {
            XmlSerializer xmlseializer = new XmlSerializer(typeof(ProjectInfoContainer));

            // FileMode.Create replaces any existing file at strPath.
            FileStream fs = new FileStream(strPath, FileMode.Create);

            xmlseializer.Serialize(fs, this);
            fs.Close();
        }

        public static ProjectInfoContainer Load(string strPath)
        {
            FileStream fs = null;
            ProjectInfoContainer oADSX = null;
            try
            {
                XmlSerializer oXmlSerializer =
                    new XmlSerializer(typeof(ProjectInfoContainer));

                fs = new FileStream(strPath, FileMode.Open);

                // A missing file or bad XML throws here; the catch below swallows it, and Load
                // returns null, so callers must check the result.
                oADSX = oXmlSerializer.Deserialize(fs) as ProjectInfoContainer;

                // Example: a file with AppName "Tool" and no license name loads with
                // AppLicenseName "Tool".
                if (oADSX.AppLicenseName == null)
                {
                    oADSX.AppLicenseName = oADSX.AppName;
                }
                if (oADSX.AppLicenseName == "")
                {
                    oADSX.AppLicenseName = oADSX.AppName;
                }
                // A project saved with no panel list (null, not written) reads back as an empty
                // list; it loads as it was saved, with every panel.
                if (oADSX.lIncludedPanels != null && oADSX.lIncludedPanels.Count == 0)
                {
                    oADSX.lIncludedPanels = null;
                }

            }
            catch (Exception )
            {
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return oADSX;

        }

        public List<string> GetOptionalLicenseOption()
        {
            // this is the list from the project file.
            return lOptionLicenseNames;
        }
        /// <summary>
        /// Writes the default back into the field, so a later Save stores it. Example: with an
        /// empty list and AppLicenseName "X", the result is [["X"]].
        /// </summary>
        public List<List<string>> GetRequiredLicenseOption()
        {
            // default to the application license when no list is given
            if (lRequiredLicenseNames == null)
            {
                lRequiredLicenseNames = new List<List<string>>();
                
            }
            if (lRequiredLicenseNames.Count == 0)
            {
                lRequiredLicenseNames.Add(new List<string>() { AppLicenseName });
            }

            return lRequiredLicenseNames;
        }


    }
}
