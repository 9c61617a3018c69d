/*
 * Drives a BERT scope's generator and stressed-eye settings by sending text commands and parsing
 * the first token of query replies. Presets are saved to and loaded from the instrument's
 * saved-setup folder, with error queries and fixed waits after each step. The EQ interface methods
 * mostly forward to the level, offset, data-rate, de-emphasis and preshoot methods. De-emphasis
 * and preshoot share the same FIR tap and BA registers. Setting one reads the other back, so the
 * two settings are kept together.
 */
using AppFrameWork;
using AppFrameWork.DebugConsole;
using System;
using System.IO;
using System.Threading;

namespace EquipmentLib
{
    public class BeltaraBSXBertScope : BeltaraBertScope, IBertScope, IGenericIO, IISIGenerator, IClockRecovery, IErrorDector, IEQSignalGenerator
    {
        public BeltaraBSXBertScope() : base()
        {
            TerminationChar = '\n';
            SetEquipmentProperty("TerminationChar", "\n");
            Timeout = 120000;    // 2 minutes
        }

        public override string GetEquipmentTypeName()
        {
            return "BeltaraBSXBertScope";
        }

        public override void SavePreset(string strFile)
        {
            Query("SYST:ERR?");
            Thread.Sleep(500);

            // Takes the directory part of the combined path, so a strFile containing subfolders
            // gets those folders created on the instrument.
            string strPath = Path.GetDirectoryName(GetSavedFilePath() + "\\" + strFile);

            if (!CheckIfFileExist(strPath))
            {
                WriteCmd("FILE:MKDIR " + strPath);
                Query("SYST:ERR?");
                Thread.Sleep(100);
            }

            // Writes the setup to the saved-setup folder as strFile plus ".cfg", which is the same
            // location LoadPreset builds for a bare name.
            WriteCmd("SCON \"" + GetSavedFilePath() + "\\" + strFile + ".cfg\"" + "\n");
            Query("SYST:ERR?");
            Thread.Sleep(2000);
        }

        public void SetDataRate(double dDataRate)
        {
            WriteCmd("view gen");
            WriteCmd("gen:icl " + dDataRate.ToString());
        }

        public override void LoadPreset(string strFile)
        {
            string strPreset = strFile;
            // A name that is not a full path (no drive, no leading backslash) resolves to the
            // saved-setup folder with ".cfg" appended, as SavePreset writes it.
            if (!strFile.Contains(":") && !strFile.StartsWith("\\"))
            {
                strPreset = GetSavedFilePath() + "\\" + strFile + ".cfg";
            }

            if (!CheckIfFileExist(strPreset))
            {
                throw new AppFrameworkException("Setup file " + strPreset + " does not exist!");
            }

            // Sends the recall through m_VisaObject directly rather than through WriteCmd, then
            // waits four seconds before checking errors.
            m_VisaObject.WriteString("RCON \"" + strPreset + "\"");
            Thread.Sleep(4000);
            Query("SYST:ERR?");
            // Polls the error queue up to ten more times and stops at the first reply that
            // contains "NO ERROR" in any case. After ten polls it returns silently, whatever the
            // replies were.
            for (int i = 0; i < 10; i++)
            {
                if (Query("SYST:ERR?").ToUpper().Contains("NO ERROR"))
                {
                    break;
                }
            }
        }

        public override void DefaultSetup()
        {
            try
            {
                bool bLoaded = false;
                // Tries the factory file on D: first, then on C:. It falls back to the "Default"
                // name, which LoadPreset resolves inside the saved-setup folder.
                if (CheckIfFileExist("D:\\BitAlyzer\\Configurations\\BRIVATRA_FactoryDefault.cfg"))
                {
                    LoadPreset("D:\\BitAlyzer\\Configurations\\BRIVATRA_FactoryDefault.cfg");
                    bLoaded = true;
                }
                else if (CheckIfFileExist("C:\\BitAlyzer\\Configurations\\BRIVATRA_FactoryDefault.cfg"))
                {
                    LoadPreset("C:\\BitAlyzer\\Configurations\\BRIVATRA_FactoryDefault.cfg");
                    bLoaded = true;
                }

                if (!bLoaded)
                {
                    LoadPreset("Default");
                }

                // SSC is turned off after whichever preset was loaded.
                EnableSSC(false);
            }
            catch (Exception e)
            {
                // Any failure, including the missing-file exception from LoadPreset, is rethrown
                // with only its message kept.
                throw new AppFrameworkException(e.Message);
            }
        }

