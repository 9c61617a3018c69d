/*
 * Reports the versions of the connected instruments and decides whether the plugin is licensed.
 * GetEquipmentInfo probes the link sequencer, the scope and the BERT in that order. Each
 * instrument gets a short timeout while it connects, and each info string is put in front of the
 * text built so far, so the sequencer version ends up first. ValidateLicense returns on the first
 * check that passes. It tries a developer key, then the group feature in BRIVATRA_AN_ALL, then a
 * feature name chosen from the DataRate property, then a second spelling of the 6.0 name.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

using IxraTra;
using IxraTra.TestImplementation;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;

using FenvoDex;

using EquipmentLib;
using System.Threading;


namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// Sink-side test plugin that adds equipment reporting and license checks on top of
    /// GenericSinkTestPlugin.
    /// </summary>
    public class  PCIECEMRxPlugin : GenericSinkTestPlugin
    {
        //Default mode is user. Manual mode is for special BERT test only

        

        string UserMode = "User";

        /// <summary>
        /// Returns the info lines joined with CRLF, ordered sequencer version, then BERT, then
        /// scope. Any exception ends the probe and yields an empty string.
        /// </summary>
        public override string GetEquipmentInfo()
        {


            TestEquipmentObj.Equipment eAnritsuBERT = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");
            try
            {
                string strResult = "";

                int Timeout = eAnritsuBERT.Timeout;
                // Connect runs under a 6000 ms timeout. The saved value is restored right after
                // Connect, so later commands use the normal timeout.
                eAnritsuBERT.Timeout = 6000;
                // shorten again to get rid of R command timeout blocking other command execution

                eAnritsuBERT.SetEquipmentProperty("SleepTime", PCIECEMComplianceTest.iQuerySleepTime.ToString());
                // Connection errors do not pop up during this probe. The finally block turns
                // pop-ups back on and resets the error message, whether the method returns
                // normally or throws.
                eAnritsuBERT.SetEquipmentProperty("PopUpOnError", "False");

                bool ConnectAnritsuResult = eAnritsuBERT.Connect();
                eAnritsuBERT.Timeout = Timeout;

                if (ConnectAnritsuResult)
                {
                    if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                    {
                        // The sequencer is stopped and disconnected only when automation is "PCIe
                        // Link Training" and DefaultLinkTrainingSequencer is not exactly "No".
                        if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") != "No")
                        {
                            FWDebug.PrintLine("Link Sequence connected");
                            // run any test in case the commands are not chained correctly

                            eAnritsuBERT.WriteCmd(":SYSTem:EQUipment:ADJust 0");
                            eAnritsuBERT.WriteCmd(":LTRaining:SEQuence:STOP");
                            Thread.Sleep(1500);
                            eAnritsuBERT.WriteCmd(":SYST:EQUIPMENT:DCONNECT");

                            // Integer division: a SleepDivider of 1 waits 16000 ms, and 4 waits
                            // 4000 ms.
                            Thread.Sleep(16000 / PCIECEMComplianceTest.SleepDivider);
                            eAnritsuBERT.Query(":SYST:ERR?");

                        }
                    }
                }



                string strScopeId = "Scope";
                int iTimeout = TestEquipmentObj.Equipment.GetEquipment(strScopeId).Timeout;
                TestEquipmentObj.Equipment.GetEquipment(strScopeId).Timeout = 5000;
                if (TestEquipmentObj.Equipment.GetEquipment(strScopeId).Connect())
                {
                    string strInfo = TestEquipmentObj.Equipment.GetEquipment(strScopeId).GetInfo();

                    // A reply without ':' is taken as a bare version. It is trimmed of whitespace,
                    // then of dots at either end, and labelled, so " 1.2.3. " becomes "Scope FW:
                    // 1.2.3".
                    if (!strInfo.Contains(":"))
                    {
                        strInfo = "Scope FW: " + strInfo.Trim().Trim('.');
                    }

                    strResult = strInfo + "\r\n" + strResult;

                }
                // Puts back the scope timeout saved before the 5000 ms connect attempt.
                TestEquipmentObj.Equipment.GetEquipment(strScopeId).Timeout = iTimeout;

                string strBertId = "BERT";
                int iBertTimeout = TestEquipmentObj.Equipment.GetEquipment(strBertId).Timeout;
                TestEquipmentObj.Equipment.GetEquipment(strBertId).Timeout = 5000;
                if (TestEquipmentObj.Equipment.GetEquipment(strBertId).Connect())
                {
                    string strInfo = TestEquipmentObj.Equipment.GetEquipment(strBertId).GetInfo();
                    strResult = strInfo + "\r\n" + strResult;

                }
                TestEquipmentObj.Equipment.GetEquipment(strBertId).Timeout = iBertTimeout;

                if (ConnectAnritsuResult)
                {
                    if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                    {
                        // The sequencer version is read only on the link-training path, followed
                        // by the same scaled wait as above.
                        string strAnritsuVer = eAnritsuBERT.Query(":SYSTEM:VERSION? Main");

                        strResult = "MX183000A version:" + strAnritsuVer + "\r\n" + strResult;
                        Thread.Sleep(16000 / PCIECEMComplianceTest.SleepDivider);
                    }
                }

                FWDebug.PrintLine("StrResult=" + strResult);

                return strResult;
            }
            catch (Exception)
            {
            }
            finally
            {
                eAnritsuBERT.SetEquipmentProperty("PopUpOnError", "True");
                eAnritsuBERT.SetEquipmentProperty("ConnectionErrorMessage", "MX183000A Connection Error. Please check IP address and make sure to launch MX183000A properly. OK to retry, Cancel to exit");
            }
            return "";


        }

        public void SetMode(string strUserMode)
        {
            UserMode = strUserMode;
        }

        /// <summary>
        /// Group feature check: passes only when the key exists and its type is UNLICENSED,
        /// DEVELOPER_LICENSE or NETWORK_LICENSE. A missing key also fails.
        /// </summary>
        public string BRIVATRA_AN_ALL()
        {

            string FeatureName = "BRIVATRA_AN_ALL";
            if (lLicenseType.ContainsKey(FeatureName))
            {
                if ((lLicenseType[FeatureName] == LicenseType.UNLICENSED)
                    || lLicenseType[FeatureName] == LicenseType.DEVELOPER_LICENSE
                    || lLicenseType[FeatureName] == LicenseType.NETWORK_LICENSE)
                {
                    return "BRIVATRA_LICENSE_VALIDATION_SUCCESSFUL";
                }
                return "BRIVATRA_LICENSE_VALIDATION_FAIL";
            }
            return "BRIVATRA_LICENSE_VALIDATION_FAIL";
        }
        public override string ValidateLicense()
        {
            // This check comes before the null test, so a matching developer hash succeeds even
            // when lLicenseType is null.
            if (GetDeveloperHashKey() == SuperDeveloperID)
            {
                return "BRIVATRA_LICENSE_VALIDATION_SUCCESSFUL";
            }

            if (lLicenseType == null)
            {
                return "BRIVATRA_LICENSE_VALIDATION_NO_LICENSE";
            }
            string groupLicense = BRIVATRA_AN_ALL();
            if (groupLicense == "BRIVATRA_LICENSE_VALIDATION_SUCCESSFUL")
            {
                return "BRIVATRA_LICENSE_VALIDATION_SUCCESSFUL";
            }
            string FeatureName = "Anritsu PCIe CEM 6.0 Rx Test";
            // Picks the feature from DataRate: Gen5_32G gives 5.0, Gen4_16G gives 4.0 and Gen3_8G
            // gives 3.0. Any other value keeps the 6.0 name.
            if (FWAppObj.GetProperty("DataRate")== "Gen5_32G")
            {
                FeatureName = "Anritsu PCIe CEM 5.0 Rx Test";
            }
            else if (FWAppObj.GetProperty("DataRate")== "Gen3_8G")
            {
                FeatureName = "Anritsu PCIe CEM 3.0 Rx Test";
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {
                FeatureName = "Anritsu PCIe CEM 4.0 Rx Test";
            }

            if (lLicenseType.ContainsKey(FeatureName))
            {
                if ((lLicenseType[FeatureName] == LicenseType.UNLICENSED)
                    || lLicenseType[FeatureName] == LicenseType.DEVELOPER_LICENSE
                    || lLicenseType[FeatureName] == LicenseType.NETWORK_LICENSE)
                {
                    return "BRIVATRA_LICENSE_VALIDATION_SUCCESSFUL";
                }
            }
            // The spelling without the space before "Rx" is tried for every data rate, after the
            // rate-specific name has failed.
            FeatureName = "Anritsu PCIe CEM 6.0Rx Test";
            if (lLicenseType.ContainsKey(FeatureName))
            {
                if ((lLicenseType[FeatureName] == LicenseType.UNLICENSED)
                    || lLicenseType[FeatureName] == LicenseType.DEVELOPER_LICENSE
                    || lLicenseType[FeatureName] == LicenseType.NETWORK_LICENSE)
                {
                    return "BRIVATRA_LICENSE_VALIDATION_SUCCESSFUL";
                }
            }
            return "BRIVATRA_LICENSE_VALIDATION_FAIL";
        }
    }
}
