/*
 * Wraps a VISA library for talking to test instruments. The constructor binds either the 64-bit or
 * the 32-bit VISA entry points through a dynamic wrapper, and Open creates a resource-manager
 * session and an instrument session. The write, read, attribute and clear methods then act on the
 * instrument session held in VI. The read methods share MaxReadCount as their buffer size, and
 * ReadEndOfLine switches off the termination-character attribute that ReadString depends on,
 * restoring it afterwards. Open must succeed before the I/O methods are used, Close releases both
 * sessions, and GetAllVISAInstruments works apart from these fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;
using visa_Type = visa64;
using viSession = System.Int32;
using ViStatus = System.Int32;
using System.Windows.Forms;
using AppFrameWork.DebugConsole;
namespace AppFrameWork
{
    public class BRIVATRAVisaIO
    {
        /// <summary>
        /// Resource-manager session from viOpenDefaultRM; Close acts only while both it and VI are
        /// above zero.
        /// </summary>
        public viSession Sesssion;
        /// <summary>
        /// Instrument session from viOpen, passed to every read, write, attribute and clear call.
        /// </summary>
        public viSession VI;
        public string ResourceName;
        /// <summary>
        /// Buffer size in bytes for Read, ReadBinary, ReadEndOfLine and ReadString; ReadBinary sets
        /// it to 22536 and leaves it there, so every later read uses that size.
        /// </summary>
        public int MaxReadCount=1024*64;

        /// <summary>
        /// Held as dynamic, so each member called on it is resolved against visa64 or visa32 only
        /// when the call runs.
        /// </summary>
        dynamic VISALib = null;
        public BRIVATRAVisaIO()
        {
            try
            {
                this.Sesssion = 0;
                this.VI = 0;
                this.ResourceName = "GPIB8::1::INSTR";
                // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so the bound library
                // matches the bitness of the process.
                if(System.IntPtr.Size==8)
                {
                    VISALib = new DynamicStaticWrapper(typeof(visa64));
                    FWDebug.PrintLine("64bit");
                }
                else
                {
                    VISALib = new DynamicStaticWrapper(typeof(visa32));
                    FWDebug.PrintLine("32bit");
                }
            }
            catch(Exception exp)
            {
                MessageBox.Show("exp"+exp.Message);
            }
        }

        /// <summary>
        /// Returns the status of viOpen, or -1 when an exception is raised; when viOpen fails, both
        /// sessions are reset to 0 so that Close does nothing.
        /// </summary>
        public ViStatus Open(string rscName, AccessMode mode,int timeOutinMilliSec)
        {
            try
            {
                ViStatus streStatus;
                ResourceName = rscName;

                viSession accMode = (viSession)mode;
                viSession timeOut = timeOutinMilliSec;

                // These values are overwritten by the out arguments of viOpenDefaultRM and viOpen
                // below.
                this.Sesssion = 20;
                this.VI = 20;
                streStatus = VISALib.viOpenDefaultRM(out this.Sesssion);
                FWAppObj.WriteToDebugLogger(DebugModeType.STATUS, "Opened teh VISA Default RM -"+this.Sesssion.ToString());

                FWAppObj.WriteToDebugLogger(DebugModeType.STATUS, "Before opening the resource = " + rscName);
                streStatus = VISALib.viOpen(this.Sesssion, this.ResourceName, accMode, timeOut, out this.VI);

                if (streStatus != VISALib.VI_SUCCESS) 
                {
                    this.VI = 0;
                    this.Sesssion = 0;
                    return streStatus;
                }
                FWAppObj.WriteToDebugLogger(DebugModeType.STATUS, "After opening the resource = " + rscName);
                return streStatus;

            }
            catch(Exception exp)
            {
                FWAppObj.ShowMessage("Error: " + exp.Message, "Error", "OK");
                return -1;
            }
        }

        /// <summary>
        /// Closes the instrument session before the resource manager and returns the status of the
        /// first close; when either session is 0, nothing is closed and VI_SUCCESS is returned.
        /// </summary>
        public viSession Close()
        {
            viSession streSt = VISALib.VI_SUCCESS;
            try
            {
                
                if (this.Sesssion > 0 && this.VI > 0){
                    streSt = VISALib.viClose(this.VI);
                    VISALib.viClose(this.Sesssion);
                }                  
            }
            catch (Exception)
            {
                FWAppObj.ShowMessage("Error in closing VISA object", "VISA Error", "OK");
                streSt = VISALib.viClose(this.VI);
            }
            return streSt;
        }
        /// <summary>
        /// Turns on TCP keep-alive before setting the I/O timeout, but only the status of the
        /// timeout attribute is returned.
        /// </summary>
        public viSession SetTimeOut(int milliSecond)
        {
            VISALib.viSetAttribute(this.VI, VISALib.VI_ATTR_TCPIP_KEEPALIVE, VISALib.VI_TRUE);
            return VISALib.viSetAttribute(this.VI, VISALib.VI_ATTR_TMO_VALUE, milliSecond);
        }

        /// <summary>
        /// This function set the device termination character "LineFeed" = 10
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public viSession SetTerminationChar(viSession value)
        {
            // With END enabled on send, the interface marks the last byte of each write as the end
            // of the message.
            VISALib.viSetAttribute(this.VI, VISALib.VI_ATTR_SEND_END_EN, 1);
            return VISALib.viSetAttribute(this.VI , VISALib.VI_ATTR_TERMCHAR, value);
        }

        /// <summary>
        /// This function enable the device termination character.
        /// Send EOI (Raising edge of LastCharater) each time the tramination field (such as LineFeed,
        /// Carriage return) is met while receiving
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public viSession SetTerminationEnabled(bool value)
        {
            // VI_TRUE is written unless value is false, in which case VI_FALSE goes to
            // VI_ATTR_TERMCHAR_EN.
            short n= VISALib.VI_TRUE;
            if (!value)
            {
                n = VISALib.VI_FALSE;
            }
            return VISALib.viSetAttribute(this.VI, VISALib.VI_ATTR_TERMCHAR_EN, n);
        }

        /// <summary>
        /// Returns true for character codes 0 to 255 and false for anything above.
        /// </summary>
        private bool IsUniCode(char a)
        {
            if( a>255)
            {
                return false;
            }
            return true;
        }
        public viSession WriteString(string cmd)
        {
            int retCount = 0;

            //Remove All Unicode Characters
            cmd = new string(cmd.Where(c => this.IsUniCode(c)==true).ToArray());

            // ASCII encoding gives one byte per character, so cmd.Length equals the byte count;
            // characters 128 to 255 that pass the filter are encoded as '?'.
            byte[] x = Encoding.ASCII.GetBytes(cmd);
            // A 30 ms pause comes before every string write.
            Thread.Sleep(30);
            var res = VISALib.viWrite(this.VI, x, cmd.Length, out retCount);
            if (res != 0)
            {
                FWAppObj.WriteToDebugLogger(DebugModeType.STATUS, "Error in writing VISA command string");
            }
                return res;
        }

        /// <summary>
        /// Data larger than 10000 bytes goes out in 10000-byte pieces. For example, 25000 bytes
        /// gives count = (25000 + 9999) / 10000 = 3 writes of 10000, 10000 and 5000 bytes. Only the
        /// status of the last write is returned.
        /// </summary>
        public viSession WriteByte(byte[] data)
        {
            int retCount = 0;
            viSession status = -1;

            //We can't transfer > 10K bytes as a single VISA buffer
            int chunk_size = 10000;
            if (data.Length > chunk_size)
            {
                byte[] temData = new byte[chunk_size];
                int takeLength = chunk_size;
                int count = (data.Length + chunk_size - 1) / chunk_size;

                
                for (int i = 0; i < count; i++)
                {
                    Array.Clear(temData, 0, temData.Length);
                    if (i == 0)
                        temData = data.Take(takeLength).ToArray();
                    else
                        temData = data.Skip(takeLength * i).Take(takeLength).ToArray();

                    status = VISALib.viWrite(this.VI, temData, temData.Length, out retCount);
                    // A 10 ms pause separates consecutive chunks.
                    Thread.Sleep(10);
                }
            }
            else
            {
                status = VISALib.viWrite(this.VI , data, data.Length, out retCount);
            }

            return status;
        }

        /// <summary>
        /// Sets the timeout, and keep-alive, before reading up to maxCount characters; the new
        /// timeout also stays in force for later reads.
        /// </summary>
        public viSession ReadString(out string retString, int maxCount=25 , int timeOut=2000)
        {
            retString = "";

            this.SetTimeOut(timeOut);
            return VISALib.viRead(this.VI, out retString, maxCount);
        }

        /// <summary>
        /// VISA Reading the Data ( without END Bit Enabled )
        /// </summary>
        /// <param name="retString"></param>
        /// <returns></returns>
        public viSession Read(out string retString)
        {
            retString = "";
            return VISALib.viRead(this.VI, out retString ,this.MaxReadCount);
        }

        
        /// <summary>
        /// Overloading the VISA Read functionality with Global VI
        /// </summary>
        /// <returns></returns>
        public List<byte> ReadBinary()
        {
            // Parses an IEEE 488.2 definite-length block of the form '#', a digit n, then n length
            // digits, then the data. For example, a reply starting "#41024" gives numOfDigits 4
            // and totalByteCount 1024, with data from index 6. If three bytes of other text come
            // before the '#', skipHeadersCount is 3 and the data starts at 3 + 2 + 4 = 9.
            List<byte> outVal = new List<byte>();
           

            Thread.Sleep(80);

            this.MaxReadCount = 22536;
            byte[] outValByte = new byte[this.MaxReadCount];
            viSession outCount = 0;

            byte inBytes = Convert.ToByte(10);
            VISALib.viGetAttribute(this.VI, VISALib.VI_ATTR_TERMCHAR, out inBytes);

            VISALib.viRead(this.VI , outValByte, this.MaxReadCount, out outCount);

            // A first read with no bytes returns null instead of a list.
            if (!(outCount > 0))
                return null;

            int numOfDigits = 0;
            int skipHeadersCount = 0;
            // When the reply does not start with '#', the first '#' anywhere in the buffer marks
            // the header; with no '#', numOfDigits stays 0 and the digit string below stays empty.
            if (outValByte[0] == '#')
            {
                numOfDigits = int.Parse(((char)outValByte[1]).ToString());
            }
            else
            {
                for (int i = 0; i < outValByte.Length; i++)
                {
                    if (outValByte[i] == '#')
                    {
                        skipHeadersCount = i;
                        numOfDigits = int.Parse(((char)outValByte[skipHeadersCount + 1]).ToString());
                        break;
                    }
                }
            }

                    
            string sum = "";
            for (int i = 0; i < numOfDigits; i++)
            {
                sum += ((char)outValByte[skipHeadersCount + 2 + i]).ToString() ;
            }
            int totalByteCount = Int32.Parse(sum);
            // The Take count is outCount minus the header length, so only the data bytes from the
            // first read are kept.
            var remBytes = outValByte.Skip(skipHeadersCount + 2 + numOfDigits).Take(outCount - (skipHeadersCount + 2) - numOfDigits).ToArray();
            outVal.AddRange(remBytes);

            FWDebug.PrintLine("Total Byte Count = " + totalByteCount.ToString());
            int timeOutCount = 0;


            // Further reads append until totalByteCount bytes are gathered or a read returns no
            // bytes; SetCheckCancelPoint is called after each read.
            while (outVal.Count < totalByteCount)
                {
                    VISALib.viRead(this.VI, outValByte, this.MaxReadCount, out outCount);
                    var tv = outValByte.Take(outCount).ToArray();
                    outVal.AddRange(tv);
                    FWAppObj.SetCheckCancelPoint();

                    if (outCount <= 0)
                    break;
                if (outCount == this.MaxReadCount)
                    {
                        if (!(outVal.Count < totalByteCount))
                            break;
                    }
                    else
                    {
                        if (!(outVal.Count < totalByteCount))
                            break;
                    }
                }

             return outVal;
        }
        public List<byte> ReadEndOfLine()
        {
            try
            {
                // With termination-character stopping off, each viRead ends on END, a full buffer
                // or a timeout. Reading continues until a read returns zero bytes, and the finally
                // block turns termination back on in every case. Returns null when the first read
                // is empty or an exception escapes.
                this.SetTerminationEnabled(false);

                List<byte> outVal = new List<byte>();

                Thread.Sleep(30);
                FWDebug.PrintLine("Allocating Buffer");
                byte[] outValByte = new byte[this.MaxReadCount];
                viSession outCount = 0;
                byte inBytes = Convert.ToByte(10);
                VISALib.viRead(this.VI, outValByte, this.MaxReadCount, out outCount);

                if( !(outCount> 0))
                {
                    FWDebug.PrintLine("OutCount=0");
                    return null;
                }

                FWDebug.Print("First Count = " + outValByte[0].ToString());
                outVal.AddRange(outValByte.Take(outCount));

                while (true)
                {
                    if (outCount == 0)
                    {
                        return outVal;
                    }
                    // A fresh buffer is used on each pass, and only its first outCount bytes are
                    // appended.
                    outValByte = new byte[this.MaxReadCount];
                    try
                    {
                        VISALib.viRead(this.VI, outValByte, this.MaxReadCount, out outCount);
                    }
                    catch (Exception)
                    {
                        FWDebug.Print("Count = " + outCount.ToString());
                    }
                    outVal.AddRange(outValByte.Take(outCount));
                }
            }
            catch(Exception)
            {
            }
            finally
            {
                this.SetTerminationEnabled(true);
            }
            return null;
        }

        /// <summary>
        /// This function reads the string until the termination character
        /// (ATTRIBUTE: VI_ATTR_TERMCHAR) is met
        /// </summary>
        /// <returns></returns>
        public string ReadString()
        {
            // A full buffer whose last byte is not the terminator is appended whole and the loop
            // reads again. A full buffer ending in the terminator, or any shorter read, is
            // appended and ends the loop. With MaxReadCount 22536, a 30000-byte reply arrives as
            // 22536 bytes and then 7464 bytes, and the short second read stops the loop. Bytes are
            // decoded with Encoding.Default.
            try
            {
                StringBuilder strbuilder = new StringBuilder();
                Thread.Sleep(30);
                byte[] outValByte = new byte[this.MaxReadCount];
                viSession outCount = 0;
                byte terminateChar = Convert.ToByte(10);

                // The terminator is taken from VI_ATTR_TERMCHAR, replacing the initial value 10.
                VISALib.viGetAttribute(this.VI, VISALib.VI_ATTR_TERMCHAR, out terminateChar);

                while (true)
                {
                    VISALib.viRead(this.VI, outValByte, this.MaxReadCount, out outCount);

                    // A read with no bytes raises AppFrameworkException, which the catch block
                    // logs and rethrows.
                    if (!(outCount>0))
                    {
                        throw (new AppFrameworkException("Read String Error"));
                    }

                    if (this.MaxReadCount == outCount)
                    {
                        if (outValByte[outCount - 1] != terminateChar)
                        {
                            strbuilder.Append(System.Text.Encoding.Default.GetString(outValByte));
                            Thread.Sleep(10);
                        }
                        else
                        {
                            strbuilder.Append(System.Text.Encoding.Default.GetString(outValByte));
                            break;
                        }
                    }
                    else
                    {
                        strbuilder.Append(System.Text.Encoding.Default.GetString(outValByte.Take(outCount).ToArray()));
                        break;
                    }
                }
                return strbuilder.ToString();
            }
            catch (Exception exp)
            {
                FWDebug.Print("Error in Read String.\n");
                throw exp;
            }
            finally
            {
            }
        }


        public viSession Clear()
        {
            // Sends viClear to the instrument session and returns its status.
            return VISALib.viClear(this.VI);
        }

        /// <summary>
        /// Opens its own resource manager, not stored in Sesssion, and calls viFindRsrc through
        /// visa32 directly whatever the process bitness; any exception from that call returns
        /// false. The list passed by ref is replaced with a new one, and true is returned even when
        /// no instrument is found.
        /// </summary>
        public bool GetAllVISAInstruments( ref List<TestEquipmentInfo> listOfInstruments)
        {
            viSession viRM=0;
            VISALib.viOpenDefaultRM(out viRM);

            viSession shSession = 0;
            int numInstruments = 0;
            int count = 0;
            StringBuilder instrDescriptor = new StringBuilder();

            listOfInstruments = new List<TestEquipmentInfo>();
            FWAppObj.WriteToDebugLogger(DebugModeType.STATUS, "--------------------------------");
            try
            {
                count = visa32.viFindRsrc(viRM, "?*INSTR", out shSession, out numInstruments, instrDescriptor);
            }
            catch (Exception exp)
            {
                FWAppObj.WriteToDebugLogger(DebugModeType.STATUS, "VISA not installed, installed any one of the VISA application");
                return false;
            }

            FWAppObj.WriteToDebugLogger(DebugModeType.STATUS, "Number of instrument identified = " + numInstruments.ToString());
            if (numInstruments > 0)
            {
                int nCount = 0;
                string tempStr = "";
                // Each pass records the current descriptor with a placeholder name, then
                // viFindNext loads the next one into instrDescriptor, for numInstruments passes in
                // total.
                do
                {
                    TestEquipmentInfo objTestEqupInfo = new TestEquipmentInfo("Click \"Test Connection\" to get the instrument name", instrDescriptor.ToString());
                    listOfInstruments.Add(objTestEqupInfo);
                    count = visa32.viFindNext(shSession, instrDescriptor);
                    nCount++;
                }
                while (nCount < numInstruments);
            }
            return true;
        }
    }
}
