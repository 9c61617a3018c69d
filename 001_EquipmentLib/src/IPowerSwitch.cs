/*
 * Declares an internal switch contract with TurnOn and TurnOff by int channel. Unlike the other
 * interfaces here, it does not derive from IGenericIO.
 */
using AppFrameWork;

namespace EquipmentLib
{
    interface IPowerSwitch
    {
        [RunScript(true)]
        void TurnOn(int Channel);

        [RunScript(true)]
        void TurnOff(int Channel);

    }
}
