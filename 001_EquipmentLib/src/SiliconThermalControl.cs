/*
 * Drives a temperature controller over a serial port with framed ASCII commands, each prefixed by
 * a two-digit control ID taken from an address such as "COM3:2". SetTemperature encodes a setpoint
 * and sends it through WriteCmd, and ReadTemperature polls the controller through Query and
 * decodes the reading. WaitTillTemperatureMatch combines the two: it sends the setpoint and then
 * reads every few seconds until a window of readings settles near the target. WriteCmd and Query
 * each open the port through Connect and close it when done.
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
    public class SiliconThermalControl : StandardSerialPort,IThermalControl, IGenericIO
    {

        private double TemperatureWaitTimeInSecond = 2;
        /// <summary>
        /// Two-digit prefix of every command; SetResourceName replaces it when the address has a
        /// ':' part.
        /// </summary>
        private int ControlID = 1;   //default control id is 1

        #region "Equipment"

        public override string GetEquipmentTypeName()
        {
            return "SiliconThermalControl";
        }


        #endregion

        #region "Controller"

        //Resolution of command .1 Degree C
        //0025 for 2.5 C
        public void SetTemperature(double dTemperature)
        {
            int iCommand = 200;
            // The cast truncates toward zero before Abs, so 25.37 is sent as 253 tenths and -12.57
            // as 125.
            int qTemp = Math.Abs((int)(dTemperature * 10));
            string  sTempSgn = "";
            if (dTemperature >= 0)
            {
                sTempSgn = "00";
            }
            else
            {
                sTempSgn = "FF";
            }
            
            // The command is the ID, code 0200, the tenths as four digits and the sign field; with
            // ID 1, -12.57 gives "0102000125FF".
            string strCommand = ControlID.ToString("D2")+iCommand.ToString("D4")+qTemp.ToString("D4")+sTempSgn;
            WriteCmd(strCommand);

        }


        public Double ReadTemperature()
        {
            string sCurrTemperature = "";

            FWDebug.Print("Reading Temperature..");

            // The controller is asked up to ten times until chars 2 to 5 of the reply hold 4814 or
            // 4815, with a cancel check before each try.
            for (int i=0;i<10;i++)
            { 
                FWAppObj.SetCheckCancelPoint();
            sCurrTemperature = Query(ControlID.ToString("D2") + "00C1").Trim();
                sCurrTemperature = sCurrTemperature.Trim();
                string commandCode = sCurrTemperature.Substring(2, 4);
                FWDebug.Print("Command = " + commandCode + "\n");
                if (commandCode == "4814" || commandCode == "4815") break;
            FWDebug.Print("SiliconThermal lib: Re-querying controller...");
            }

            // Chars 6 to 9 carry tenths of a degree and the code gives the sign: "0148140253"
            // reads 25.3, and with 4815 in its place -25.3. 9e36 comes back when no attempt
            // returned either code.
            if (sCurrTemperature != "")
            {
                string qCommand = sCurrTemperature.Substring(0, 2);
                int iCommandCode = int.Parse(sCurrTemperature.Substring(2, 4));
                string qAdd = sCurrTemperature.Substring(6, 4);
                int qTmp = int.Parse(qAdd);
                FWDebug.Print("TCode = " + qTmp.ToString() + "\n");
                if (iCommandCode == 4814 || iCommandCode == 4815)
                {
                    if (iCommandCode == 4814)
                    {
                        return qTmp / 10d;
                    }
                    else //if command = 4815
                    {
                        return -qTmp / 10d;
                    }
                }
            }

            return 9e36;
        }

       

        //Sets the temperature and wait till temperature met.
        public bool WaitTillTemperatureMatch(double dExpectedTemp)
        {
            bool bFinish = false;
            
            double qCurrentTemperature = dExpectedTemp;
            List<double> myLastTemperature = new List<double>();
            try
            {

                qCurrentTemperature = ReadTemperature();
                // The setpoint is sent even when the reading is near the target, as the setpoint
                // may still hold an earlier value.
                SetTemperature(dExpectedTemp);

                // The loop ends only by returning true for a settled window; any exception is
                // caught and the method returns false.
                while (!(bFinish))
                {

                    FWAppObj.SetCheckCancelPoint();

                    System.Threading.Thread.Sleep(2000);

                    qCurrentTemperature = ReadTemperature();
                    FWDebug.Print("Current temperature: " + qCurrentTemperature.ToString() + "\n");
                    FWAppObj.SetCheckCancelPoint();
                    // Once five readings are held, each new reading replaces the oldest, and the
                    // window is judged on its mean distance from the target and on its drift, the
                    // sum of the four step-to-step changes. Both below 0.6 returns true: for a
                    // target of 50, readings 49.8, 49.9, 50.0, 50.1 and 50.0 give a mean of 0.08
                    // and a drift of 0.4.
                    if (myLastTemperature.Count >= 5)
                    {
                        myLastTemperature.RemoveAt(0);
                        myLastTemperature.Add(qCurrentTemperature);

                        double temperatureDrift = 0;
                        double totalTempDiff = 0;
                        for (int i = 0; i < myLastTemperature.Count; i++)
                        {
                            if (i < myLastTemperature.Count - 1)
                            {
                                temperatureDrift = Math.Abs(myLastTemperature[i + 1] - myLastTemperature[i]) + temperatureDrift;
                            }
                            totalTempDiff = Math.Abs(myLastTemperature[i] - dExpectedTemp) + totalTempDiff;
                        }
                        double qDifference = totalTempDiff / myLastTemperature.Count;
                        FWDebug.Print("Mean Diff = " + qDifference.ToString()+ "\n");
                        if (qDifference < 0.6)
                        {
                            if (temperatureDrift < 0.6)
                            {
                                bFinish = true;
                                FWDebug.Print("Last Temperature= " + qCurrentTemperature.ToString() + "\n");

                                return true;
                            }
                            else
                            {
                                // When the mean is close but the readings still drift, the
                                // setpoint is moved off the target by the mean distance, below it
                                // when the latest reading is above: target 50, mean 0.3 and latest
                                // 50.4 give 49.7; the window then starts over.
                                double qTemperatureToSet = dExpectedTemp + qDifference;
                                if (dExpectedTemp < qCurrentTemperature)
                                {
                                    qTemperatureToSet = dExpectedTemp - qDifference;
                                }
                                FWDebug.Print("Setting Next Temperature: " + qTemperatureToSet.ToString()+ "\n");
                                SetTemperature(qTemperatureToSet);
                                myLastTemperature.Clear();
                            }

                        }
                        else
                        {
                            // A window farther than 0.6 from the target on average is thrown away
                            // and filled again, and the setpoint is left unchanged.
                            double qTemperatureToSet = dExpectedTemp;

                            myLastTemperature.Clear();

                        }
                    }
                    else
                    {
                        myLastTemperature.Add(qCurrentTemperature);
                    }
                }
            }
            catch (Exception Ex)
            {
                FWDebug.Print("Error in waiting temperature");

            }

            return false;
        }

        public override string GetInfo()
        {
            return "Silicon Thermal Control";
        }

        #endregion
        #region Read/Write/Query/Data

        public override bool Connect()
        {

            if (base.Connect())
            {
                FWDebug.Print("COMPort successfully opened\n");
                return true;
            }
            else
            {
                FWDebug.Print("Unable to open COMPORT\n");
                return false;
            }

        }

        /// <summary>
        /// Frames the command as 0x02 0x4C, the command chars, a two-hex-digit checksum and 0x03,
        /// then closes the port. The checksum is the low byte of the sum of the char codes, in
        /// uppercase hex: "010200025300" sums to 589 (0x24D), so "4D" is sent. Returns false when
        /// an exception is thrown.
        /// </summary>
        public override bool WriteCmd(string command)
        {
            try
            {
                if (Connect())
                {
                    List<byte> buffer = new List<byte>();
                    buffer.Add(0x02);
                    buffer.Add(0x4C);
                    uint crc = 0;
                    foreach (char value in command)
                    {
                        buffer.Add((byte)value);
                        crc += value;
                    }

                    String SCCRC = crc.ToString("X4");
                    if (SCCRC.Length == 1)
                    {
                        SCCRC = "0" + SCCRC;
                    }

                    buffer.Add((byte)SCCRC[SCCRC.Length - 2]);
                    buffer.Add((byte)SCCRC[SCCRC.Length - 1]);
                    buffer.Add(0x03);

                    System.Threading.Thread.Sleep(300);
                    
                    FWDebug.Print("Command: " + command + ", CRC="+ SCCRC[SCCRC.Length - 2].ToString() + SCCRC[SCCRC.Length - 1].ToString());
                    mSerialPort.Write( buffer.ToArray(), 0, buffer.Count);
                    System.Threading.Thread.Sleep(500);
                    mSerialPort.Close();
                    System.Threading.Thread.Sleep(300);

                }
            }
            catch (Exception Ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the same frame as WriteCmd; with ClosePort false the port stays open after the
        /// write.
        /// </summary>
        public bool WriteString(string command,bool ClosePort)
        {
            try
            {
                if (Connect())
                {
                    List<byte> buffer = new List<byte>();
                    buffer.Add(0x02);
                    buffer.Add(0x4C);
                    uint crc = 0;
                    foreach (char value in command)
                    {
                        buffer.Add((byte)value);
                        crc += value;
                    }

                    String SCCRC = crc.ToString("X4");
                    if (SCCRC.Length == 1)
                    {
                        SCCRC = "0" + SCCRC;
                    }

                    buffer.Add((byte)SCCRC[SCCRC.Length - 2]);
                    buffer.Add((byte)SCCRC[SCCRC.Length - 1]);
                    buffer.Add(0x03);

                    System.Threading.Thread.Sleep(300);
                    
                    FWDebug.Print("Command: " + command + ", CRC="+ SCCRC[SCCRC.Length - 2].ToString() + SCCRC[SCCRC.Length - 1].ToString());
                    mSerialPort.Write( buffer.ToArray(), 0, buffer.Count);
                    System.Threading.Thread.Sleep(500);
                    if (ClosePort)
                        mSerialPort.Close();
                    System.Threading.Thread.Sleep(300);

                }
            }
            catch (Exception Ex)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Reports only whether the port is open at this moment; it does not try to connect.
        /// </summary>
        public override bool CheckDevice()
        {
            if (mSerialPort.IsOpen)
            {
                FWDebug.Print("Device connected.\n");
                return true;

            }
            else
            {
                FWDebug.Print("Device not connected.\n");
                return false;

            }
        }

        /// <summary>
        /// An address "COM3:2" sets the port name COM3 and control ID 2, and without a ':' part
        /// only the port name changes. If the ID does not parse, the port name is already set, the
        /// ID keeps its old value, and a message box is shown.
        /// </summary>
        public override void SetResourceName(String strEquipmentAddress)
        {
            try
            {
                string[] strArray = strEquipmentAddress.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                this.m_ResourceName = strArray[0];
                if (strArray.Length == 2)
                {
                    this.ControlID = int.Parse(strArray[1]);
                }
            }
            catch (Exception Ex)
            {
                FWAppObj.ShowMessage("Invalid Address. Address must be in COMX:Y format.", "Error", "OK");
            }
        }
        /// <summary>
        /// Sends 0x02 0x4C, the query and 0x03, with no checksum. It then collects the reply over
        /// up to ten ReadExisting calls, waiting a second after each empty one and stopping once a
        /// chunk ends in 0x06.
        /// </summary>
        public override string Query(string query)
        {
            try
            {

                if (Connect())
                {

                    mSerialPort.ReadTimeout = 4000;

                    List<byte> buffer = new List<byte>();
                    buffer.Add(0x02);
                    buffer.Add(0x4c);
                    
                    for (int i=0;i<query.Length;i++)
                    {
                        buffer.Add((byte)query[i]);
                    }
                    buffer.Add(0x03);
                    
                    mSerialPort.Write(buffer.ToArray(), 0, buffer.Count);

                    System.Threading.Thread.Sleep(1000);
                    var entirereply = "";
                    for (int x = 0; x < 10; x++)
                    {
                        var receive = mSerialPort.ReadExisting();

                        entirereply += receive;
                        FWDebug.Print(receive + "\n");
                        if (String.IsNullOrEmpty(receive))
                        {
                            System.Threading.Thread.Sleep(1000);
                            continue;
                        }
                        if (receive[receive.Length - 1] == 0x06)
                            break;
                    }

                    try
                    {
                        // The first two chars and the last char are dropped, then the last two
                        // remaining chars are split off as the checksum, which is only printed; a
                        // 15-char reply returns 10 chars.
                        String reply = entirereply.Substring(2, entirereply.Length - 3);

                        String CRC = reply.Substring(reply.Length - 2);
                        reply = reply.Substring(0, reply.Length - 2);
                        FWDebug.Print("Reply:" + reply + ",CRC:" + CRC + "\n");
                        mSerialPort.Close();
                        System.Threading.Thread.Sleep(300);

                        return reply;

                    }
                    catch (Exception Ex)
                    {
                        throw Ex;
                    }



                }

            }
            catch (Exception Ex)
            {
                // A reply too short to slice makes Substring throw, and this catch turns that, or
                // any port error, into "Error"; "" means the port did not open.
                return "Error";
            }
            return "";
        }
        #endregion
    }
}
