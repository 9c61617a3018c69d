/*
 * Drives a relay switch by sending route close and open commands through the base class Query,
 * then reads its state back by parsing the channel list the instrument returns for :ROUT:CLOS?.
 * Ports can be given one at a time, as an array, as a group and port pair, or as a string the
 * caller builds. The class keeps no fields of its own. The group-port check turns the pair into a
 * flat channel number and then reuses the single-port check.
 */
using System;
using System.Linq;
using AppFrameWork;
using AppFrameWork.DebugConsole;

namespace EquipmentLib
{
	public class BRIVATRASwitch
	: AppFrameWork.TestEquipmentObj.Equipment,
	IGenericIO,
	ISwitch
	{
		#region Equipment Members

		public override string GetEquipmentTypeName()
		{
			return "BRIVATRASwitch";
		}

		public override string GetInfo()
		{
			return Query("*idn?");
		}

		#endregion

		#region ISwitch Members

		public void TurnOn(int iPort)
		{
			Query(":ROUT:CLOS (@" + iPort.ToString() +")");
		}

		public void TurnOn(int[] iPorts)
		{
			// string.Join builds a comma list, so {1,2,5} sends ":ROUT:CLOS (@1,2,5)"; an empty
			// array sends an empty list "(@)".
			Query(":ROUT:CLOS (@" + string.Join(",", iPorts) +")");
		}

		public void TurnOff(int iPort)
		{
			Query(":ROUT:OPEN (@" + iPort.ToString() +")");
		}

		public void TurnOff(int[] iPorts)
		{
			Query(":ROUT:OPEN (@" + string.Join(",", iPorts) +")");
		}
		
		public void TurnOffAll()
		{
			Query(":ROUT:OPEN:ALL");
		}

		public bool isPortOn(int iPort)
		{
			FWDebug.PrintLine("IsPortOn" + iPort.ToString());
			// A reply such as "(@1,3)" is reduced to "1,3" and split. Each entry is trimmed before
			// the comparison, so " 3" still matches port 3.
			string strConnections = Query(":ROUT:CLOS?").Replace("@", "").Replace("(","").Replace(")","");

			string[] lPorts = strConnections.Split(',');

			if (lPorts.Length > 0)
			{
				for (int i = 0; i < lPorts.Length; i++)
				{
					if (lPorts[i].Trim() == iPort.ToString())
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool isPortOn(int[] iPorts)
		{
			FWDebug.PrintLine("IsPortOn "+ string.Join(",", iPorts));
			string strConnections = Query(":ROUT:CLOS?").Replace("@", "").Replace("(","").Replace(")","");
			string[] lPorts = strConnections.Split(',');
			lPorts = lPorts.Select(s => s.Trim()).ToArray();
			// Every requested port must appear in the reply, and order does not matter. An empty
			// iPorts array makes All return true.
			return lPorts.Length > 0 && iPorts.All(i => lPorts.Contains(i.ToString()));
		}

		public void Reset()
		{
			// The open-all after the reset leaves every route open. Each command is followed by a
			// 300 ms pause, so Reset takes at least 0.6 s.
			Query("*RST");
			System.Threading.Thread.Sleep(300);
			Query(":ROUT:OPEN:ALL");
			System.Threading.Thread.Sleep(300);
		}

		#endregion

		#region Switch Matrix members

		public void TurnOn(int iGroup, int iPort)
		{
			Query(":ROUT:CLOS (@" + iGroup.ToString() + "-" + iPort.ToString() +")");
		}

		public void TurnOff(int iGroup, int iPort)
		{
			Query(":ROUT:OPEN (@" + iGroup.ToString() + "-" + iPort.ToString() +")");
		}

		public bool isPortOn(int iGroup, int iPort)
		{
			int lChannel = 0;
			//Muxswitch group 1 to 4 one to six
			if(iGroup < 5)
			{
				// Groups below 5 take six channels each, so group 2, port 3 gives (1 * 6) + 3 = 9.
				lChannel = ((iGroup -1 )* 6) + iPort;
			}
			//Demuxswitch groups
			else
			{
				// Groups from 5 up take two channels each after the first 24, so group 6, port 1
				// gives 24 + 2 + 1 = 27.
				lChannel = 24 + ((iGroup - 5) * 2) + iPort;
			}
			return isPortOn(lChannel);
		}

		public void ConfigureSwitch(int iGroup, int iPort)
		{
		   // Not used
		}
        #endregion
        public void TurnOnNPorts(string strPorts)
        {
            // strPorts goes into the channel list verbatim, so the caller must supply the
            // separators and any group-port form.
            Query(":ROUT:CLOS (@" + strPorts + ")");
        }
        public void TurnOffNPorts(string strPorts)
        {
            Query(":ROUT:OPEN (@" + strPorts + ")");
        }
    }
}
