/*
 * Drives a switch whose ports are closed and opened with ROUT commands. It talks over a COM serial
 * port when the resource maps to one, and through the Equipment base otherwise. SetResourceName
 * turns an ASRL address into a COM name; WriteCmd, Query and Connect then check m_ResourceName for
 * "COM" on each call to pick the path. Group-and-port calls are flattened into one port number and
 * passed to the single-port TurnOn, TurnOff and isPortOn. On the serial path, failures come back
 * as false or as the string "Error" rather than as exceptions.
 */
using AppFrameWork;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.EquipmentLib;
using AppFrameWork.DebugConsole;
using System;


namespace EquipmentLib
{
    public class MinicircuitUSB_SPDT_Switch : Equipment, IGenericIO, ISwitch
    {
        /// <summary>
        /// One serial port object serves the whole instance; its resource name is set again before
        /// every serial write or query, so it follows later changes to m_ResourceName.
        /// </summary>
        StandardSerialPort mSerialPort = new StandardSerialPort();
        public override string GetEquipmentTypeName()
        {
            return "MinicircuitUSB_SPDT_Switch";
        }

        public override string GetInfo()
        {
            return Query("*idn?");
        }
        
        /// <summary>
        /// On the serial path, any reply other than "Error" counts as connected and an exception
        /// gives false. A reply of exactly "Error" falls through to base.Connect().
        /// </summary>
        public override Boolean Connect()
        {
            if (m_ResourceName.Contains("COM"))
            {
                try
                {
                    FWDebug.Print("query idn\n");
                    mSerialPort.SetResourceName(m_ResourceName);
                    if (mSerialPort.Query("*idn?") != "Error")
                    {
                        return true;
                    }
                }
                catch(Exception)
                {
                    return false;
                }
            }
            return base.Connect();
        }
        
        public override void SetResourceName(string strEquipmentAddress)
        {
            
            FWDebug.PrintLine(strEquipmentAddress);
            // Only serial addresses that don't start with PROXY are converted. For example,
            // "ASRL3::INSTR" is trimmed, cut at the first colon to "ASRL3" and becomes "COM3",
            // which makes the "COM" checks below take the serial path.
            if (strEquipmentAddress.ToUpper().Contains("ASRL") && (!strEquipmentAddress.ToUpper().StartsWith("PROXY")))
            {
                m_ResourceName = strEquipmentAddress.Trim().Split(':')[0].Replace("ASRL", "COM");
                // The terminator is changed to '\0' only on this serial path; other addresses keep
                // whatever the base sets.
                TerminationChar = '\0';
                FWDebug.PrintLine(m_ResourceName);
            }
            else
            {
                base.SetResourceName(strEquipmentAddress);
            }
        }
        
        /// <summary>
        /// The fixed 300 ms pause after the ROUT command comes before the base Wait call; TurnOff
        /// below uses the same order.
        /// </summary>
        public void TurnOn(int iPort)
        {
            WriteCmd("ROUT:CLOS (@" + iPort.ToString() + ")");
            System.Threading.Thread.Sleep(300);
            Wait();
        }
        public void TurnOff(int iPort)
        {
            
            WriteCmd("ROUT:OPEN (@" + iPort.ToString() + ")");
            System.Threading.Thread.Sleep(300);
            Wait();
        }
        public bool isPortOn(int iPort)
        {
            FWDebug.PrintLine("IsPortOn" + iPort.ToString());
            // A reply such as "(@1,3)" is stripped of "@" and the parentheses to "1,3" and split.
            // Each trimmed item is compared with the port as text, so port 3 reads as on and port
            // 2 as off.
            String[] arrStatus = Query("ROUT:CLOS?").Replace("@", "").Replace("(", "").Replace(")", "").Split(',');
            if (arrStatus.Length>0)
            for (int i = 0; i < arrStatus.Length; i++)
            {
                if (arrStatus[i].Trim() == iPort.ToString())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sends *RST and then opens every route, pausing 300 ms after each, without calling Wait.
        /// </summary>
        public void Reset()
        {
            WriteCmd("*RST");
            System.Threading.Thread.Sleep(300);
            WriteCmd("ROUT:OPEN:ALL");
            System.Threading.Thread.Sleep(300);

        }
        //Implementing multigroup switches.
        
        //Implementing Switch Interface
        public void TurnOn(int iGroup,int iPort)
        {
            // Groups below 5 have six ports each, so group 2 port 3 maps to port 9. From group 5
            // on, groups have two ports counted after 24, so group 5 port 1 maps to 25 and group 6
            // port 1 to 27. TurnOff and isPortOn below use the same mapping.
            if (iGroup < 5)
            {
                TurnOn((iGroup-1) * 6 + iPort);
            }
            else
            {
                TurnOn(24+((iGroup-5) * 2) + iPort);
            }
            
        }
        public void TurnOff(int iGroup ,int iPort)
        {
            if (iGroup < 5)
            {
                TurnOff((iGroup-1) * 6 + iPort);
            }
            else
            {
                TurnOff(24+((iGroup-5) * 2) + iPort);
            }
        }
        public bool isPortOn(int iGroup , int iPort)
        {
            int i =0;
            if (iGroup < 5)
            {
                i = (iGroup-1) * 6 + iPort;
            }
            else
            {
                i = 24+ ((iGroup - 5) * 2) + iPort;
            }
            return isPortOn(i);
        }

        public void ConfigureSwitch(int iGroup , int iPort)
        {


        }

        /// <summary>
        /// Returns true after any serial write that raises no exception; the serial WriteCmd's own
        /// result is not checked.
        /// </summary>
        public override bool WriteCmd(string command)
        {
            if (m_ResourceName.Contains("COM"))
            {
                try
                {
                    FWDebug.Print("writing " + command + "\n");
                    mSerialPort.SetResourceName(m_ResourceName);
                    mSerialPort.WriteCmd(command);
                }
                catch (System.Exception)
                {
                    return false;
                }
                return true;
            }
            else
            return base.WriteCmd(command);
        }
        /// <summary>
        /// Each call logs "Check" with the resource name before picking a path. On serial, an
        /// exception becomes the reply "Error", which isPortOn treats as a normal reply with no
        /// matching port.
        /// </summary>
        public override string Query(string query)
            {
            FWDebug.Print("Check"+ m_ResourceName);
            if (m_ResourceName.Contains("COM"))
            {
                try
                {
                    FWDebug.Print("query " + query + "\n");
                    mSerialPort.SetResourceName(m_ResourceName);
                    return mSerialPort.Query(query);
                }
                catch (System.Exception)
                {
                    return "Error";
                }
            }
            else
            return base.Query(query);
            }

        public void TurnOn(int[] iPorts)
        {
            throw new NotImplementedException();
        }

        public void TurnOff(int[] iPorts)
        {
            throw new NotImplementedException();
        }

        public void TurnOnNPorts(string strPorts)
        {
            throw new NotImplementedException();
        }

        public void TurnOffNPorts(string strPorts)
        {
            throw new NotImplementedException();
        }
    }
}
