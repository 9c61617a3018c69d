/*
 * Talks Modbus RTU over a serial port, holding each binary frame as a string of chars with codes 0
 * to 255. Query and WriteCmd parse text such as "FUNC=3:ADDRESS=300:DECIMAL=1" and pass it to
 * GenericCommand, which checks the function code and format, builds the request payload and calls
 * PerformCommand. PerformCommand adds the slave address, function code and CRC through
 * EmbedPayload and sends the frame through WriteRaw for function 16 or through QueryRaw otherwise.
 * Reads are checked by ExtractPayload before GenericCommand decodes them, and every send opens the
 * port through Connect at 9600 baud and closes it afterwards.
 */
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.EquipmentLib;
using AppFrameWork.TestEquipmentObj;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO.Ports;

namespace EquipmentLib
{
    public class SerialModbus : StandardSerialPort
    {
        /// <summary>
        /// Each Modbus register is two bytes; GenericCommand multiplies this by the register count
        /// to get the data length it sends and expects back.
        /// </summary>
        private int _NUMBER_OF_BYTES_PER_REGISTER = 2;
        private string ASCII_HEADER = ":";
        private string ASCII_FOOTER = "\r\n";
        /// <summary>
        /// Any value other than "ASCII" makes EmbedPayload append a CRC to the frame.
        /// </summary>
        public string Mode = "RTU";

        /// <summary>
        /// Slave address written into every request and required back in every reply checked by
        /// ExtractPayload.
        /// </summary>
        private int iSlaveAddress = 1;
      


      
        /// <summary>
        /// Forces 9600 baud and turns off auto-detection before opening the base port; an exception
        /// from the base open comes back as false rather than being thrown.
        /// </summary>
        public override bool Connect()
        {
            try
            {
                BaudRate = 9600;
                AutoDetect = false;

                FWDebug.Print("AutoBaudRate=" + AutoDetect.ToString() + "\n");
                return base.Connect();

            }
            catch (Exception Ex)
            {
                return false;
            }
        }
        #region "Equipment"
        public override string GetVendorName()
        {
            return "ModBusRTU";
        }
        
        public override string GetEquipmentTypeName()
        {
            return "ModBusRTU";
        }
        #endregion
        #region "Read/Write/Query"

