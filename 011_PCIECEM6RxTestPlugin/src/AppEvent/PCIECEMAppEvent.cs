/*
 * Handles framework events. On application start and on property load it sets DataRate from the
 * application name and applies test-visibility filters. On run start it configures BERT and scope
 * properties and checks the BERT application type. On test-group and test start it checks that a
 * SigTest folder exists. On run end or user stop it shuts down instruments and external processes.
 * The filters read shared property values, so FilterDeviceTypeTestList and
 * FilterEyeCalibrationMethod run both from FilterTest at load time and again whenever the matching
 * control changes.
 */
using System;
using AppFrameWork;
using System.IO;
using System.Threading;
using AppFrameWork.DebugConsole;
using System.Diagnostics;
namespace PCIECEM6RxTestPlugin.AppEvent
{
	/// <summary>
	/// Extends IxraTra.SinkTestAppEvent and, in almost every override, still calls the base
	/// handler, either before or after its own work.
	/// </summary>
	class PCIECEMAppEvent:IxraTra.SinkTestAppEvent
	{
		/// <summary>
		/// Kills every process whose lowercased name contains "seasim" or "sigtest" before handing
		/// the stop to the base class.
		/// </summary>
		public override void OnUserStopped()
		{

			Process[] processlist = Process.GetProcesses();

			foreach (Process theprocess in processlist)
			{
				// Each kill is wrapped on its own, so a process that has already exited or refuses
				// access does not stop the loop over the rest.
				try
				{
					if (theprocess.ProcessName.ToLower().IndexOf("seasim") >=0||
						theprocess.ProcessName.ToLower().IndexOf("sigtest") >=0)

					theprocess.Kill();
				}
				catch(Exception)
				{

				}
				
			}
			base.OnUserStopped();
		}
		/// <summary>
		/// HideTest(name, true) hides a test and false shows it; calibrations for an add-in card
		/// and for a system device are mutually exclusive here.
		/// </summary>
		public void FilterDeviceTypeTestList()
		{
			
			if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
			{
				FWAppObj.HideTest("AICFinalEyeCalibration", false);
				FWAppObj.HideTest("SystemFinalEyeCalibration", true);
				FWAppObj.HideTest("TxInitialLinkEQTestGroup", false);
				FWAppObj.HideTest("TxInitialLinkEQ", false);
				
				
			}
			else
			{
				FWAppObj.HideTest("AICFinalEyeCalibration", true);
				FWAppObj.HideTest("SystemFinalEyeCalibration", false);
				FWAppObj.HideTest("TxInitialLinkEQTestGroup", true);
				FWAppObj.HideTest("TxInitialLinkEQ", true);
			}
			// These three calibrations are hidden regardless of device type.
			FWAppObj.HideTest("PreshootCalibration", true);
			FWAppObj.HideTest("PreShoot2Calibration", true);
			FWAppObj.HideTest("DeEmphasisCalibration", true);

			// Cleared first so ScopeSetupType holds "ATIScope" only when both the Dual ATI
			// property and the scope library check match; in every other case it stays empty.
			FWAppObj.SetVar("ScopeSetupType", "");
			
			if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
			{
				if(PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
				{
					FWAppObj.SetVar("ScopeSetupType", "ATIScope");
				}

				
			}
			

			if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
			{
				FWAppObj.SetVar("ConnectionDiagramDevicePrefix", "AIC");
			}
			else
			{
				FWAppObj.SetVar("ConnectionDiagramDevicePrefix", "SYSTEM");
			}

		}

		#region Event


		/// <summary>
		/// The base handler runs first; the rest is instrument cleanup, and any exception in it is
		/// swallowed.
		/// </summary>
		public override void OnRunEnded()
		{
			base.OnRunEnded();
			


			
			try
			{
				// The sequencer is stopped and disconnected only when both the RunningRXLEQ
				// variable and the DefaultLinkTrainingSequencer property are "Yes"; the sleeps of
				// 1.5 s and 5 s give the instrument time between and after the commands.
				if (FWAppObj.GetVar("RunningRXLEQ") == "Yes")
				{
					if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") == "Yes")
					{
						IGenericIO LinkTrainingSequence =
						(IGenericIO)TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");
						LinkTrainingSequence.WriteCmd(":LTRaining:SEQuence:STOP");
						Thread.Sleep(1500);
						LinkTrainingSequence.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
						Thread.Sleep(5000);
					}
				}
				
				IBertScope Bert =
				(IBertScope)TestEquipmentObj.Equipment.GetEquipment("BERT");

				// The stop state is read before CancelStopTestAction clears it, so that after the
				// BERT output-off command a pending user stop can be raised again with StopTest.
				bool stopFlow = RunTestObj.RunTestPanel.IsStopped();
				FWAppObj.CancelStopTestAction();
				((IGenericIO)Bert).WriteCmd(":SOURce:OUTPut:ASET OFF");
				if (stopFlow)
				{
					FWAppObj.StopTest();
				}
				
			}
			catch (Exception)
			{
				//Ignore exception on all bert
			}
		}

		public override void OnRunStarted()
		{
			// For Gen6_64G the per-test variable named "<current tag>_EnablePAM4" is set, and the
			// BERT modulation is switched to PAM4.
			if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
			{
				FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "_EnablePAM4", "True");
			}
			if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
			{
				TestEquipmentObj.Equipment.GetEquipment("BERT").SetEquipmentProperty("ModulationType", "PAM4");
			}

			// auto-detection of BERT application mode

			if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
			{
				// With the library selected by BERTLib, the BERT is asked for its application
				// type, and a reply lacking "PCIE_PAM4" triggers the prompt below.
				string apptype = TestEquipmentObj.Equipment.GetEquipment("BERT").Query(":SYSTem:APPLication:TYPE?");

				if (apptype.Contains("PCIE_PAM4") == false)
				{
					string retval =
						FWAppObj.ShowMessage("Please change BERT Application Type to BERT for PCIe", "BERT Application Type",
						                     "AbortRetryIgnore");

					// Retry re-queries only once and throws if the type is still wrong. Abort
					// throws at once. Any other reply, such as Ignore, clears ModulationType and
					// lets the run continue.
					if (retval == "Retry")
					{
						apptype = TestEquipmentObj.Equipment.GetEquipment("BERT").Query(":SYSTem:APPLication:TYPE?");

						if (apptype.Contains("PCIE_PAM4") == false)
						{
							throw new AppFrameworkException("Please change BERT Application Type to BERT for PCIe and try again.");
						}
					}
					else if (retval == "Abort")
					{
						throw new AppFrameworkException("Please change BERT Application Type to BERT for PCIe and try again.");
					}
					else
					{
						TestEquipmentObj.Equipment.GetEquipment("BERT").SetEquipmentProperty("ModulationType","");
					}
				}
			}

			//test calibration in progress = false
			FWAppObj.SetVar("TP2CalibrationInProgress","");

			//Scope Setup
			if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
			{
                // ScopeSetupType may also have been set from FilterDeviceTypeTestList; here it is
                // only set, never cleared, when the scope library matches.
                if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
                {
                    FWAppObj.UpdateRunStats("Setting UP ATI configuration\n");
                    FWAppObj.SetVar("ScopeSetupType", "ATIScope");
                }
                    
				TestEquipmentObj.Equipment.GetEquipment("Scope").
					SetEquipmentProperty("BeltaraScopeSetup","Dual ATI");
			}
				
			else
				TestEquipmentObj.Equipment.GetEquipment("Scope").
					SetEquipmentProperty("BeltaraScopeSetup","Single");

			// Per-run variables are reset here so values left from an earlier run do not carry
			// over.
			FWAppObj.SetVar("CurrentMarginSJFreq", "");
			// set the isi to none
			FWAppObj.SetProperty("ISIGeneratorChoices","None");

            FWAppObj.SetVar("TP3BertInitDone", "False");
			
			if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
			{
				FWAppObj.SetVar("ConnectionDiagramDevicePrefix", "AIC");
			}
			else
			{
				FWAppObj.SetVar("ConnectionDiagramDevicePrefix", "SYSTEM");
			}

			// deembedding setting is not being used
			FWAppObj.SetProperty("EnableDeEmbedding", "False");
			// set to quickgpib is true by default
			TestEquipmentObj.Equipment.GetEquipment("BERT").SetEquipmentProperty("QuickGPIB","True");
			

			TestEquipmentObj.Equipment.GetEquipment("Scope").
				SetEquipmentProperty("ScreenShotType", "GRAT");
			FWAppObj.SetProperty("BeltaraATI_Acquisition", "");

			FWAppObj.SetProperty("presetcalibration_measurement", "Error and Gain Feedback");
			FWAppObj.SetProperty("ReportValueOverride","False");
			// The base handler is called last, after all properties and equipment settings for the
			// run are in place.
			base.OnRunStarted();
		}

		

