/*
 * Drives a time-domain measurement instrument over VISA through the GeneralENA base. Commands and
 * queries are sent as text ending in a newline. WriteCmd adds the terminator, calls the base write
 * and then pauses. Query either hands the string to the proxy object or does its own clear, write
 * and read on m_VisaObject, with a retry dialog if that fails. Each TDR setter pairs one WriteCmd
 * with a ":SYST:ERR?" query whose reply is dropped. Query's finally block closes any open VISA
 * session and clears m_IsConnected, so a setter's trailing query leaves the session closed
 * whenever a handle was open.
 */
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;
using System;
using System.Globalization;


namespace EquipmentLib
{
    public class KeysightTDR : GeneralENA
    {
        /// <summary>
        /// WriteCmd and Query test for and append the terminator set here; Timeout is set to 20000
        /// in the base's units.
        /// </summary>
        public KeysightTDR() : base()
        {

            TerminationChar = '\n';
            Timeout = 20000;
        }

        /// <summary>
        /// The terminator is appended only when missing, so "*RST" is sent as "*RST\n" and "*RST\n"
        /// goes unchanged. The 100 ms pause runs whatever the base returns, and that result is
        /// passed back as is.
        /// </summary>
        public override bool WriteCmd(string command)
        {
            if (!command.EndsWith(this.TerminationChar.ToString()))
            {
                command += this.TerminationChar.ToString();
            }

            bool ret = base.WriteCmd(command);
            System.Threading.Thread.Sleep(100);
            return ret;
        }

        public override string Query(string query)
        {
            try
            {
                // In proxy mode the query is forwarded untouched: no terminator is appended and
                // nothing is logged here, though the finally block below still runs.
                if (IsBRIVATRAProxy())
                {
                    return m_BRIVATRAProx.Query(query);
                }

                if (!query.EndsWith(this.TerminationChar.ToString()))
                {
                    query += this.TerminationChar.ToString();
                }

                string strReplay = "";

                // Trim('\n') strips the terminator just added, so the log line shows the bare
                // query followed by one newline.
                FWDebug.Print("Query: " + query.Trim('\n') + "\n");

                // The session is cleared before each write, and pauses of 20 ms and 10 ms separate
                // the clear, the write and the read.
                m_VisaObject.Clear();
                System.Threading.Thread.Sleep(20);
                m_VisaObject.WriteString(query);
                System.Threading.Thread.Sleep(10);

                strReplay = m_VisaObject.ReadString();
                FWAppObj.SetCheckCancelPoint();
                FWDebug.Print("Response: " + strReplay.Trim('\n') + "\n");

                return strReplay;

            }
            catch (AppFrameworkUserStopException Ex2)
            {
                // This handler comes before the general one, so a user stop raised during the
                // exchange leaves Query without the VISA retry dialog.
                throw Ex2;
            }
            catch (Exception Ex)
            {
                // OK calls Query again with the already terminated string, so no second terminator
                // is added, and the user may retry any number of times. Any other answer raises
                // AppFrameworkException with a message starting "WriteCmd Error: ".
                string strAns = FWAppObj.ShowMessage("Error: VISA communication is lost. Please Ok to retry, Cancel to exit", "VISA Error", "OKCancel");
                if (strAns == "OK")
                {
                    return this.Query(query);
                }
                else
                {
                    throw new AppFrameworkException("WriteCmd Error: " + Ex.Message);
                }
            }
            finally
            {
                // This runs after success, failure and the proxy path alike; a VI of zero means no
                // session is open, and then nothing is closed.
                if (m_VisaObject.VI != 0)
                {
                    m_VisaObject.Close();
                    m_VisaObject.VI = 0;
                    m_VisaObject.Sesssion = 0;
                    this.m_IsConnected = false;
                }
            }

        }

        public override string GetEquipmentTypeName()
        {
            return "KeysightTDR";
        }

