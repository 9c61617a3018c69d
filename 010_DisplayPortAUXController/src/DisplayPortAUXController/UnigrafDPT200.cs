/*
 * Drives a DisplayPort AUX channel through a serial-port adapter. Text commands come in through
 * WriteCmd and Query, which parse an address and data and call WriteData, Write4ByteData, ReadData
 * or Read4ByteData. Each of these builds a space-separated hex frame, and WriteSerialPortValue
 * turns it into bytes, appends a checksum and sends it. ReadSerialPortFeedback reads a
 * length-prefixed reply, which is either decoded as a 4-byte value or compared by MatchResult with
 * a fixed acknowledge frame. The single SerialPort in gSerialPort is opened on demand by OpenPort
 * and nulled by ClosePort, so it is usually rebuilt for each operation unless the ForceClosePort
 * property is "False".
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Threading;
using System.IO;
using AppFrameWork;
using AppFrameWork.TestEquipmentObj;

using AppFrameWork.DebugConsole;

namespace DisplayPortAUXController
{
    public class UnigrafDPT200 : Equipment, IDisplayPortRxController, IDisposable
    {
        /// <summary>
        /// MatchResult judges replies against this string only; m_strNackStatus is passed to it as
        /// well but is not used in the comparison.
        /// </summary>
        string m_strAckStatus = "04 72 0C 7E";
        string m_strNackStatus = "04 73 0B 7F";

        byte m_AuxStatus;
        byte m_AuxDataStatus;
        byte m_AuxWroteLength;
        string m_error;

        /// <summary>
        /// Prefers AUXController.config under the saved-file path when that file exists, otherwise
        /// falls back to a fixed path on the C: drive. GetSavedFilePath is called twice when the
        /// file exists.
        /// </summary>
        private string m_strAuxConfigFilePath
        {            
            get{
            if (System.IO.File.Exists(GetSavedFilePath() + "\\AUXController.config"))
                return GetSavedFilePath() + "\\AUXController.config";
            else
                return @"C:\BRIVATRA\DP Sink Test\AppData\config\AUXController.config";
            }
        }

        public string m_strAUXFile
        {
            get
            {
                return FWAppObj.GetAppAppDataPath() + "\\AUXTraffic.log";
            }
        }
        
        /// <summary>
        /// Shared by every operation. ClosePort sets it back to null, which makes the next OpenPort
        /// construct a fresh SerialPort.
        /// </summary>
        SerialPort gSerialPort = null;
        StreamWriter sw = null;
        string m_strLicenseKey;

        public override string GetEquipmentTypeName()
        {
            return "UnigrafDPT200";
        }

        /// <summary>
        /// Does nothing while bLogEnable is false. Otherwise it opens the log in append mode,
        /// writes one line and closes it again, so no writer stays open between calls. Errors are
        /// rethrown as AppFrameworkException.
        /// </summary>
        public void WriteLog(string strLog)
        {
            try
            {
                if (bLogEnable == false)
                    return;
                if (!Directory.Exists(FWAppObj.GetAppAppDataPath()))
                    Directory.CreateDirectory(FWAppObj.GetAppAppDataPath());

                if (sw == null)
                    sw = new StreamWriter(m_strAUXFile,true);
                sw.WriteLine(strLog);
                sw.Flush();
                sw.Close();
                sw.Dispose();
                sw = null;
            }
            catch (Exception ex)
            {
                throw new AppFrameworkException(ex.Message);
            }
        }

        private void ShowMessage(string strMessage)
        {
            FWAppObj.ShowMessage(strMessage, "Unigraf DPT200", "OK");
        }

        /// <summary>
        /// Parses strData as space-separated hex bytes, appends a checksum byte and writes the
        /// result to the port. It waits 100 ms before and after sending. Every exception is
        /// swallowed, so a failed send shows up only as a missing or wrong reply in the next read.
        /// </summary>
        private void WriteSerialPortValue(string strData, ref SerialPort ComPort)
        {
            try
            {
                // Discards whatever is already buffered on the port, so the following
                // ReadSerialPortFeedback sees only the reply to this frame.
                ComPort.ReadExisting();
                Thread.Sleep(100);

                int i = 0;
                int cs = 0;
                string[] szValues = strData.Split(' ');
                byte[] data = new byte[szValues.Length + 1];

                // Empty tokens, such as the one produced by a trailing space, are skipped: they
                // neither fill a data slot nor add to the checksum.
                foreach (string hexVale in szValues)
                {
                    // Convert the number expressed in base-16 to an integer.
                    if (hexVale != string.Empty)
                    {
                        int value = Convert.ToInt32(hexVale, 16);
                        data[i] = Convert.ToByte(value);
                        i++;
                        cs += value;

                    }

                }
                // The checksum is the two's complement of the low byte of the sum, so all bytes
                // plus the checksum add up to 0 mod 256. For example, a sum of 0x1F3 keeps 0xF3,
                // and 0xFF - 0xF3 + 1 = 0x0D. A low byte of 0 gives a checksum of 0.
                cs = cs & 0x00ff;
                if (cs == 0)
                {
                    cs = 0;
                }
                else
                {
                    cs = 0xff - (cs & 0x00ff) + 1;
                }

                cs = cs & 0x00ff;
                string strHexValue = string.Format("{0:x2}", cs);
                data[i] = Convert.ToByte(cs);
                string strMessage = strData + " " + strHexValue;
                // Holds the last frame sent, including its checksum, as text; GetError returns
                // this string.
                m_strError = strMessage;
                ComPort.Write(data, 0, data.Length);
                Thread.Sleep(100);
            }
            catch (Exception )
            {
               
            }
            finally
            {
                
                
            }

        }
        
        /// <summary>
        /// Treats the first byte received as the total frame length, including that byte itself,
        /// and reads that many bytes in all. A first byte of 4, for example, is followed by three
        /// more reads. Each read is bounded by the port's 1-second ReadTimeout. A timeout or any
        /// other exception returns null, as does a first byte of 0 or -1 (end of stream).
        /// </summary>
        private byte[] ReadSerialPortFeedback(ref SerialPort ComPort)
        {
            byte[] bSerialData = null;

            try
            {
                int bfirstByte = ComPort.ReadByte();
                if (bfirstByte <= 0)
                {
                    return null;
                }

                bSerialData = new byte[bfirstByte];
                bSerialData[0] = (byte)bfirstByte;

                //Read input data           
                for (int i = 1; i < bfirstByte; i++)
                {
                    int Data = ComPort.ReadByte();
                    bSerialData[i] = (byte)Data;
                }

            }
            catch
            {
                return null;
            }


            return bSerialData;
        }
        /// <summary>
        /// Returns 0 when bResult has exactly as many bytes as strResult has hex tokens and each
        /// byte equals its token. It returns -1 for a null reply, a length mismatch or any
        /// differing byte. strErrorResult is not consulted.
        /// </summary>
        private int MatchResult(byte[] bResult, string strResult, string strErrorResult)
        {
            string[] szValues = strResult.Trim().Split(' ');
            if (bResult == null)
            {
                return -1;  //Read error
            }
            if (bResult.Length != szValues.Length)
            {
                return -1;
            }

            bool bIsMatched = true;
            int iCounterCheckSum = 0;

            for (int index = 0; index < szValues.Length; index++)
            {
                int value = Convert.ToInt32(szValues[index], 16);
                if (value != bResult[index])
                {
                    bIsMatched = false;
                    break;
                }
            }

            if (!bIsMatched)
            {
                return -1;
            }

            iCounterCheckSum = 0;
            for (int index = 0; index < szValues.Length; index++)
            {
                int value = Convert.ToInt32(szValues[index], 16);
                if (value != bResult[index])
                {
                    iCounterCheckSum = -1;
                    break;
                }

            }

            return iCounterCheckSum;
        }
        /// <summary>
        /// Closes a leftover log writer, ignoring errors, then releases the serial port. ClosePort
        /// catches its own exceptions.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                    sw = null;
                }
            }
            catch (System.Exception )
            {
            }

            try
            {
                ClosePort();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            
        }

        public override void SetResourceName(string strEquipmentAddress)
        {
            m_ResourceName = strEquipmentAddress;
        }
        /// <summary>
        /// Reports true only when the port is already open; a closed or never-created port defers
        /// to the base Equipment check.
        /// </summary>
        public override bool CheckDevice()
        {
            if (gSerialPort != null)
            {
                if (gSerialPort.IsOpen)
                {
                    FWDebug.PrintLine(m_ResourceName + " is Opened");
                    return true;
                }
            }
            return base.CheckDevice();
        }
        /// <summary>
        /// Creates the port once at 115200 baud, 8 data bits, no parity, one stop bit and a 1 s
        /// read timeout, then opens it if it is closed. Open exceptions, such as a busy or missing
        /// port, propagate to the caller.
        /// </summary>
        public void OpenPort()
        {
                
            if (gSerialPort == null)
            {
                // Accepts the resource name with or without a COM prefix, in any case: "com3 " and
                // "3" both become "COM3".
                string portname = "COM" + m_ResourceName.Trim().ToUpper().Replace("COM", "").Trim();
                gSerialPort = new SerialPort(portname, 115200, Parity.None, 8, StopBits.One);
                gSerialPort.ReadTimeout = 1000;

            }

            if (!gSerialPort.IsOpen)
            {
                gSerialPort.Open();
            }


        }
        /// <summary>
        /// Swallows close errors and always sets gSerialPort to null, so calling it on an already
        /// closed or never-opened port is harmless.
        /// </summary>
        public void ClosePort()
        {
            try
            {
                if (gSerialPort != null)
                {
                    if (gSerialPort.IsOpen)
                    {
                        gSerialPort.Close();
                        gSerialPort.Dispose();
                    }
                }
            }
            catch (System.Exception)
            {
            }
            gSerialPort = null;
            GC.Collect();
        }
        /// <summary>
        /// Returns -999 for all six values without touching the port.
        /// </summary>
        public (int, int, int,int,int,int) SymbolLockEQTimeout(string Lane)
        {
            return (-999,-999,-999,-999,-999,-999);
        }
        /// <summary>
        /// Returns (-1, -1) without any port I/O.
        /// </summary>
        public (int, int) WriteandReadData(int address1, int data, int address2)
        {
            return (-1, -1);
        }
        /// <summary>
        /// Writes one byte at a 24-bit AUX address and returns MatchResult's 0 on an acknowledge or
        /// -1 otherwise. Any return inside the try ends the method at once, so the three-pass loop
        /// repeats only after an exception is thrown. The finally block runs on each pass,
        /// including the one that returns.
        /// </summary>
        public int WriteData(int address, int data)
        {
            WriteLog("Writing " + address.ToString("X") + ":" + data.ToString("X"));
            for (int i = 0; i < 3; i++)
            {
                Thread.Sleep(50);
                // Open Port
                OpenPort();
                SerialPort terminal = gSerialPort;

                try
                {
                    string strAddressHex = string.Format("{0:x6}", address); //It will be 6 bytes like 00 0F 68 based on the DP AUX Commander Guide text file
                    // The six hex digits are emitted low byte first. Address 0x000F68 formats as
                    // "000f68" and becomes "68 0f 00".
                    string strAddressIndicate = strAddressHex.Substring(4, 2) + " " + strAddressHex.Substring(2, 2) + " " + strAddressHex.Substring(0, 2);
                    string strData = string.Format("{0:x2}", data).ToUpper();
                    string strWriteCmd = "09 72 5C " + strAddressIndicate + " 01 " + strData;
                    WriteSerialPortValue(strWriteCmd, ref terminal);

                    int iRet = -1;
                    // Read Uart(52)'s Feedback
                    Thread.Sleep(100);
                    byte[] bSerialData = ReadSerialPortFeedback(ref terminal);
                    string strReadResult = bSerialData[0].ToString() + bSerialData[1].ToString() + bSerialData[2].ToString() + bSerialData[3].ToString();
                    Thread.Sleep(100);
                    if (bSerialData == null)
                    {
                        return -1;
                    }
                    else
                    {
                        iRet = MatchResult(bSerialData, m_strAckStatus, m_strNackStatus);
                        return iRet;
                    }
                }
                catch (System.Exception )
                {

                }
                finally
                {
                    // Any property value other than the exact string "False" closes the port after
                    // each attempt; "False" leaves it open for the next call to reuse.
                    if (GetEquipmentProperty("ForceClosePort") != "False")
                    ClosePort();

                }
            }

            return -1;

        }
        /// <summary>
        /// Same flow as WriteData, but sends four data bytes in the order data, data1, data2, data3
        /// after the reversed address. It returns 0 on an acknowledge and -1 otherwise.
        /// </summary>
        public int Write4ByteData(int address, int data, int data1, int data2, int data3)
        {
            WriteLog("Writing " + address.ToString("X") + ":" + data.ToString("X") + "," + data1.ToString("X") + "," + data2.ToString("X") + "," + data3.ToString("X"));
            for (int i = 0; i < 3; i++)
            {
                Thread.Sleep(100);
                // Open Port
                OpenPort();
                SerialPort terminal = gSerialPort;

                try
                {
                    string strAddressHex = string.Format("{0:x6}", address); //It will be 6 bytes like 00 0F 68 based on the DP AUX Commander Guide text file
                    string strAddressIndicate = strAddressHex.Substring(4, 2) + " " + strAddressHex.Substring(2, 2) + " " + strAddressHex.Substring(0, 2);
                    string strData = string.Format("{0:x2}", data).ToUpper() + " " + string.Format("{0:x2}", data1).ToUpper() + " " + string.Format("{0:x2}", data2).ToUpper() + " " + string.Format("{0:x2}", data3).ToUpper();

                    string strWriteCmd = "0C 72 5C " + strAddressIndicate + " 04 " + strData;
                    WriteSerialPortValue(strWriteCmd, ref terminal);

                    int iRet = -1;
                    // Read Uart(52)'s Feedback
                    Thread.Sleep(100);
                    byte[] bSerialData = ReadSerialPortFeedback(ref terminal);
                    Thread.Sleep(100);
                    if (bSerialData == null)
                    {
                        return -1;
                    }
                    else
                    {
                        iRet = MatchResult(bSerialData, m_strAckStatus, m_strNackStatus);
                        return iRet;
                    }
                }
                catch (System.Exception )
                {

                }
                finally
                {
                    if (GetEquipmentProperty("ForceClosePort") != "False")
                        ClosePort();

                }
            }

            return -1;
        }

        /// <summary>
        /// A string containing an uppercase 'X', such as "0X1F", is lowercased and parsed as hex
        /// (Convert accepts the 0x prefix). Anything else is parsed as decimal, so a lowercase
        /// "0x1f" throws. WriteCmd and Query uppercase their input before calling this.
        /// </summary>
        private uint ConvertUInt(string strNumber)
        {
            uint i = 0;
            strNumber = strNumber.Trim();
            if (strNumber.Contains('X'))
            {
                i = Convert.ToUInt32(strNumber.ToLower(), 16);
            }
            else
            {
                i = uint.Parse(strNumber);            
            }
            return i;   
        }
        /// <summary>
        /// Parses "WRITEDATA addr,data" or "WRITE4BYTEDATA addr,d0,d1,d2,d3", case-insensitively
        /// and with an optional leading colon, then performs the write. Parse errors and write
        /// results are only printed to the debug console. The method always returns false and
        /// always closes the port afterwards.
        /// </summary>
        public override bool WriteCmd(string command)
        {
            try
            {
                // Open Port
                OpenPort();
                FWDebug.PrintLine("Write Command:");
                if (gSerialPort != null)
                {
                    if (gSerialPort.IsOpen)
                    {
                        string strCMD = command.ToUpper();
                        if (strCMD.StartsWith(":"))
                        {
                            // With a leading colon, the colon and all dots are removed before the
                            // StartsWith checks below.
                            strCMD = strCMD.Substring(1).Replace(".", "").Trim();
                        }
                        // "WRITE4BYTEDATA" does not start with "WRITEDATA", so at most one of the
                        // two branches runs for a given command.
                        if (strCMD.StartsWith("WRITEDATA"))
                        {
                            FWDebug.PrintLine(strCMD.Split(new string[] { "WRITEDATA" }, StringSplitOptions.RemoveEmptyEntries)[0].Trim());
                            string strParam = strCMD.Split(new string[] { "WRITEDATA" }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();

                            // Needs at least two comma-separated values; fewer throws
                            // IndexOutOfRange, which is caught and printed below.
                            string[] strParameters = strParam.Split(',');

                            string strAddress = strParameters[0];
                            string strData = strParameters[1];
                       
                            FWDebug.PrintLine("Address:" + strAddress + ",Data1=" + strData);

                            WriteData((int)ConvertUInt(strAddress), (int)ConvertUInt(strData));
                           
                        }
                        if (strCMD.StartsWith("WRITE4BYTEDATA"))
                        {
                            string strParam = strCMD.Split(new string[] { "WRITE4BYTEDATA" }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();

                            string[] strParameters = strParam.Split(',');
                            FWDebug.PrintLine("Address:" + strParameters[0] + ",Data1=" + strParameters[1]);

                            Write4ByteData((int)ConvertUInt(strParameters[0]), (int)ConvertUInt(strParameters[1]), (int)ConvertUInt(strParameters[2]), (int)ConvertUInt(strParameters[3]), (int)ConvertUInt(strParameters[4]));

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                FWDebug.PrintLine(ex.Message);
            }
            finally
            {
                // Close Port 
                ClosePort();              
                
            }
            FWDebug.PrintLine(command);
            return false;
        }
        /// <summary>
        /// Handles "IDN?", which returns the resource name, "READDATA?addr", which returns one byte
        /// in hex, and "READ4BYTEDATA?addr", which returns four comma-separated hex bytes. An
        /// unrecognised query returns "" and a parse or read error returns "Invalid Operation". The
        /// port is closed in the finally block whatever the outcome.
        /// </summary>
        public override string Query(string query)
        {
            try
            {
                FWDebug.PrintLine("Query Command:");
                OpenPort();
                // Open Port
                if (gSerialPort != null)
                {
                    if (gSerialPort.IsOpen)
                    {
                        if (query.ToUpper().Contains("IDN?"))
                        {
                            return m_ResourceName;
                        }
                        string strResult = "";
                        try
                        {
                            FWDebug.PrintLine(query);
                            string strCMD = query.ToUpper();
                            if (strCMD.StartsWith(":"))
                            {
                                strCMD = strCMD.Substring(1).Replace(".", "").Trim();
                            }
                            if (strCMD.StartsWith("READDATA?"))
                            {
                                 // Takes the text after the first '?', so "READDATA? 0X100" gives
                                 // "0X100" once trimmed.
                                 string strAddress = strCMD.Split('?')[1].Trim();
                                 strResult = ReadData(ConvertUInt(strAddress)).ToString("X");

                            }
                            if (strCMD.StartsWith("READ4BYTEDATA?"))
                            {
                                string strAddress = strCMD.Split('?')[1].Trim();
                                strResult = Read4ByteData(ConvertUInt(strAddress)).ToString("X").PadLeft(8, '0'); ;
                                // Inserting from the rightmost position first leaves the earlier
                                // indices unshifted. "12345678" becomes "12,34,56,78"; a -1 read
                                // becomes "FF,FF,FF,FF".
                                strResult = strResult.Insert(6, ",");
                                strResult = strResult.Insert(4, ",");
                                strResult = strResult.Insert(2, ",");
                            }
                            FWDebug.PrintLine("result=" + strResult);
                            return strResult;
                        }
                        catch (Exception)
                        {
                            return "Invalid Operation";
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                FWDebug.PrintLine(ex.Message);
            }
            finally
            {
                // Close Port
                ClosePort();

            }
            // Reached when the port could not be opened or opening threw; the exception message is
            // only printed.
            return "";
        }
        /// <summary>
        /// Runs Initialize to reset the log and test-open the port, then closes the port again
        /// either way. Returns false only if Initialize threw.
        /// </summary>
        public override bool Connect()
        {
            try
            {
                Initialize();
            }
            catch (System.Exception )
            {
                FWDebug.PrintLine("Error in connecting to DPT200");
                return false;
            }
            finally
            {
                ClosePort();
            }



            return true;
        }
        /// <summary>
        /// Truncates the traffic log to empty (this StreamWriter is not in append mode), then opens
        /// the serial port. An open failure is shown in a message box and rethrown to the caller.
        /// </summary>
        public int Initialize()
        {
            try
            {
                //Adding log 
                if (!Directory.Exists(FWAppObj.GetAppAppDataPath()))
                    Directory.CreateDirectory(FWAppObj.GetAppAppDataPath());
                if (sw == null)
                {
                    sw = new StreamWriter(m_strAUXFile);
                    sw.Close();
                    sw.Dispose();
                    sw = null;
                }
            }
            catch (System.Exception )
            {
                throw new AppFrameworkException("Error in initializing DPT200 Log");
            }
            // Open Port
            try
            {
                OpenPort();
            }
            catch (System.Exception ex)
            {
                AppFrameWork.FWAppObj.ShowMessage(ex.Message, "Init DPT200", "OK");
                throw ex;
            }
            return 1;
        }
        /// <summary>
        /// Reads four bytes at the address and returns the first of them, the one taken from reply
        /// byte 3. Logging is switched off around the inner read so only this method's lines appear
        /// in the log; the finally block restores it even on failure.
        /// </summary>
        public int ReadData(uint address)
        {
            int iRet = 0;
            try
            {
                OpenPort();
                Thread.Sleep(100);
                WriteLog("Reading 1 byte from " + address.ToString("x"));
                bLogEnable = false;
                // A failed read returns -1 from Read4ByteData, and GetByteN(-1, 1) gives 0xFF
                // rather than an error.
                iRet = GetByteN(Read4ByteData(address), 1);
                bLogEnable = true;
                WriteLog("Result=0x" + iRet.ToString("X"));
            }
            catch (System.Exception)
            {
                throw new AppFrameworkException("Error in reading address " + address.ToString("X"));
            }
            finally
            {
                bLogEnable = true;
                //Close Port
                if (GetEquipmentProperty("ForceClosePort") != "False")
                    ClosePort();
            }
            return iRet;
        }
        /// <summary>
        /// Sends a 4-byte read request. An 8-byte reply is decoded big-endian from bytes 3 to 6;
        /// any other reply goes through MatchResult, so an acknowledge yields 0 and anything else
        /// -1. As in WriteData, only an exception leads to another of the three attempts.
        /// </summary>
        public int Read4ByteData(uint address)
        {
            WriteLog("Reading 4 bytes from " + address.ToString("x"));
            for (int i = 0; i < 3; i++)
            {

                Thread.Sleep(100);
                m_strError = "";
                
                OpenPort();
                SerialPort terminal = gSerialPort;

                try
                {
                    string strAddressHex = string.Format("{0:x6}", address).ToUpper(); //It will be 6 bytes like 00 0F 68 based on the DP AUX Commander Guide text file
                    string strAddressIndicate = strAddressHex.Substring(4, 2) + " " + strAddressHex.Substring(2, 2) + " " + strAddressHex.Substring(0, 2);
                    string strReadCmd = "08 72 5B " + strAddressIndicate + " 04 ";
                    WriteSerialPortValue(strReadCmd, ref terminal);
                    // Read Uart(52)'s Feedback
                    byte[] bSerialData = ReadSerialPortFeedback(ref terminal);

                    m_strError = m_strError + "\n" + bSerialData.ToString();
                    if (bSerialData == null)
                    {
                        return -1;
                    }
                    else if (bSerialData.Length == 8)
                    {
                        // Reply bytes 3, 4, 5 and 6 holding 12 34 56 78 give 0x12345678. A first
                        // data byte of 0x80 or more makes the result negative.
                        int retv = (((bSerialData[3] & 0xFF) << 24) + ((bSerialData[4] & 0xFF) << 16) + ((bSerialData[5] & 0xFF) << 8) + (bSerialData[6] & 0xFF));
                        WriteLog("Result=0x" + retv.ToString("X"));
                        return retv;
                      
                    }
                    else
                    {
                        int iRet = -1;
                        iRet = MatchResult(bSerialData, m_strAckStatus, m_strNackStatus);

                        m_strError = m_strError + "\n" + iRet.ToString();
                        return iRet;
                    }
                    
                }
                catch (System.Exception )
                {

                }
                finally
                {                   
                    if (GetEquipmentProperty("ForceClosePort") != "False")
                        ClosePort();
                }
            }

            return -1;
        }
        
        
        public byte GetStatus()
        {
            return m_AuxStatus;
        }
        public byte GetDataStatus()
        {
            return m_AuxDataStatus;
        }
        public char[] GetError()
        {
            return m_strError.ToCharArray();
        }
        public byte GetLength()
        {
            return m_AuxWroteLength;
        }
        /// <summary>
        /// Returns byte n of a 32-bit value counted from the most significant end, with n from 1 to
        /// 4. For 0x12345678, n=1 shifts right by 24 and gives 0x12, and n=4 gives 0x78.
        /// </summary>
        public int GetByteN(int data, int n)
        {
            int shift = 4 - n;
            int ret = data >> (shift * 8);
            ret = ret & 0x0ff;
            return ret;
        }
        string m_strError = "";
        

        /// <summary>
        /// Turned off and back on by ReadData to keep the nested Read4ByteData from writing its own
        /// log lines.
        /// </summary>
        bool bLogEnable = true;

        

    }
    

}