		/// <summary>
		/// For the two calibration groups, the code picks which version property names the SigTest
		/// install and then checks that its folder exists.
		/// </summary>
		public override void OnTestGroupChanged(string strTestGroup)
		{
			//if test group is tp1 check for sigtest path

			if(strTestGroup == "TP1CalGroup" || strTestGroup == "LongChannelCalibrationGroup")
			{
				// Gen4SigTestVersion is the default. A "5.0" application uses Gen5SigTestVersion,
				// or SJRJSigTestVersion for TP1CalGroup when that property is non-empty. For
				// example, a "5.0" app in TP1CalGroup with SJRJSigTestVersion "6.0" checks
				// "C:\Program Files\SigTest 6.0".
				string sigtestversion = "Gen4SigTestVersion";

				if (FWAppObj.GetAppName().Contains("5.0"))
				{
					sigtestversion = "Gen5SigTestVersion";

					if (strTestGroup == "TP1CalGroup")
					{
						if (!string.IsNullOrEmpty(FWAppObj.GetProperty("SJRJSigTestVersion")))
						{
							sigtestversion = "SJRJSigTestVersion";
						}
					}
				}

				// Applications whose name contains neither "4.0" nor "5.0" skip the folder check
				// entirely.
				if (FWAppObj.GetAppName().Contains("4.0")  || FWAppObj.GetAppName().Contains("5.0") )
				{
					bool exist = false;

					// Both the 64-bit and x86 Program Files folders are accepted; the path is
					// "SigTest " followed by the chosen property's value.
					if(Directory.Exists("C:\\Program Files\\SigTest " + FWAppObj.GetProperty(sigtestversion)))
					{
						exist = true;
					}
						else if(Directory.Exists("C:\\Program Files (x86)\\SigTest " + FWAppObj.GetProperty(sigtestversion)))
					{
						exist = true;
					}

                    if(PCIECEMStandardCalMethod.IsSigTest6 == true)
                    {
                        if (Directory.Exists("C:\\Program Files\\SigTest " + FWAppObj.GetProperty(sigtestversion)))
                        {
                            exist = true;
                        }  
                    }

					// The exception stops the group change before the base handler runs.
					if(!exist)
					{
						throw new AppFrameworkException
							("Sigtest version "+ FWAppObj.GetProperty(sigtestversion) + 
							" cannot be found. " + 
							"Please install sigtest and rerun");
					}
				}
			}

			base.OnTestGroupChanged(strTestGroup);
		}