        public double GetEQPreShoot()
        {
            return GetCurrentPreShoot();
        }

        public void SetOutputLevel(double dLevel)
        {
            string strCmd = "gen:dop:slam";
            WriteCmd(strCmd + " " + dLevel.ToString());
        }

        public double GetCurrentOutputLevel()
        {
            string strCmd = "gen:dop:slam?";
            // Only the text before the first space is parsed, with newlines removed. The same
            // parsing is used by the other Get methods here.
            string[] strResult = Query(strCmd).Split(' ');
            return double.Parse(strResult[0].Replace("\n", ""));
        }

        public void SetSjInterference(double dInterference)
        {
            WriteCmd("view stressedeye");
            // Enables SJ1 before setting its amplitude, after switching to the stressed-eye view.
            WriteCmd("GSM:SI1:ENABle 1");  // Turn on SJ1
            WriteCmd("GSM:SI1:AMPLitude " + dInterference.ToString());
        }

        public double GetCurrentSjInterference()
        {
            string[] strResult = Query("GSM:SI1:AMPLitude?").Split(' ');
            return double.Parse(strResult[0].Replace("\n", ""));
        }

        public void SetSjInterferenceNChannel(int iChannel, double dInterference)
        {
            WriteCmd("view stressedeye");                               // Select stressed eye mode
            // The channel number is inserted into the command text as given, so iChannel 2
            // addresses GSM:SI2.
            WriteCmd("GSM:SI" + iChannel.ToString() + ":ENABle 1");     // Turn on target SJ channel
            WriteCmd("GSM:SI" + iChannel.ToString() + ":AMPLitude " + dInterference.ToString());
        }

        public double GetCurrentSjInterferenceNChannel(int iChannel)
        {
            string[] strResult = Query("GSM:SI" + iChannel.ToString() + ":AMPLitude?").Split(' ');
            return double.Parse(strResult[0].Replace("\n", ""));
        }

        public void SetEQPreShoot(double dPreshootInPercent)
        {
            SetPreShoot(dPreshootInPercent);
        }
        public double GetEQDeEmphasis()
        {
            return GetCurrentDeEmphasis();
        }
        public void SetEQDeEmphasis(double deEmpinPercent)
        {
            SetDeEmphasis(deEmpinPercent);
        }
        public void FinalizeEQSetting()
        {
        }
        public double GetEQPreShootInDB()
        {
            return GetCurrentPreShootInDB();
        }
        public void SetEQPreShootInDB(double dPreshootInDB)
        {
            SetPreShootInDB(dPreshootInDB);
        }
        public double GetEQDeEmphasisInDB()
        {
            return GetCurrentDeEmphasisInDB();
        }
        public void SetEQDeEmphasisInDB(double deEmpinDB)
        {
            SetDeEmphasisInDB(deEmpinDB);
        }
        public void SetEQOutputLevelInVolt(double dLevel)
        {
            // Scales volts by 1000 before passing the value on, so 0.8 V is sent as 800.
            // GetEQOutputLevelInVolt divides by the same factor.
            SetEQOutputLevel((dLevel* 1000.0));
        }
        public double GetEQOutputLevelInVolt()
        {
            return (GetEQOutputLevel() / 1000.0);
        }
        public void SetEQOutputLevel(double dLevel)
        {
            SetOutputLevel(dLevel);
        }
        public double GetEQOutputLevel()
        {
            return GetCurrentOutputLevel();
        }
        public void SetEQOffset(double dOffset)
        {
            SetCommonModeOffset(dOffset);
        }
        public double GetEQOffset()
        {
            return GetCurrentCommonModeOffset();
        }
        public void SetEQDataRate(double dDataRate)
        {
            SetDataRate(dDataRate);
        }
        public void SetCommonModeOffset(double dOffset)
        {
            WriteCmd("view gen");
            WriteCmd("GENerator:DOPositive:SLOFfset " + dOffset.ToString());
        }
        public double GetCurrentCommonModeOffset()
        {
            string[] strResult = Query("GENerator:DOPositive:SLOFfset?").Split(' ');
            return double.Parse(strResult[0].Replace("\n", ""));
        }
        public void LoadEQPreset(string strFile)
        {
        }

