/*
 * Serves as the base for custom test steps. Subclasses override LicenseName, GetOtherLicenseNames,
 * GetPrefixPath and the step hooks CreateObject, LoadGUI, SaveStep, LoadStep and RunStep. Here
 * those hooks do nothing, except LoadGUI, which returns OK. ValidateLicense allows use when a
 * per-user registry value resolves to SuperDeveloperID, or when the host's license manager lists a
 * matching license name at a developer level. Any exception during the check yields false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AppFrameWork.TestImplementation
{
    public class CustomTestStepModule
    {
        private string SuperDeveloperID = "<SUPER_DEVELOPER_ID>";

        /// <summary>
        /// Reads a registry value written as hex bytes separated by '-'. It joins each pair of
        /// bytes into a 16-bit code, high byte first, and subtracts the matching KeyID character to
        /// get one output character. Example: "01-02-03-04" gives the codes 0x0102 (258) and 0x0304
        /// (772), each reduced by KeyID characters 0 and 1. A missing key or value, empty text, or
        /// any part that fails to parse returns an empty string.
        /// </summary>
        private string GetDeveloperHashKey()
        {
            try
            {
                RegistryKey oRegistryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\CLASSES\\.GspdmL");

                if (oRegistryKey == null)
                {
                    return "";
                }

                string strKeyHash = (string)oRegistryKey.GetValue("Pid");

                if (strKeyHash == null)
                {
                    return "";
                }

                if (strKeyHash == "")
                {
                    return "";
                }

                string[] strKeyByteArray = strKeyHash.Split(new char[] { '-' });

                if (strKeyByteArray == null)
                {
                    return "";
                }

                if (strKeyByteArray.Length == 0)
                {
                    return "";
                }

                List<byte> bHashKey = new List<byte>();

                for (int i = 0; i < strKeyByteArray.Length; ++i)
                {
                    bHashKey.Add(Convert.ToByte(strKeyByteArray[i], 16));
                }

                string str = "";
                for (int i = 0; i < bHashKey.Count; i += 2)
                {
                    Int16 UnicodeCode = (Int16)((bHashKey[i] << 8) + bHashKey[i + 1]);

                    // i / 2 is the output character position. The % KeyID.Length wraps back to the
                    // start of KeyID when the value has more characters than KeyID.
                    str += ((char)(UnicodeCode - KeyID[i / 2 % KeyID.Length])).ToString();
                }
                return str;

            }
            catch (Exception)
            {
                return "";
            }
        }


        // license must see the same license as the base test application
        public string ScriptName = "";
        public string ModuleName = "CustomTestStepModule";
        public string TestTag = "";

        public AppFrameWork.TestListObj.TestNode oTestNode = null;

        public object CustomTestStep = null;

        private string KeyID = "<KEY_ID>";

        // to be defined in inherented class , default is this  .
        protected virtual string LicenseName()
        {
            return "Framework Test Solution";
        }

        protected virtual List<string> GetOtherLicenseNames()
        {
            return new List<string>();
        }



        /// <summary>
        /// Virtual, so a step can replace the whole check; callers receive false on any failure.
        /// </summary>
        public virtual bool ValidateLicense()
        {
            try
            {
                if (GetDeveloperHashKey() == SuperDeveloperID)
                {
                    return true;
                }


                // Names are trimmed on both sides before comparison. Only DEMO_DEVELOPER and
                // PERM_DEVELOPER count, and one fixed license name is accepted alongside
                // LicenseName().
                for (int i = 0; i < FWAppObj.FWHost.LicenseManager.AppLicenseList.Count; i++)
                {
                    if (FWAppObj.FWHost.LicenseManager.AppLicenseList[i].AppLicenseName.Trim() == "Beltara General Rx Test")
                    {
                        if ((FWAppObj.FWHost.LicenseManager.AppLicenseList[i].License == LicenseType.DEMO_DEVELOPER) || (FWAppObj.FWHost.LicenseManager.AppLicenseList[i].License == LicenseType.PERM_DEVELOPER))
                            return true;
                    }

                    if (FWAppObj.FWHost.LicenseManager.AppLicenseList[i].AppLicenseName.Trim() == LicenseName().Trim())
                    {
                        if ((FWAppObj.FWHost.LicenseManager.AppLicenseList[i].License == LicenseType.DEMO_DEVELOPER) || (FWAppObj.FWHost.LicenseManager.AppLicenseList[i].License == LicenseType.PERM_DEVELOPER))
                            return true;
                    }
                }


                // A null list from an override skips this stage. Each extra name is checked
                // against every license entry under the same developer-level rule.
                List<string> sOtherLicenses = GetOtherLicenseNames();

                if (sOtherLicenses != null)
                {
                    for (int j = 0; j < sOtherLicenses.Count; j++)
                    {
                        for (int i = 0; i < FWAppObj.FWHost.LicenseManager.AppLicenseList.Count; i++)
                        {
                            if (FWAppObj.FWHost.LicenseManager.AppLicenseList[i].AppLicenseName.Trim() == sOtherLicenses[j].Trim())
                            {
                                if ((FWAppObj.FWHost.LicenseManager.AppLicenseList[i].License == LicenseType.DEMO_DEVELOPER) || (FWAppObj.FWHost.LicenseManager.AppLicenseList[i].License == LicenseType.PERM_DEVELOPER))
                                    return true;
                            }
                        }
                    }
                }



            }
            catch (Exception )
            {

            }

            return false;
        }


        public CustomTestStepModule()
        {
            
        }

        /// <summary>
        /// The default path prefix; subclasses override it to give their own.
        /// </summary>
        public virtual string GetPrefixPath()
        {
            return "CustomStep";
        }


        // Custom Step Default
        public virtual void CreateObject()
        {
        }
        public virtual DialogResult LoadGUI()
        {
            return DialogResult.OK;
        }
        public virtual void SaveStep()
        {
        }
        public virtual void LoadStep()
        {
        }
        public virtual void RunStep()
        {
        }
    }
}