        public override string GetSavedFilePath()
        {
            // With no default path set, a folder is built from the application name with spaces
            // turned into underscores. For example, "Test App" gives
            // C:\BRIVATRA\keysightENA\Setup\Test_App\ with a trailing backslash.
            if (m_strDefaultSavePath == "")
            {
                return "C:\\BRIVATRA\\keysightENA\\Setup\\" + FWAppObj.GetAppName().Replace(" ", "_") + "\\";
            }
            else
            {
                return m_strDefaultSavePath;
            }

        }

        /// <summary>
        /// TDRRunStop, TDRRunSingle and TDRRunContinue differ only in the trigger mode word they
        /// send: HOLD, SINGle or RUN.
        /// </summary>
        public void TDRRunStop()
        {
            WriteCmd(":TRIGger:MODE HOLD");
            // The error query's reply is dropped; the call adds one write-read round trip after
            // the command before the method returns.
            Query(":SYST:ERR?");
        }

        public void TDRRunSingle()
        {
            WriteCmd(":TRIGger:MODE SINGle");
            Query(":SYST:ERR?");
        }

        public void TDRRunContinue()
        {
            WriteCmd(":TRIGger:MODE RUN");
            Query(":SYST:ERR?");
        }

        /// <summary>
        /// strTrace and strPara are pasted in unchecked, so trace "1" and parameter "T11" give
        /// ":CALCulate:TRACe1:PARameter T11".
        /// </summary>
        public void TDRSetTracePara(string strTrace, string strPara)
        {
            WriteCmd(":CALCulate:TRACe" + strTrace + ":PARameter " + strPara);
            Query(":SYST:ERR?");
        }

        public void TDRSetTraceXPerDiv(string strTrace, double dValue)
        {
            // The value goes through double.ToString with the invariant culture, so the decimal
            // separator sent to the instrument is always a point.
            WriteCmd(":DISPlay:TRACe" + strTrace + ":X:SCALe:PDIVision " + dValue.ToString(CultureInfo.InvariantCulture));
            Query(":SYST:ERR?");
        }

        public void TDRSetTraceXRefLine(string strTrace, double dValue)
        {
            WriteCmd(":DISPlay:TRACe" + strTrace + ":X:SCALe:RLEVel " + dValue.ToString(CultureInfo.InvariantCulture));
            Query(":SYST:ERR?");
        }

        public void TDRSetTraceYPerDiv(string strTrace, double dValue)
        {
            WriteCmd(":DISPlay:TRACe" + strTrace + ":Y:SCALe:PDIVision " + dValue.ToString(CultureInfo.InvariantCulture));
            Query(":SYST:ERR?");
        }

        public void TDRSetTraceYRefLine(string strTrace, double dValue)
        {
            WriteCmd(":DISPlay:TRACe" + strTrace + ":Y:SCALe:RLEVel " + dValue.ToString(CultureInfo.InvariantCulture));
            Query(":SYST:ERR?");
        }

        public void TDRSetRefImp(double dValue)
        {
            WriteCmd(":SENSe:CORRection:RIMPedance " + dValue.ToString(CultureInfo.InvariantCulture));
            Query(":SYST:ERR?");
        }

        public void TDRSetPower(double dValue)
        {
            WriteCmd(":SOURce:POWer " + dValue.ToString(CultureInfo.InvariantCulture));
            Query(":SYST:ERR?");
        }

        public void TDRSetFormat(string strTrace, string strPara)
        {
            WriteCmd(":CALCulate:TRACe" + strTrace + ":FORMat " + strPara);
            Query(":SYST:ERR?");
        }



        public void TDRSetActiveMarker(string strTrace, string strMarker, string strState)
        {
            // This method uses the short command forms: trace "1", marker "2" and state "ON" send
            // ":CALC:TRAC1:MARK2:STAT ON".
            WriteCmd(":CALC:TRAC" + strTrace + ":MARK" + strMarker + ":STAT " + strState);
            Query(":SYST:ERR?");
        }
    }
}
