/*
 * Declares the DisplayPort transmitter controller contract. Every member is tagged
 * RunScript(true). Settings are passed as strings, and outcomes come back as int, byte, bool or
 * UInt32 values.
 */
using AppFrameWork;
using System;
using System.IO;
using System.Management;
using System.Windows.Forms;

namespace EquipmentLib
{
    public interface IDisplayPortTxController
    {       
        #region PTS Path/ Sequence Test /Manipulate Test functions
        /// <summary>
        /// RequestSignal takes all seven signal settings at once as strings and returns a bool.
        /// </summary>
        [RunScript(true)]
        bool RequestSignal(string strTestPattern, string strLaneCount, string strSSC, string strBitRate, string strPreEmphasis, string strLevel, string strPostCursor2);
        /// <summary>
        /// WriteDPCD returns an int, while ReadDCPD returns the byte itself; both use a 32-bit
        /// address.
        /// </summary>
        [RunScript(true)]
        int WriteDPCD(UInt32 address, byte data);
        [RunScript(true)]
        byte ReadDCPD(UInt32 address);
        [RunScript(true)]
        int HPDUnPlug();
        [RunScript(true)]
        int HPDPlug();
        [RunScript(true)]
        int SendHPDPulse(UInt32 iTime);
        [RunScript(true)]
        UInt32 InitiateLinkTraining(string strDPCTSVersion, string strMaxLinkRate, string strMaxLaneCount, string strMaxDownSpread);
        /// <summary>
        /// This overload adds final swing, pre-emphasis and post-cursor2 strings to the four taken
        /// by the overload above, and both return a UInt32.
        /// </summary>
        [RunScript(true)]
        UInt32 InitiateLinkTraining(string strDPCTSVersion, string strMaxLinkRate, string strMaxLaneCount, string strMaxDownSpread, string strFinalVSwing, string strFinalPreEmphasis, string strFinalPostCursor2);
        [RunScript(true)]
        UInt32 InitiateAutomatedTestPhyRequest(string strDPCTSVersion, string strVSwing, string strPreEmphasis, string strPostCursor2, string strTestPattern);
        [RunScript(true)]
        int SetAUXLevel(int AUXLevel);
        [RunScript(true)]
        int LoadEDID(string strFile);
        [RunScript(true)]
        void SetProperty(string strProperty, string strValue);
        #endregion
    }
}
