/*
 * Controls a relay switch either over a serial port or through the base equipment connection,
 * chosen by whether the resource name contains "COM". SetResourceName rewrites a serial resource
 * such as "ASRL3::INSTR" to "COM3", and Connect, WriteCmd and Query then go through the shared
 * serial port object. Relays are closed with ROUT:CLOS and opened with ROUT:OPEN, addressed either
 * by port number or by a group and port pair mapped to one number. Each switch operation pauses
 * 300 ms and then calls Wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppFrameWork;
using AppFrameWork.DebugConsole;

namespace EquipmentLib
{
    public class KeithleyS46Switch : AppFrameWork.TestEquipmentObj.Equipment, IGenericIO, ISwitch
    {
        /// <summary>
        /// One serial port object is shared by all calls, and its resource name is set again before
        /// each write or query.
        /// </summary>
        AppFrameWork.EquipmentLib.StandardSerialPort mSerialPort = new AppFrameWork.EquipmentLib.StandardSerialPort();
        public override string GetEquipmentTypeName()
        {
            return "KeithleySwitch";
        }
        public override string GetInfo()
        {
            // Goes through the overridden Query, so it uses the serial path when the resource name
            // contains "COM".
            return Query("*idn?");
        }
        /// <summary>
        /// Basic IVI connection type but it is using the basic serial connection instead.  Keithley swtiches can be communicated to through the GPIB or serial port, and they appear to be different.
        /// </summary>
        /// <returns>Returns true of false if the connection is made.</returns>
         public override bool Connect()
		 {
            
             // On the serial path, only an exception returns false; a reply equal to "Error" falls
             // through to base.Connect().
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
                 catch(Exception e)
                 {
                     return false;
                 }
             }
             return base.Connect();
         }

         public override void SetResourceName(string strEquipmentAddress)
         {
             FWDebug.PrintLine(strEquipmentAddress);
             // Names that start with PROXY keep the base handling even when they contain ASRL.
             if (strEquipmentAddress.ToUpper().Contains("ASRL") && !(strEquipmentAddress.ToUpper().StartsWith("PROXY")))
             {
                 // "ASRL3::INSTR" splits on ':' to "ASRL3" and becomes "COM3"; the termination
                 // character is then set to '\0' for the serial link.
                 m_ResourceName = strEquipmentAddress.Trim().Split(new char[] { ':' })[0].Replace("ASRL", "COM");
                 TerminationChar = '\0';
                 FWDebug.PrintLine(m_ResourceName);
             }
             else
                 base.SetResourceName(strEquipmentAddress);
         }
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
            // A reply of "(@1,3,5)" becomes "1,3,5" and then {"1","3","5"}, so port 3 is found
            // after trimming.
            string[] strPorts=Query("ROUT:CLOS?").Replace("@","").Replace("(","").Replace(")","").Split(new char[]{','});
            if (strPorts.Length == 0)
                return false;
            for (int i = 0; i < strPorts.Length; i++)
                if (strPorts[i].Trim() == iPort.ToString())
                    return true;
            return false;
        }
        public void Reset()
        {
            // A reset is followed by an explicit open-all, with 300 ms after each.
            WriteCmd("*RST");
            System.Threading.Thread.Sleep(300);
            WriteCmd("ROUT:OPEN:ALL");
            System.Threading.Thread.Sleep(300);
        }

        public void TurnOn(int iGroup, int iPort)
        {
            // Groups 1 to 4 hold six ports each, so group 1 port 3 is 3 and group 4 port 6 is 24;
            // later groups hold two each, so group 5 port 1 is 25 and group 6 port 2 is 28.
            if (iGroup < 5)
                TurnOn((iGroup - 1) * 6 + iPort);
            else
                TurnOn(24 + (iGroup - 5) * 2 + iPort);
         }
        public void TurnOff(int iGroup, int iPort)
        {
            if (iGroup < 5)
                TurnOff((iGroup - 1) * 6 + iPort);
            else
                TurnOff(24 + (iGroup - 5) * 2 + iPort);
         }

        public bool isPortOn(int iGroup, int iPort)
        {
            int iOpenPort = 0;
            if (iGroup < 5)
                iOpenPort = (iGroup - 1) * 6 + iPort;
            else
                iOpenPort = 24 + (iGroup - 5) * 2 + iPort;
            // Uses the same group mapping as TurnOn and TurnOff, then checks the resulting port
            // number.
            return isPortOn(iOpenPort);
        }

        public void ConfigureSwitch(int iGroup, int iPort)
        {
            // Does nothing.
            ;
        }
        public override bool WriteCmd(string command)
        {
            // The serial path returns true once the write completes without an exception, and
            // false if one is thrown.
            if (m_ResourceName.Contains("COM"))
            {
                try
                {
                    FWDebug.Print("writing " + command + "\n");
                    mSerialPort.SetResourceName(m_ResourceName);
                    mSerialPort.WriteCmd(command);
                }
                catch (Exception e)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return base.WriteCmd(command);
            }
        }
        public void TurnOn(int[] iPorts)
        {
            // The ports are joined with commas, so {1,3} gives "ROUT:CLOS (@1,3)" in one command.
            WriteCmd("ROUT:CLOS (@" + string.Join(",", iPorts) + ")");
            System.Threading.Thread.Sleep(300);
            Wait();
        }
        public void TurnOff(int[] iPorts)
        {
            WriteCmd("ROUT:OPEN (@" + string.Join(",", iPorts) + ")");
            System.Threading.Thread.Sleep(300);
            Wait();
        }
        public void TurnOnNPorts(string strPorts)
        {
            // Empty entries are dropped, and entries that fail int.Parse are skipped, so "1,x,,3"
            // closes ports 1 and 3.
            string[] strValues = strPorts.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
            List<int> iPorts = new List<int>();
            for (int i = 0; i < strValues.Length; i++)
            {
                try
                {
                    iPorts.Add(int.Parse(strValues[i]));
                }
                catch(Exception ex)
                {

                }
            }
            TurnOn(iPorts.ToArray());
        }
        public void TurnOffNPorts(string strPorts)
        {
            // Parses the list the same way as TurnOnNPorts before opening the ports.
            string[] strValues = strPorts.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<int> iPorts = new List<int>();
            for (int i = 0; i < strValues.Length; i++)
            {
                try
                {
                    iPorts.Add(int.Parse(strValues[i]));
                }
                catch (Exception ex)
                {

                }
            }
            TurnOff(iPorts.ToArray());
        }

        public override string Query(string query)
        {
            FWDebug.Print("Check" + m_ResourceName);
            if (m_ResourceName.Contains("COM"))
            {
                try
                {
                    FWDebug.Print("query " + query + "\n");
                    mSerialPort.SetResourceName(m_ResourceName);
                    return mSerialPort.Query(query);
                }
                catch (Exception e)
                {
                    // An exception on the serial path is turned into the reply "Error" instead of
                    // being rethrown.
                    return "Error";
                }
            }
            else
            {   
                return base.Query(query);
            }
        }

    }
}