        /// <summary>
        /// Opens the port, writes the frame plus the termination char, then closes the port; no
        /// reply is read. False when the port does not open or the write fails.
        /// </summary>
        public bool WriteRaw(string command)
        {
            try
            {
                BaudRate= 9600;
                AutoDetect = false;

                if (Connect())
                {
                    System.Threading.Thread.Sleep(100);

                    FWDebug.Print("Write:");
                    command += TerminationChar.ToString();
                    
                    foreach (Int32 i in command.ToArray())
                        FWDebug.Print(i.ToString() +" ");
                    FWDebug.Print("\n");

                    System.Threading.Thread.Sleep(10);

                    byte[] writeBuffer = new byte[command.Length];
                    // Each char becomes one byte; the frame chars are built from byte values, so
                    // the cast loses nothing.
                    for (int i = 0; i < command.Length; i++)
                    {
                        writeBuffer[i] = (byte)command[i];
                    }
                    mSerialPort.Write(writeBuffer.ToArray(), 0, writeBuffer.ToArray().Length);
                    System.Threading.Thread.Sleep(500);
                    mSerialPort.Close();
                    System.Threading.Thread.Sleep(100);

                   
                }
                else
                {
                    return false;
                }


            }
            catch (Exception Ex)
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// Sends the frame, then collects the reply one byte at a time until a read times out or
        /// 256 bytes have arrived, mapping each byte to the char with the same code so
        /// ExtractPayload can check the CRC on the string. Returns "" when the port does not open
        /// and "Error" when the send fails.
        /// </summary>
        public string QueryRaw(string query)
        {

            try
            {
                FWDebug.Print("Query Raw");
                BaudRate= 9600;
                AutoDetect = false;

                if (Connect())
                {

                    // The frame is sent whole: a CRC byte may be '?' (0x3F), as in a read of
                    // register 300.
                    query = query + TerminationChar.ToString();
                    System.Threading.Thread.Sleep(100);

                    byte[] writeBuffer = new byte[query.Length];
                    for (int i = 0; i < query.Length; i++)
                    {
                        writeBuffer[i] = (byte)query[i];
                    }
                    mSerialPort.Write(writeBuffer, 0, writeBuffer.Length);                  
                    // After an 800 ms wait for the slave, the TimeoutException that ReadByte
                    // raises after 500 ms of silence is caught and taken as the end of the reply.
                    mSerialPort.ReadTimeout = 500;
                    System.Threading.Thread.Sleep(800);

                    String readBuffer = "";
                    for (int i = 0; i < 256; i++)
                    {
                        try
                        {
                            char temp= (Char)mSerialPort.ReadByte();
                            System.Threading.Thread.Sleep(50);
                            
                            readBuffer += temp.ToString();
                        }
                        catch (Exception Ex)
                        {

                            break;
                        }
                      
                    }

                    System.Threading.Thread.Sleep(1000);
                    mSerialPort.Close();
                   

                    return readBuffer;

                }
            }
            catch (Exception Ex)
            {
                return "Error";
            }
            return "";

        }

        /// <summary>
        /// Parses colon-separated KEY=VALUE parts, with keys FUNC, DECIMAL, VALUE and ADDRESS in
        /// any case, and runs them as one register command; unknown keys and parts without exactly
        /// one '=' are skipped. Without FUNC it writes with function 16, so
        /// "ADDRESS=10:VALUE=2.5:DECIMAL=1" writes 25 to register 10. Any parse or send failure
        /// surfaces as AppFrameworkException.
        /// </summary>
        public override bool WriteCmd(string command)
        {
            try
            {
                string[] temp = command.Split(new char[] {':' }, StringSplitOptions.RemoveEmptyEntries);
                Int32 FunctionCode = 16;
                Int32 decimalplaces=0;
                double value=0;
                Int32 Address = 0;

                foreach (string strPart in temp)
                {
                    string[] tempValue = strPart.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

                    if (tempValue.Length == 2)
                    {
                        string key = tempValue[0].ToUpper();
                        string valueStr = tempValue[1].ToUpper();
                        if (key == "FUNC") FunctionCode = Int32.Parse(valueStr);
                        if (key == "DECIMAL") decimalplaces = Int32.Parse(valueStr);
                        if (key == "VALUE") value = double.Parse(valueStr);
                        if (key == "ADDRESS") Address = Int32.Parse(valueStr);
                    }
                }

                GenericCommand(FunctionCode, Address, value, decimalplaces, 1, false, null);
            }
            catch (Exception Ex)
            {
                throw new AppFrameWork.AppFrameworkException(Ex.Message);
            }
            return true;
        }




        /// <summary>
        /// Parses the same KEY=VALUE text as WriteCmd and returns GenericCommand's result, the
        /// scaled register value for function 3 or 4 reads. "FUNC=3:ADDRESS=300:DECIMAL=1?" reads
        /// register 300, and a raw 25 comes back as "2.5". With no FUNC part the command runs as a
        /// function 16 write and returns an empty string.
        /// </summary>
        public override string Query(string query)
        {


            try
            {


                FWDebug.Print(query + "\n");

                if (query.EndsWith("?"))
                {
                  
                    // Only a trailing '?' triggers this, but then every '?' in the text is
                    // removed.
                    query = query.Replace("?", "");
                }

                string[] temp = query.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                Int32 FunctionCode = 16;
                Int32 decimalplaces = 0;
                double value = 0;
                Int32 Address = 0;

                foreach (string strPart in temp)
                {
                    string[] tempValue = strPart.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

                    if (tempValue.Length == 2)
                    {
                        string key = tempValue[0].ToUpper();
                        string valueStr = tempValue[1].ToUpper();
                        if (key == "FUNC") FunctionCode = Int32.Parse(valueStr);
                        if (key == "DECIMAL") decimalplaces = Int32.Parse(valueStr);
                        if (key == "VALUE") value = double.Parse(valueStr);
                        if (key == "ADDRESS") Address = Int32.Parse(valueStr);
                    }
                }

                String reply = GenericCommand(FunctionCode, Address, value, decimalplaces, 1, false, null);
                FWDebug.Print("Reply:" + reply + "\n");
                return reply;

            }
            catch (Exception Ex)
            {
                throw Ex;
            }



           
        }


        #endregion


        /// <summary>
        /// Opens the port through Connect and closes it again at once; returns true only when the
        /// port was open after that.
        /// </summary>
        public override bool CheckDevice()
        {
            Connect();
            if(mSerialPort==null)
                return false;
            if (!mSerialPort.IsOpen)
            {
               
              
                return false;
            }
            else
            {
              
                mSerialPort.Close();
               
                return true;
            }
            


        }



        #region "Individual Devices"
        public void CheckInt(int FunctionCode, int iMinCode, int iMaxCode, string Description)
        {
        }

        /// <summary>
        /// A null or empty list accepts any code; otherwise a code missing from the list throws
        /// AppFrameworkException.
        /// </summary>
        public void CheckFunctionCode(int FunctionCode, List<int> lAllowedValue)
        {
            try
            {
                int MIN_FUNCTIONCODE = 1;
                int MAX_FUNCTIONCODE = 127;
                CheckInt(FunctionCode, MIN_FUNCTIONCODE, MAX_FUNCTIONCODE, "functioncode");

                if (lAllowedValue == null)
                {
                    return;
                }
                else
                {

                    if (lAllowedValue.Count==0)
                    {
                        return;
                    }
                }
                foreach (var value in lAllowedValue)
                {
                    CheckInt(value, MIN_FUNCTIONCODE, MAX_FUNCTIONCODE, "functioncode inside listOfAllowedValues");
                }
                if (!lAllowedValue.Contains(FunctionCode))
                    throw new AppFrameworkException("Wrong Function code: " + FunctionCode.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        #endregion
        /// <summary>
        /// Scales by 10^decimals and rounds to the nearest integer, then takes the low 16 bits
        /// big-endian: 2.5 with 1 decimal gives 25, chars 0x00 0x19.
        /// </summary>
        private string _numToTwoByteString(double value, int numberOfDecimals)
        {
            int multiplier = (int)(1.0 * Math.Pow(10.0, numberOfDecimals));
            int valueOffset = (int)Math.Round(value * multiplier);

            Byte[] payLoad = new Byte[2];
            // Only the low 16 bits survive, so negative values come out in two's complement: -1
            // gives 0xFF 0xFF, and 70000 gives 0x11 0x70.
            payLoad[0] = (Byte)(valueOffset >> 8);
            payLoad[1] = (Byte)(valueOffset);

            string payloadStr= ((Char)payLoad[0]).ToString()  ;
             payloadStr+=  ((Char)payLoad[1]).ToString();

            return payloadStr;

        }

        /// <summary>
        /// LSBFirst swaps the two chars; CalculateCrcString uses this to put the CRC low byte
        /// first.
        /// </summary>
        private string _numToTwoByteString(double value, int numberOfDecimals, bool LSBFirst)
        {

            string s = _numToTwoByteString(value, numberOfDecimals);
            if(LSBFirst)
                return s[1] + s[0].ToString();
            else
                return s;
        }

        /// <summary>
        /// Keeps only the low byte: 16 gives the single char 0x10, and 300 gives 0x2C.
        /// </summary>
        private string _numToOneByteString(int value, int numberOfDecimals)
        {
            string s = _numToTwoByteString(1.0 * value, numberOfDecimals);
            return s.Substring(s.Length - 1);
        }
       

        /// <summary>
        /// The CRC is computed over the slave address char, the function code char and the payload
        /// together, so a frame for slave 1 with function 3 starts 0x01 0x03.
        /// </summary>
        public string EmbedPayload(int slaveaddress, string mode, int functioncode, string payloaddata)
        {
            string first=_numToOneByteString(slaveaddress, 0)+ _numToOneByteString(functioncode, 0)+ payloaddata;           
            String second="";
                if (mode != "ASCII")
                {
                    second = first + CalculateCrcString(first);
                }

            return second;
        }

        /// <summary>
        /// Modbus CRC-16 starts at 0xFFFF and XORs in each char; for each of the 8 bits it shifts
        /// right and XORs 0xA001 when the bit shifted out was 1. The result goes out low byte
        /// first, so a CRC of 0x0A84 becomes the chars 0x84 then 0x0A.
        /// </summary>
        public String CalculateCrcString(String strMessage)
        {
            Int32 POLYNOMIAL = 0xA001;  //Polinomyal Check
            Int32 INITAL_REMAINDER = 0xFFFF;
            Int32 crc = INITAL_REMAINDER;
            string data = strMessage;
            for(int i=0;i<data.Length;i++)
            {
                Char Buffer = data[i];

                crc ^= Buffer;
                for (int j = 0; j < 8; j++)
                {
                    Int32 shiftFeedback = crc & 1;
                    crc >>= 1;
                    if (shiftFeedback == 1)
                    {
                        crc ^= POLYNOMIAL;
                    }
                }
            }
            return _numToTwoByteString(1.0 * crc, 0, true);
        }

       
        /// <summary>
        /// Throws on CRC mismatch, wrong slave address or a function code other than the one
        /// sent, as in an exception reply (function code + 0x80).
        /// </summary>
        public string ExtractPayload(string response, int slaveaddress, string mode, int functioncode)
        {
            int BYTEPOSITION_FOR_SLAVEADDRESS=0;
            int BYTEPOSITION_FOR_FUNCTIONCODE=1;
            int BYTEPOSITION_FOR_START_OF_PAYLOAD=2;
            int CRC_length =2;

            int numberOfChecksumBytes = CRC_length;

          
            // The last two chars are the received CRC, and everything before them is checked
            // again; a reply shorter than two chars, such as "", makes Substring throw
            // ArgumentOutOfRangeException, which PerformCommand rethrows as AppFrameworkException.
            string rec_checkSumInBytes = response.Substring(response.Length - numberOfChecksumBytes);

            string calculateCheckSum = response.Substring(0, response.Length - numberOfChecksumBytes);
            string calcCheckSumBytes=CalculateCrcString(calculateCheckSum);

            if (rec_checkSumInBytes != calcCheckSumBytes)
            {
                 FWDebug.Print("error in checksum:" + ((int)rec_checkSumInBytes[0]).ToString() + " " + ((int)rec_checkSumInBytes[1]).ToString() + ":" + ((int)calcCheckSumBytes[0]).ToString() + " " + ((int)calcCheckSumBytes[1]).ToString() + " \n");
                throw new Exception("Checksum Error");
            }
            // The char code is compared with the int directly, so slave 1 must come back as char
            // 0x01.
            if (response[BYTEPOSITION_FOR_SLAVEADDRESS] != slaveaddress)
            {
                 FWDebug.Print("return wrong address Error\n");
                throw new Exception("return wrong address Error");
            }
            Char receivedFunctionCode = response[BYTEPOSITION_FOR_FUNCTIONCODE];
            if (receivedFunctionCode != functioncode)
            {
                 FWDebug.Print("return wrong function code Error\n");
                throw new Exception("return wrong function code Error");
            }
            int firstIndex=BYTEPOSITION_FOR_START_OF_PAYLOAD;
            int lastIndex=response.Length - numberOfChecksumBytes;
            // For a function 3 reply of 0x01 0x03 0x02 0x00 0x19 plus CRC, the returned payload is
            // 0x02 0x00 0x19, with the byte count included.
            return response.Substring(firstIndex, lastIndex - firstIndex);

        }

        /// <summary>
        /// Function 16 is sent without reading a reply, so the returned payload is empty for
        /// writes; a send that fails throws, as a read with no reply does.
        /// </summary>
        public string PerformCommand(int functioncode, string payloadToSlave)
        {
            string payloadFromSlave = "";
            try
            {
                int minSlaveResponseTime = 1000;

                // Every exception here, including CRC, address and function code mismatches, is
                // rethrown as AppFrameworkException carrying the same message.
                string _request = EmbedPayload(iSlaveAddress,Mode, functioncode, payloadToSlave);
                string response = "";
                if (functioncode == 16)
                {
                    if (!WriteRaw(_request))
                        throw new Exception("Write Error");
                }
                else
                {
                    response = QueryRaw(_request);
                    payloadFromSlave = ExtractPayload(response, iSlaveAddress, Mode, functioncode);
                }
            }
            catch (Exception Ex)
            {

                throw new AppFrameWork.AppFrameworkException(Ex.Message);
            }

            return payloadFromSlave;
        }

        /// <summary>
        /// Validates the request, builds the payload for the function code, runs it through
        /// PerformCommand and decodes the reply. Functions 3, 4 and 16 accept only a single
        /// register. Only function 3 and 4 reads in "register" format return a number; bit reads
        /// return the raw data char, and all other calls return an empty string.
        /// </summary>
        public string GenericCommand( int Functioncode, int registeraddress, double value, int numberOfDecimals, int numberOfRegisters, bool signed, string strPayloadformat)
        
        {
            string payloadformat = strPayloadformat;

            int BYTES_FOR_ONE_BIT = 1;

            int NUMBER_OF_BITS = 1;

            int NUMBER_OF_BYTES_FOR_ONE_BIT = 1;


            List<int> ALLOWED_FUNCTIONCODES = new List<int>();

            // Accepted codes are 1 to 6, 15 and 16.
            for(int i=1;i<0x07;i++)
            {
                ALLOWED_FUNCTIONCODES.Add(i);
            }
            ALLOWED_FUNCTIONCODES.Add(15);
            ALLOWED_FUNCTIONCODES.Add(16);

            string PAYLOADFORMAT_LONG="long" ;
            string PAYLOADFORMAT_FLOAT = "float";
            string PAYLOADFORMAT_STRING= "string";
            string PAYLOADFORMAT_REGISTER = "register";
            string PAYLOADFORMAT_REGISTERS = "registers";
            List<string>  ALLOWED_PAYLOADFORMATS = new List<string>() { PAYLOADFORMAT_LONG, PAYLOADFORMAT_FLOAT, PAYLOADFORMAT_STRING, PAYLOADFORMAT_REGISTER, PAYLOADFORMAT_REGISTERS };

            

            


            CheckFunctionCode(Functioncode,ALLOWED_FUNCTIONCODES);


            if (!String.IsNullOrEmpty(payloadformat) && !ALLOWED_PAYLOADFORMATS.Contains(payloadformat))
                throw new AppFrameworkException("Wrong payload format variable. Given:"+ payloadformat);

            int NUMBER_OF_BYTES = numberOfRegisters * _NUMBER_OF_BYTES_PER_REGISTER;
            // With no format given, register functions 3, 4, 6 and 16 default to "register"; every
            // other function needs the format to be null, so even an empty string is rejected for
            // them.
            if (String.IsNullOrEmpty(payloadformat))
            {
                if (Functioncode == 3 || Functioncode == 4 || Functioncode == 6 || Functioncode == 16)
                {
                    payloadformat = PAYLOADFORMAT_REGISTER;
                }
            }
            if (Functioncode == 3 || Functioncode == 4 || Functioncode == 6 || Functioncode == 16)
            {
                if (!ALLOWED_PAYLOADFORMATS.Contains(payloadformat))
                    throw new AppFrameworkException("Payload format is unknown in Modbus. " + payloadformat);
            }
            else if (payloadformat!=null)
                throw new AppFrameworkException("The payload format given is not allowed for this function code.");

            
            if (signed)
            {
                if (payloadformat != PAYLOADFORMAT_REGISTER && payloadformat != PAYLOADFORMAT_LONG)
                    throw new AppFrameworkException("The \"signed\" parameter can not be used for this data format");
            }
            // Decimals scale only the "register" format, just as signed is allowed only with
            // "register" or "long".
            if (numberOfDecimals > 0 && payloadformat != PAYLOADFORMAT_REGISTER)
                throw new AppFrameworkException("The \"numberOfDecimals\" parameter can not be used for this data format.");
            if (Functioncode == 3 || Functioncode == 4 || Functioncode == 16)
            {
                if (numberOfRegisters != 1)
                    throw new AppFrameworkException("The numberOfRegisters is not valid for this function code: " + Functioncode.ToString());
            }
            if (Functioncode == 16 && payloadformat == PAYLOADFORMAT_REGISTER && numberOfRegisters != 1)
                throw new AppFrameworkException("Wrong numberOfRegisters when writing to a " + numberOfRegisters.ToString());
           


            string payloadToSlave = "";
            if (Functioncode == 2 || Functioncode == 1)
            {
                // Bit reads ask for one bit starting at the address: address 5 gives 0x00 0x05
                // 0x00 0x01.
                payloadToSlave = _numToTwoByteString(1.0 * registeraddress, 0) + _numToTwoByteString(1.0 * NUMBER_OF_BITS, 0);
            }
            else if (Functioncode == 3 || Functioncode == 4)
            {
                payloadToSlave = _numToTwoByteString(1.0 * registeraddress, 0) + _numToTwoByteString(1.0 * numberOfRegisters, 0);
            }
            else if (Functioncode == 6)
            {
                // The value is scaled by the decimals before encoding, so 2.5 with 1 decimal is
                // written as 25 (0x00 0x19).
                payloadToSlave = _numToTwoByteString(1.0 * registeraddress, 0) + _numToTwoByteString(value, numberOfDecimals);
            }
            else if (Functioncode == 5)
            {
                // A non-zero value switches the coil on (0xFF00), zero switches it off (0x0000).
                payloadToSlave = _numToTwoByteString(1.0 * registeraddress, 0) + _numToTwoByteString(value != 0 ? 0xFF00 : 0, 0);
            }
            else if (Functioncode == 15)
            {
                // One coil, like the bit reads: address, coil count, byte count, then the bit.
                payloadToSlave = _numToTwoByteString(1.0 * registeraddress, 0) + _numToTwoByteString(1.0 * NUMBER_OF_BITS, 0) + _numToOneByteString(NUMBER_OF_BYTES_FOR_ONE_BIT, 0) + _numToOneByteString(value != 0 ? 1 : 0, 0);
            }
            else if (Functioncode == 16)
            {
                string registerdata="";
                if (payloadformat == PAYLOADFORMAT_REGISTER)
                {
                    registerdata = _numToTwoByteString(value, numberOfDecimals);
                }

                // The payload holds the address, the register count, the byte count (2 for one
                // register) and the register data; address 10 with value 2.5 and 1 decimal gives
                // 0x00 0x0A 0x00 0x01 0x02 0x00 0x19.
                payloadToSlave = _numToTwoByteString(1.0 * registeraddress, 0) + _numToTwoByteString(1.0 * numberOfRegisters, 0) + _numToOneByteString(NUMBER_OF_BYTES, 0) + registerdata;            
            }
            string payloadFromSlave = PerformCommand(Functioncode, payloadToSlave);

            if (Functioncode == 1 || Functioncode == 2)
            {
                // The first reply char is the byte count; exactly one data char must follow, and
                // that raw char is returned.
                string registerdata = payloadFromSlave.Substring(BYTES_FOR_ONE_BIT);
                if (registerdata.Length != NUMBER_OF_BYTES_FOR_ONE_BIT)
                    throw new AppFrameworkException("The registerdata length does not match NUMBER_OF_BYTES_FOR_ONE_BIT. ");
                return registerdata;
            }

            if (Functioncode == 3 || Functioncode == 4)
            {
                string registerdata = payloadFromSlave.Substring(BYTES_FOR_ONE_BIT);
                if (registerdata.Length != NUMBER_OF_BYTES)
                {
                    FWDebug.Print("ee");
                    throw new AppFrameworkException("The registerdata length does not match number of register bytes");
                }
                if (payloadformat == PAYLOADFORMAT_REGISTER)
                {
                    int numberSignedInt;
                    // The two data chars form a signed 16-bit value, which the decimals then scale
                    // down: 0xFF 0xF6 is -10, which with 1 decimal returns "-1".
                    numberSignedInt = (Int16)((registerdata[0] << 8) + registerdata[1]);
                    return (1.0 * numberSignedInt / (Math.Pow(10, numberOfDecimals))).ToString();
                }


            }
            return "";


            
        }
    }
}
