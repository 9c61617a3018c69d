/*
 * Wraps System.IO.Ports.SerialPort as equipment I/O in which each command or query opens the port,
 * writes, optionally reads one line, and then closes the port. Connect turns the resource name
 * into a COM port name and builds the port from defaults or from the public settings fields. It
 * sets NewLine from TerminationChar or from the equipment's TerminationChar property. WriteCmd and
 * Query append the terminator, call Connect, and report failure as false or "Error" rather than
 * throwing. When IsBRIVATRAProxy() is true, Connect, WriteCmd and Query are forwarded to
 * m_BRIVATRAProx instead.
 */
using System;
using System.IO.Ports;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;

namespace AppFrameWork.EquipmentLib
{
    public class StandardSerialPort : Equipment, IGenericIO
    {
        /// <summary>
        /// BaudRate, ParityBitType, StopBitsType, BytesPerData and HandShakeType are applied only
        /// when AutoDetect is false. With AutoDetect true, the port keeps SerialPort's own
        /// defaults.
        /// </summary>
        public int BaudRate = 9600;
        public bool AutoDetect = true;
        /// <summary>
        /// These strings must match a Parity, StopBits or Handshake enum name with exact case.
        /// Otherwise Enum.Parse throws, and Connect turns that into a false return.
        /// </summary>
        public string ParityBitType = "None";   //"Even, Mark, Odd, Space;
        public string StopBitsType = "One";     //"None, OnePointFive, Two";
        public int BytesPerData = 8;            // Used only for AutoDetect == false
        public string HandShakeType = "None";   // RequestToSend, RequestToSendXOnXOff, XOnXOff
        
        /// <summary>
        /// Stays non-null after WriteCmd and Query close the port, so the next Connect reopens the
        /// same object without rebuilding it.
        /// </summary>
        protected SerialPort mSerialPort = null;

        protected Parity GetParityBit()
        {
            return ((Parity)Enum.Parse(typeof(Parity), ParityBitType));
        }

        protected StopBits GetStopBits()
        {
            return((StopBits) Enum.Parse(typeof(StopBits), StopBitsType));
        }

        protected Handshake GetHandshake()
        {
            return((Handshake) Enum.Parse(typeof(Handshake), HandShakeType));
        }

