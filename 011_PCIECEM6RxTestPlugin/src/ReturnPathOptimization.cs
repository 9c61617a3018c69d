/*
 * Runs a return path optimization on the link sequencer and records the outcome in the result
 * report. Unless the default-sequencer property is "No", it first reconnects the sequencer through
 * a series of timed commands. It then configures the optimization for TX or RX link equalization,
 * starts it and polls its state every 2 s. After a clean finish it writes the optimized preset and
 * BER, followed by the status, BER and CTLE of presets Q0 to Q10. isSeqRunning tracks whether the
 * sequencer must be stopped if an exception escapes.
 */
using System;
using System.IO;
using System.Threading;

using AppFrameWork;
using IxraTra;

using AppFrameWork.DebugConsole;

using System.Windows.Forms;
using System.Reflection;
using System.IO.Compression;

namespace PCIECEM6RxTestPlugin
{
    public class ReturnPathOptimization : PCIECEMComplianceTest
    {        
        public override bool RunTest()
        {
            bool isSeqRunning = false;

            try
            {
                BertID = "BERT";
                BertScope = TestEquipmentObj.Equipment.GetEquipment(BertID) as IBertScope;

                FWAppObj.UpdateRunStats("Starting " + FWAppObj.GetCurrentTestName() + " test...\n");
                FWAppObj.UpdateRunStats("Initializing link sequencer...\n");
                // If the entry is not an IGenericIO, the "as" cast gives null and the first
                // WriteCmd throws into the handler below.
                IGenericIO ls = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;

                // Clears any RPO settings left from an earlier run before this run sets its own.
                ls.WriteCmd(":LTRaining:SEQuence:RPO:CLEar");
                ls.Wait();

                // Any value other than exactly "No" runs the reconnect. With SleepDivider 1 the
                // fixed waits below add up to 96 s; integer division shortens them, so a divider
                // of 2 gives 48 s.
                if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") != "No")
                {
                    // Force stop of EQ Link Training
                    ls.WriteCmd(":LTRaining:SEQuence:STOP");
                    ls.Wait();

                    ls.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                    Thread.Sleep(12000 / SleepDivider); // Wait for disconnect timeout


                    ls.WriteCmd(":SYSTEM:MEASURE:SELECT PCIT");
                    Thread.Sleep(6500 / SleepDivider); // Wait for measurement mode timeout

                    ls.Query(":SYSTEM:ERR?");
                    Thread.Sleep(500 / SleepDivider); // Wait for bugged wait function


                    ls.WriteCmd(":SYSTem:EQUipment:SEARch:STARt");
                    Thread.Sleep(6000 / SleepDivider); // Wait for search timeout

                    ls.Query(":SYSTEM:ERR?");
                    Thread.Sleep(500 / SleepDivider); // Wait for bugged wait function

                    ls.Query(":SYSTEM:ERR?");
                    Thread.Sleep(500 / SleepDivider); // Wait for bugged wait function

                    ls.WriteCmd(":SYST:EQUIPMENT:CONNECT");
                    Thread.Sleep(70000 / SleepDivider); // Wait for connection
                }

                #region RPO START
                if (IsMP1900InternalPowerCycleUsed)
                {
                    ls.WriteCmd(":LTRaining:SEQuence:RPO:DINitialize AUTO");
                    ls.Wait();
                }
                else
                {
                    ls.WriteCmd(":LTRaining:SEQuence:RPO:DINitialize MANual");
                    ls.Wait();
                }

                string RPOpath;
                // Any Arguments value other than the two named cases runs as an RX test.
                switch (Arguments)
                {
                    case ("TX Link EQ"):
                        RPOpath = FWAppObj.GetProperty("TxEqRPOFile");
                        ls.WriteCmd(":LTRaining:SEQuence:RPO:SELTest TXLeqtest");
                        break;

                    case ("RX Link EQ"):
                        RPOpath = FWAppObj.GetProperty("RxRPOFile");
                        ls.WriteCmd(":LTRaining:SEQuence:RPO:SELTest RXLeqtest");
                        break;

                    default:
                        RPOpath = FWAppObj.GetProperty("RxRPOFile");
                        ls.WriteCmd(":LTRaining:SEQuence:RPO:SELTest RXLeqtest");
                        break;
                }

                ls.Wait();

                // Default names apply only to the two exact Arguments values; with any other
                // value, an empty property leaves the name empty. A configured path keeps only its
                // file name, so a\b\RPO.xml becomes RPO.xml.
                if (string.IsNullOrEmpty(RPOpath))
                {
                    if (Arguments == "TX Link EQ")
                    {
                        RPOpath = "RPO_TxLinkEq.xml";
                    }
                    if (Arguments == "RX Link EQ")
                    {
                        RPOpath = "RPO_RxLinkEq.xml";
                    }
                }
                else if (RPOpath.Contains("\\"))
                {
                    RPOpath = Path.GetFileName(RPOpath);
                }

                // The bare name resolves against the process working directory, so a local file of
                // that name is removed before the run.
                if (File.Exists(RPOpath))
                {
                    File.Delete(RPOpath);
                }
                ls.WriteCmd(":LTRaining:SEQuence:RPO:FNAMe " + "\"" + Path.GetFileName(RPOpath) + "\"");
                ls.Wait();
                ls.WriteCmd(":LTRaining:SEQuence:RPO:EQOPtimizing " + "ON");
                ls.Wait();
                // These three settings are sent back to back, with a single Wait after the lane
                // setting.
                ls.WriteCmd(":LTRaining:SEQuence:RPO:SELPreset:ALL " + "ON");
                ls.WriteCmd(":LTRaining:SEQuence:RPO:RSETting " + "ON");
                ls.WriteCmd(":LTRaining:SEQuence:RPO:PATTern:CPLane 0");
                ls.Wait();
                FWAppObj.UpdateRunStats("Starting RPO...\n");
                ls.WriteCmd(":LTRaining:SEQuence:RPO:STARt");
                // From here until polling ends, an escaping exception makes the handler send STOP.
                isSeqRunning = true;

                string state;
                int count = 0;

                // State 1 keeps polling and 0 is success. State -1 stops the sequence and throws.
                // State 2 asks the operator to reset the DUT, resumes, and is treated as 1 so
                // polling continues. Any other value ends the loop and is reported below as an
                // unknown error.
                do
                {
                    state = ls.Query(":LTRaining:SEQuence:RPO:STATe?").Trim();
                    if (state == "-1")
                    {
                        ls.WriteCmd(":LTRaining:SEQuence:RPO:STOP");
                        throw new AppFrameworkException("Error running Return Path Optimization");
                    }
                    else if (state == "2")
                    {
                        FWAppObj.ShowMessage("Please Reset DUT. Press Ok after DUT is reset.", "Reset DUT", "OK");
                        ls.WriteCmd(":LTRaining:SEQuence:RPO:RESume");
                        state = "1";
                    }
                    FWAppObj.SetCheckCancelPoint();
                    Thread.Sleep(2000);
                    // count grows by 2 per pass, so the limit of 3000 allows 1500 passes; at 2 s
                    // each that is about 50 minutes plus query time.
                    count++;
                    count++;
                }
                while ((state == "1") && (count < 3000));
                #endregion

                // This is cleared before the checks because the timeout branch sends its own STOP,
                // and the other errors below are raised after the sequence has ended.
                isSeqRunning = false;

                #region RPO STOP
                if (state != "0")
                {
                    if (state == "1")
                    {
                        ls.WriteCmd(":LTRaining:SEQuence:RPO:STOP");
                        throw new AppFrameworkException("Timeout running Return Path Optimization");
                    }
                    else
                    {
                        throw new AppFrameworkException("Unknown error encountered running Return Path Optimization");
                    }
                }
                #endregion
                FWAppObj.UpdateRunStats("Return Path Optimization procedure completed\n");

                #region RETRIEVE RPO RESULTS
                // Quotes are removed and the fields split on commas: field 0 is the preset and
                // field 1 the BER. A shorter reply throws IndexOutOfRangeException, which the
                // handler rethrows without sending STOP.
                string[] RPOresult = ls.Query(":LTRaining:SEQuence:RPO:RESult:OPTBer?").Replace("\"", "").Split(',');
                FWAppObj.UpdateRunStats("Optimized Preset: " + RPOresult[0] + "\n");

                ReportModuleObj.ResultReport.WriteText("Optimized Preset", RPOresult[0]);
                ReportModuleObj.ResultReport.WriteText("Optimized BER", RPOresult[1]);

                #region PRESET CHECK
                bool PresetMatched = false;

                // Eleven presets, Q0 to Q10, are queried, using fields 0, 1 and 7 as status, BER
                // and CTLE. Incomplete presets get N/A, and the result is True when at least one
                // preset reports Complete.
                for (int i = 0; i <= 10; i++)
                {
                    string PresetNo = "Q" + i.ToString();

                    string[] RPOPreset = ls.Query(":LTRaining:SEQuence:RPO:RESult:PRESet? " + PresetNo).Replace("\"", "").Split(',');
                    ReportModuleObj.ResultReport.WriteText(PresetNo + " Optimization Status", RPOPreset[0]);
                    if (RPOPreset[0].Contains("Complete"))
                    {
                        ReportModuleObj.ResultReport.WriteText(PresetNo + " BER", RPOPreset[1]);
                        ReportModuleObj.ResultReport.WriteText(PresetNo + " CTLE", RPOPreset[7]);
                        PresetMatched = true;
                    }
                    else
                    {
                        ReportModuleObj.ResultReport.WriteText(PresetNo + " BER", "N/A");
                        ReportModuleObj.ResultReport.WriteText(PresetNo + " CTLE", "N/A");
                    }
                }

                if (PresetMatched)
                {
                    ReportModuleObj.ResultReport.WriteResult("True");
                }
                else
                {
                    ReportModuleObj.ResultReport.WriteResult("False");
                }
                #endregion
                #endregion

                return true;
            }
            catch (Exception exUnhandled)
            {
                if (isSeqRunning)
                {
                    // ls is fetched again because the one in the try block is out of scope here.
                    IGenericIO ls = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;
                    ls.WriteCmd(":LTRaining:SEQuence:RPO:STOP");
                }
                throw exUnhandled;
            }
        }
    }
}
