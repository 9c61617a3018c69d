/*
 * Declares the channel-based operations a DC power supply driver adds to IGenericIO: protection
 * limits, voltage and current setting and reading, and output switching. Most members carry
 * RunScriptAttribute(true), but SetVoltageCurrent and the channel-less GetVoltage and SetVoltage
 * do not.
 */
using AppFrameWork;

namespace EquipmentLib
{
    public interface IDCPowerSupply : IGenericIO
    {
        [RunScriptAttribute(true)]
        void SetProtection(int iChannel, double dOvrV1);

        [RunScriptAttribute(true)]
        void ClearProtection(int iChannel);

        [RunScriptAttribute(true)]
        void SetVoltage(int iChannel, double dVoltage);

        [RunScriptAttribute(true)]
        void SetCurrent(int iChannel, double dCurrent);

        [RunScriptAttribute(true)]
        double GetCurrent(int iChannel);

        [RunScriptAttribute(true)]
        double GetVoltage(int iChannel);

        void SetVoltageCurrent(int iChannel, double Voltage, double Current);
        double GetVoltage();

        [RunScriptAttribute(true)]
        void TurnOnOutput(bool bOn);
        void SetVoltage(double dVoltage);

    }
}
