/*
 * Drives a DisplayPort test device over a serial port using a framed binary protocol. WriteComPort
 * turns a string of hex tokens into bytes and appends a checksum. ReadBytes takes back one
 * length-prefixed reply, which BytesToString renders as upper-case hex for comparison with ACK or
 * NACK. WriteDPCD and ReadDCPD wrap single-register access, and the link-training, test-pattern
 * and EDID routines are sequences of those writes, hot-plug commands and fixed sleeps. The lane
 * count stored by SetLaneCountDPCD shapes the later pre-emphasis and post-cursor writes, and
 * Connect or Initialize must open the port before any command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;

using System.Threading;


namespace EquipmentLib
{
    public class UnigrafDPR100 : Equipment, IDisplayPortTxController
    {
        public int BaudRate = 9600;
        public bool AutoDetect = true;
        public string ParityBitType = "None";
        public string StopBitsType = "One";
        public int BytesPerData = 8;
        public string HandShakeType = "None";
        /// <summary>
        /// These are compared with BytesToString output, which is upper case, so both are written
        /// in upper case.
        /// </summary>
        string ACK = "04 73 0C 7D";
        /// <summary>
        /// Reply that ReadDCPD and SensitivityTest treat as a refusal.
        /// </summary>
        string NACK = "04 73 0B 7E";
        /// <summary>
        /// Shared by every command; Connect and Initialize each put a new port object here.
        /// </summary>
        public SerialPort mSerialPort = null;
        public String m_PortNum = "COM1";
        /// <summary>
        /// Lane count last given to SetLaneCountDPCD. It starts at 4, so pre-emphasis and
        /// post-cursor writes fill four lanes until the count is set.
        /// </summary>
        private int m_iLaneNo = 4;

        /// <summary>
        /// The address must be "port;baud". The baud field sets the port speed, and reads use a
        /// 10 s timeout.
        /// </summary>
        public override bool Connect()
        {
            // When IsBRIVATRAProxy() is true, the result of m_BRIVATRAProx.Connect() is returned
            // and no serial port is built.
            try
            {
                if (IsBRIVATRAProxy())
                {
                    //IF we are using BRIVATRA Proxy, then return from here
                    return m_BRIVATRAProx.Connect();
                }

                // An already open port is closed and discarded, so an open connection is always
                // rebuilt from the current address.
                if (mSerialPort != null && mSerialPort.IsOpen)
                {
                    Disconnect();
                    mSerialPort = null;
                }

                // Only a null port is rebuilt from the address. A port object that exists but is
                // closed keeps its old name, baud and newline and is simply reopened below.
                if (mSerialPort == null)
                {
                    string[] temp = m_ResourceName.Split(new char[] { ';' },StringSplitOptions.RemoveEmptyEntries);



                    // 'COM3;115200' splits into two fields. A missing baud, as in 'COM3', throws
                    // here, and that exception, like a non-numeric baud in int.Parse below, is
                    // caught and becomes false.
                    if (temp.Length != 2)
                    {
                        throw new AppFrameworkException("Equipment Address missing field.");
                    }

                    // Spaces inside the port name are removed, so 'COM 3' becomes 'COM3'.
                    string strPortName = temp[0].Replace(" ", "");
                    string strBaud = temp[1].Trim();

                    FWDebug.Print("COMPORT: " + strPortName + "\n");


                    mSerialPort = new SerialPort(strPortName, int.Parse(strBaud));
                    mSerialPort.ReadTimeout = 10000;
                    mSerialPort.DtrEnable = true;
                    mSerialPort.RtsEnable = true;


                    //Get Termination Char

                    if (!String.IsNullOrEmpty(GetEquipmentProperty("TerminationChar")))
                    {
                        // A property of '0' or 'NULL', in any case, selects the null character;
                        // any other value contributes only its first character, so 'LF' gives 'L'.
                        // Failures are ignored and leave TerminationChar as it was, and so does an
                        // empty property.
                        try
                        {
                            FWDebug.PrintLine("TermChar Property=" + GetEquipmentProperty("TerminationChar"));
                            if ((GetEquipmentProperty("TerminationChar").ToUpper() == "0") ||
                                (GetEquipmentProperty("TerminationChar").ToUpper() == "NULL"))
                            {
                                TerminationChar = '\0';
                            }
                            else
                            {
                                TerminationChar = GetEquipmentProperty("TerminationChar").ToCharArray()[0];
                            }
                        }
                        catch (Exception)
                        { }
                    }

                    if (TerminationChar == '\0')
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
                // The port is opened whether it was just built or kept from before; an exception
                // from Open also returns false.
                if (!mSerialPort.IsOpen)
                {
                    mSerialPort.Open();
                    FWDebug.Print("Opening Serial Port\n");

                }

                FWDebug.Print("Serial Port Already Opened\n");
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public override void SetResourceName(string strEquipmentAddress)
        {
            // The address is passed through unchanged; Connect parses the 'port;baud' form later.
            base.SetResourceName(strEquipmentAddress);

        }

        public override string GetEquipmentTypeName()
        {
            return "UnigrafDPR100";
        }

        public int Initialize(string PortNum)
        {

            // Works as an alternative to Connect and ignores the stored address. It opens the
            // given port at 115200 baud with 8 data bits, no parity and one stop bit, and returns
            // -1 if that throws. The 10 s read timeout is set only after Open succeeds.
            try
            {
                m_PortNum = PortNum;
                mSerialPort = new SerialPort(m_PortNum, 115200, Parity.None, 8, StopBits.One);
                mSerialPort.Open();
                mSerialPort.ReadTimeout = 10000;
            }
            catch (Exception)
            {
                return -1;
            }

            return 0;
        }

        private string BytesToString(byte[] dataBytes)
        {
            // Joins two-digit hex values with single spaces and upper-cases the result, so {0x04,
            // 0x73, 0x0C, 0x7D} gives '04 73 0C 7D', equal to ACK. A null array gives an empty
            // string, which never matches ACK.
            if (dataBytes == null)
            {
                return "";
            }
            string result = "";
            for (int i = 0; i < dataBytes.Length; i++)
            {
                string data = string.Format("{0:x2}", dataBytes[i]);
                if (data.Length == 1)
                {
                    data = "0" + data;
                }
                result += data;
                if (i != dataBytes.Length - 1)
                {
                    result += " ";
                }
            }

            return result.ToUpper();
        }
        private byte[] ReadBytes()
        {
            // Returns one reply frame with its length byte kept at index 0, so an ACK comes back
            // as four bytes.
            byte[] data = null;
            try
            {
                // The first byte is the total reply length, counting itself; 0 or end of stream
                // (-1) gives null. For an ACK the length byte is 4, so three more bytes are read.
                int len = mSerialPort.ReadByte();
                if (len <= 0)
                {
                    return null;
                }
                data = new byte[len];
                data[0] = (byte)len;

                for (int i = 1; i < len; i++)
                {
                    int value = mSerialPort.ReadByte();

                    data[i] = (byte)value;
                }
            }
            catch
            {
                // A read timeout or a closed port makes ReadByte throw, which yields null, and
                // callers count that as failure.
                return null;
            }

            return data;
        }

        public void SetBitRateCapability(string strBitRate)
        {

            // The link-rate codes are in units of 0.27 Gbps as in DisplayPort: 0x1E = 30 × 0.27 =
            // 8.1, 0x14 is 5.4, 0x0A is 2.7 and 0x06 is 1.62. Text that matches none of them keeps
            // 0x06.
            byte dataRate = 0x06;


            // Substrings are tested from the fastest rate to the slowest, so '5.4 Gbps' picks
            // 0x14.
            if (strBitRate.Contains("8.1"))
            {
                dataRate = 0x1E;
            }
            else if (strBitRate.Contains("5.4"))
            {
                dataRate = 0x14;
            }
            else if (strBitRate.Contains("2.7"))
            {
                dataRate = 0x0A;
            }
            else if (strBitRate.Contains("1.62"))
            {
                dataRate = 0x06;
            }

            // Written as the capability at register 0x000001; the write result is discarded.
            WriteDPCD(0x00000001, dataRate);
        }


        public bool RequestSignal(string strTestPattern, string strLaneCount, string strSSC, string strBitRate,
 string strPreEmphasis, string strLevel, string strPostCursor2)
        {
            // Runs the training stages in order and stops at the first one that returns -1. Each
            // stage's result reflects only its final hot-plug command, not its register writes.
            // The fixed sleeps alone add up to about 21 s: 9 s in LinkTraining, 6 s in
            // LinkTrainingTA and 3 s in each of the two LinkPhyRequest calls.
            if (LinkTraining(strTestPattern, strLaneCount, strSSC, strBitRate, strPreEmphasis, strLevel, strPostCursor2) == -1)
            {
                return false;
            }

            if (LinkTrainingTA(strTestPattern, strLaneCount, strSSC, strBitRate, strPreEmphasis, strLevel, strPostCursor2) == -1)
            {
                return false;
            }

            if (LinkPhyRequest(strTestPattern, strLaneCount, strSSC, strBitRate, strPreEmphasis, strLevel, strPostCursor2) == -1)
            {
                return false;
            }

            if (LinkPhyRequest(strTestPattern, strLaneCount, strSSC, strBitRate, strPreEmphasis, strLevel, strPostCursor2) == -1)
            {
                return false;
            }

            return true;
        }

        public int ClearRelevantBytes()
        {
            // Zeroes the six listed registers one at a time; write failures are ignored and the
            // result is always 0.
            List<uint> clearAddressList = new List<uint>();
            clearAddressList.Add(0x00000260);
            clearAddressList.Add(0x00000218);
            clearAddressList.Add(0x00000219);
            clearAddressList.Add(0x00000206);
            clearAddressList.Add(0x00000207);
            clearAddressList.Add(0x00000248);

            foreach (uint address in clearAddressList)
            {
                WriteDPCD(address, 0x00);
            }

            return 0;
        }
        public int LinkTraining(string strTestPattern, string strLaneCount, string strSSC, string strBitRate,
            string strPreEmphasis, string strLevel, string strPostCursor2)
        {
            // Clears the registers before and after the 3 s unplug. It then programs the
            // capabilities and training registers while hot-plug is down and plugs back in only at
            // the end.
            ClearRelevantBytes();
            WriteDPCD(0x00000260, 0x00);

            HPDUnPlug();
            Thread.Sleep(3000);
            ClearRelevantBytes();

            WriteDPCD(0x00000200, 0x01);
            WriteDPCD(0x00000201, 0x00);
            WriteDPCD(0x00000218, 0x00);
            WriteDPCD(0x00000248, 0x00);

            WriteDPCD(0x00000000, 0x12);  //set capacability 
            // Only register 0x000001 depends on the arguments here; the writes to 0x000000,
            // 0x000002 and 0x000006 around it are fixed.
            SetBitRateCapability(strBitRate);
            WriteDPCD(0x00000002, 0x04);
            WriteDPCD(0x00000006, 0x01);

            SetSSCDPCD(strSSC);

            WriteDPCD(0x00000202, 0x77);  //slots [0:3] for lane 1/2  -- 77 means ensure we train at max voltage and pre emphasis
            WriteDPCD(0x00000203, 0x77);  //slots [4:7] for lane 3/4
            WriteDPCD(0x00000204, 0x81);  //MSA slots [0:6] -- Lets keep it to minimal so that sink sees signal, reads MSA and sets capability accordingly

            WriteDPCD(0x00000206, 0x00);  //clear bit [7] to disable the AUX requested link training
            WriteDPCD(0x00000207, 0x00);  //clear bit [7] to disable awaiting link training request by AUX

            // Only HPDPlug's result is returned, and the 6 s sleep follows it whatever the
            // outcome.
            int nRetVal = HPDPlug();
            Thread.Sleep(6000);
            Console.WriteLine("Link Training");
            return nRetVal;
        }

        public int LinkTrainingTA(string strTestPattern, string strLaneCount, string strSSC, string strBitRate,
 string strPreEmphasis, string strLevel, string strPostCursor2)
        {
            // Unlike LinkTraining, there is no unplug. The same capabilities are rewritten, 0x218
            // gets 0x01 instead of 0x00, the read-only link settings are filled from the
            // arguments, and a single HPD pulse ends the stage.
            ClearRelevantBytes();
            WriteDPCD(0x00000000, 0x12);  //set capability as DPCD 1.2
            SetBitRateCapability(strBitRate); // Set data rate capability depending on GUI
            WriteDPCD(0x00000002, 0x04);  //Set lane count to 4 as capability
            WriteDPCD(0x00000006, 0x01);  //Advertise TPS4 supported

            WriteDPCD(0x00000260, 0x00);  //clear bit [7] to disable the AUX requested link training
            WriteDPCD(0x00000201, 0x02);  //Either this bit or HPD pulse can trigger the link training request
            WriteDPCD(0x00000218, 0x01);  //Awaiting training request from AUX by setting MSB of register 207H - 0x218 to 1
            WriteDPCD(0x00000202, 0x77);  //slots [0:3] for lane 1/2  -- 77 means ensure we train at max voltage and pre emphasis
            WriteDPCD(0x00000203, 0x77);  //slots [4:7] for lane 3/4
            WriteDPCD(0x00000204, 0x81);  //MSA slots [0:6] -- Lets keep it to minimal so that sink sees signal, reads MSA and sets capability accordingly
            SetSSCDPCD(strSSC); //configure SSC in DPCD Read-Only Registers, registers are auto filled with what is got in last LinkTrainingRequest
            SetDataRateDPCD(strBitRate); // Set data rate capability depending on GUI
            // byte.Parse throws on non-numeric lane text and nothing here catches it, so the
            // exception also leaves RequestSignal; on success it updates m_iLaneNo.
            SetLaneCountDPCD(strLaneCount); // Set lane count depending on GUI
            SetTestPatternDPCD("DEFAULT"); // Set test pattern register to default
            int nRetVal = SendHPDPulse(1);  // it seems HPD pulse is enough to trigger link training, no need use plug
            Thread.Sleep(6000);
            Console.WriteLine("Link Training TA");
            return nRetVal;
        }

        public int LinkPhyRequest(string strTestPattern, string strLaneCount, string strSSC, string strBitRate,
 string strPreEmphasis, string strLevel, string strPostCursor2)
        {
            // Same capability setup as LinkTrainingTA, but 0x218 gets 0x08 and the requested
            // pattern, pre-emphasis and post-cursor are added.
            ClearRelevantBytes();
            Thread.Sleep(1000);  // delay a bit to let it done link training
            WriteDPCD(0x00000260, 0x00);

            WriteDPCD(0x00000201, 0x02);
            WriteDPCD(0x00000218, 0x08);

            WriteDPCD(0x00000000, 0x12);  //set capacability 
            SetBitRateCapability(strBitRate);
            WriteDPCD(0x00000002, 0x04);
            WriteDPCD(0x00000006, 0x01);

            WriteDPCD(0x00000202, 0x77);  //slots [0:3] for lane 1/2  -- 77 means ensure we train at max voltage and pre emphasis
            WriteDPCD(0x00000203, 0x77);  //slots [4:7] for lane 3/4
            WriteDPCD(0x00000204, 0x81);  //MSA slots [0:6] -- Lets keep it to minimal so that sink sees signal, reads MSA and sets capability accordingly

            SetSSCDPCD(strSSC);

            SetDataRateDPCD(strBitRate);// Set data rate capability depending on GUI
            // This call must stay before SetPELevelDPCD and SetPC2DPCD, because it stores the lane
            // count those two read to decide how many lanes to fill.
            SetLaneCountDPCD(strLaneCount);// Set lane count
            SetTestPatternDPCD(strTestPattern);// Set test pattern register depending on GUI selection as read only
            SetPELevelDPCD(strPreEmphasis, strLevel); // set pre emphasis and eq
            SetPC2DPCD(strPostCursor2); // set post cursor2

            // Waits 2 s after the pulse, less than the 6 s the earlier stages use; the result is
            // that of the pulse command.
            int nRetVal = SendHPDPulse(1);
            Thread.Sleep(2000);
            Console.WriteLine("Link Training Phy Request");
            return nRetVal;
        }

        public int SetSSCDPCD(string strSSC)  // this using read only interface
        {
            byte data = 0x00;
            // Case-insensitive: any text containing 'ENABLE' writes 0x01 to register 0x000003, and
            // anything else writes 0x00. 'Disabled' does not contain 'ENABLE', so it writes 0x00.
            if (strSSC.ToUpper().Contains("ENABLE"))
            {
                data = 0x01;
            }
            return WriteDPCD(0x00000003, data);
        }

        public int SetTestPatternDPCD(string strTestPattern) // this using read only interface
        {
            // Matches by substring in the order shown, so 'HBR2CPAT' selects 0x05 and 'PRBS 7'
            // selects 0x03. Text that matches none writes nothing and returns -1.
            string strPattern = strTestPattern.ToUpper().Trim();
            int nRetVal = -1;


            if (strPattern.Contains("CPAT"))
            {
                nRetVal = WriteDPCD(0x000000248, 0x05);
            }
            else if (strPattern.Contains("PLTPAT"))
            {
                // The custom patterns write pattern type 0x04 to 0x248 and then ten bytes to 0x250
                // through 0x259; only the result of the last write is returned.
                WriteDPCD(0x000000248, 0x04);
                WriteDPCD(0x000000250, 0x1F);
                WriteDPCD(0x000000251, 0x7C);
                WriteDPCD(0x000000252, 0xF0);
                WriteDPCD(0x000000253, 0xC1);
                WriteDPCD(0x000000254, 0x07);
                WriteDPCD(0x000000255, 0x1F);
                WriteDPCD(0x000000256, 0x7C);
                WriteDPCD(0x000000257, 0xF0);
                WriteDPCD(0x000000258, 0xC1);
                nRetVal = WriteDPCD(0x000000259, 0x07);
            }
            else if (strPattern.Contains("PCTPAT"))
            {
                WriteDPCD(0x000000248, 0x04);
                WriteDPCD(0x000000250, 0x07);
                WriteDPCD(0x000000251, 0xC1);
                WriteDPCD(0x000000252, 0xF0);
                WriteDPCD(0x000000253, 0x7C);
                WriteDPCD(0x000000254, 0xCC);
                WriteDPCD(0x000000255, 0xCC);
                WriteDPCD(0x000000256, 0xCC);
                WriteDPCD(0x000000257, 0xCD);
                WriteDPCD(0x000000258, 0x55);
                nRetVal = WriteDPCD(0X000000259, 0x55);
            }
            else if (strPattern.Contains("PRBS"))
            {
                nRetVal = WriteDPCD(0x000000248, 0x03);
            }
            else if (strPattern.Contains("D10.2"))
            {
                nRetVal = WriteDPCD(0x00000248, 0x01);
            }
            else if (strPattern.Contains("DEFAULT"))
            {
                nRetVal = WriteDPCD(0x00000248, 0x00);
            }

            return nRetVal;
        }

        public int SetDataRateDPCD(string strBitRate)
        {
            // Same text-to-code mapping as SetBitRateCapability, but written to register 0x219
            // with the write result returned.
            byte dataRate = 0x06;


            if (strBitRate.Contains("8.1"))
            {
                dataRate = 0x1E;
            }
            else if (strBitRate.Contains("5.4"))
            {
                dataRate = 0x14;
            }
            else if (strBitRate.Contains("2.7"))
            {
                dataRate = 0x0A;
            }
            else if (strBitRate.Contains("1.62"))
            {
                dataRate = 0x06;
            }

            return WriteDPCD(0x00000219, dataRate);
        }
        public int SetLaneCountDPCD(string strLaneCount)
        {
            // byte.Parse accepts only decimal text from 0 to 255. The count is stored before the
            // write, so m_iLaneNo changes even if the write fails; 0x000000220 is simply 0x220.
            byte count = byte.Parse(strLaneCount);
            m_iLaneNo = count; // record the lane number so we can use it later
            return WriteDPCD(0x000000220, count);
        }
        public int SetPC2DPCD(string PostCursor2)
        {
            // Repeats the two-bit level once per lane. For level 2, level2 = (2 << 2) + 2 = 0x0A
            // and level4 = (0x0A << 4) + 0x0A = 0xAA.
            byte level = byte.Parse(PostCursor2);
            byte level2 = (byte)(level << 2);
            level2 = (byte)(level2 + level);
            byte level4 = (byte)(level2 << 4);
            level4 = (byte)(level4 + level2);

            int nRetVal = -1;

            // One lane writes the plain level, and counts of 2 or more write the doubled value;
            // exactly 4 lanes then overwrite it with the fourfold one. A lane count of 0 writes
            // nothing and returns -1.
            if (m_iLaneNo == 1)
            {
                nRetVal = WriteDPCD(0x0000020C, level);
            }

            if (m_iLaneNo >= 2)
            {
                nRetVal = WriteDPCD(0x0000020C, level2);
            }

            if (m_iLaneNo == 4)
            {
                nRetVal = WriteDPCD(0x0000020C, level4);
            }
            return nRetVal;
        }

        public int SetPELevelDPCD(string strPreEmp, string strLevel)
        {
            // Each lane nibble holds pre-emphasis in its upper two bits and the level in its lower
            // two. Pre-emphasis 1 with level 2 gives (1 << 2) + 2 = 6, which is doubled into 0x66.
            byte level = byte.Parse(strLevel);
            byte PreEmp = byte.Parse(strPreEmp);
            PreEmp = (byte)(PreEmp << 2);
            PreEmp = (byte)(PreEmp + level);
            int nRetVal = -1;

            // Lane counts 1, 2 and 3 all write the same doubled byte to 0x206, and only 4 lanes
            // also write it to 0x207. A count of 0 writes nothing and returns -1.
            if (m_iLaneNo == 1)
            {
                PreEmp = (byte)((PreEmp << 4) + PreEmp);
                nRetVal = WriteDPCD(0x00000206, PreEmp);
            }

            if (m_iLaneNo >= 2)
            {
                PreEmp = (byte)((PreEmp << 4) + PreEmp);
                nRetVal = WriteDPCD(0x00000206, PreEmp);
            }

            if (m_iLaneNo == 4)
            {
                nRetVal = WriteDPCD(0x00000207, PreEmp);
            }

            return nRetVal;
        }

        public byte ReadDCPD(uint address)
        {
            // Returns 0 when the read fails, the same as for a register holding 0; the ref
            // overload exposes the status.
            byte value = 0;
            ReadDCPD(address, ref value);
            return value;
        }

       

        public int LoadEDID(string strFile)
        {
            // Each usable line has the form '$addr - data' and is sent as one frame with count 08.
            // The 0x0F length byte fixes the data at eight hex bytes, as in '$08 - 01 02 03 04 05
            // 06 07 08'. Lines starting with ';', blank lines and lines without exactly one '-'
            // are skipped.
            if (!File.Exists(strFile))
            {
                return -1;
            }

            StreamReader fileReader = new StreamReader(strFile);
            if (fileReader == null)
            {
                return -1;
            }


            while (fileReader.Peek() != -1)
            {
                string data = fileReader.ReadLine();

                if ((!data.StartsWith(";")) && data != "")
                {
                    string[] strAddressData = data.Split('-');
                    if (strAddressData.Length == 2)
                    {
                        string strAddress = strAddressData[0].Trim().Replace("$", "");
                        // WriteComPort ignores empty tokens, so runs of spaces left after this
                        // replace are harmless.
                        string strData = strAddressData[1].Trim().Replace("  ", " ");
                        WriteComPort("0F 73 33 00 " + strAddress + " 08 " + strData);

                        // The first non-ACK reply stops the load and returns -1, and lines already
                        // sent stay written. A file with no usable lines returns 0 without sending
                        // anything.
                        if (BytesToString(ReadBytes()).ToUpper() != ACK)
                        {
                            fileReader.Close();
                            return -1;
                        }
                    }
                }
            }
            fileReader.Close();
            return 0;
        }

        public int LoadDefaultEDID()
        {
            // Same line handling and ACK check as LoadEDID, but reading a fixed file path.
            string strFile = "D:\\DisplayPort\\Automation\\DefaultEDID.ED";

            if (!File.Exists(strFile))
            {
                return -1;
            }

            StreamReader fileReader = new StreamReader(strFile);
            if (fileReader == null)
            {
                return -1;
            }


            while (fileReader.Peek() != -1)
            {
                string data = fileReader.ReadLine();

                if ((!data.StartsWith(";")) && data != "")
                {
                    string[] strAddressData = data.Split('-');
                    if (strAddressData.Length == 2)
                    {
                        string strAddress = strAddressData[0].Trim().Replace("$", "");
                        string strData = strAddressData[1].Trim().Replace("  ", " ");
                        WriteComPort("0F 73 33 00 " + strAddress + " 08 " + strData);

                        if (BytesToString(ReadBytes()).ToUpper() != ACK)
                        {
                            fileReader.Close();
                            return -1;
                        }
                    }
                }
            }
            fileReader.Close();
            return 0;
        }

        public int WriteDPCD(uint address, byte data)
        {
            // The address is formatted to six hex digits and sent low byte first, so 0x000219
            // gives '000219' and then '19 02 00'. The eight listed bytes plus the checksum make 9
            // bytes, matching the leading 09.
            string addrString = string.Format("{0:x6}", address).ToUpper();
            string addrPattern = addrString.Substring(4, 2) + " " + addrString.Substring(2, 2) + " " + addrString.Substring(0, 2);
            string dataString = string.Format("{0:x2}", data).ToUpper();

            WriteComPort("09 73 31 " + addrPattern + " 01 " + dataString);
            byte[] retdata = ReadBytes();
            if (retdata == null)
            {
                return -1;
            }
            // Success needs an exact ACK; a NACK, any other frame or no reply gives -1.
            if (BytesToString(retdata) == ACK)
            {
                return 0;

            }
            return -1;
        }

        public int ReadDCPD(uint address, ref byte value)
        {
            string addrString = string.Format("{0:x6}", address).ToUpper();
            string addrPattern = addrString.Substring(4, 2) + " " + addrString.Substring(2, 2) + " " + addrString.Substring(0, 2);
            string dataString = string.Format("{0:x2}", value).ToUpper();

            // Requests one byte at the little-endian address; with the checksum the frame is 8
            // bytes, matching the leading 08.
            WriteComPort("08 73 30 " + addrPattern + " 01 ");
            byte[] retdata = ReadBytes();
            if (retdata == null)
            {
                return -1;
            }

            // A reply other than NACK counts only if it is exactly five bytes long, and the
            // register value is its fourth byte. Otherwise value keeps whatever the caller passed
            // in.
            if (BytesToString(retdata) != NACK)
            {
                if (retdata.Length == 5)
                {
                    value = retdata[3];
                    return 0;
                }
            }
            return -1;
        }

        public int HPDUnPlug()
        {
            // Sends a fixed seven-byte frame and returns 0 on ACK, or -1 for anything else,
            // including no reply.
            WriteComPort("07 73 36 00 00 00");
            if (BytesToString(ReadBytes()).Trim() == ACK)
            {
                return 0;
            }
            return -1;
        }

        public int HPDPlug()
        {
            WriteComPort("07 73 36 FF FF 01");
            if (BytesToString(ReadBytes()).Trim() == ACK)
            {
                return 0;
            }
            return -1;
        }

        public int SendHPDPulse(uint iTime)
        {
            // For 1, the value used in this class, the text is '01' and the frame reads '07 73 36
            // 01 00 00'.
            string strFill = iTime.ToString() ?? "";
            if (iTime <= 16)
            {
                strFill = "0" + iTime;
            }

            string strCmd = strFill + " 00";
            WriteComPort("07 73 36 " + strCmd + " 00");
            if (BytesToString(ReadBytes()).Trim() == ACK)
            {
                return 0;
            }
            return -1;
        }

        public void WriteComPort(string WriteData)
        {
            try
            {
                // Nothing is sent on a closed port and every exception is swallowed, so callers
                // see a failure only as a missing or wrong reply in their following read.
                if (mSerialPort.IsOpen)
                {
                    // Pending input is discarded first so the next ReadBytes sees only the reply
                    // to this command.
                    mSerialPort.ReadExisting();

                    var data = new List<byte>();
                    int checksum = 0;

                    // Tokens are split on single spaces and empty ones are skipped. Each is parsed
                    // as hex, and a token above FF or with a non-hex character throws before
                    // anything is written.
                    string[] str = WriteData.Split(' ');

                    foreach (string b in str)
                    {
                        if (b != string.Empty)
                        {
                            int b2 = Convert.ToInt32(b, 16);
                            data.Add(Convert.ToByte(b2));
                            checksum += b2;
                        }
                    }

                    // The appended byte makes all bytes sum to zero modulo 256. For 05 73 34 60
                    // the sum is 0x10C with low byte 0x0C, so the appended byte is 0xFF - 0x0C + 1
                    // = 0xF4.
                    byte check = (byte)checksum;
                    if (check == 0) { check = 0x00; }
                    else { check = (byte)(0xff - check + 0x01); }

                    data.Add(check);
                    WriteData = WriteData + " " + string.Format("{0:x2}", check);

                    // Sent as raw bytes, followed by a 100 ms pause before the caller reads the
                    // reply.
                    mSerialPort.Write(data.ToArray(), 0, data.ToArray().Length);


                    Thread.Sleep(100);

                }
            }
            catch (Exception)
            {
            }
        }

        public int SendLicenseKey(string strLicenseKey)
        {
            // The key must be exactly 40 characters, which the loop pairs into 20 hex tokens. The
            // 3 header bytes, 20 key bytes and the checksum make the 24-byte frame announced by
            // 0x18.
            if (strLicenseKey.Length != 40)
            {
                return -1;
            }

            string cmdString = "18 73 12";

            for (int i = 0; i < strLicenseKey.Length; i++)
            {
                if (i % 2 == 0)
                {
                    cmdString = cmdString + " ";
                }
                cmdString = cmdString + strLicenseKey[i];
            }

            WriteComPort(cmdString);

            // A key with non-hex characters is never sent; the reply read then normally times out
            // and -1 is returned.
            if (BytesToString(ReadBytes()).Trim() == ACK)
            {
                return 0;
            }
            return -1;
        }


        public uint InitiateLinkTraining(string strDPCTSVersion, string strMaxLinkRate, string strMaxLaneCount, string strMaxDownSpread)
        {
            // The defaults 'Swing 0', 'Pre-emphasis 0' and 'Level 0' parse to 0, so all three
            // final values go out as '00'.
            return InitiateLinkTraining(strDPCTSVersion, strMaxLinkRate, strMaxLaneCount, strMaxDownSpread, "Swing 0",
                "Pre-emphasis 0", "Level 0");
        }

        public uint InitiateLinkTraining(string strDPCTSVersion, string strMaxLinkRate, string strMaxLaneCount,
            string strMaxDownSpread, string strFinalVSwing, string strFinalPreEmphasis, string strFinalPostCursor2)
        {
            // Dots are dropped and the rest is sent as one hex token, so '1.2' gives the byte
            // 0x12.
            string strVersion = strDPCTSVersion.Replace(".", "");
            string strMaxRate = "06";

            // Exact match after Trim; any text not listed keeps '06', which is also the 1.62 Gbps
            // code.
            switch (strMaxLinkRate.Trim())
            {
                case ("8.1 Gbps"):
                    strMaxRate = "1E";
                    break;
                case ("5.4 Gbps"):
                    strMaxRate = "14";
                    break;
                case ("2.7 Gbps"):
                    strMaxRate = "0A";
                    break;
                case (" 1.62 Gbps"):
                    strMaxRate = "06";
                    break;
            }

            // A lane count of '4' becomes '04'.
            string strMaxCount = "0" + short.Parse(strMaxLaneCount);
            string strMaxSpread = "01";
            if (strMaxDownSpread.ToUpper().Contains("DISABLE"))
            {
                strMaxSpread = "00";
            }

            // Label words are removed case-insensitively before parsing. 'Swing 2' leaves ' 2',
            // which short.Parse accepts, and '02' is sent.
            string strVSWing = "0" + short.Parse(strFinalVSwing.ToUpper().Replace("SWING", ""));
            string strPreEmphasis = "0" + short.Parse(strFinalPreEmphasis.ToUpper().Replace("PRE-EMPHASIS", ""));
            string strPC2 = "0" + short.Parse(strFinalPostCursor2.ToUpper().Replace("LEVEL", ""));

            string strBitsv2 = "B8 0B";
            int cmdBitv3 = 0x0F;
            string cmdBitsv3 = string.Format("{0:x2}", cmdBitv3).ToUpper();

            // Version, rate, lanes, spread, swing, pre-emphasis and post-cursor, plus B8 0B and
            // 0F, make ten bytes. With the header and checksum that is the 14-byte frame announced
            // by 0x0E.
            string strData = strVersion + " " + strMaxRate + " " + strMaxCount + " " + strMaxSpread + " " + strVSWing + " " +
                             strPreEmphasis + " " + strPC2 + " " + strBitsv2 + " " + cmdBitsv3;

            WriteComPort("0E 73 37 " + strData);

            // Waits 2 s before reading the single reply frame.
            Thread.Sleep(2000);

            bool bResult = BytesToString(ReadBytes()).Trim() == ACK;

            // Returns 0 only when the reply was an ACK.
            return bResult ? 0 : uint.MaxValue;
        }

        public uint InitiateAutomatedTestLinkTraining(string strDPCTSVersion, string strLinkRate, string strLaneCount,
            string strDownSpread, string strVSwing, string strPreEmphasis, string strPostCursor2)
        {
            string strVersion = strDPCTSVersion.Replace(".", "");
            string strMaxRate = "06";

            switch (strLinkRate.Trim())
            {
                case ("8.1 Gbps"):
                    strMaxRate = "1E";
                    break;
                case ("5.4 Gbps"):
                    strMaxRate = "14";
                    break;
                case ("2.7 Gbps"):
                    strMaxRate = "0A";
                    break;
                case ("1.62 Gbps"):
                    strMaxRate = "06";
                    break;
            }

            string strMaxCount = "0" + short.Parse(strLaneCount);
            string strMaxSpread = "01";
            if (strDownSpread.ToUpper().Contains("DISABLE"))
            {
                strMaxSpread = "00";
            }

            string strVSWing = "0" + short.Parse(strVSwing.ToUpper().Replace("SWING", ""));
            string strPreEmp = "0" + short.Parse(strPreEmphasis.ToUpper().Replace("PRE-EMPHASIS", ""));
            string strPC2 = "0" + short.Parse(strPostCursor2.ToUpper().Replace("LEVEL", ""));

            int cmdBitv3 = 0x0F;
            string cmdBitsv3 = string.Format("{0:x2}", cmdBitv3).ToUpper();

            // Built like InitiateLinkTraining's data without the B8 0B bytes, so eight data bytes,
            // the header and the checksum make the 12-byte frame announced by 0x0C.
            string strData = strVersion + " " + strMaxRate + " " + strMaxCount + " " + strMaxSpread + " " + strVSWing + " " +
                             strPreEmp + " " + strPC2 + " " + cmdBitsv3;

            // Register 0x260 is zeroed first, as in the training stages.
            WriteDPCD(0x00000260, 0x00);

            // WriteDPCD above has already read its own reply.

            WriteComPort("0C 73 38 " + strData);
            Thread.Sleep(2000);

            bool bRet = BytesToString(ReadBytes()).Trim() == ACK;

            return bRet ? 0 : uint.MaxValue;
        }

        public uint InitiateAutomatedTestPhyRequest(string strDPCTSVersion, string strVSwing, string strPreEmphasis, string strPostCursor2, string strTestPattern)
        {
            string strVersion = strDPCTSVersion.Replace(".", "");
            string strVSWing = "0" + short.Parse(strVSwing.ToUpper().Replace("SWING", ""));
            string strPreEmp = "0" + short.Parse(strPreEmphasis.ToUpper().Replace("PRE-EMPHASIS", ""));
            string strPC2 = "0" + short.Parse(strPostCursor2.ToUpper().Replace("LEVEL", ""));

            string strPatternValue = "00";

            // An exact, case-sensitive match, unlike the substring test in SetTestPatternDPCD, so
            // 'HBR2CPAT' and 'PRBS 7' must be spelled exactly. Unknown names send '00'.
            switch (strTestPattern)
            {
                case ("HBR2CPAT"):
                    strPatternValue = "05";
                    break;

                case ("PLTPAT"):
                    strPatternValue = "04";
                    // For both custom patterns the ten pattern bytes at 0x250 to 0x259 are written
                    // before the request, and each write waits for its own reply.
                    WriteDPCD(0x000000250, 0x1F);
                    WriteDPCD(0x000000251, 0x7C);
                    WriteDPCD(0x000000252, 0xF0);
                    WriteDPCD(0x000000253, 0xC1);
                    WriteDPCD(0x000000254, 0x07);
                    WriteDPCD(0x000000255, 0x1F);
                    WriteDPCD(0x000000256, 0x7C);
                    WriteDPCD(0x000000257, 0xF0);
                    WriteDPCD(0x000000258, 0xC1);
                    WriteDPCD(0x000000259, 0x07);
                    break;

                case ("PCTPAT"):
                    strPatternValue = "04";
                    WriteDPCD(0x000000250, 0x1F);
                    WriteDPCD(0x000000251, 0x7C);
                    WriteDPCD(0x000000252, 0xF0);
                    WriteDPCD(0x000000253, 0xC1);
                    WriteDPCD(0x000000254, 0xCC);
                    WriteDPCD(0x000000255, 0xCC);
                    WriteDPCD(0x000000256, 0xCC);
                    WriteDPCD(0x000000257, 0x4C);
                    WriteDPCD(0x000000258, 0x55);
                    WriteDPCD(0x000000259, 0x55);
                    break;

                case("PRBS 7"):
                    strPatternValue = "03";
                     break;
                case ("D10.2"):
                    strPatternValue = "01";
                    break;

                case ("DEFAULT"):
                    strPatternValue = "00";
                    break;
            }

            // Five data bytes plus the header and checksum give the 9-byte frame announced by
            // 0x09.
            string strData = strVersion + " " + strVSWing + " " + strPreEmp + " " + strPC2 + " " + strPatternValue;

            WriteDPCD(0x00000260, 0x00);

            WriteComPort("09 73 3A " + strData);
            Thread.Sleep(2000);

            bool bRet = BytesToString(ReadBytes()).Trim() == ACK;

            return bRet ? 0 : uint.MaxValue;
        }

        /// <summary>
        /// The level is sent as two little-endian bytes. The fourth reply byte is parsed as a
        /// hex byte, and 1 gives a result of 1. An empty or short reply gives -1.
        /// </summary>
        public int SensitivityTest(uint AUXLevel)
        {
            // A level of 500 is 0x01F4 and is sent as 'f4 01', since WriteComPort also parses
            // lower-case hex. Bits above the low 16 are dropped.
            string strLowByte = string.Format("{0:x2}", (0x000000FF & (AUXLevel)));
            string strHighByte = string.Format("{0:x2}", (0x0000FF00 & (AUXLevel))>>8);
            WriteComPort("06 73 35 " + strLowByte + " " + strHighByte);
            // This 8 ms pause adds to the 100 ms in WriteComPort; ReadBytes then blocks until a
            // reply arrives or the read timeout expires.
            Thread.Sleep(8);
            string strData = BytesToString(ReadBytes());
            if (strData.Trim() == NACK || strData.Split(' ').Length < 4)
            {
                return -1;
            }

            int nValue = Convert.ToInt32(strData.Split(' ')[3], 16);

            if (nValue == 1)
            {
                return 1;
            }
            return 0;
        }

        public void SetProperty(string strProperty, string strValue)
        {
            // Only LICENSEKEY, in any case, has an effect; SendLicenseKey's result is discarded
            // and all other properties are ignored.
            if (strProperty.ToUpper() == "LICENSEKEY")
            {
                SendLicenseKey(strValue);
            }
        }

        public int SetAUXLevel(int AUXLevel)
        {
            // Thirteen codes, paired by index with the thirteen bracket edges in level.
            List<int> pureLevel = new List<int>();
            pureLevel.Add(0x00000004);
            pureLevel.Add(0x00000008);
            pureLevel.Add(0x0000000B);
            pureLevel.Add(0x00000010);
            pureLevel.Add(0x00000018);
            pureLevel.Add(0x00000020);
            pureLevel.Add(0x00000028);
            pureLevel.Add(0x0000001C);
            pureLevel.Add(0x00000040);
            pureLevel.Add(0x00000050);
            pureLevel.Add(0x00000060);
            pureLevel.Add(0x00000080);
            pureLevel.Add(0x000000A0);

            // Finds the lower edge of the bracket the request falls in: 500 selects 460. Values
            // below 30 or at 1580 and above keep 1000, which falls in the 960 bracket.
            List<int> level = new List<int>() { 30, 70, 90, 140, 220, 300, 370, 460, 620, 790, 960, 1270, 1580 };

            int lLevel = 1000;

            // The brackets do not overlap, so at most one of them matches.
            for (int i = 0; i < level.Count - 1; i++)
            {
                if (AUXLevel >= level[i] && AUXLevel < level[i + 1])
                {
                    lLevel = level[i];
                }
            }

            // The chosen bracket's code in pureLevel is written as one hex byte: 1000 sends 60.
            string strLevel = string.Format("{0:x2}", pureLevel[level.FindLastIndex(l => l <= lLevel)]);
            WriteComPort("05 73 34 " + strLevel);
            // Returns 0 only on ACK. A request of 30 falls in the first bracket and sends '05 73
            // 34 04'.
            if (BytesToString(ReadBytes()).Trim() == ACK)
            {
                return 0;
            }
            return -1;
        }
    }
}
