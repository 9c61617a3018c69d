/*
 * Declares a switch contract on IGenericIO. It addresses ports singly, by group and port, by int
 * array, or by a string strPorts, with matching on, off and state queries.
 */
using AppFrameWork;

namespace EquipmentLib
{
    public interface ISwitch : IGenericIO
    {
        [RunScript(true)]
        void TurnOn(int iPort);

        [RunScript(true)]
        void TurnOff(int iPort);

        [RunScript(true)]
        bool isPortOn(int iPort);

        [RunScript(true)]
        void Reset();

        [RunScript(true)]
        void TurnOn(int iGroup, int iPort);
        /// <summary>
        /// The int-array overloads and ConfigureSwitch lack RunScript(true), unlike every other
        /// member here.
        /// </summary>
        void TurnOn(int[] iPorts);
        void TurnOff(int[] iPorts);

        [RunScript(true)]
        void TurnOnNPorts(string strPorts);

        [RunScript(true)]
        void TurnOffNPorts(string strPorts);

        [RunScript(true)]
        void TurnOff(int iGroup, int iPort);

        [RunScript(true)]
        bool isPortOn(int iGroup, int iPort);

        void ConfigureSwitch(int iGroup, int iPort);
    }
}