		public override void OnTestConditionChanged()
		{
			base.OnTestConditionChanged();
		}

		/// <summary>
		/// DataRate is derived from the application name, checked in order "4.0", "5.0", "6.0",
		/// falling back to Gen3_8G; a name containing both "4.0" and "5.0" gets Gen4_16G.
		/// </summary>
		public override void OnAppStarted()
		{
			try
			{
				base.OnAppStarted();

				
				if (FWAppObj.GetAppName().Contains("4.0"))
				{
					FWAppObj.SetProperty("DataRate","Gen4_16G");
				}
				else if (FWAppObj.GetAppName().Contains("5.0"))
				{
					FWAppObj.SetProperty("DataRate", "Gen5_32G");
				}
				else if (FWAppObj.GetAppName().Contains("6.0"))
				{
					FWAppObj.SetProperty("DataRate", "Gen6_64G");
				}
				else
				{
					FWAppObj.SetProperty("DataRate","Gen3_8G");
				}
			}
			catch(Exception ex)
			{
				FWDebug.PrintErr(ex.Message);
			}
			finally
			{
				if (FWAppObj.GetAppName().Contains("4.0"))
				{
					FWAppObj.SetProperty("DataRate","Gen4_16G");
				}
				else if (FWAppObj.GetAppName().Contains("5.0"))
				{
					FWAppObj.SetProperty("DataRate", "Gen5_32G");
				}
				else if (FWAppObj.GetAppName().Contains("6.0"))
				{
					FWAppObj.SetProperty("DataRate", "Gen6_64G");
				}
				else
				{
					FWAppObj.SetProperty("DataRate","Gen3_8G");
				}
			
			}

			// Startup defaults for scope setup, connection prefix and calibration method; any
			// failure here is ignored.
			try
			{
				FWAppObj.SetVar("ScopeSetupType", "");
				if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
				{
                    if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
                    {
                        FWAppObj.SetVar("ScopeSetupType", "ATIScope");
                    }
				}
                
				if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
				{
					FWAppObj.SetVar("ConnectionDiagramDevicePrefix", "AIC");
				}
				else
				{
					FWAppObj.SetVar("ConnectionDiagramDevicePrefix", "SYSTEM");
				}
				
				FWAppObj.SetProperty("RemoteSigtest","False");

				FWAppObj.SetProperty("EyeCalibrationMethod", "Seasim");

                FWAppObj.HideTest("TxEQ_Q0Capture", true);
			}
			catch (System.Exception)
			{
					
			}
		}

