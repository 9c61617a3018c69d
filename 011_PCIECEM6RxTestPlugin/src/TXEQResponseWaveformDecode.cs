/*
 * Loads a stored TX response waveform from the app data Waveform folder into a signal processor
 * under the name MATH1, fetches it back as a signal, then runs the base compliance test.
 */
using IxraTra.TestImplementation;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;
using FenvoDex;
using EquipmentLib;

namespace PCIECEM6RxTestPlugin
{
    public class TXEQResponseWaveformDecode : PCIECEMComplianceTest
    {


        public override bool RunTest()
        {
            BRIVATRASignalProcessor oSigPro = new BRIVATRASignalProcessor();

            oSigPro.LoadSignalFromFile("MATH1", FWAppObj.GetAppAppDataPath() + @"\Waveform\" + "Add In Card_Ln00_TXResponse_P00_d_acq000.wfm");
            BRIVATRASignal tempSig = oSigPro.GetBRIVATRASignal("MATH1");


            return base.RunTest();
        }
    }
}
