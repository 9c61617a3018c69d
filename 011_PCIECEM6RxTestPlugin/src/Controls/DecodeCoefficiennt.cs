/*
 * Lists the decoder's waveforms for TX EQ Cursor Response Test in a ResultsWaveformView. On OK it
 * hands the chosen test mode and waveform paths to the shared PCIEDecoder instance and decodes
 * them.
 */
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.EquipmentLib;
using IxraTra.TestImplementation;

namespace PCIECEM6RxTestPlugin.Controls
{
    using AppFrameWork.ControlObjects;

    public class DecodeCoefficiennt : FWControlWrapper
    {
        private PCIEDecoder Decoder
        {
            get { return PCIEDecoder.Instance; }
        }
        public override string RunOnClick()
        {
            var resultView = new ResultsWaveformView();
            Decoder.InitializeWaveformPath();
            resultView.SetResultWaveforms(Decoder.GetWaveforms("TX EQ Cursor Response Test"));
            if (DialogResult.OK == resultView.ShowDialog())
            {
                Decoder.ActiveTestMode = resultView.TestMode;
                Decoder.ActiveWfmPaths = resultView.Waveform;
                // Passing true to Decode is the only difference from DecodePreset apart from the
                // test name; cancelling returns null without decoding.
                Decoder.Decode(true);
            }

            return null;
        }
    }
}