		/// <summary>
		/// Runs after a property set is loaded, so the DataRate mapping, the visibility filters and
		/// the fixed values below override whatever the loaded file contained.
		/// </summary>
		public override void OnPropertiesLoaded()
		{
			try
			{
				base.OnPropertiesLoaded();
				
			}
			catch (System.Exception)
			{
				
			}

			if (FWAppObj.GetAppName().Contains("4.0"))
			{
				FWAppObj.SetProperty("DataRate","Gen4_16G");
			}
			else if (FWAppObj.GetAppName().Contains("5.0"))
			{
				FWAppObj.SetProperty("DataRate", "Gen5_32G");
			}
			else if (FWAppObj.GetAppName().Contains("6.0"))
			{
				FWAppObj.SetProperty("DataRate", "Gen6_64G");
			}
			else
			{
				FWAppObj.SetProperty("DataRate","Gen3_8G");
			}

			// Reapplies visibility from the newly loaded properties.
			FilterTest();

			try
			{
				// These values are forced on every load, replacing any saved value.
				FWAppObj.SetProperty("NumberOfUI","2000000");
				FWAppObj.SetProperty("ISIScanRange","33");

				FWAppObj.SetProperty("SeasimTemplate", "pcie-gen6-long_fineADC.inc");
			}
			catch(Exception)
			{
					
			}

		}


		/// <summary>
		/// The two try blocks are separate so that an exception in the first group of handlers does
		/// not skip the second; the base handler runs after both.
		/// </summary>
		public override void OnControlChanged(string strControlName)
		{

			try
			{
				if (strControlName == "PCIEDebugMode")
				{
					if (FWAppObj.GetProperty(strControlName) == "True")
					{
						FWAppObj.HideTest("ISICalibration", false);

					}
					else
					{
						FWAppObj.HideTest("ISICalibration", true);

					}
				}
				// A change to either DeviceType or TektronixScopeType reruns the full device
				// filter, since both feed it.
				if (strControlName == "DeviceType" ||
					strControlName == "TektronixScopeType")
				{
					FilterDeviceTypeTestList();
				}
			}
			catch (System.Exception)
			{
					
			}


			try
			{
				
				if (strControlName == "EyeCalibrationMethod")
				{
					FilterEyeCalibrationMethod();
				}
				// TxEQ_Q0Capture is visible only while TxEQ_Q0_ManualCapture is "True";
				// OnAppStarted hides it at startup.
				if(strControlName == "TxEQ_Q0_ManualCapture")
				{
                    if(FWAppObj.GetProperty("TxEQ_Q0_ManualCapture") == "True")
                    {
                        FWAppObj.HideTest("TxEQ_Q0Capture", false);
                    }
                    else
                    {
                        FWAppObj.HideTest("TxEQ_Q0Capture", true);
                    }
				}

			}
			catch(Exception)
			{
				
			}
			base.OnControlChanged(strControlName);
		}

		/// <summary>
		/// Exactly one of the two eye calibrations is visible: "Seasim" shows SeasimCalibration,
		/// and any other value, including empty, shows SigtestCalibration.
		/// </summary>
		public void FilterEyeCalibrationMethod()
		{
			if(FWAppObj.GetProperty("EyeCalibrationMethod")=="Seasim")
			{
				FWAppObj.HideTest("SeasimCalibration",false);
				FWAppObj.HideTest("SigtestCalibration",true);
			}
			else
			{
				FWAppObj.HideTest("SeasimCalibration",true);
				FWAppObj.HideTest("SigtestCalibration",false);
			}

		}

