/*
 * Declares a thermal control contract on IGenericIO to set, read and wait for a temperature, each
 * given or returned as a double.
 */
using AppFrameWork;

namespace EquipmentLib
{
    public interface IThermalControl : IGenericIO
    {
        [RunScript(true)]
        void SetTemperature(double dTemperature);

        [RunScript(true)]
        double ReadTemperature();

        [RunScript(true)]
        bool WaitTillTemperatureMatch(double dExpectedTemp);
    }
}