        public override void SetDeEmphasis(double deEmpinPercent)
        {
            WriteCmd("DPP:BAFMT PERCENT");
            WriteCmd("DPP:FIRCARTOON STEPRESP");
            // The tap count comes from the instrument, so the loops below cover taps 2 through
            // NUMTAPS minus one.
            int iTaps = int.Parse(Query("DPP:NUMTAPS?"));
            // Preshoot is captured before the registers are overwritten, so it can be restored at
            // the end.
            double dPreshoot = GetCurrentPreShoot();
            FWDebug.Print("Current Preshoot: " + dPreshoot.ToString() + "\n");
            double ba2 = 100.0;
            double ba1 = 100.0;
            // Above 100 the de-emphasis is expressed through the later BA values: 150 gives ba2 =
            // 66.6667 and ba1 = 100. At or below 100 only ba1 changes: 80 gives ba1 = 80 and ba2 =
            // 100.
            if (deEmpinPercent > 100.0)
            {
                ba2 = (100.0 / deEmpinPercent) * 100.0;
            }
            else 
            {
                ba1 = (deEmpinPercent / 100.0) * 100;
            }
            WriteCmd("DPP:TAP0 0.0");
            WriteCmd("DPP:TAP1 1.0");
            for (int i = 2; i < iTaps; i++)
            {
                WriteCmd("DPP:TAP" + i.ToString() + " 0.0");
            }
            for (int i = 2; i<iTaps; i++)
            {
                WriteCmd("DPP:BA" + i.ToString() + " " + ba2.ToString("F4"));
            }
            WriteCmd("DPP:BA0 " + (-ba2).ToString("F4"));
            WriteCmd("DPP:BA1 " + ba1.ToString("F4"));
            FWDebug.Print("DeEmp set.\n");

            // SetPreShoot rewrites every BA value, using the de-emphasis it reads back after the
            // writes above. The final register values therefore come from SetPreShoot, and the
            // writes here must happen first.
            SetPreShoot(dPreshoot);
        }

        public override void SetPreShoot(double dPreshootInPercent)
        {
            WriteCmd("DPP:FIRCARTOON STEPRESP");
            WriteCmd("DPP:BAFMT PERCENT");

            // Reads de-emphasis from the instrument so that preshoot and de-emphasis are scaled
            // together against one common maximum.
            double dDeEmphasis = GetCurrentDeEmphasis();
            FWDebug.Print("Current DeEmphasis: " + dDeEmphasis.ToString() + "\n");

            // The maximum is never below 100. For example, de-emphasis 150 and preshoot 120 give a
            // maximum of 150.
            double dMaxTransition = Math.Max(Math.Max(dDeEmphasis, dPreshootInPercent), 100.0);
            FWDebug.Print("MAX transition: " + dMaxTransition.ToString()+ "\n");

            // With a maximum of 150 this gives 66.6667. With both settings at or below 100 it
            // stays 100.
            double dMid2 = (100.0 / dMaxTransition) * 100; // BA(i), where i>1

            int iTaps = int.Parse(Query("DPP:NUMTAPS?"));
            WriteCmd("DPP:TAP0 0.0");
            WriteCmd("DPP:TAP1 1.0");
            for (int i = 2; i<iTaps; i++)
            {
                WriteCmd("DPP:TAP" + i.ToString() + " 0.0");
            }
            for (int i = 2; i<iTaps; i++)
            {
                WriteCmd("DPP:BA" + i.ToString() + " " + dMid2.ToString("F4"));
            }
            // Continuing the example, preshoot 120 gives dMid0 = 80 and de-emphasis 150 gives
            // dMid1 = 100. The Min calls cap both at 100.
            double dMid0 = Math.Min(dPreshootInPercent / dMaxTransition * 100.0, 100.0);
            double dMid1 = Math.Min(dDeEmphasis / dMaxTransition * 100.0, 100.0);
            // BA0 is written negated, so the example sends BA0 -80.0000, BA1 100.0000 and 66.6667
            // for every later BA.
            WriteCmd("DPP:BA0 " + (-dMid0).ToString("F4"));
            WriteCmd("DPP:BA1 " + dMid1.ToString("F4"));
            FWDebug.Print("Preshoot set.\n");
        }
    }
}
