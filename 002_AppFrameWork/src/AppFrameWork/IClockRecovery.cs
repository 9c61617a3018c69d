/*
 * Declares clock recovery control: loop bandwidth, rate, divider, lock range and peaking, and main
 * and sub clock outputs. It also covers setup save and load, and device counting, naming, opening,
 * closing and resetting. Only the first six members, for bandwidth, rate and divider, carry
 * RunScriptAttribute(true).
 */
namespace AppFrameWork
{
    public interface IClockRecovery : IGenericIO
    {
        [RunScriptAttribute(true)]
        void CRSetClockRecoveryLoopBandwidth(double LoopBandwidth);
        [RunScriptAttribute(true)]
        double CRGetClockRecoveryLoopBandwidth();
        [RunScriptAttribute(true)]
        void CRSetClockRecoveryRate(double dDataRate);
        [RunScriptAttribute(true)]
        double CRGetClockRecoveryRate();
        [RunScriptAttribute(true)]
        void CRSetClockDivider(int iDivider);
        [RunScriptAttribute(true)]
        double CRGetClockDivider();
        void CRSetClockLockRange(double dRange);
        double CRGetClockLockRange();
        void CRSetClockLockPeaking(double dRange);
        double CRGetClockLockPeaking();
        void CREnableClockOutput(bool bEnable);
        void CRSetClockOutputAmplitude(double dAmplitude);
        double CRGetClockOutputAmplitude();
        void CRSetClockOutputOffset(double dOffset);
        double CRGetClockOutputOffset();
        void CRSetSubClockOutputAmplitude(double dOffset);
        double CRGetSubClockOutputAmplitude();
        void CRSetSubClockDivider(int iDivider);
        void CREnableSubClockOutput(bool bEnable);
        int CRGetSubClockDivider();
        void CRSaveSetup(string strFileName);
        void CRLoadSetup(string strFileName);
        int CRGetDeviceCount();
        void CRCloseDevice();
        void CRResetDevice();
        /// <summary>
        /// CROpenDevice has a parameterless overload and one taking a device name, such as a name
        /// returned by CRGetDeviceNames.
        /// </summary>
        void CROpenDevice();
        void CROpenDevice(string strDeviceName);
        string[] CRGetDeviceNames();
    }

}
