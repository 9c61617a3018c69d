using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestControl;
using AppFrameWork.Reporting;
using AppFrameWork.ConfigFileMgr;
using AppFrameWork.EquipmentLib;
using AppFrameWork.Loader;
using AppFrameWork.ModuleInterface;
using AppFrameWork.BaseLibrary;
using AppFrameWork.CustomExceptions;
using AppFrameWork.GUIBuilder;
using AppFrameWork.GUIBuilder.Element;
using IxraTra.TestImplementation;
using BRIVATRATestConditionLib;

namespace PCIECEM6RxTestPlugin.Controls
{
    using Utility;
    using AppFrameWork.GUIBuilder.Element.Control;
    using AppFrameWork.ControlObjects;

    /// <summary>
    /// Decodes captured TX EQ preset-response waveforms through the shared PCIEDecoder instance,
    /// passing false to Decode.
    /// </summary>
    public class DecodePreset : FWControlWrapper
    {
        private PCIEDecoder Decoder
        {
            get { return PCIEDecoder.Instance; }
        }
        public override string RunOnClick()
        {
            var resultView = new ResultsWaveformView();
            Decoder.InitializeWaveformPath();
            resultView.SetResultWaveforms(Decoder.GetWaveforms("TX EQ Response Test"));
            // The chosen test mode and waveform paths are set before Decode runs. Cancelling the
            // dialog skips decoding.
            if (DialogResult.OK == resultView.ShowDialog())
            {
                Decoder.ActiveTestMode = resultView.TestMode;
                Decoder.ActiveWfmPaths = resultView.Waveform;
                Decoder.Decode(false);
            }

            return null;
        }
    }
}
