/*
 * Drives a multi-output DC supply with SCPI text commands. It uses a serial port when the resolved
 * resource name contains "COM", and the base Equipment transport otherwise. SetResourceName has to
 * run first, because it sets the newline terminator and turns an ASRL address into the COM name
 * that WriteCmd, Query, Connect and Disconnect all test. On the serial path every command or query
 * opens a fresh port through Connect, sends, and closes the port again, with fixed sleeps around
 * each step. Channel setters and readers first send INSTrument:SELect, and later channel-less
 * calls act on that selected output.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Threading;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;

namespace EquipmentLib
{
    public class AgilentE36XXPowerSupply : Equipment, IDCPowerSupply
    {
        /// <summary>
        /// Serial port for COM resources. Connect replaces it with a new instance on every call,
        /// and Disconnect closes it and sets it back to null.
        /// </summary>
        protected SerialPort mSerialPort = null;

        public override string GetEquipmentTypeName()
        {
            return "AgilentE36XXPowerSupply";
        }

        public override void SetResourceName(string strEquipmentAddress)
        {
            // Set here, so commands and queries sent later on the serial path get a newline
            // appended.
            TerminationChar = '\n';
            // Turns a serial address such as "ASRL3::INSTR" into "COM3": it trims, keeps the text
            // before the first ':', then swaps the prefix. Other addresses, such as "COM3" or an
            // IP address, go to the base resolver.
            if (strEquipmentAddress.ToUpper().Contains("ASRL"))
                m_ResourceName = strEquipmentAddress.Trim().Split(':')[0].Replace("ASRL", "COM");
            else
                base.SetResourceName(strEquipmentAddress);

            return;
        }

        public void Reset()
        {
            WriteCmd("*CLS");
        }

        /// <summary>
        /// On the serial path, Connect opens the port, the command is written, and the port is
        /// closed after a 500 ms pause. With the two 300 ms waits, one write takes at least 1.1 s.
        /// Any exception becomes an AppFrameworkException that carries the command text.
        /// </summary>
        public override bool WriteCmd(string command)
        {
            if (m_ResourceName.Contains("COM"))
            {
                try
                {
                    FWDebug.Print("Command: " + command + "\n");
                    if (TerminationChar != '\0' && !command.EndsWith(TerminationChar.ToString()))
                        command += TerminationChar + "\n";

                    if (Connect())
                    {
                        Thread.Sleep(300);
                        mSerialPort.Write(command);
                        Thread.Sleep(500);
                        mSerialPort.Close();
                        Thread.Sleep(300);
                    }
                    else
                        return false;
                }
                catch (Exception e)
                {
                    // A port that can't be opened or written throws, as the base WriteCmd does,
                    // since the setters don't check the result.
                    throw new AppFrameworkException("WriteCmd Error: " + e.Message + "\nCommand: " + command);
                }

                return true;
            }

            return base.WriteCmd(command);
        }

        /// <summary>
        /// Appends the terminator once, writes, waits 500 ms, and reads one line with a 2 s timeout
        /// before closing the port. Any exception, such as a read timeout, returns "Error" instead
        /// of throwing, so callers that parse the reply get a FormatException from Double.Parse.
        /// </summary>
        public override string Query(string query)
        {
            if (m_ResourceName.Contains("COM"))
            {
                try
                {
                    if (Connect())
                    {
                        mSerialPort.ReadTimeout = 2000;
                        if (TerminationChar != '\0' && !query.EndsWith(TerminationChar.ToString()))
                            query += TerminationChar;

                        FWDebug.Print("Query = " + query.Replace("\r", "\\r").Replace("\n", "\\n") + "\n");
                        mSerialPort.Write(query);
                        Thread.Sleep(500);
                        string value = mSerialPort.ReadLine();
                        FWDebug.Print("Reply: " + value + "\n");
                        mSerialPort.Close();
                        Thread.Sleep(300);
                        return value;
                    }
                }
                catch (Exception)
                {
                    return "Error";
                }

                return "";
            }

            return base.Query(query);
        }

        /// <summary>
        /// Always reports success. Only an existing serial port is closed and released, followed by
        /// a 200 ms pause.
        /// </summary>
        public override bool Disconnect()
        {
            if (m_ResourceName.Contains("COM") && mSerialPort != null)
            {
                if (mSerialPort.IsOpen)
                    mSerialPort.Close();

                mSerialPort = null;
                Thread.Sleep(200);
            }

            return true;
        }

        /// <summary>
        /// An already open port is closed and dropped, so every call builds a new SerialPort at
        /// 9600 baud, no parity, 8 data bits and two stop bits, with DTR and RTS raised. On the
        /// serial path it returns true or lets Open throw.
        /// </summary>
        public override bool Connect()
        {
            if (m_ResourceName.Contains("COM"))
            {
                if (mSerialPort != null && mSerialPort.IsOpen)
                {
                    Disconnect();
                    mSerialPort = null;
                }

                if (mSerialPort == null)
                {
                    FWDebug.Print("Resource Name: " + m_ResourceName + "\n");
                    mSerialPort = new SerialPort(m_ResourceName, 9600, Parity.None, 8, StopBits.Two);
                    mSerialPort.DtrEnable = true;
                    mSerialPort.RtsEnable = true;
                }

                if (!mSerialPort.IsOpen) mSerialPort.Open();
                return true;
            }

            return base.Connect();
        }

        public void SetProtection(int iChannel, double dOvrV1)
        {
            WriteCmd("INSTrument:SELect OUTPut" + iChannel);
            Thread.Sleep(100);
            WriteCmd("VOLTage:RANGe P8V");
            WriteCmd("VOLTage:PROTection " + dOvrV1.ToString(CultureInfo.InvariantCulture));
            WriteCmd("VOLTage:PROTection:STATe ON");
        }

        public void ClearProtection(int iChannel)
        {
            WriteCmd("INSTrument:SELect OUTPut" + iChannel);
            WriteCmd("VOLTage:PROTection:CLEar");
        }

        public void TurnOnOutput(bool bOn)
        {
            if (bOn)
                WriteCmd("OUTPUT ON");
            else
                WriteCmd("OUTPUT OFF");
        }

        public void SetVoltage(double dVoltage)
        {
            WriteCmd("VOLT " + dVoltage.ToString(CultureInfo.InvariantCulture));
        }

        public void SetVoltage(int iChannel, double dVoltage)
        {
            WriteCmd("INSTrument:SELect OUTPut" + iChannel);
            Thread.Sleep(100);
            WriteCmd("VOLT " + dVoltage.ToString(CultureInfo.InvariantCulture));
        }

        public void SetCurrent(int iChannel, double dCurrent)
        {
            WriteCmd("INSTrument:SELect OUTPut" + iChannel);
            Thread.Sleep(100);
            WriteCmd("CURR " + dCurrent.ToString(CultureInfo.InvariantCulture));
        }

        public double GetCurrent(int iChannel)
        {
            WriteCmd("INSTrument:SELect OUTPut" + iChannel);
            Thread.Sleep(100);
            // Keeps the text before the first space of the reply, so a reply of "0.1234" parses
            // whole to 0.1234.
            return Double.Parse(Query("MEASure:CURRENT?").Split(' ')[0]);
        }

        public double GetVoltage(int iChannel)
        {
            WriteCmd("INSTrument:SELect OUTPut" + iChannel);
            Thread.Sleep(100);
            return Double.Parse(Query("MEASure:VOLTAGE?").Split(' ')[0]);
        }

        public void SetVoltageCurrent(int iChannel, double Voltage, double Current)
        {
            WriteCmd("INSTrument:SELect OUTPut" + iChannel);
            Thread.Sleep(100);
            // APPLY sets voltage and current in one command. Invariant culture keeps the decimal
            // point, so 3.3 V at 0.5 A sends "APPLY 3.3,0.5".
            WriteCmd("APPLY " + Voltage.ToString(CultureInfo.InvariantCulture) + "," + Current.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Upper-cases the reply and keeps the text before the first 'V', so "5.000v" gives 5.000,
        /// and a reply without a 'V' is parsed whole. No channel is selected first, so it reads the
        /// output chosen last.
        /// </summary>
        public double GetVoltage()
        {
            return Double.Parse(Query("VOLT?").ToUpper().Split('V')[0]);
        }

        public override string GetInfo()
        {
            return Query("*idn?");
        }
    }
}
