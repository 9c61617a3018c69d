/*
 * Runs an eye calibration that extends SeasimStandardCalMethod and ends in preset optimization.
 * After initialization it builds a PCIECEMStandardCalMethod helper, points the BERT and preset
 * delegates at it, copies instrument IDs, channels and setup files into it, and sets the Seasim
 * template and optional embedding from app properties. ISI trace selection prompts the operator
 * only when the requested loss differs from the value kept in a shared app variable. After the
 * scope setup file loads, triggers, record length, sample rate and bandwidth are set by scope
 * library and type, and RunTest returns the result of PresetOptimization.
 */
using System;
using AppFrameWork;
using FenvoDex;
using IxraTra;
using System.ComponentModel.Design;
using System.Diagnostics.Eventing;
using System.Net.Mail;
using System.Security.AccessControl;
using System.Windows.Forms;



namespace PCIECEM6RxTestPlugin
{
    public class SeasimOptimizedPresetEyeCal : SeasimStandardCalMethod
    {
        public override void ActionAfterInitialization()
        {
            // The helper is created through its base type and cast back, so the later delegate
            // calls for BERT setup and presets run against this configured instance.
            IxraTra.TestImplementation.CalMethod lCalMtd = new PCIECEMStandardCalMethod();
            var lPCIeCalMtd = lCalMtd as PCIECEMStandardCalMethod;
            // delegate

            InitializeBERTFunc = lPCIeCalMtd.InitializeBERT;
            SetPresetFunc = lPCIeCalMtd.SetPreset;

        
            lPCIeCalMtd.BertID = this.BertID;
            lPCIeCalMtd.ScopeID = this.ScopeID;
            // The raw channels come from the static GetRawChannel, while the process channel is
            // copied from this object.
            lPCIeCalMtd.lRawChannel = PCIECEMStandardCalMethod.GetRawChannel();
            lPCIeCalMtd.lProcessChannel = this.lProcessChannel;
            lPCIeCalMtd.ScopeSetupFile = this.ScopeSetupFile;
            lPCIeCalMtd.BertPatternFile = this.BertPatternFile;

            // Embedding is applied only when the property is exactly the string "True".
            if (FWAppObj.GetProperty("ApplyEmbedding") == "True")
            {
                string lEmbedFileProperty = "System_EmbbedFile";
                if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
                {
                    lEmbedFileProperty = "AIC_EmbbedFile";
                }
                oSeasimObj.UpstreamEmbeddingFile = FWAppObj.GetProperty("AIC_EmbbedFile");
                oSeasimObj.DownStreamEmbeddingFile = FWAppObj.GetProperty("System_EmbbedFile");
                oSeasimObj.EmbedPackage = true;
            }

            // The template is set whether or not embedding is applied.
            oSeasimObj.SeasimTemplate = FWAppObj.GetProperty("SeasimTemplate");
            
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
            }
            
        }

        public override void SelectISITrace(string strInsertionLoss)
        {
            // With a custom trace there is no prompt, and the stored previous trace is left
            // unchanged.
            if (bCustomTrace)
            {
                return;
            }
            try
            {
                // Normalizes to two decimals, so "5" becomes "5.00" and matches a stored "5.00".
                // If parsing fails, the original string is kept.
                strInsertionLoss = Double.Parse(strInsertionLoss).ToString("F2");
            }
            catch (Exception ame) { }
            if (FWAppObj.GetVar("PreviousISIBoardTrace") != strInsertionLoss)
            {
                if (PCIECEMStandardCalMethod.PromptISIChange("Please insert " + strInsertionLoss + " dB ISI trace", "ISI", "OKCancel") == "Cancel")
                {
                    // Because this throws before the SetVar below, the next call prompts again.
                    throw new AppFrameworkUserStopException("User has cancelled the test");
                }
            }
            FWAppObj.SetVar("PreviousISIBoardTrace", strInsertionLoss);
        }

        public override void ActionAfterScopeSetupFile()
        {
            // Gives the user a chance to cancel before any scope commands are sent.
            FWAppObj.SetCheckCancelPoint();

            if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
            {
                // The A and B triggers use the first two raw channels, so lRawChannel needs at
                // least two entries.
                Scope.WriteCmd("TRIGger:A:EDGE:SOUrce CH" + lRawChannel[0].ToString());
                Scope.WriteCmd("TRIGger:B:EDGE:SOUrce CH" + lRawChannel[1].ToString());
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    PCIECEMStandardCalMethod.SetRealEdge();
                    TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "100000");
                    Scope.SetTriggerLevel(lRawChannel[0], -0.01);
                }
                else
                {
                    TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "50000");
                    Scope.SetTriggerLevel(lRawChannel[0], 0.006);
                    // Defines the process channel as the difference of the raw pair. For example,
                    // raw channels 1 and 3 give "CH1-CH3".
                    Scope.WriteCmd(lProcessChannel[0] +":DEFINE \"CH" + lRawChannel[0].ToString() +"-CH" + lRawChannel[1].ToString()+"\"");
                    Scope.SwitchOn(lProcessChannel[0]);
                }

                if(FWAppObj.GetProperty("EnableDeEmbedding") == "True"){
                    Scope.SetRecordLength(1300);
                }else
                {
                    Scope.SetRecordLength(1000);
                }
                // This runs after the de-embedding choice, so on Dual ATI the 50000 record length
                // replaces 1300 or 1000.
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    Scope.SetRecordLength(50000);
                }
            }
            else
            {
                ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).WriteCmd(":ACQuire:REDGe 1");
                Scope.SetTriggerLevel(lRawChannel[0], 0);
            }

            // Applied for both scope libraries.
            Scope.SetSampleRate(SampleRate);
            Scope.SetBandwidth(ScopeBandwidth);
        }


        public override Boolean RunTest()
        {
            Double optPreset = 0;
            Double optEye = 0;
            String strPreset = "";
            
            // Only the returned Boolean is used. The preset and eye values written back through
            // the ref arguments are discarded.
            return PresetOptimization(ref strPreset, ref optEye, ref optPreset, "", true);
        }


    }
}