        public override bool Connect()
        {
            try
            {
                if (IsBRIVATRAProxy())
                {
                    return (m_BRIVATRAProx.Connect());
                }
                // An already open port is discarded and rebuilt, so calling Connect while
                // connected starts from a fresh SerialPort with the current settings.
                if (mSerialPort != null)
                {
                    if (mSerialPort.IsOpen)
                    {
                        Disconnect();
                        mSerialPort = null;
                    }
                }
                if (mSerialPort == null)
                {
                    // For example, " asrl4::instr" becomes "COM4". The normalized name is written
                    // back to m_ResourceName.
                    m_ResourceName = m_ResourceName.ToUpper().Trim().Replace("ASRL", "COM").Replace("::INSTR", "");
                    FWDebug.Print("Resource Name: " + m_ResourceName + "\n");
                    if (AutoDetect)
                    {
                        mSerialPort = new SerialPort(m_ResourceName);
                        mSerialPort.DtrEnable = true;
                        mSerialPort.RtsEnable = true;
                    }
                    else
                    {
                        FWDebug.Print("BaudRate=" + BaudRate.ToString());
                        mSerialPort = new SerialPort(m_ResourceName, BaudRate, GetParityBit(), BytesPerData, GetStopBits());
                        mSerialPort.Handshake = GetHandshake();
                        mSerialPort.DtrEnable = true;
                        mSerialPort.RtsEnable = true;
                    }
                    // if the test user has defined a special termination char, use it
                    if (!String.IsNullOrEmpty(GetEquipmentProperty("TerminationChar")))
                    {
                        try
                        {
                            FWDebug.PrintLine("TermChar Property=" + GetEquipmentProperty("TerminationChar"));
                            // Accepted forms are "0" or "NULL" in any case for the null char, and
                            // the two characters backslash-r for carriage return. Anything else
                            // uses the property's first character. Exceptions here are swallowed,
                            // and the earlier TerminationChar stays.
                            if (GetEquipmentProperty("TerminationChar").ToUpper() == "0" || GetEquipmentProperty("TerminationChar").ToUpper() == "NULL")
                            {
                                TerminationChar = (char)0;
                            }
                            else if (GetEquipmentProperty("TerminationChar") == "\\r")
                            {
                                TerminationChar = '\r';
                            }
                            else
                            {
                                TerminationChar = GetEquipmentProperty("TerminationChar").ToCharArray()[0];
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // NewLine drives ReadLine in Query, so replies must end with this same
                    // character.
                    if (TerminationChar == (char)0)
                    {
                        mSerialPort.NewLine = "\0";
                        FWDebug.PrintErrLine("Termination Char=null");
                    }
                    else
                    {
                        mSerialPort.NewLine = TerminationChar.ToString();
                        FWDebug.PrintErrLine("Termination Char=" + mSerialPort.NewLine);
                    }

                    FWDebug.Print("Serial Port " + m_ResourceName + " Created\n");
                }
                if (!mSerialPort.IsOpen)
                {
                    mSerialPort.Open();
                    FWDebug.Print("Opening Serial Port\n");
                }
                else
                {
                    FWDebug.Print("Serial Port Already Opened\n");
                }
            }
            catch (Exception)
            {
                // Any exception is reported only as false. This includes Enum.Parse on a bad
                // setting and Open on a busy or missing port.
                return (false);
            }
            return (true);
        }

        public override bool WriteCmd(String command)
        {
            try
            {
                if (IsBRIVATRAProxy())
                {
                    return (m_BRIVATRAProx.WriteCmd(command));
                }
                // The terminator is appended once: a command already ending in it is sent
                // unchanged, and with the null char nothing is appended.
                if (TerminationChar != 0)
                {
                    if (!command.EndsWith(TerminationChar.ToString()))
                    {
                        command += TerminationChar.ToString();
                    }
                }
                // A failed Connect skips the write and returns false.
                if (Connect())
                {
                    FWDebug.Print("CMD: " + command + "\n");
                    // Each write spends about 1.1 s in sleeps. Afterwards the port is closed,
                    // leaving mSerialPort set but closed.
                    System.Threading.Thread.Sleep(300);
                    mSerialPort.Write(command);
                    System.Threading.Thread.Sleep(500);
                    mSerialPort.Close();
                    System.Threading.Thread.Sleep(300);
                }
                else
                {
                    return (false);
                }

            }
            catch (Exception)
            {
                return (false);
            }
            return (true);

        }

        /// <summary>
        /// Redefined to query instrument via serial port
        /// </summary>
        public override String Query(String query)
        {
            try
            {
                if (IsBRIVATRAProxy()) return (m_BRIVATRAProx.Query(query));
                if (Connect())
                {
                    // ReadLine below waits up to 4000 ms for NewLine. A timeout lands in the catch
                    // and returns "Error".
                    mSerialPort.ReadTimeout = 4000;
                    if (TerminationChar != 0)
                    {
                        if (!query.EndsWith(TerminationChar.ToString()))
                        {
                            query += TerminationChar.ToString();
                        }
                    }
                    if (query.Contains("?"))
                    {
                        // Only queries that both contain ? and start with GSQUERY: (any case) are
                        // rewritten, e.g. "GSQUERY:VER?" becomes "VER".
                        if (query.ToUpper().StartsWith("GSQUERY:"))
                        {
                            query = query.Remove(0, 8);
                            query = query.Replace("?", "");
                        }
                    }
                    FWDebug.Print("WRITE: " + query + "\n");
                    mSerialPort.Write(query);
                    System.Threading.Thread.Sleep(500);
                    String retstr = mSerialPort.ReadLine();
                    FWDebug.Print("RPLY: " + retstr + "\n");
                    mSerialPort.Close();
                    System.Threading.Thread.Sleep(300);
                    return (retstr);
                }
            }
            catch (Exception Ex)
            {
                FWDebug.Print(Ex.Message + "\n");
                return ("Error");
            }
            // Reached only when Connect returned false. An empty string means the port could not
            // be opened, while "Error" means a failure after opening.
            return ("");
        }

        public override bool Disconnect()
        {
            // Does nothing when no port exists and always returns true. The 200 ms pause is taken
            // only when a port was released.
            if (mSerialPort != null)
            {
                if (mSerialPort.IsOpen)
                {
                    mSerialPort.Close();
                }
                mSerialPort = null;
                System.Threading.Thread.Sleep(200);
            }
            return true;
        }
    }
}