		/// <summary>
		/// Each filter sits in its own try block, so a failure in one still lets the later filters
		/// run.
		/// </summary>
		public void FilterTest()
		{
			try
			{
				if (FWAppObj.GetProperty("PCIEDebugMode") == "True")
				{
					FWAppObj.HideTest("ISICalibration", false);
				
				}
				else
				{
					FWAppObj.HideTest("ISICalibration", true);
				
				}
			}
			catch (System.Exception)
			{
					
			}

			try
			{
				FilterDeviceTypeTestList();
			}
			catch (System.Exception)
			{
					
			}

			try
			{	
				FilterEyeCalibrationMethod();
			}
			catch(Exception)
			{
				
			}

		}

		/// <summary>
		/// The SigTest check runs only for Gen6_64G, and only after the base handler; an exception
		/// from it stops the test from starting.
		/// </summary>
		public override void OnTestStarted(string strTestTag)
		{
			base.OnTestStarted(strTestTag);

			if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
			{
				CheckSigTestExist(strTestTag);
			}
		}

		public override void OnTestEnded(string strTestTag)
		{

			base.OnTestEnded(strTestTag);
		}

		/// <summary>
		/// Returns false whenever it returns; the outcome reaches the caller only as a thrown
		/// exception. Any other exception inside is swallowed.
		/// </summary>
		private bool CheckSigTestExist(string strTestTag)
		{
			try
			{
				string currenttestTag = FWAppObj.GetCurrentTestTag();

				// Tags containing any of these substrings skip the check.
				if (strTestTag.IndexOf("DMCalibration") >= 0 ||
					strTestTag.IndexOf("CMCalibration") >= 0 ||
					strTestTag.IndexOf("Seasim") >= 0 ||
					strTestTag.IndexOf("PCIECEM_RxSjMarginSearchTest") >= 0 ||
					strTestTag.IndexOf("PCIECEM_RxComplianceTest") >= 0)
				{

				}
				else
				{
					// Both version properties are checked independently with the same rule, so a
					// user may be prompted twice.
					string readSigVersion = FWAppObj.GetProperty("SJRJSigTestVersion");

					string readSigGen6Version = FWAppObj.GetProperty("Gen6SigTestVersion");

					if (readSigVersion != "")
					{
						// A version starting with "6", such as "6.1", maps to "C:\Program
						// Files\SigTest 6.1". A missing folder asks Yes/No, and No stops the test.
						// A version not starting with "6" only shows a warning and the test
						// continues.
						if (readSigVersion.Substring(0, 1) == "6")
						{
							string G6SigTestPath = "C:\\Program Files\\SigTest " + readSigVersion;

							if (!Directory.Exists(G6SigTestPath))
							{
								string response =
									FWAppObj.ShowMessage(
										"SigTest version " + readSigVersion +
										" installation files/folder cannot be found in this PC. " +
										"Do you wish to continue the Calibration? ", "Sigtest Error", "YesNo");

								if (response == "No")
								{
									throw new AppFrameworkException("Test Stop Now");
								}
							}
						}
						else
						{
							FWAppObj.ShowMessage("Please select correctly the Sigtest Version. Sigtest 6 is required for PCIe Gen6.",
												 "Sigtest Error", "OK");
						}


					}
					if (readSigGen6Version != "")
					{
						if (readSigGen6Version.Substring(0, 1) == "6")
						{
							string G6SigTestPath = "C:\\Program Files\\SigTest " + readSigGen6Version;

							if (!Directory.Exists(G6SigTestPath))
							{
								string response =
									FWAppObj.ShowMessage(
										"SigTest version " + readSigGen6Version +
										" installation files/folder cannot be found in this PC. " +
										"Do you wish to continue the Calibration? ", "Sigtest Error", "YesNo");

								if (response == "No")
								{
									throw new AppFrameworkException("Test Stop Now");
								}
							}
						}
						else
						{
							FWAppObj.ShowMessage("Please select correctly the Sigtest Version. Sigtest 6 is required for PCIe Gen6.",
												 "Sigtest Error", "OK");
						}


					}
				}
			}
			catch (Exception ex)
			{
				// The internal "Test Stop Now" exception is caught here and thrown again with a
				// message telling the user to install the correct version.
				if (ex.Message == "Test Stop Now")
				{
					throw new AppFrameworkException("Please install the correct SigTest version. Test Stop Now");
				}
			}
			return false;
		}
		#endregion

	}
}
