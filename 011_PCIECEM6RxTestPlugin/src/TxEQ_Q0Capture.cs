/*
 * Captures a Q0 reference waveform for the Tx initial EQ step and stores copies for later Tx
 * initial and response-time processing. RunTestNew sets the inherited scope, channel and mode
 * fields and picks the sample rate. It brings the DUT to Q0 by a prompt or by polling link
 * training, sizes and scales the acquisition, takes one 3 million UI capture and hands it to
 * SavePresetWaveform, which reads those same fields. Its finally block returns the link sequencer
 * to a measurement state when link training automation is selected. With isOffline set, every
 * instrument step is skipped and the test still passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestImplementation;

namespace PCIECEM6RxTestPlugin
{
  public class TxEQ_Q0Capture : PCIEInitialTXEQ
  {
    /// <summary>
    /// Returns Pass when the capture completes; any exception is passed on to the caller. The finally block still
    /// runs and leaves the link sequencer in its post-test state.
    /// </summary>
    public override TestStatus RunTestNew()
    {
      FWAppObj.UpdateRunStats("Starting " + FWAppObj.GetCurrentTestName() + " test...\n");
      FWAppObj.UpdateRunStats("Initializing Scope...\n");
      try
      {
        // Read once here and used only after the capture, to send a Stop before Wait.
        bool iSinfiniiumScope = PCIECEMStandardCalMethod.IsUXRScope();

        // lRawChannel and lProcessChannel are inherited state that the scaling steps and
        // SavePresetWaveform (which saves lProcessChannel[0]) rely on, so they must be set before
        // either runs.
        lRawChannel = PCIECEMStandardCalMethod.GetRawChannel();
        lProcessChannel = new List<string> { "MATH1" };

        BertID = "BERT";
        ScopeID = "Scope";
        BertScope = TestEquipmentObj.Equipment.GetEquipment(BertID) as IBertScope;
        Scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
        string strSetup = "SetupChannel";
        // Initial EQ
        strSetup = "SetupChannelNonBT";
        // TestMode, IsTxInitialEQ and PresetHint are inherited fields marking this run as the Tx
        // initial Q0 capture.
        TestMode = "TXINitial";
        IsTxInitialEQ = true;
        if (!isOffline)
        {
          Scope.RecallSetup(strSetup);
          Thread.Sleep(2000);

          PCIECEMStandardCalMethod.SetRealEdge();
        }
        string SubFolder = "TXINitial";
        string strPresetFolder = SubFolder;
        string strPresetIndex = "Q00";
        PresetHint = "Q0";

        // check data folder
        if (!Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\Waveform\\"))
        {
          Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\Waveform\\");
        }

        // Only for the dual scope type combined with that scope library is the autoscale memory
        // length set to 200000, before any scaling happens.
        if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
        {
          if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
          {
            TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "200000");
          }
        }

        if (!isOffline)
        {
          // The first sample rate is 6 samples per bit. For Gen3_8G and Gen5_32G the fixed rates
          // below replace it. For Gen5_32G on a Beltara scope, 200e9 wins because it is set last.
          double _freq = PCIECEMStandardCalMethod.GetDataRate() * 6.0;  // 6.0 times of bit rate
          // Example: a data rate of 16e9 gives 96e9 samples per second, and for data rates outside
          // the two checked below this value stays.
          Scope.SetSampleRate(_freq);
          if (FWAppObj.GetProperty("DataRate").Contains("Gen3_8G"))
          {
            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
              Scope.SetSampleRate(50e9);
            }
          }
          else if (FWAppObj.GetProperty("DataRate").Contains("Gen5_32G"))
          {
            Scope.SetSampleRate(160e9);
            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
              Scope.SetSampleRate(200e9);
            }
          }
          
          if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
          {
            // Manual horizontal mode is set before the record length and scale are written below.
            Scope.WriteCmd(":HORIZONTAL:Mode MANUAL");
          }

          FWAppObj.UpdateRunStats("Starting Tx Initial EQ Q0 Capture\n");
          // Q0_ManualMethod picks how the DUT reaches Q0: a prompt, link training polling, or, for
          // any other value, no action before the capture.
          if (FWAppObj.GetProperty("Q0_ManualMethod") == "Manual")
          {
            // Manual
            FWAppObj.ShowMessage("Please configure DUT to output Q0. Click OK to proceed.", "Configure DUT", "OK");
          }
          else if (FWAppObj.GetProperty("Q0_ManualMethod") == "Link Training")
          {
            // LT-Training
            PresetChange = "Q7";
            FWAppObj.UpdateRunStats("Initializing BERT!\n");
            FWAppObj.UpdateRunStats("Running " + FWAppObj.GetCurrentTestName() + "\n");
            bool DUT_Configed = true;
            double loopback_counter = -1;
            FWAppObj.UpdateRunStats("Done configuring BERT!\n");
            FWAppObj.SetCheckCancelPoint();

            FWAppObj.UpdateRunStats("Setup Link Training!\n");
            // The error status is cleared with *CLS before polling begins.
            IGenericIO SLS_BIT = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;
            SLS_BIT.WriteCmd("*CLS");
            Thread.Sleep(1000);

            int counter = 0;
            FWAppObj.SetVar("LinkEQCTLEIgnore", "False");
            int iRetryCTLECount = 0;
            // pCActiveOld carries the last loopback status into each GetLoopbackCounter call,
            // which updates it by ref.
            LoopBackStatus pCActiveOld = LoopBackStatus.Null;

            while (true)
            {
              if (FWAppObj.SetCheckCancelPoint())
              {
                throw new AppFrameworkUserStopException("User has cancelled the test.");
              }

              // The retrial count is published before the increment, so the first pass writes "0".
              FWAppObj.SetVar("LinkTrainingRetrials", counter.ToString());
              counter++;
              
              loopback_counter = GetLoopbackCounter(ref pCActiveOld);
              // Only LinkTrainingFail adds a message, and every status then goes on to the counter
              // check below.
              switch (pCActiveOld)
              {
                case LoopBackStatus.BERCompleted:
                case LoopBackStatus.LinktTrainingSuccess:
                case LoopBackStatus.Manual:
                  break;
                case LoopBackStatus.LinkTrainingFail:
                  FWAppObj.UpdateRunStats("Link Training Failed..\n");
                  break;
              }

              // A nonzero counter stops the training sequence and then either ends polling or
              // enters the retry handling, while a zero counter ends the loop at once.
              if (loopback_counter != 0)
              {
                // Stop PCIe Training Seqnunce (if any).
                SLS_BIT.WriteCmd(":LTRaining:SEQuence:STOP");
                // With strCurrTestTagPreset at "0" and this branch inside Link Training mode, the
                // first nonzero counter ends polling and the capture follows.
                if (strCurrTestTagPreset == "0" && FWAppObj.GetProperty("Q0_ManualMethod") == "Link Training")
                {
                  FWAppObj.UpdateRunStats("Proceed to Capture Q0 and Save as Reference Preset..\n");
                  break;
                }
                // Simulated link: waits 4 s and polls again without any prompt.
                if (FWAppObj.GetProperty("LinkSimuation") == "True")
                {
                  Thread.Sleep(4000);
                }
                else
                {
                  string retry = "";
                  if (FWAppObj.GetProperty("AutoDUTReset") == "Internal Power Cycle")
                  {
                    // Power-cycle mode retries on its own while the count is 0 to 4 and prompts
                    // from then on. Example: the sixth failure shows the prompt, and answering Yes
                    // resets the count so that five more automatic retries follow.
                    if (iRetryCTLECount >= 5)
                    {
                      retry = FWAppObj.ShowMessage("Link negotiation has failed. You might adjust SI ED CTLE value and retry. Would you like to retry?\nYes = Retry\nNo = Ignore\nCancel = Cancel/Skip", "Link Training", "YesNoCancel");
                    }
                    else
                    {
                      FWAppObj.UpdateRunStats("Initiating " + FWAppObj.GetProperty("AutoDUTReset") + "..#" + iRetryCTLECount.ToString() + "\n");
                      Thread.Sleep(1000);
                      retry = "YesAuto";
                    }
                    iRetryCTLECount++;
                  }
                  else
                  {
                    retry = FWAppObj.ShowMessage("Link negotiation has failed. You might adjust SI ED CTLE value and retry. Would you like to retry?\nYes = Retry\nNo = Ignore\nCancel = Cancel/Skip", "Link Training", "YesNoCancel");
                  }
                  // Cancel asks a second question: Yes stops the test with a user-stop exception,
                  // and No sets TxInitialSkipCurrentPreset and leaves the polling loop.
                  if (retry == "Cancel")
                  {
                    if (FWAppObj.ShowMessage("Do you want to cancel the test, or skip this preset? Yes=Cancel, No=Skip", "Link Training", "YesNo") == "Yes")
                    {
                      throw new AppFrameworkUserStopException("User has cancelled the test.");
                    }
                    else
                    {
                      TxInitialSkipCurrentPreset = true;
                      break;
                    }
                  }
                  else if (retry == "No")
                  {
                    FWAppObj.UpdateRunStats("Ignore Link Training, Proceed to process waveform.\n");
                    // No only marks the CTLE result as ignored, and polling goes on.
                    FWAppObj.SetVar("LinkEQCTLEIgnore", "True");
                  }
                  else if (retry == "YesAuto")
                  {
                    // An automatic retry keeps iRetryCTLECount, so the limit of five still
                    // applies.
                    FWAppObj.SetVar("LinkEQCTLERetry", "True");
                  }
                  else
                  {
                    // start over
                    FWAppObj.SetVar("LinkEQCTLERetry", "True");
                    iRetryCTLECount = 0;
                  }
                }
              }
              else
              {
                break;
              }
            }
          }
          
          double freqScope = Scope.GetSampleRate();
          // Sets the record length for 1.6 million UI at the current rate, spread over 10
          // divisions. Example: 96e9 Sa/s at 16e9 is 6 samples per UI, giving 9.6e6 samples, a 100
          // us record and 10 us/div.
          Int64 iSamples = (Int64)(freqScope / PCIECEMStandardCalMethod.GetDataRate() * (1600.0 * 1000.0));
          Scope.SetRecordLength(iSamples);
          Scope.SetHorizontalScalePerDiv(iSamples * (1.0 / freqScope) / 10.0);

          // Until an autoscale in this run sets TxInitialEQAutoScaleDone, the raw channels start
          // at 0.075 V/div. Only the autoscale branch below sets that variable.
          if (FWAppObj.GetVar("TxInitialEQAutoScaleDone") != "True")
          {
            double verticalRange = 0.075;
            for (int i = 0; i < lRawChannel.Count; i++)
            {
              Scope.SetVerticalScalePerDiv(lRawChannel[i].ToString(), verticalRange);
            }
            Thread.Sleep(500);
          }
          
          if (FWAppObj.GetProperty("TxEQAutoScaleOff") == "True")
          {
            // Fixed-scale path: waits 6 s, then takes the full range in volts from
            // TxEQVerticalScaleRange. If that text doesn't parse, it asks the user once, and it
            // stops the test if the answer doesn't parse either.
            Thread.Sleep(6000);

            double fullVerticalScaleRange = 1.5;  // default vertical range of 1500mV
            try
            {
              fullVerticalScaleRange = Double.Parse(FWAppObj.GetProperty("TxEQVerticalScaleRange"));
            }
            catch (Exception)
            {
              try
              {
                fullVerticalScaleRange = Double.Parse(FWAppObj.Ask("Vertical Range input is invalid. Please input a vertical scale range in V. Example: 1.5", "Vertical Scale"));
              }
              catch (Exception)
              {
                throw new AppFrameworkException("Invalid input of Vertical Range. Please set Vertical Range(V) correctly and restart the test");
              }
            }

            // The full range is spread over 8 divisions, or 10 on a Beltara scope. Example: 1.5 V
            // gives 0.1875 V/div on 8 divisions. Raw channels get half the per-division value of
            // the math channel.
            double verticalRange = fullVerticalScaleRange / 8.0;
            double offsetRange = verticalRange / 2.0;

            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
              verticalRange = fullVerticalScaleRange / 10.0;
              offsetRange = verticalRange / 2.0;
            }

            for (int i = 0; i < lRawChannel.Count; i++)
            {
              Scope.SetVerticalScalePerDiv(lRawChannel[i].ToString(), offsetRange);
            }
            for (int i = 0; i < lProcessChannel.Count; i++)
            {
              Scope.SetVerticalScalePerDiv(lProcessChannel[i].ToString(), verticalRange);
            }
          }
          else
          {
            // Autoscale path, taken whenever TxEQAutoScaleOff isn't "True".
            Scope.RunSingle();
            bool IsAutoScale = true;
            if (IsAutoScale)
            {
              if (FWAppObj.GetProperty("TP3FastAutoScale") == "True")
              {
                // Slots 0 and 1 take the raw channel names and slot 2 the last math channel, so
                // this fill expects at most two raw channels.
                string[] scale = new string[2 + 1];
                for (int i = 0; i < lRawChannel.Count; i++)
                {
                  scale[i] = lRawChannel[i].ToString();
                }
                for (int i = 0; i < lProcessChannel.Count; i++)
                {
                  scale[2] = lProcessChannel[i].ToString();
                }
                bool IsTxDone = FWAppObj.GetVar("TxInitialEQAutoScaleDone") == "True" ? true : false;
                // The first autoscale of the run uses the fast method with VMaxScale set to "0.1"
                // and cleared afterwards. Later captures try TxLEQOptimzeChannelScale first and
                // fall back to the same fast autoscale when it returns false.
                if (!IsTxDone)
                {
                  TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "0.1");
                  Scope.AutoScaleFast(scale);
                  TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "");
                }
                else
                {
                  // Attempt Tx Auto Scale Optimization
                  if (!TxLEQOptimzeChannelScale(scale))
                  {
                    // Auto Scale Failed. Retry normal way.
                    TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "0.1");
                    Scope.AutoScaleFast(scale);
                    TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "");
                  }
                }
                
              }
              else
              {
                // Slow path: AutoSet each raw channel and switch them off, then switch on and
                // AutoSet each math channel, with single acquisitions between the steps.
                Thread.Sleep(2000);
                Scope.RunSingle();
                for (int i = 0; i < lRawChannel.Count; i++)
                {
                  Scope.AutoSet(lRawChannel[i].ToString());
                }
                for (int i = 0; i < lRawChannel.Count; i++)
                {
                  Scope.SwitchOff(lRawChannel[i].ToString());
                }
                Scope.RunSingle();
                for (int i = 0; i < lProcessChannel.Count; i++)
                {
                  Scope.SwitchOn(lProcessChannel[i].ToString());
                  Scope.RunSingle();
                  Scope.AutoSet(lProcessChannel[i].ToString());
                }
              }
              // Marks autoscale as done so later captures skip the 0.075 V/div preset and take the
              // optimize branch.
              FWAppObj.SetVar("TxInitialEQAutoScaleDone", "True");
            }
          }
          
          double numberofwindow = 3e6; // process 3 Mega UI
          // Example: at 16e9 the window is 187.5 us, which at 96e9 Sa/s is 18e6 samples at 18.75
          // us/div.
          double timewindow = 1.0 / PCIECEMStandardCalMethod.GetDataRate() * numberofwindow;

          iSamples = (Int64)(timewindow * freqScope);
          Scope.SetRecordLength(iSamples);
          Scope.SetHorizontalScalePerDiv(timewindow / 10); // Set Horizontal Scale
          Thread.Sleep(1000);
          
          Scope.RunSingle();
          if (iSinfiniiumScope)
          {
            Scope.Stop();
          }
          Scope.Wait();
          
          // Delay for long acq
          Thread.Sleep(3000);
          
          // Capture Response time waveform
          string filename = "TempWaveform";
          string strWaveformFileName = "TempWaveform";
          string ex = "";
          // Picks the extension by scope library. For any other library it stays empty, and since
          // EndsWith("") is true, the name gets no extension.
          if (PCIECEMStandardCalMethod.GetScopeLib() == "AgilentScope")
          {
            ex = ".bin";
          }
          else if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
          {
            ex = ".wfm";
          }
          else if (PCIECEMStandardCalMethod.GetScopeLib() == "TalterioScope")
          {
            ex = ".trc";
          }
          if (!strWaveformFileName.ToLower().EndsWith(ex))
          {
            strWaveformFileName = strWaveformFileName + ex;
          }
          
          // Path on the scope side, and the name TempWaveform is reused for every capture.
          filename = "C:\\Temp\\" + strWaveformFileName;
          FWAppObj.UpdateRunStats("Capture for Response Time Test.\n");
          // Returns a local or transferred path, or an empty string after any failure, which the
          // copies below turn into an AppFrameworkException.
          string waveformFile = SavePresetWaveform(filename, strWaveType: SubFolder, strTempFile: strWaveformFileName);

          // store in Tx Initial Folder
          string strAutoGenFileName = FWAppObj.GetProperty("DeviceType") + "_Ln00_" + strPresetIndex + "_d_acq000" + ex;
          // Names follow DeviceType_Ln00_tag_d_acq000 plus the extension: Q00 for the Tx initial
          // file and TXResponse_Q00 for both response folders.
          string strAutoGenFileNameRT = FWAppObj.GetProperty("DeviceType") + "_Ln00_TXResponse_" + strPresetIndex + "_d_acq000" + ex;

          ////////////
          // Save initial waveform to
          // Tx Initial
          ////////////
          FWDebug.PrintLine("Waveform file " + waveformFile + " saved.");
          string outputfile = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + SubFolder + "\\" + strAutoGenFileName;
          if (!Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + SubFolder))
          {
            Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + SubFolder);
          }
          FWDebug.PrintLine("Target file TxInitial: " + outputfile + ".");

          // From here on SubFolder is reused only to build the two response folder paths.
          SubFolder = "TXResponsePreset";
          string outputfileRT = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + SubFolder + "\\" + strAutoGenFileNameRT;
          if (!Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + SubFolder))
          {
            Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + SubFolder);
          }
          FWDebug.PrintLine("Target file TXResponsePreset: " + outputfileRT + ".");

          SubFolder = "TXResponseCursorPreset";
          string outputfileRTCursor = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + SubFolder + "\\" + strAutoGenFileNameRT;
          if (!Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + SubFolder))
          {
            Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + SubFolder);
          }
          FWDebug.PrintLine("Target file TXResponseCursorPreset: " + outputfileRTCursor + ".");

          try
          {
            // The same capture is copied into all three folders, overwriting older files. Copy
            // errors, such as an empty source path, stop the test with an error.
            File.Copy(waveformFile, outputfile, true);
            File.Copy(waveformFile, outputfileRT, true);
            File.Copy(waveformFile, outputfileRTCursor, true);
          }
          catch (Exception e)
          {
            throw new AppFrameworkException("Waveform capture could not be stored: " + e.Message);
          }
        }

        // Reached on every pass, offline or not: clears the link EQ variable for the current data
        // rate and writes "True" as the result.
        string strLinkEQVarTag = "Tx_Link_EQ_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
        FWAppObj.SetVar(strLinkEQVarTag, "");
        ReportModuleObj.ResultReport.WriteResult("True");
        testStatus = TestStatus.Pass;
        return TestStatus.Pass;
      }
      catch (Exception)
      {
        // Rethrows with the original stack, and the finally block below still runs as the
        // exception leaves.
        throw;
      }
      finally
      {
        // Sequencer cleanup runs only under link training automation, only when
        // DefaultLinkTrainingSequencer isn't "No", and only when both offline flags are false.
        if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
        {
          if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") == "No")
          {

          }
          else
          {
            if (!isOffline && !isOfflineMX18300)
            {
              IGenericIO SLS_BIT = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;
              // SleepTime is taken from PCIECEMComplianceTest.iQuerySleepTime before the commands
              // below are sent.
              TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", PCIECEMComplianceTest.iQuerySleepTime.ToString());
              
              // With the init sequence skipped and RetrainOnSjFreqChange "False", only the
              // training sequence is stopped.
              if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes" && FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
              {
                SLS_BIT.WriteCmd(":LTRaining:SEQuence:STOP");
                Thread.Sleep(1500);
              }
              else
              {
                // Stop PCIe Training Seqnunce (if any).
                SLS_BIT.WriteCmd(":LTRaining:SEQuence:STOP");
                Thread.Sleep(1500);
                // Full reset: disconnect and wait 12 s, query the error queue, select the PCIT
                // measurement and wait 6.5 s, then query again. That is about 24 s of waits in
                // all, and the query replies aren't used.
                SLS_BIT.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                Thread.Sleep(12000);
                SLS_BIT.Query(":SYSTEM:ERR?");
                Thread.Sleep(1500);

                Thread.Sleep(1500);
                SLS_BIT.WriteCmd(":SYSTEM:MEASURE:SELECT PCIT");
                Thread.Sleep(6500);
                SLS_BIT.Query(":SYSTEM:ERR?");
                Thread.Sleep(500);
                Thread.Sleep(500);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// When true, RunTestNew skips every scope and sequencer command and still returns Pass.
    /// </summary>
    public bool isOffline = false;

    /// <summary>
    /// Returns true without doing anything, since the capture work is in RunTestNew.
    /// </summary>
    public override bool RunTest()
    {
      return true;
    }

    public string SavePresetWaveform(string strWaveformFileName, string strWaveType, string strTempFile)
    {
      try
      {
        bool IsLocalScope = false;
        string ip = FWAppObj.GetProperty("ScopeEquipmentAddress");
        if (ip.ToUpper().Contains("LOCALHOST") || ip.Contains("127.0.0.1") || ip.ToUpper().Contains("GPIB"))
        {
          IsLocalScope = true;
        }

        string fileName = Scope.SaveWaveformFile(lProcessChannel[0], strWaveformFileName);
        string home = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strWaveType + "\\";

        FWDebug.PrintLine("\n" + fileName + " saved on Scope\n");
        RemoteClient rc = new RemoteClient();
        if (!IsLocalScope)
        {
          string strTempFilePath = home + strTempFile;
          FWDebug.PrintLine("Destination: " + strTempFilePath + "\n");
          string strProxyIP = FWAppObj.GetProperty("RemoteProxyIP");
          string strProxyPort = FWAppObj.GetProperty("RemoteProxyPort");
          string strTransferedfilename = rc.CopyRemoteFile(strProxyIP, strProxyPort, fileName, strTempFilePath);
          FWDebug.PrintLine(strTransferedfilename + " Transfered\n");
          return strTransferedfilename;
        }
        else
        {
          return fileName;
        }
      }
      catch (Exception)
      {

      }
      return "";
    }

    /// <summary>
    /// Stays "0" in this class and is read by the link training loop to end polling on the first
    /// nonzero counter.
    /// </summary>
    private string strCurrTestTagPreset = "0";
    /// <summary>
    /// Set when the user chooses Skip after cancelling during link training.
    /// </summary>
    private bool TxInitialSkipCurrentPreset = false;
  }
}
