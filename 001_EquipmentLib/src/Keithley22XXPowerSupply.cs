/*
 * Controls a multi-channel DC power supply. Most channel methods first send INSTrument:SELect and
 * then a voltage, current, limit or output command, so the selected channel is state kept by the
 * instrument between the two writes. WriteCmd is overridden to send SYSTem:REMote before every
 * command. Values are written with four decimals and read back with double.Parse.
 */
using System.Windows.Forms;
using AppFrameWork;

namespace EquipmentLib
{
    public class Keithley22XXPowerSupply : AppFrameWork.TestEquipmentObj.Equipment, IDCPowerSupply, IGenericIO
    {
        public override string GetEquipmentTypeName()
        {
            return "Keithley22XXPowerSupply";
        }
        
        public void SetProtection(int iChannel, double dOvrV1)
        {
            // After the channel is selected, the limit is enabled and set; for example, channel 2
            // and 5.5 end with "Volt:limit 5.5000".
            WriteCmd("INSTrument:SELect ch" + iChannel.ToString());
            WriteCmd("VOLTage:LIMit:STATe 1");
            WriteCmd("Volt:limit " + dOvrV1.ToString("F4"));
        }
        public void ClearProtection(int iChannel)
        {
            WriteCmd("INSTrument:SELect ch" + iChannel.ToString());
            // Only the limit state is turned off; the stored limit value is not changed.
            WriteCmd("VOLTage:LIMit:STATe 0");
        }
        public void SetVoltage(int iChannel, double dVoltage)
        {
            WriteCmd("INSTrument:SELect ch" + iChannel.ToString());
            WriteCmd("Volt " + dVoltage.ToString("F4"));
        }
        /// <summary>
        /// The current is sent before the output enable, so a channel that this switches on starts
        /// with the new current limit, not the old one.
        /// </summary>
        public void SetCurrent(int iChannel, double dCurrent)
        {
            WriteCmd("INSTrument:SELect ch" + iChannel.ToString());
            WriteCmd("Curr " + dCurrent.ToString("F4"));
            // Unlike SetVoltage, this also enables the selected channel's output.
            WriteCmd("OUTPut:ENABle 1");
        }

        public double GetCurrent(int iChannel)
        {
            WriteCmd("INSTrument:SELect ch" + iChannel.ToString());
            // Curr? reads the channel selected by the line above, so the select must come first.
            return double.Parse(Query("Curr?"));
        }

        public double GetVoltage(int iChannel)
        {
            WriteCmd("INSTrument:SELect ch" + iChannel.ToString());
            return double.Parse(Query("Volt?"));
        }
        public void SetVoltageCurrent(int iChannel, double Voltage, double Current)
        {
            // One APPLy command sets both values without a separate select; for example, channel
            // 2, 5 V and 0.1 A give "APPLy ch2,5.0000,0.1000".
            WriteCmd("APPLy ch" + iChannel.ToString() + "," + Voltage.ToString("F4") + "," + Current.ToString("F4"));
        }
        public double GetVoltage()
        {
            // Always reads channel 1.
            WriteCmd("INSTrument:SELect ch1");
            return double.Parse(Query("Volt?"));
        }
        public override bool WriteCmd(string command)
        {
            // Because every write is prefixed here, SetProtection produces six writes: three
            // remote commands and three settings.
            base.WriteCmd("SYSTem:REMote");
            return base.WriteCmd(command);
        }
        public void TurnOnOutput(bool bOn)
        {
            if (bOn)
                WriteCmd("outp 1");
            else
                WriteCmd("outp 0");
        }
        public void SetVoltage(double dVoltage)
        {
            WriteCmd("INSTrument:SELect ch1");
            WriteCmd("Volt " + dVoltage.ToString("F4"));
        }
        /// <summary>
        /// Configures the threeg power supply to the default settings
        /// </summary>
        public void DefaultSetup()
        {
            WriteCmd("STATus:PRESet");
        }
    }
}
