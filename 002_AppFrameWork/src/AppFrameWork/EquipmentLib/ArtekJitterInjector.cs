/*
 * Drives a jitter-injection instrument over a serial line with short three-letter mnemonics, and
 * treats every write as a query whose reply must be "OK". Setters open the port through Connect,
 * scale their value (the UI and volt helpers multiply by 100 and 1000) and send "mnemonic value".
 * Getters send the bare mnemonic and parse the reply as a double. Presets read 18 mnemonics into
 * an XML .config file under GetSavedFilePath() and replay them in the same order. Interface
 * members with no mnemonic here either throw NotSupportedException or do nothing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

using AppFrameWork;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.DebugConsole;


namespace AppFrameWork.EquipmentLib
{
    public class ArtekJitterInjector : StandardSerialPort, IBertScope, IGenericIO
    {
        public ArtekJitterInjector() { }

        /// <summary>
        /// Connect and Open Serial port
        /// </summary>
        /// <returns>true if connect </returns>
        public override bool Connect()
        {
            // The null char is set before base.Connect, which builds the port's NewLine from
            // TerminationChar. A non-empty TerminationChar equipment property, read inside
            // base.Connect, still replaces it. With '\0', the base appends nothing to outgoing
            // text, and ReadLine waits for a null char.
            TerminationChar = '\0';
            return base.Connect();
        }

        public override bool WriteCmd(string command)
        {
            // Every command goes through Query, so the instrument's reply is read back. Only "OK"
            // (ignoring case and surrounding whitespace) gives true. An "Error" reply from a base
            // exception or an "" reply from a failed Connect both give false.
            string ret = this.Query(command);
            if (ret.ToUpper().Trim() == "OK")
            {
                return(true);
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// Query instrument - write the query, read back the reply string
        /// </summary>
        public override string Query(string query)
        {
            try
            {
                // The standard *IDN? probe, in any case and with surrounding spaces, is replaced
                // by VER.
                if (query.ToUpper().Trim() == "*IDN?")
                {
                    query = "VER";
                }
                // A trailing ? removes every ? in the string, so "SA1?" is sent as "SA1", the same
                // bare form the getters below use for reading.
                if (query.Trim().EndsWith("?"))
                {
                    query = query.Replace("?", "");
                }

                // base.Query catches its own exceptions and returns "Error". This wrapper
                // therefore mostly sees exceptions from the string handling above, such as a null
                // query, and rethrows them as AppFrameworkException.
                return (base.Query(query));
            }
            catch (Exception Ex)
            {
                throw (new AppFrameworkException("Query Command Error: " + Ex.Message));
            }
        }

        /// <summary>
        /// Stores the address unchanged. Connect later upper-cases it and rewrites it, e.g.
        /// "ASRL3::INSTR" becomes "COM3".
        /// </summary>
        public override void SetResourceName(String strEquipmentAddress)
        {
            m_ResourceName = strEquipmentAddress;
        }

        //SIMPLE PERIODIC JITTER
        //------------------------------------------------------
        public void SetSj(double dSj)
        {
            // Connect opens the port here. WriteCmd's Query then calls Connect again, finds the
            // port open, closes it and builds a new SerialPort before writing. WriteCmd's result
            // is not passed back to the caller.
            if (Connect())
            {
                // The cast truncates toward zero, so 12.9 is sent as "SA1 12" and -3.7 as "SA1
                // -3".
                int isj = (int)(dSj);
                WriteCmd("SA1 " + isj.ToString());
            }
        }
        public void SetSj1(double dSj)
        {
            if (Connect())
            {
                int isj = (int)(dSj);
                WriteCmd("SA2 " + isj.ToString());
            }
        }
        public void SetSj2(double dSj)
        {
            if (Connect())
            {
                int isj = (int)(dSj);
                // SetSj2 writes SA3, the register GetCurrentSj3 reads, not the one GetCurrentSj2
                // reads.
                WriteCmd("SA3 " + isj.ToString());
            }

        }
        public double GetCurrentSj()
        {
            string strSj = Query("SA1");
            // Double.Parse throws FormatException when the base Query returns "Error" or "".
            return (Double.Parse(strSj));
        }
        public double GetCurrentSj2()
        {
            string strSj = Query("SA2");
            return (Double.Parse(strSj));
        }

        public double GetCurrentSj3()
        {
            string strSj = Query("SA3");
            return (Double.Parse(strSj));
        }

        //RANDOM JITTER
        //------------------------------------------------------
        public void SetRj(double dRj)
        {
            if (Connect())
            {
                // Same truncation as the SJ setters: 7.8 is sent as "RA0 7".
                int irj = (int)(dRj);
                WriteCmd("RA0 " + irj.ToString());
            }
        }
        public double GetCurrentRj()
        {
            string strRj = Query("RA0");
            return (Double.Parse(strRj));
        }
        public double GetCurrentRj1()
        {
            string strRj = Query("RA1");
            return (Double.Parse(strRj));
        }
        public double GetCurrentRj2()
        {
            string strRj = Query("RA2");
            return (Double.Parse(strRj));
        }

        //	OUTPUT
        //------------------------------------------------------
        public void SetOutputLevel(double dLevel)
        {
            if (Connect())
            {
                // The level is sent without truncation, formatted by double.ToString() in the
                // current culture.
                WriteCmd("OLV " + dLevel.ToString());
            }
        }
        public double GetCurrentOutputLevel()
        {
            string strLevel = Query("OLV");
            return (Double.Parse(strLevel));
        }

        public override void SavePreset(String strFile)
        {
            // Each mnemonic is sent bare, so the stored strings are the instrument's raw replies,
            // including an "Error" reply if one occurs.
            ArtekInjectorParam test = new ArtekInjectorParam();
            test.BTR = Query("BTR");
            test.DEH = Query("DEH");
            test.OLV = Query("OLV");
            test.PAS = Query("PAS");
            test.PRS = Query("PRS");
            test.RA0 = Query("RA0");
            test.RA1 = Query("RA1");
            test.RAG = Query("RAG");
            test.RBW = Query("RBW");
            test.RON = Query("RON");
            test.SA1 = Query("SA1");
            test.SA2 = Query("SA2");
            test.SC1 = Query("SC1");
            test.SC2 = Query("SC2");
            test.SKW = Query("SKW");
            test.SO1 = Query("SO1");
            test.SO2 = Query("SO2");
            test.DCD = Query("DCD");
            XmlSerializer s = new XmlSerializer(typeof(ArtekInjectorParam));
            // FileMode.Create overwrites an existing preset. The path is the saved-file path, a
            // backslash, strFile and ".config".
            FileStream w = new FileStream(GetSavedFilePath() + "\\" + strFile + ".config", FileMode.Create);
            s.Serialize(w, test);
            w.Close();
        }

        public override void LoadPreset(String strFile)
        {
            XmlSerializer s = new XmlSerializer(typeof(ArtekInjectorParam));
            // FileMode.Open throws when the file is missing, before any command is sent.
            FileStream r = new FileStream(GetSavedFilePath() + "\\" + strFile + ".config", FileMode.Open);
            ArtekInjectorParam loadtest = s.Deserialize(r) as ArtekInjectorParam;
            r.Close();
            // Values are replayed in the order they were saved. Each WriteCmd result is discarded,
            // so one rejected setting does not stop the rest.
            WriteCmd("BTR " + loadtest.BTR);
            WriteCmd("DEH " + loadtest.DEH);
            WriteCmd("OLV " + loadtest.OLV);
            WriteCmd("PAS " + loadtest.PAS);
            WriteCmd("PRS " + loadtest.PRS);
            WriteCmd("RA0 " + loadtest.RA0);
            WriteCmd("RA1 " + loadtest.RA1);
            WriteCmd("RAG " + loadtest.RAG);
            WriteCmd("RBW " + loadtest.RBW);
            WriteCmd("RON " + loadtest.RON);
            WriteCmd("SA1 " + loadtest.SA1);
            WriteCmd("SA2 " + loadtest.SA2);
            WriteCmd("SC1 " + loadtest.SC1);
            WriteCmd("SC2 " + loadtest.SC2);
            WriteCmd("SKW " + loadtest.SKW);
            WriteCmd("SO1 " + loadtest.SO1);
            WriteCmd("SO2 " + loadtest.SO2);
            WriteCmd("DCD " + loadtest.DCD);

        }
        public override void DefaultSetup()
        {
            // The file is written from a freshly constructed ArtekInjectorParam and then read back
            // by LoadPreset. Whatever construction leaves in each field is sent to the instrument
            // and kept as DefaultSetup.config.
            ArtekInjectorParam test = new ArtekInjectorParam();
            XmlSerializer s = new XmlSerializer(typeof(ArtekInjectorParam));
            FileStream w = new FileStream(GetSavedFilePath() + "\\DefaultSetup.config", FileMode.Create);
            s.Serialize(w, test);
            w.Close();
            LoadPreset("DefaultSetup");
        }

        /// <summary>
        /// Members from here on that throw NotSupportedException have no instrument command in this
        /// class. SetSj2Frequency, TurnOnClock, TurnOnData, TrackEDPattern and
        /// SetClockCommonModeOffset have empty bodies, so calling them sends nothing.
        /// </summary>
        public void SetSjFrequency(double dSjFrequency)
        {
            throw new NotSupportedException();
        }

		public void SetSj2Frequency(double dSjFrequency)
		{
		}
		public double GetCurrentSjFrequency()
        {
            throw new NotSupportedException();
        }

        public void SetClockOutputLevel(double dLevel)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentClockOutputLevel()
        {
            throw new NotSupportedException();
        }

        public void LoadPatternFile(string strFile)
        {
            throw new NotSupportedException();
        }
            
        public void EnableSSC(bool bEnable)
        {
            throw new NotSupportedException();
        }

        public void InjectError(int iErrorCount)
        {
            throw new NotSupportedException();
        }

        public void SetDataRate(double dDataRate)
        {
            throw new NotSupportedException();
        }


        public double GetDataRate()
        {
            throw new NotSupportedException();
        }

        public void SetExtSj(double dSj)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentExtSj()
        {
            throw new NotSupportedException();
        }

        public void SetSjInterference(double dInterference)
        {
            throw new NotSupportedException();
        }

        public double GetSjInterference()
        {
            throw new NotSupportedException();
        }
        public double GetCurrentSjInterference()
        {
            throw new NotSupportedException();
        }

        public void SetCommonModeOffset(double dOffset)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentCommonModeOffset()
        {
            throw new NotSupportedException();
        }

        public void SetPMSjFrequency(double dSjFrequency)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentPMSjFrequency()
        {
            throw new NotSupportedException();
        }

        public void SetPMSj(double dSjUI)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentPMSj()
        {
            throw new NotSupportedException();
        }

        public double GetCurrentPreShoot()
        {
            throw new NotSupportedException();
        }

        public void SetPreShoot(double dPreshootInPercent)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentDeEmphasis()
        {
            throw new NotSupportedException();
        }

        public void SetDeEmphasis(double deEmpinPercent)
        {
            throw new NotSupportedException();
        }

        public void SetSSCFrequency(double dFrequency)
        {
            throw new NotSupportedException();
        }

        public void SetSSCDeviation(double dPPM)
        {
            throw new NotSupportedException();
        }

        public void SetSSCShape(string strShape)
        {
            throw new NotSupportedException();
        }

        public void SetPPM(double dPPM)
        {
            throw new NotSupportedException();
        }

        public void FinalizeSetting()
        {
            throw new NotSupportedException();
        }

        public void SetClockCommonModeOffset(double dLevel)
        {
        }
        public double GetCurrentClockCommonModeOffset(double dLevel)
        {
            // Returns a constant 0.0 whatever dLevel is, without querying the instrument.
            return (0.0);
        }

        public double GetCurrentPreShootInDB()
        {
            throw new NotSupportedException();
        }

        public void SetPreShootInDB(double dPreshootInDB)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentDeEmphasisInDB()
        {
            throw new NotSupportedException();
        }

        public void SetDeEmphasisInDB(double deEmpinInDB)
        {
            throw new NotSupportedException();
        }

        public void SetSjInterferenceFrequency(double dFrequency)
        {
            throw new NotSupportedException();
        }

        public void TrackEDPattern(bool bTrack)
        {
        }

        public void SetOutputLevelInVolt(double dLevel)
        {
            // Volts are scaled by 1000 for OLV, so 0.8 is sent as "OLV 800".
            SetOutputLevel(dLevel * 1000.0);
        }

        public double GetCurrentOutputLevelInVolt()
        {
            // Inverse scaling: a reply of "800" returns 0.8.
            return (this.GetCurrentOutputLevel() / 1000.0);
        }

        public void TurnOnClock(bool bOn)
        {
        }

        public void TurnOnData(bool bOn)
        {
        }

        public void SetSjInUI(double dSj)
        {
            // UI values are scaled by 100 before SetSj truncates them, so 0.257 is sent as "SA1
            // 25" and reads back as 0.25.
            SetSj(dSj * 100);
        }

        public double GetCurrentSjInUI()
        {
            return (GetCurrentSj() / 100);
        }

        /// <summary>
        /// SetSj1 writes SA2, which GetCurrentSj2 reads, so this pair reads back what it set.
        /// </summary>
        public void SetSj2InUI(double dSj)
        {
            SetSj1(dSj * 100);
        }

        public double GetCurrentSj2InUI()
        {
            return (GetCurrentSj2() / 100);
        }

        public void SetRjInUI(double dRj)
        {
            // Same scaling on RA0: 0.05 is sent as "RA0 5".
            SetRj(dRj * 100);
        }

        public double GetCurrentRjInUI()
        {
            return (GetCurrentRj() / 100);
        }

        public void SetBuj(double dBuj)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentBuj()
        {
            throw new NotSupportedException();
        }

        public void SetBujInUI(double dBuj)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentBujInUI()
        {
            throw new NotSupportedException();
        }

		public void SetChannel(int channel)
		{
			throw new NotSupportedException();
		}
	}
}
