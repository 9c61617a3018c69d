using AppFrameWork;
using System;

namespace DisplayPortAUXController
{
    /// <summary>
    /// Script-facing control of a DisplayPort AUX controller on the receiver side: reads and
    /// writes DPCD registers over the AUX channel and reports the last transfer's status.
    /// </summary>
    public interface IDisplayPortRxController
    {
        [RunScript(true)]
        int Initialize();
        [RunScript(true)]
        void OpenPort();
        [RunScript(true)]
        void ClosePort();
        [RunScript(true)]
        int ReadData(uint address);
        [RunScript(true)]
        int Read4ByteData(uint address);
        [RunScript(true)]
        int WriteData(int address, int data);
        [RunScript(true)]
        int Write4ByteData(int address, int data, int data1, int data2, int data3);
        [RunScript(true)]
        (int, int) WriteandReadData(int address1, int data, int address2);
        [RunScript(true)]
        (int, int, int, int, int, int) SymbolLockEQTimeout(string Lane);
        [RunScript(true)]
        byte GetStatus();
        [RunScript(true)]
        byte GetDataStatus();
        [RunScript(true)]
        char[] GetError();
        [RunScript(true)]
        byte GetLength();
    }
}
