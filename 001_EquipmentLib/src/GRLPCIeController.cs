/*
 * Switches a PCIe controller on and off by writing short text commands to a serial port. When
 * IsBRIVATRAProxy reports true, it hands Connect, WriteCmd and Query to m_BRIVATRAProx instead.
 * Connect closes and drops any open port before building and opening a new one. WriteCmd and Query
 * each call Connect first and close the port when done, so each command runs on a freshly opened
 * port. The public serial settings fields apply only when AutoDetect is false.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using AppFrameWork;
using AppFrameWork.DebugConsole;

namespace EquipmentLib
{
	public class GRLPCIeController
	: AppFrameWork.TestEquipmentObj.Equipment,
	IGenericIO,
	IPowerSwitch
	{
		/// <summary>
		/// Null until the first Connect, and again after Disconnect.
		/// </summary>
		protected SerialPort mSerialPort;
		public int BaudRate = 9600;
		public bool AutoDetect = true;
		public String ParityBitType = "None";
		public String StopBitsType = "One";
		public int BytesPerData = 8;
		public String HandShakeType = "None";

		////////////////////////////////////
		#region Util
		public override string GetEquipmentTypeName()
		{
			return "GRLPCIeController";
		}
		#endregion

		//////////////////////////////////
		#region Logic
		protected Parity GetParityBit()
		{
			// ParityBitType must name a Parity member exactly, because this Enum.Parse call is
			// case-sensitive and throws otherwise. Connect turns that exception into false, and
			// the two methods below follow the same rule.
			return (Parity) Enum.Parse(typeof (Parity), ParityBitType);
		}
		protected StopBits GetStopBits()
		{
			return (StopBits) Enum.Parse(typeof (StopBits), StopBitsType);
		}
		protected Handshake GetHandshake()
		{
			return (Handshake) Enum.Parse(typeof (Handshake), HandShakeType);
		}
		#endregion

		/////////////////////////////////////////////
		#region IGenericIO Members
		public override bool Connect()
		{
			try
			{
				if (IsBRIVATRAProxy())
				{
					return m_BRIVATRAProx.Connect();
				}
				// An already open port is closed and dropped, so it is rebuilt from the current
				// settings.
				if (mSerialPort != null && mSerialPort.IsOpen) {
					Disconnect();
					mSerialPort = null;
				}
				if (mSerialPort == null)
				{
					// Replace ASRL to Port Name
					m_ResourceName = m_ResourceName.ToUpper().Trim().Replace("ASRL","COM").Replace("::INSTR","");

					FWDebug.Print("Resource Name: " + m_ResourceName+"\n");
					if (AutoDetect)
					{
						// This constructor keeps the SerialPort defaults of 9600 baud, no parity,
						// 8 data bits and one stop bit, and does not read the public settings
						// fields.
						mSerialPort = new SerialPort(m_ResourceName);
						mSerialPort.DtrEnable = true;
						mSerialPort.RtsEnable = true;
					}
					else
					{
						FWDebug.Print("BaudRate=" + BaudRate.ToString());
						mSerialPort = new SerialPort(m_ResourceName, BaudRate, GetParityBit(), BytesPerData, GetStopBits());
						mSerialPort.Handshake = GetHandshake();
						mSerialPort.DtrEnable = true;
						mSerialPort.RtsEnable = true;
					}
					FWDebug.Print("Serial Port "+m_ResourceName+" Created\n");
				}

				if (!(mSerialPort.IsOpen))
				{
					mSerialPort.Open();
					FWDebug.Print("Opening Serial Port\n");
				}
				FWDebug.Print("Serial Port Already Opened\n");
			}
			catch (Exception)
			{
				// A failure such as a bad port name, an unparsable setting or a port already in
				// use yields false instead of an exception.
				return false;
			}

			return true;
		}

		public void TurnOn(int Channel)
		{
			// Two commands go out, each as its own connect, write and close cycle through
			// WriteCmd.
			WriteCmd("cchk");
			WriteCmd("POn");
		}

		public void TurnOff(int Channel)
		{
			WriteCmd("POff");
		}

		public override bool WriteCmd(string command)
		{
			try
			{
				if (IsBRIVATRAProxy())
				{
					return m_BRIVATRAProx.WriteCmd(command);
				}

				// Add Termination Character
				if (TerminationChar != 0)
				{
					// The terminator is added only when it is missing, so a command the caller has
					// already terminated is not doubled.
					if (!command.EndsWith(TerminationChar.ToString()))
					{
						command = command + TerminationChar.ToString();
					}
				}
				// A false Connect skips the write and returns false.
				if (Connect())
				{
					FWDebug.Print("CMD: "+command +"\n");
					// The pauses add about 1.1 s to every write. The port is closed afterward, so
					// the next call reopens it.
					Thread.Sleep(300);
					mSerialPort.Write(command);
					Thread.Sleep(500);
					mSerialPort.Close();
					Thread.Sleep(300);
				}
				else
				{
					return false;
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public override string Query(string query)
		{
			try
			{
				if (IsBRIVATRAProxy())
				{
					return m_BRIVATRAProx.Query(query);
				}

				if (Connect())
				{
					mSerialPort.ReadTimeout = 4000;
					string strReply="";
					// Add Termination Character
					if (TerminationChar != 0)
					{
						if (!query.EndsWith(TerminationChar.ToString()))
						{
							query = query + TerminationChar.ToString();
						}
					}

					// A query such as "GSQUERY:VER?" loses its eight-character prefix and every
					// '?', leaving "VER" plus the terminator. Without a '?' the prefix is kept.
					if (query.Contains("?"))
					{
						// temp Workaround for GenericSerial
						if (query.ToUpper().StartsWith("GSQUERY:"))
						{
							query = query.Remove(0, 8);
							query = query.Replace("?", "");
						}
					}

					FWDebug.Print("WRITE: "+query + "\n");
					mSerialPort.Write(query);
					Thread.Sleep(500);
					FWDebug.Print("Reading N: \n");
					// The reply holds only the bytes that arrived in the 500 ms after the write;
					// anything later is not read before the port closes.
					int nBytes = mSerialPort.BytesToRead;
					FWDebug.Print("N Bytes returned: " + nBytes.ToString() + "\n");
					byte[] buffer = new byte[nBytes];
					mSerialPort.Read(buffer, 0, nBytes);
					strReply = Encoding.UTF8.GetString(buffer);
					FWDebug.Print("RPLY: "+strReply + "\n");
					mSerialPort.Close();
					Thread.Sleep(300);
					return strReply;
				}
			}
			catch (Exception e)
			{
				FWDebug.Print(e.Message +"\n");
				// An exception gives "Error", while a failed Connect falls through to an empty
				// string, so callers can tell the two apart.
				return "Error";
			}

			return "";
		}

		public override bool Disconnect()
		{
			if (mSerialPort != null)
			{
				if (mSerialPort.IsOpen)
				{
					mSerialPort.Close();
				}
				mSerialPort = null;
				// Always returns true, including when no port exists. The 200 ms pause runs only
				// after a port was dropped.
				System.Threading.Thread.Sleep(200);
			}

			return true;
		}

		#endregion
	}
}
