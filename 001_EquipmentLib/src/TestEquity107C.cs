/*
 * Controls a thermal controller through the SerialModbus base. SetTemperature writes the setpoint
 * and ReadTemperature parses the reading, and both force 9600 baud without auto-detect and pause
 * 300 ms after the exchange. WaitTillTemperatureMatch builds on the two of them. It polls until a
 * window of five readings is both close to the target and steady, and it nudges the setpoint when
 * the readings are close but still drifting. Connect rebuilds the port from a normalized resource
 * name, and SetResourceName splits a 'port:id' address into that name and ControlID.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AppFrameWork;
using System.IO.Ports;
using AppFrameWork.DebugConsole;



namespace EquipmentLib
{
    public class TestEquity107C : SerialModbus, IThermalControl, IGenericIO
    {
        double TemperatureWaitTimeInSecond = 2.0;
        /// <summary>
        /// Set from the number after ':' in the address by SetResourceName; it stays 1 when the
        /// address has no such part.
        /// </summary>
        private int ControlID = 1;

        public override string GetVendorName()
        {
            return "Test Equity";
        }

        public override string GetEquipmentTypeName()
        {
            return "TestEquity107C";
        }

        public void SetTemperature(double dTemperature)
        {
            // Baud and auto-detect are reset before every write, so the exchange uses 9600 baud
            // however these properties were left by earlier calls.
            BaudRate = 9600;
            AutoDetect = false;
            // Function 16 is the Modbus register write and function 3 in ReadTemperature is the
            // register read; the setpoint goes to address 300 and the reading comes from address
            // 100.
            WriteCmd("FUNC=16:DECIMAL=1:VALUE="+dTemperature.ToString()+":ADDRESS=300");
            Thread.Sleep(300);
        }

        public double ReadTemperature()
        {
            BaudRate = 9600;
            AutoDetect = false;
            string strData=Query("FUNC=3:DECIMAL=1:ADDRESS=100");
            Thread.Sleep(300);
            // Double.Parse throws on a reply that is not a number; WaitTillTemperatureMatch
            // catches that and returns false.
            return Double.Parse(strData);
        }

        /// <summary>
        /// Blocks with no time limit. It returns true only from inside the loop, and any exception
        /// raised in the loop ends in the catch and returns false.
        /// </summary>
        public bool WaitTillTemperatureMatch(double dExpectedTemp)
        {
            bool bMatch = false;
             double dCurrTemp = dExpectedTemp;
             // Sliding window of recent readings. It is cleared whenever the readings are too far
             // off or the setpoint is changed, so evaluation restarts from an empty window.
             var values = new List<double>();
             try
             {
                 //Get Current temperature
                 dCurrTemp = ReadTemperature();

                 //Set the expected temperature even when the current one is near it, as the
                 //setpoint may still hold an earlier value
                 SetTemperature(dExpectedTemp);

                 // Each pass waits 2 s and then reads, and the read itself sleeps 300 ms, so one
                 // poll takes at least 2.3 s.
                 while(!bMatch)
                 {
                     FWAppObj.SetCheckCancelPoint();

                     //Wait a while sometimes it takes longer to reach target
                     Thread.Sleep(2000);

                     //Now do the moving average and check if the temperature is in range
                     dCurrTemp = ReadTemperature();
                     FWDebug.Print("Current temperature: " + dCurrTemp + "\n");

                     FWAppObj.SetCheckCancelPoint();

                     // The first five readings only fill the window. From the sixth on, the oldest
                     // is dropped and the new one added, so every evaluation sees exactly five
                     // values, and the first one comes at least about 14 s after a clear.
                     if (values.Count >= 5)
                     {
                         values.RemoveAt(0);
                         values.Add(dCurrTemp);
                         double dSum = 0;
                         double dSum2 = 0;
                         // dSum adds the four gaps between neighbouring readings and dSum2 adds
                         // the five distances from the target. For readings 24.8, 24.9, 25.0,
                         // 25.0, 25.1 against 25, dSum is 0.3, dSum2 is 0.4 and the mean is 0.08,
                         // so the wait succeeds.
                         for (int i = 0; i < values.Count; i++)
                         {
                             if (i < values.Count - 1)
                             {
                                 dSum = Math.Abs(values[i + 1] - values[i]) + dSum;
                             }
                             dSum2 = Math.Abs(values[i] - dExpectedTemp) + dSum2;
                         }

                         double mean = dSum2 / values.Count;

                         FWDebug.Print("Mean Diff = " + mean +"\n");

                         // Both limits are 0.6 in the units ReadTemperature returns: the average
                         // offset must be under 0.6 and the summed drift under 0.6.
                         if (mean < 0.6)
                         {
                             if (dSum < 0.6)
                             {
                                 //So temperature is stable and within tolerance
                                 bMatch = true;

                                 FWDebug.Print("Last Temperature= " + dCurrTemp + "\n");

                                 return true;
                             }
                             else
                             {
                                 // Close but still moving: the setpoint is pushed past the target
                                 // by the mean, on the side opposite the last reading. For
                                 // example, target 25, last reading 25.4 and mean 0.3 give 24.7.
                                 // Later checks still compare against the original target.
                                 double dNextTemp = dExpectedTemp + mean;
                                 if (dExpectedTemp < dCurrTemp)
                                 {
                                     dNextTemp = dExpectedTemp - mean;
                                 }

                                 FWDebug.Print("Setting Next Temperature: " + dNextTemp + "\n");

                                 SetTemperature(dNextTemp);
                                 values.Clear();
                             }
                         }
                         else
                         {
                             // A mean offset of 0.6 or more discards the window and refills it,
                             // and the setpoint is left as it is.
                             values.Clear();
                         }
                     }
                     else
                     {
                         values.Add(dCurrTemp);
                     }

              

                 }
             }
             catch (Exception)
             {
                 // The failure is only printed; the caller sees false, the same as for any other
                 // exit.
                 FWDebug.Print("Error in waiting temperature");
             }

            return false;
        }

        public override string GetInfo()
        {
            return "Test Equity 107C Control";
        }

        public override bool Connect()
        {
            try
            {
                // Every connect resets the port to 9600 baud with a null termination character and
                // no auto-detect, then drops an already open port so that it is rebuilt.
                TerminationChar = '\0';
                BaudRate = 9600;
                AutoDetect = false;
                if (mSerialPort != null && mSerialPort.IsOpen)
                {
                    Disconnect();
                    mSerialPort = null;
                }

                if (mSerialPort == null)
                {
                    //Cleanup the string first
                    //To remove the  ::INSTR  and change ASRL to COM
                    m_ResourceName = m_ResourceName.ToUpper().Trim().Replace("ASRL", "COM").Replace("::INSTR", "");

                    // The name is stored back in normalized form, so 'asrl3::INSTR' becomes
                    // 'COM3', and running this again on 'COM3' leaves it unchanged.
                    FWDebug.Print("Resource Name: " + m_ResourceName + "\n");

                    if (AutoDetect)
                    {
                        mSerialPort = new SerialPort(m_ResourceName);
                        mSerialPort.DtrEnable = true;
                        mSerialPort.RtsEnable = true;
                    }
                    else
                    {
                        FWDebug.Print("BaudRate=" + BaudRate);
                        mSerialPort = new SerialPort(m_ResourceName, BaudRate, Parity.None, 8, StopBits.One);
                        mSerialPort.Handshake = Handshake.None;
                    }

                    FWDebug.Print("Serial Port " + m_ResourceName + " Created\n");

                }

                if (!mSerialPort.IsOpen)
                {
                    // DTR and RTS are raised after Open; any failure while building or opening the
                    // port returns false.
                    mSerialPort.Open();
                    mSerialPort.DtrEnable = true;
                    mSerialPort.RtsEnable = true;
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


        public override bool CheckDevice()
        {
            // Uses the base class Connect, not the override above, so the probe runs with the base
            // class's port setup. When a port exists it is closed again afterwards and the base
            // result is returned.
            bool bRet = base.Connect();

            if (bRet == false && mSerialPort == null)
            {
                return false;
            }

            Disconnect();

            return bRet;
        }

        public override void SetResourceName(string strEquipmentAddress)
        {
            try
            {
                // Empty fields are dropped. 'COM4:2' gives name COM4 and ControlID 2, and 'COM4'
                // keeps the current ControlID. 'ASRL3::INSTR' splits into two parts whose second
                // fails int.Parse, so the message appears after the name has already been set to
                // ASRL3.
                string[] strAddressParts = strEquipmentAddress.Split(new char[] { ':' },StringSplitOptions.RemoveEmptyEntries);

                m_ResourceName = strAddressParts[0];

                if (strAddressParts.Length == 2)
                {
                    ControlID = int.Parse(strAddressParts[1]);
                }
            }
            catch (Exception)
            {
                // Null, empty or badly formed addresses end here; only a message is shown and no
                // exception reaches the caller.
                FWAppObj.ShowMessage("Invalid Address. Address must be in COMX:Y format.", "Error", "OK");
            }

        }
    }
}
