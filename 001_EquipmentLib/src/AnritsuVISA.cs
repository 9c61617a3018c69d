/*
 * Sends text commands to an instrument over a VISA session and reads its replies. SetResourceName
 * turns an "ip:port" address into a TCPIP socket resource string and passes any other address to
 * the base class. Query and WriteCmd open a session through mConnect, add a trailing newline,
 * write, and wait for delays read from equipment properties. Their finally blocks close the
 * session and clear the connected flag, so the next call opens a new one. Connect only checks that
 * an identification query returns non-blank text.
 */
namespace EquipmentLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;
    using AppFrameWork;
    using AppFrameWork.DebugConsole;
    using AppFrameWork.TestEquipmentObj;

    public class AnritsuVISA : Equipment, IGenericIO
    {
        public override string GetInfo()
        {
            return this.Query("*idn?");
        }

        public AnritsuVISA()
        {
            // Both values are applied to the session only when mConnect opens it, so a change
            // takes effect on the next open.
            this.TerminationChar='\n';
            this.Timeout=20000;
        }

        public override string GetEquipmentTypeName()
        {
            return "AnritsuVISA";
        }

        public override void SetResourceName(string strEquipmentAddress)
        {
            // bValidAddress stays false on any parse failure, so the defaults below are never used
            // to build a resource name.
            bool bValidAddress = false;
            string port = "5001";
            string iP = "127.0.0.1";
            try
            {
                string[] strArray = strEquipmentAddress.Split(new char[] { ':' });
                if((strArray != null) && (strArray.Length == 2))
                {
                    port=strArray[ 1 ];
                    iP=strArray[ 0 ];
                    System.Net.IPAddress.Parse(iP);
                    short.Parse(port);
                    bValidAddress=true;
                }
            }
            catch(Exception)
            {
            }
            if(bValidAddress)
            {
                this.ResourceName="TCPIP0::"+iP+"::"+port+"::SOCKET";
            }
            else
            {
                base.SetResourceName(strEquipmentAddress);
            }
        }

        public override bool Connect()
        {
            try
            {
                // Any exception counts as failure here, including the one Query throws when the
                // user picks Cancel, and a user stop.
                if(this.Query("*idn?").Trim()!="")
                {
                    return true;
                }
            }
            catch(Exception)
            {
            }
            return false;
        }

        public bool mConnect()
        {
            try
            {
                // The flag is set below and cleared only by the finally blocks of Query and
                // WriteCmd.
                if(this.m_IsConnected)
                {
                    return true;
                }
                // Termination character and timeout are applied only after a successful open; on
                // failure the flag stays false and the method returns false.
                if(this.m_VisaObject.Open(this.m_ResourceName, AccessMode.NO_LOCK, 15000)==(int)VISAErrorCode.VI_SUCCESS)
                {
                    int VI = this.m_VisaObject.VI;
                    this.m_VisaObject.SetTerminationEnabled(true);
                    this.m_VisaObject.SetTerminationChar(this.TerminationChar);
                    this.m_VisaObject.SetTimeOut(this.Timeout);
                    this.m_IsConnected=true;
                }
                else
                {
                    FWDebug.Print("Error \n");
                    this.m_IsConnected=false;
                }
                return this.m_IsConnected;
            }
            catch(Exception exception)
            {
                FWDebug.Print("Error: "+exception.Message+"\n");
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.Normal,
                    "Equipment Conncet Error "+exception.Message);
                return false;
            }
        }

        public override string Query(string query)
        {
            string equipmentProperty;
            int sleepTimeBetweenCommand;
            try
            {
                // The added newline is kept when the retry below calls Query again, so it is not
                // doubled.
                if(!query.EndsWith("\n"))
                {
                    query+="\n";
                }
                mConnect();
                string strReply = "";
                FWDebug.Print(string.Concat(new object[]
                {
                    "[Query][",
                    this.EquipmentName,
                    "]: ",
                    query.Trim(new char[]
                    {
                        '\n'
                    }),
                    "\n"
                }));
                // Clears the session before writing, then waits 20 before the command.
                this.m_VisaObject.Clear();
                Thread.Sleep(20);
                this.m_VisaObject.WriteString(query);
                int millisecondsTimeout = 20;
                try
                {
                    equipmentProperty=this.GetEquipmentProperty("SleepTime");
                    // A missing or non-numeric "SleepTime" throws here and is swallowed, leaving
                    // the 20 default.
                    sleepTimeBetweenCommand=int.Parse(equipmentProperty);
                    millisecondsTimeout=sleepTimeBetweenCommand;
                    equipmentProperty=null;
                    FWDebug.PrintLine("Sleep Time:"+millisecondsTimeout.ToString());
                }
                catch(Exception)
                {
                }
                Thread.Sleep(millisecondsTimeout);
                strReply=this.m_VisaObject.ReadString();
                FWDebug.Print("Read:"+strReply);
                try
                {
                    // If this lookup fails, the wait keeps the earlier value instead of going back
                    // to 20; with SleepTime 50 and no SleepTimeBetweenCommand, both waits are 50.
                    equipmentProperty=this.GetEquipmentProperty("SleepTimeBetweenCommand");
                    sleepTimeBetweenCommand=int.Parse(equipmentProperty);
                    millisecondsTimeout=sleepTimeBetweenCommand;
                    equipmentProperty=null;
                    FWDebug.PrintLine("sleep between Command:"+millisecondsTimeout.ToString());
                }
                catch(Exception)
                {
                }
                Thread.Sleep(millisecondsTimeout);
                FWAppObj.SetCheckCancelPoint();
                FWDebug.Print("Response: "+strReply.Trim(new char[]
                {
                    '\n'
                })+"\n");
                return strReply;
            }
            catch(AppFrameworkUserStopException exception)
            {
                // A user stop is rethrown here so it skips the retry dialog in the next catch.
                throw exception;
            }
            catch(Exception exception2)
            {
                // OK calls Query again with no retry limit; Cancel wraps the error in
                // AppFrameworkException.
                if(MessageBox.Show("Error: VISA communication is lost. Please Ok to retry, Cancel to exit",
                    "VISA Error", MessageBoxButtons.OKCancel)==DialogResult.OK)
                {
                    return this.Query(query);
                }
                throw new AppFrameworkException("WriteCmd Error: "+exception2.Message);
            }
            finally
            {
                // Resets the handle, session and flag so the next mConnect performs a full open
                // instead of returning early.
                if(this.m_VisaObject.VI!=0)
                {
                    this.m_VisaObject.Close();
                    this.m_VisaObject.VI=0;
                    m_VisaObject.Sesssion=0;
                    this.m_IsConnected=false;
                }
            }
        }

        public override bool WriteCmd(string command)
        {
            try
            {
                mConnect();
                // The command is logged before the newline is added.
                FWDebug.Print(command+"\n");
                if(!command.EndsWith("\n"))
                {
                    command+="\n";
                }
                this.m_VisaObject.WriteString(command);
                int millisecondsTimeout = 20;
                try
                {
                    // Only one delay follows a write, taken from "SleepTimeBetweenCommand" and
                    // defaulting to 20.
                    millisecondsTimeout=int.Parse(GetEquipmentProperty("SleepTimeBetweenCommand"));
                }
                catch(Exception)
                {
                }
                Thread.Sleep(millisecondsTimeout);
                return true;
            }
            catch(Exception exception)
            {
                // Unlike Query, every failure here is wrapped and thrown without offering a retry.
                throw new AppFrameworkException("WriteCmd Command Error: "+exception.Message);
            }
            finally
            {
                if(this.m_VisaObject.VI!=0)
                {
                    this.m_VisaObject.Close();
                    this.m_VisaObject.VI=0;
                    this.m_VisaObject.Sesssion=0;
                    this.m_IsConnected=false;
                }
            }
        }
    }
}
