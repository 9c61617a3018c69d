using System;
using AppFrameWork.DebugConsole;
using System.Windows;

namespace AppFrameWork.EquipmentLib
{
    public class GenericVISA : AppFrameWork.TestEquipmentObj.Equipment, IGenericIO
    {
        // The VISA session is Equipment's.
        BRIVATRAVisaIO LinkVisa { get { return m_VisaObject; } }

        #region IGenericIO Interface
        /// <summary>
        /// Goes through Query, so it inherits Query's HTTP routing, delays and retry prompt.
        /// </summary>
        public override string GetInfo()
        {
            return Query("*idn?");
        }
        public override bool WriteCmd(string command)
        {
            bool flag = true;
            try
            {
                // If the first Connect leaves m_IsConnected false, a second Connect is tried; if
                // that also fails, the method returns false instead of throwing.
                Connect();
                // Commands always get a trailing newline here, whereas Query uses TerminationChar.
                // For example, "abc" becomes "abc\n", and the newline is trimmed only for the log
                // line.
                if (!command.EndsWith("\n"))
                {
                    command += "\n";
                }
                if (m_IsConnected)
                {
                    FWDebug.Print("[command][" + EquipmentName + "] " + command.Trim('\n') + "\n");
                    LinkVisa.WriteString(command);
                }
                else
                {
                    if (!this.Connect())
                    {
                        flag = false;
                    }
                    else
                    {
                        FWDebug.Print("[command][" + EquipmentName + "] " + command.Trim('\n') + "\n");
                        LinkVisa.WriteString(command);
                    }
                }
                // The default post-write pause is 20 ms, and a SleepTime of "100" gives 100 ms. A
                // value that fails to parse silently keeps the default, and the int cast
                // truncates, so "12.7" gives 12 ms.
                double time_ms = 20;
                try
                {
                    if (GetEquipmentProperty("SleepTime") != "") time_ms = double.Parse(GetEquipmentProperty("SleepTime"));
                }
                catch (Exception e) { }
                System.Threading.Thread.Sleep((int)time_ms);
            }
            catch (Exception e)
            {
                flag = false;
                // Handles are zeroed after Close so that the finally block and the next Connect
                // both see a closed session.
                if (LinkVisa.VI != 0 || LinkVisa.Sesssion != 0)
                {
                    m_IsConnected = false;
                    LinkVisa.Close();
                    LinkVisa.VI = 0;
                    LinkVisa.Sesssion = 0;
                }
                string msg = GetEquipmentProperty("ConnectionErrorMessage");
                if (String.IsNullOrEmpty(msg))
                {
                    msg = "Error: VISA communication is lost. Please Ok to retry, Cancel to exit";
                }
                // OK calls WriteCmd again with the already terminated command, so each new failure
                // prompts again until one attempt succeeds or the operator cancels. The retry's
                // result becomes this call's result.
                if (FWAppObj.ShowMessage(msg, "VISA Error",
                    "OKCancel") == "OK")
                {
                    flag = WriteCmd(command);
                }
                else
                {
                    throw new AppFrameworkException("WriteCmd Error: " + e.Message + "\nCommand: " + command);
                }
            }
            finally
            {
                // Clear Link Visa if there is no error but somehow it is valid
                if (LinkVisa.VI != 0)
                {
                    LinkVisa.Close();
                    LinkVisa.VI = 0;
                    LinkVisa.Sesssion = 0;
                    m_IsConnected = false;
                }
            }
            // Because the finally block closes any live session, the instrument is disconnected by
            // the time this returns.
            return flag;
        }
        public override string Query(string query)
        {

            try
            {
                // Resources of this kind skip VISA, the delays and the debug log entirely.
                if (m_ResourceName.StartsWith("https://"))
                {
                    return HttpQuery(query);
                }
                string ret = "";
                FWDebug.Print("[Query][" + EquipmentName + "] " + query.Trim('\n') + "\n");
                // Query pauses twice, 30 ms before connecting and 50 ms between write and read. A
                // SleepTime property replaces both pauses with the same value.
                double time_ms = 30;
                try
                {
                    if (GetEquipmentProperty("SleepTime") != "") time_ms = double.Parse(GetEquipmentProperty("SleepTime"));
                }
                catch (Exception e) { }
                System.Threading.Thread.Sleep((int)time_ms);
                Connect();

                // The terminated string is also what a retry resends, so the terminator is never
                // appended twice.
                if (!query.EndsWith(TerminationChar.ToString()))
                {
                    query += TerminationChar.ToString();
                }
                LinkVisa.WriteString(query);
                double time_ms1 = 50;
                try
                {
                    if (GetEquipmentProperty("SleepTime") != "") time_ms1 = double.Parse(GetEquipmentProperty("SleepTime"));
                }
                catch (Exception e) { }
                System.Threading.Thread.Sleep((int)time_ms1);
                ret = LinkVisa.ReadString();

                FWDebug.Print("[Response][" + EquipmentName + "]" + ret.Trim('\n') + "\n");
                // Runs only after a successful read, before the response is returned.
                FWAppObj.SetCheckCancelPoint();
                return ret;
            }
            catch (AppFrameworkUserStopException ex)
            {
                // A user stop skips the reconnect prompt and reaches the caller directly.
                throw ex;
            }
            catch (Exception e)
            {
                m_IsConnected = false;
                if (LinkVisa.VI != 0 || LinkVisa.Sesssion != 0)
                {
                    LinkVisa.Close();
                    LinkVisa.VI = 0;
                    LinkVisa.Sesssion = 0;
                    m_IsConnected = false;
                }
                string msg = GetEquipmentProperty("ConnectionErrorMessage");
                if (String.IsNullOrEmpty(msg))
                {
                    msg = "Error: VISA communication is lost. Please Ok to retry, Cancel to exit";
                }
                if (FWAppObj.ShowMessage(msg, "VISA Error",
                    "OKCancel") == "OK")
                {
                    // The retry recurses, and the finally block of each level runs as it unwinds.
                    // Cancel raises AppFrameworkUserStopException, so a cancelled query travels
                    // the same path as a user stop, whereas WriteCmd throws AppFrameworkException.
                    return Query(query);
                }
                else
                {
                    throw new AppFrameworkUserStopException("Error in Query: " + query);
                }
            }
            finally
            {
                // Clear Link Visa if there is no error but somehow it is valid
                if (LinkVisa.VI != 0)
                {
                    LinkVisa.Close();
                    LinkVisa.VI = 0;
                    LinkVisa.Sesssion = 0;
                    m_IsConnected = false;
                }
            }
        }
        /// <summary>
        /// Writes the cmd text and then the raw bytes in the same session. Unlike WriteCmd, it adds
        /// no terminator, writes no debug log entry and does not recurse on retry.
        /// </summary>
        public bool WriteCmdDataWithoutLog(byte[] data, string cmd)
        {
            bool flag = true;
            try
            {
                Connect();

                if (m_IsConnected)
                {
                    LinkVisa.WriteString(cmd);
                    LinkVisa.WriteByte(data);
                }
                else
                {
                    if (!this.Connect())
                    {
                        flag = false;
                    }
                    else
                    {
                        LinkVisa.WriteString(cmd);
                        LinkVisa.WriteByte(data);
                    }
                }
                // The same 20 ms default and SleepTime override as in WriteCmd apply after the
                // data has been sent.
                double time_ms = 20;
                try
                {
                    if (GetEquipmentProperty("SleepTime") != "") time_ms = double.Parse(GetEquipmentProperty("SleepTime"));
                }
                catch (Exception e) { }
                System.Threading.Thread.Sleep((int)time_ms);
            }
            catch (Exception e)
            {
                flag = false;
                if (LinkVisa.VI != 0 || LinkVisa.Sesssion != 0)
                {
                    m_IsConnected = false;
                    LinkVisa.Close();
                    LinkVisa.VI = 0;
                    LinkVisa.Sesssion = 0;
                }
                string msg = GetEquipmentProperty("ConnectionErrorMessage");
                if (String.IsNullOrEmpty(msg))
                {
                    msg = "Error: VISA communication is lost. Please Ok to retry, Cancel to exit";
                }
                if (FWAppObj.ShowMessage(msg,
                    "VISA Error",
                    "OKCancel") == "OK")
                {
                    // The operator's retry reconnects and writes directly inside the catch, without
                    // prompting again. A second failure here propagates to the caller after the
                    // finally block closes the session.
                    Connect();
                    LinkVisa.WriteString(cmd);
                    LinkVisa.WriteByte(data);
                    flag = true;
                }
                else
                {
                    throw new AppFrameworkException("Error in writing data to instrument");

                }

            }
            finally
            {
                // Clear Link Visa if there is no error but somehow it is valid
                if (LinkVisa.VI != 0)
                {
                    LinkVisa.Close();
                    LinkVisa.VI = 0;
                    LinkVisa.Sesssion = 0;
                    m_IsConnected = false;
                }
            }
            // Returns false only when the second Connect failed; the catch path either sets true
            // after a successful retry or throws.
            return flag;
        }
        #endregion
    }
}
