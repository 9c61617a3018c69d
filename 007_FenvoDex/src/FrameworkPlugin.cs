using System;
using System.Collections.Generic;
using Microsoft.Win32;
using AppFrameWork;

namespace FenvoDex
{
    /// <summary>
    /// Plug-in point of the module: the first subclass found in &lt;AppPath&gt;\TestMethodDll
    /// replaces the module's default plug-in (FenvoDex.AddEvenHandler). It gives the software
    /// version, extra panels and the equipment information for reports, and decides whether tests
    /// may run (ValidateLicense).
    /// </summary>
    public class FrameworkPlugin
    {
        public const string LICENSE_VALIDATION_SUCCESSFUL = "BRIVATRA_LICENSE_VALIDATION_SUCCESSFUL";
        public const string LICENSE_VALIDATION_FAIL = "BRIVATRA_LICENSE_VALIDATION_FAIL";
        public const string LICENSE_VALIDATION_NO_LICENSE = "BRIVATRA_LICENSE_VALIDATION_NO_LICENSE";

        public BaseBRIVATRAModule oFramework = null;
        /// <summary>
        /// Installed licences by name, as the module hands them over (SetLicenseType).
        /// </summary>
        protected Dictionary<string, LicenseType> lLicenseType = null;
        protected string SuperDeveloperID = "<SUPER_DEVELOPER_ID>";
        private string KeyID = "<KEY_ID>";

        public virtual void SetLicenseType(Dictionary<string, LicenseType> licenses)
        {
            lLicenseType = licenses;
        }

        /// <summary>
        /// Version of the plug-in's assembly; FenvoDex reports it as the software revision.
        /// </summary>
        public virtual string AppVersion()
        {
            return GetType().Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Extra panels by position; the default plug-in adds none.
        /// </summary>
        public virtual Dictionary<int, IAppPanel> GetAppPanels()
        {
            return null;
        }

        /// <summary>
        /// Equipment lines "name : value" separated by CRLF for the report; the default plug-in
        /// knows no equipment of its own.
        /// </summary>
        public virtual string GetEquipmentInfo()
        {
            return "";
        }

        /// <summary>
        /// The licence of the module's application: the module's own licence name.
        /// </summary>
        protected LicenseType? GetAppLicense()
        {
            if (lLicenseType == null || oFramework == null)
            {
                return null;
            }
            if (!lLicenseType.ContainsKey(oFramework.AppLicenseName))
            {
                return null;
            }
            return lLicenseType[oFramework.AppLicenseName];
        }

        /// <summary>
        /// "DEMO_ONLY" for a demo or evaluation licence, "SUBSCRIPTION_ONLY" for a subscription,
        /// "LICENSE_EXPIRED" for an expired one, otherwise "".
        /// </summary>
        public virtual string GetLicenseMode()
        {
            LicenseType? license = GetAppLicense();
            if (license == null)
            {
                return "";
            }
            LicenseType lic = license.Value;
            if (lic == LicenseType.DEMO || lic == LicenseType.DEMO_DEVELOPER || lic == LicenseType.EVAL)
            {
                return "DEMO_ONLY";
            }
            if (lic == LicenseType.SUBSCRIPTION || lic == LicenseType.SubscriptionOnly)
            {
                return "SUBSCRIPTION_ONLY";
            }
            if (lic == LicenseType.EXPIRED || lic == LicenseType.Expired)
            {
                return "LICENSE_EXPIRED";
            }
            return "";
        }

        /// <summary>
        /// Whether tests may run: the developer key, or an installed licence of the module's
        /// application that is neither expired nor unlicensed (a running demo trial counts).
        /// </summary>
        public virtual string ValidateLicense()
        {
            if (GetDeveloperHashKey() == SuperDeveloperID)
            {
                return LICENSE_VALIDATION_SUCCESSFUL;
            }
            if (lLicenseType == null)
            {
                return LICENSE_VALIDATION_NO_LICENSE;
            }
            LicenseType? license = GetAppLicense();
            if (license == null)
            {
                return LICENSE_VALIDATION_NO_LICENSE;
            }
            if (license.Value == LicenseType.EXPIRED || license.Value == LicenseType.Expired || license.Value == LicenseType.UNLICENSED)
            {
                return LICENSE_VALIDATION_FAIL;
            }
            return LICENSE_VALIDATION_SUCCESSFUL;
        }

        /// <summary>
        /// The developer key stored under HKCU\SOFTWARE\CLASSES\.GspdmL (as FenvoDex reads it), or
        /// "" when there is none.
        /// </summary>
        protected string GetDeveloperHashKey()
        {
            try
            {
                RegistryKey oldkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\CLASSES\.GspdmL");
                if (oldkey == null)
                {
                    return "";
                }
                string PKey = (string)oldkey.GetValue("Pid");
                if (PKey == null || PKey == "")
                {
                    return "";
                }
                string[] strKeyArray = PKey.Split(new char[] { '-' });
                List<byte> bytes = new List<byte>();
                for (int i = 0; i < strKeyArray.Length; i++)
                {
                    bytes.Add(Convert.ToByte(strKeyArray[i], 16));
                }
                string str = "";
                for (int i = 0; i < bytes.Count; i += 2)
                {
                    short Decodeterbyte = (short)((bytes[i] << 8) + (bytes[i + 1]));
                    str += ((char)(Decodeterbyte - KeyID[(i / 2) % KeyID.Length])).ToString();
                }
                return str;
            }
            catch (Exception)
            {
            }
            return "";
        }
    }
}
