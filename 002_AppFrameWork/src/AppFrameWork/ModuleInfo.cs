/*
 * Holds the record kept for one installed module: its license name, display name, assembly path,
 * version, installed flag, license state and the license names it needs. The constructor seeds
 * RequiredLicenseNames with a single group that holds only the module's own license name.
 * AddRequireLicenses replaces that whole list rather than adding to it. GetAllLicense flattens the
 * required groups and the optional list into one list for callers that need every license name at
 * once.
 */
using System;
using System.Collections.Generic;
namespace AppFrameWork
{
    public class ModuleInfo
    {
        public IModule ModuleObj = null;
        /// <summary>
        /// Each inner list is one group of license names; GetAllLicense skips null groups and keeps
        /// names that appear in more than one group.
        /// </summary>
        public List<List<string>> RequiredLicenseNames = null;
        public List<string> OptionalLicenses = null;
        string m_AppDisplayName;
        string m_AppLicenseName;
        LicenseType m_License;
        string m_ModulePath;
        bool m_Installed;
        string m_Version;
        public bool IsSubApp = false;
        public string ParentMenuName = "";

        /// <summary>
        /// Replaces the list outright, so the default group the constructor added is dropped;
        /// passing null leaves GetAllLicense with only the optional names.
        /// </summary>
        public void AddRequireLicenses(List<List<string>> lLicenses)
        {
            RequiredLicenseNames = lLicenses;
        }

        public void AddOptionalLicenses(List<string> lLicenses)
        {
            OptionalLicenses = lLicenses;
        }

        /// <summary>
        /// Required groups come first in list order, then optional names; e.g. groups [[A],[B,C]]
        /// with optional [D] give [A,B,C,D], and both lists null give an empty list.
        /// </summary>
        public List<string> GetAllLicense()
        {
            List<string> allLicenses = new List<string>();
            if (RequiredLicenseNames != null)
            {
                for (int i = 0; i < RequiredLicenseNames.Count; i++)
                {
                    if (RequiredLicenseNames[i] != null)
                    {
                        allLicenses.AddRange(RequiredLicenseNames[i]);
                    }
                }
            }
            if (OptionalLicenses != null)
            {
                allLicenses.AddRange(OptionalLicenses);
            }
            return allLicenses;
        }
        /// <summary>
        /// License is not set here and keeps the enum's default value until assigned; IsSubApp
        /// starts false and ParentMenuName empty.
        /// </summary>
        public ModuleInfo(string appLicenseName, string appDisplayName, string modulePath, string version, bool isInstalled)
        {
            m_Installed = isInstalled;
            m_AppDisplayName = appDisplayName;
            m_AppLicenseName = appLicenseName;
            m_ModulePath = modulePath;
            m_Version = version;
            RequiredLicenseNames = new List<List<string>>();
            RequiredLicenseNames.Add(new List<string>() { appLicenseName });
        }

        #region AppName
        public string AppDisplayName
        {
            get
            {
                return m_AppDisplayName;
            }
            set
            {
                m_AppDisplayName = value;
            }

        }
        #endregion
        #region AppLicenseName
        public string AppLicenseName
        {
            get
            {
                return m_AppLicenseName;
            }
            set
            {
                m_AppLicenseName = value;
            }
        }
        #endregion
        #region LicenseType
        public LicenseType License
        {
            get
            {
                return m_License;
            }
            set
            {
                m_License = value;
            }
        }
        #endregion
        #region ModulePath
        public string ModulePath
        {
            get
            {
                return m_ModulePath;
            }
            set
            {
                m_ModulePath = value;
            }
        }
        #endregion
        #region Installed
        public bool Installed
        {
            get
            {
                return m_Installed;
            }
            set
            {
                m_Installed = value;
            }
        }
        #endregion
        #region Version
        public string Version
        {
            get
            {
                return m_Version;
            }
            set
            {
                m_Version = value;
            }
        }
        #endregion

    }
}
