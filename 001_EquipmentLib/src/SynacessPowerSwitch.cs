/*
 * Switches outlets of a power switch on a serial port with text commands such as "pset 3 1", each
 * ending in a carriage return. Every WriteCmd and Query goes through Connect, which builds a new
 * 9600 baud 8N1 port object each time, and each of them closes the port when done, so no
 * connection is held between calls.
 */
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.EquipmentLib;
using AppFrameWork.TestEquipmentObj;

using System;
using System.Windows.Forms;
using System.IO.Ports;

namespace EquipmentLib
{
    public class SynacessPowerSwitch : StandardSerialPort, IPowerSwitch
    {
     
        #region "Equipment"
        public override string GetVendorName()
        {
            return "Synacess";
        }
        public override string GetEquipmentTypeName()
        {
            return "SynacessPowerSwitch";
        }
        #endregion
        #region "Read/Write/Query/Data"

        /// <summary>
        /// True when Connect managed to open the port, which is then closed again straight away.
        /// </summary>
        public override bool CheckDevice()
        {
            bool bConnected =   Connect();

            if (mSerialPort != null && mSerialPort.IsOpen)
                mSerialPort.Close();
            return bConnected;
        }

        public override bool WriteCmd(string command)
        {
            try
            {
                TerminationChar = '\r';
                // The terminator is forced to carriage return, so TurnOn(3) sends "pset 3 1\r"; a
                // command that already ends in it does not get a second one.
                if (!(TerminationChar == '\0') && !command.EndsWith(TerminationChar.ToString()))
                    command += TerminationChar.ToString();

                if ( Connect())
                {
                    FWDebug.Print("CMD: " + command + "\n");
                    System.Threading.Thread.Sleep(300);
                    mSerialPort.Write(command);
                    System.Threading.Thread.Sleep(500);
                    mSerialPort.Close();
                    System.Threading.Thread.Sleep(300);

                }
                else
                    return false;
            }
            catch (Exception Ex)
            {
                return false;
            }

            return true;
        }

       
        public void  TurnOn(int iChannel)
        {
            WriteCmd("pset " + iChannel.ToString() + " 1");
        }
        public void TurnOff(int iChannel)
        {
            WriteCmd("pset " + iChannel.ToString() + " 0");
        }

        public override string Query(string query)
        {

            
            try
            {
                TerminationChar = '\r';
                if (Connect())
                {

                    
                    mSerialPort.ReadTimeout = 1000;

                    if (query.EndsWith("?"))
                    {
                       
                        // Trim removes '?' from both ends; a carriage return is then added, and
                        // WriteLine appends the port's NewLine after it.
                        query=query.Trim(new char[]{'?'} );
                    }

                    if (TerminationChar != '\0' && !query.EndsWith(TerminationChar.ToString()))
                        query += TerminationChar.ToString();
                    
                    FWDebug.Print("Query: " + query + "\n");
                    mSerialPort.WriteLine(query);



                    System.Threading.Thread.Sleep(50);
                  

                    // ReadLine waits up to the 1000 ms ReadTimeout for a full line; a timeout or
                    // any port error returns "Error", and a port that does not open returns "".
                    string reply = mSerialPort.ReadLine();
                    FWDebug.Print("REply: " + reply + "\n");
                    mSerialPort.Close();
                    System.Threading.Thread.Sleep(300);
                    return reply;
                    

                  
                }

            }
            catch (Exception Ex)
            {
                return "Error";
            }
            return "";
        }

        #endregion



        public override bool Connect()
        {
            try
            {

                // An open port is disconnected and dropped, so each call builds a fresh SerialPort
                // with the settings below.
                if (mSerialPort != null && mSerialPort.IsOpen)
                {
                    this.Disconnect();
                    mSerialPort = null;
                }
               
               
              
                if (mSerialPort == null)
                {

                    // Names are reduced to a COM name, so "ASRL3::INSTR" becomes "COM3", and the
                    // result replaces m_ResourceName.
                    m_ResourceName = m_ResourceName.ToUpper().Trim().Replace("ASRL","COM").Replace("::INSTR","");
                    FWDebug.Print("Resource Name: " + m_ResourceName + "\n");
                    mSerialPort = new SerialPort(m_ResourceName, 9600, Parity.None, 8, StopBits.One);

                    mSerialPort.Handshake = Handshake.None;
                    mSerialPort.DtrEnable = true;
                    mSerialPort.RtsEnable = true;
                    FWDebug.Print("Serial Port " + m_ResourceName + " Created\n");
                }

                if (!mSerialPort.IsOpen)
                {
                    mSerialPort.Open();
                    FWDebug.Print("Opening Serial Port\n");
                }
                FWDebug.Print("Serial Port Already Opened\n");




            }
            catch (Exception Ex)
            {
              
                // Any failure to build or open the port returns false instead of throwing.
                return false;
            }

            return true;
        }


    }
}
