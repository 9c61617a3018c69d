using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using System.IO;
using IxraTra;
using IxraTra.TestImplementation;
using System.Collections;
using EquipmentLib;
using debug = AppFrameWork.DebugConsole.FWDebug;


namespace PCIECEM6RxTestPlugin
{
 
    public partial class PCIECEMStandardCalMethod : CalMethod
    {
        public List<double> GetNSigTestMeasurementsParellel(string strMeasurementType, string TemplateFile, bool SpecifyRj, double dRjValue, double dUILength, int iCount, bool Acquire = true)
        {
            try
            {

                lSigParellelResult = new List<double>[iCount];
                lLastImage = new string[iCount];
                lSigObject = new ISigTestMethod[iCount];



                List<string> lWaveformFileName = new List<string>();


                String path = FWAppObj.GetAppAppDataPath() + "\\Waveform\\";
                string sFileName = "TempWaveform";
                string strWaveformPath = "";


                if (!Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);

                }

                if (Acquire == true)
                {
                    // Before a new capture, every file whose name contains TempWaveform, in any
                    // letter case, is deleted. This keeps stale captures from being reused by
                    // index later.
                    string[] filePaths = System.IO.Directory.GetFiles(path);
                    foreach (string filePath in filePaths)
                    {
                        string sBaseFileName = Path.GetFileName(filePath);
                        if (sBaseFileName.ToUpper().Contains(sFileName.ToUpper()))
                            File.Delete(filePath);

                    }





                    for (int x = 0; x < iCount; x++)
                    {
                        FWAppObj.SetCheckCancelPoint();
                        FWAppObj.UpdateRunStats("Initializing Sigtest\n");

                        IOscilloscope cScopeObj = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                        // UI here is the capture window in seconds: one unit interval (1 / data
                        // rate) times dUILength. For example, at 32e9 and 1e6 UI it is about 31.25
                        // microseconds, spread across 10 divisions.
                        double UI = (1 / GetDataRate()) * dUILength;
                        cScopeObj.SetHorizontalScalePerDiv(UI / 10);
                        // The requested sample rate is five samples per unit interval.
                        double sRate = GetDataRate() * 5;
                        cScopeObj.SetSampleRate(sRate);

                        double actualRate = cScopeObj.GetSampleRate();
                        cScopeObj.SetBandwidth(ScopeBandwidth);

                        // The record length comes from the sample rate the scope reports after
                        // setting it, not from the requested rate. So actualRate * UI is the
                        // number of samples that fills the capture window.
                        cScopeObj.SetRecordLength((long)(actualRate * UI));
                        // Sample rate and bandwidth are set again after the record length, so a
                        // scope that changed them while the record length was applied gets them
                        // back.
                        cScopeObj.SetSampleRate(sRate);
                        cScopeObj.SetBandwidth(ScopeBandwidth);
                        cScopeObj.RunSingle();
                        // The fixed pauses around Wait give the scope time to arm and then to
                        // settle before the waveform is saved.
                        Thread.Sleep(1000);
                        cScopeObj.Wait();
                        Thread.Sleep(1000);
                        FWAppObj.UpdateRunStats("Saving waveform file: " + sFileName + x.ToString() + "\n");

                        strWaveformPath = cScopeObj.SaveWaveformToLocal(lProcessChannel[0], sFileName + x.ToString());
                        if (!File.Exists(strWaveformPath))
                            throw new Exception("Error in capturing waveform during Sigtest measurement");

                        lWaveformFileName.Add(strWaveformPath);

                    }

                }
                else
                {

                    // Reuse mode rebuilds the names that capture produced, TempWaveform0..N-1. The
                    // extension depends on the scope library and is .wfm for BeltaraScope. The files
                    // are not checked for existence here.
                    for (int x = 0; x < iCount; x++)
                    {
                        string strFileExt = ".bin";
                        if(GetScopeLib() == BeltaraScope) { strFileExt = ".wfm"; }
                        strWaveformPath = Path.Combine(path, sFileName + x.ToString() + strFileExt);
                        lWaveformFileName.Add(strWaveformPath);
                    }
                }

                
                int iProcessCount = 4;
                try
                {
                    // If the property is missing or does not parse, the default of 4 stays in
                    // place.
                    iProcessCount = int.Parse(FWAppObj.GetProperty("MaxThreadSpawn"));
                }
                catch (Exception) { }

                List<Task> lSigTestTask = new List<Task>();
                for (int i = 0; i < iCount; i++)
                {
                    // This copies the loop variable into a fresh local for each pass, so every
                    // task captures its own index and not the shared i.
                    int iTempInt = int.Parse(i.ToString());
                    // Tasks start in batches of iProcessCount. Each new batch waits until every
                    // task of the batch before it has finished. With a count of 4 and 10
                    // waveforms, the batches are 0-3, 4-7 and 8-9. A MaxThreadSpawn value of 0
                    // makes this modulo throw.
                    if (i % iProcessCount == 0)
                    {
                        if (i != 0)//wait for the remaining thread senmd done
                        {
                            Task.WaitAll(lSigTestTask.ToArray());
                            Thread.Sleep(1000);
                        }

                        lSigTestTask = new List<Task>();
                    }
                    FWAppObj.UpdateRunStats("Launch Sigtest " + i.ToString() + "\n");

                    Task oTempTask = Task.Run(() => RunSigTestOnly(TemplateFile, lWaveformFileName[iTempInt], SpecifyRj, dRjValue, strMeasurementType, iTempInt));
                 
                    if (oTempTask == null)
                    {
                        FWAppObj.UpdateRunStats("Sigtest "+ i.ToString() + "not started.\n");
                    }
                    
                    // Starting each run 4 seconds after the one before spaces out the launches of
                    // the external tool within a batch.
                    Thread.Sleep(4000);
                    lSigTestTask.Add(oTempTask);

                    Thread.Sleep(200);
                }

                Task.WaitAll(lSigTestTask.ToArray());


                List<double> lTemp = new List<double>();
                List<double> lHorTemp = new List<double>();
                List<double> lVertTemp = new List<double>();
                List<double> lSubTemp = new List<double>();
                for (int i = 0; i < iCount; i++)
                {

                    debug.PrintLine("Complete assigning sig result " + i.ToString());
                    // After the loop these hold the image and object of the last run, so later
                    // code sees only run iCount-1.
                    strLastSigTestImage = lLastImage[i];
                    oLastSigTestMeas = lSigObject[i];


                    try
                    {
                        // Only runs with at least two result items take part in the median filter.
                        // The index stays paired, because item 0 and item 1 of each run are added
                        // together.
                        if (lSigParellelResult[i].Count >= 2)
                        {
                            lHorTemp.Add(lSigParellelResult[i][0]);
                            lSubTemp.Add(lSigParellelResult[i][1]);

                        }
                    }
                    catch (Exception exT) { }

                    debug.PrintLine("Complete assigning sig result Image " + i.ToString());
                    // Run 0 fixes how many result items there are. A later run with more items
                    // than run 0 throws on lTemp[k], and that exception reaches the outer catch.
                    for (int k = 0; k < lSigParellelResult[i].Count; k++)
                    {
                        if (i == 0)
                        {
                            debug.PrintLine("SigResult " + i.ToString() + " " + k.ToString());
                            lTemp.Add(lSigParellelResult[i][k]);
                        }
                        else
                        {
                            debug.PrintLine("Sum SigResult " + i.ToString() + " " + k.ToString());
                            lTemp[k] = lTemp[k] + lSigParellelResult[i][k];
                        }

                    }





                }

                debug.PrintLine("All permutation completed");

                for (int i = 0; i < lTemp.Count; i++)
                {

                    // This divides by iCount, not by the number of runs that returned values, so
                    // runs with fewer items pull the average toward zero. For example, sums of 30
                    // over 3 runs give 10.
                    lTemp[i] = lTemp[i] / iCount;
                    debug.PrintLine("Final Result " + i.ToString() + "= " + lTemp[i].ToString());
                }



                bool bUSeMedian = true;


                if (bUSeMedian)
                {
                    try
                    {
                        List<double> lTempHorRes = new List<double>();
                        List<double> lTempVertRes = new List<double>();

                        for (int i = 0; i < lHorTemp.Count; i++)
                        {
                            // The copies are sorted for the median while lHorTemp and lSubTemp
                            // keep their run order. That order lets index i still pair item 0 and
                            // item 1 of the same run in the filter below.
                            lTempHorRes.Add(lHorTemp[i]);
                            lTempVertRes.Add(lSubTemp[i]);
                        }

                        lTempVertRes.Sort();
                        lTempHorRes.Sort();

                        // Count / 2 is integer division, so an even count takes the upper of the
                        // two middle values. With 4 sorted values it picks index 2. An empty list
                        // throws here, and the catch below then leaves lTemp as the plain
                        // averages.
                        double medianVH = lTempVertRes[lTempVertRes.Count / 2];
                        double medianHW = lTempHorRes[lTempHorRes.Count / 2];

                        debug.PrintLine("EW Median = " + medianVH.ToString());
                        debug.PrintLine("EH Median = " + medianHW.ToString());

                        int iTotalFilteredCount = 0;
                        double TotalVH = 0.0;
                        double TotalHW = 0.0;

                        for (int i = 0; i < lSubTemp.Count; i++)
                        {

                            // This keeps only runs where item 1 is at least 1 and within 5 of its
                            // median. The same run is then checked on item 0, which must be at
                            // least 0.001 and within 0.008 of its own median. For example, with a
                            // median of 20, values of 14 or 26 are dropped and 16 is kept.
                            if (lSubTemp[i] < 1 || Math.Abs(lSubTemp[i] - medianVH) > 5)
                                continue;
                            if (lHorTemp[i] < 0.001 || Math.Abs(lHorTemp[i] - medianHW) > 0.008)
                                continue;
                          

                            // The sum of lHorTemp goes into TotalVH and the sum of lSubTemp into
                            // TotalHW. So lTemp[0] ends up as the filtered mean of result item 0
                            // and lTemp[1] as the mean of result item 1, matching the lists they
                            // were paired from.
                            TotalVH += lHorTemp[i];
                            TotalHW += lSubTemp[i];
                            iTotalFilteredCount++;

                        }

                        if (iTotalFilteredCount == 0)
                        {
                            lTemp[0] = 0.0;
                            lTemp[1] = 0.0;
                        }
                        else
                        {
                            lTemp[0] = (TotalVH / iTotalFilteredCount);
                            lTemp[1] = (TotalHW / iTotalFilteredCount);
                        }

                        debug.PrintLine("Final EH  = " + lTemp[0].ToString());
                        debug.PrintLine("Final EW = " + lTemp[1].ToString());
                    }
                    catch (Exception exT)
                    {

                    }
                }

                return lTemp;
            }
            catch (Exception ex)
            {
                debug.PrintLine("GetNSigTestMeasurementsParellel: Error in running parellel sigtest. " + ex.Message);
                // Every failure reaches the caller wrapped as AppFrameworkException carrying only
                // the message text.
                throw new AppFrameworkException(ex.Message);
            }

        }

        /// <summary>
        /// This method shares its capture and reuse steps with GetNSigTestMeasurementsParellel2.
        /// When existingWaveforms is given and Acquire is false, that list is used as it stands, so
        /// its length can differ from iCount.
        /// </summary>
        public List<double> GetNSigTestMeasurementsParellelPhoenix(string strMeasurementType, string TemplateFile, bool SpecifyRj, double dRjValue, double dUILength, int iCount, bool Acquire = true,
            List<string> existingWaveforms = null, Action<int> onStart = null, Action<int, IEnumerable<double>, IDictionary<string, string>> onComplete = null)
        {
            try
            {
                lLastImage2 = new string[iCount];
                lSigObject2 = new ISigTestMethod[iCount];



                List<string> lWaveformFileName = new List<string>();


                String path = FWAppObj.GetAppAppDataPath() + "\\Waveform\\";
                string sFileName = "TempWaveform";
                string strWaveformPath = "";


                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);

                }

                if (Acquire == true)
                {
                    string[] filePaths = System.IO.Directory.GetFiles(path);
                    foreach (string filePath in filePaths)
                    {
                        string sBaseFileName = Path.GetFileName(filePath);
                        if (sBaseFileName.ToUpper().Contains(sFileName.ToUpper()))
                            File.Delete(filePath);

                    }

                    for (int x = 0; x < iCount; x++)
                    {
                        FWAppObj.SetCheckCancelPoint();
                        FWAppObj.UpdateRunStats("Initializing Sigtest\n");

                        IOscilloscope cScopeObj = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                        double UI = (1 / GetDataRate()) * dUILength;
                        cScopeObj.SetHorizontalScalePerDiv(UI / 10);
                        double sRate = GetDataRate() * 5;
                        cScopeObj.SetSampleRate(sRate);

                        double actualRate = cScopeObj.GetSampleRate();
                        cScopeObj.SetBandwidth(ScopeBandwidth);

                        // This sets the record length from the requested rate sRate, not from the
                        // rate the scope reported back.
                        cScopeObj.SetRecordLength((long)(sRate * UI));
                        cScopeObj.SetSampleRate(sRate);
                        cScopeObj.SetBandwidth(ScopeBandwidth);
                        cScopeObj.RunSingle();
                        Thread.Sleep(1000);
                        cScopeObj.Wait();
                        Thread.Sleep(1000);
                        FWAppObj.UpdateRunStats("Saving waveform file: " + sFileName + x.ToString() + "\n");

                        strWaveformPath = cScopeObj.SaveWaveformToLocal(lProcessChannel[0], sFileName + x.ToString());
                        if (!File.Exists(strWaveformPath))
                            throw new Exception("Error in capturing waveform during Sigtest measurement");

                        lWaveformFileName.Add(strWaveformPath);

                    }

                }
                else if(existingWaveforms == null)
                {

                    for (int x = 0; x < iCount; x++)
                    {
                        string strFileExt = ".bin";
                        if (GetScopeLib() == BeltaraScope) { strFileExt = ".wfm"; }
                        strWaveformPath = Path.Combine(path, sFileName + x.ToString() + strFileExt);
                        lWaveformFileName.Add(strWaveformPath);
                    }
                }
                else
                {
                    // The caller's list is used directly, not copied.
                    lWaveformFileName = existingWaveforms;
                    lLastImage2 = new string[existingWaveforms.Count];
                    lSigObject2 = new ISigTestMethod[existingWaveforms.Count];
                }

                int iProcessCount = 4;
                try
                {
                    iProcessCount = int.Parse(FWAppObj.GetProperty("MaxThreadSpawn"));
                }
                catch { }

                // Both parallel classes take the same batch size, and RunNSigTest batches on
                // ParallelSigTest.ParallelProcessCount.
                ParallelSigTest.ParallelProcessCount = iProcessCount;
                ParallelSigTestPhoenix.ParallelProcessCount = iProcessCount;

                return RunNSigTest(lWaveformFileName, strMeasurementType, TemplateFile, SpecifyRj, dRjValue, onStart, onComplete);
            }
            catch (Exception ex)
            {
                debug.PrintLine("GetNSigTestMeasurementsParellelPhoenix: Error in running parellel sigtest");
                throw new AppFrameworkException(ex.Message);
            }
        }

        public List<double> GetNSigTestMeasurementsParellel2(string strMeasurementType, string TemplateFile, bool SpecifyRj, double dRjValue, double dUILength, int iCount, bool Acquire = true,
            List<string> existingWaveforms = null, Action<int> onStart = null, Action<int, IEnumerable<double>, IDictionary<string, string>> onComplete = null)
        {
            try
            {


                lLastImage2 = new string[iCount];
                lSigObject2 = new ISigTestMethod[iCount];


                List<string> lWaveformFileName = new List<string>();


                string path = FWAppObj.GetAppAppDataPath() + "\\Waveform\\";
                string sFileName = "TempWaveform";
                string strWaveformPath = "";


                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);

                }

                if (Acquire)
                {
                    string[] filePaths = Directory.GetFiles(path);
                    foreach (string filePath in filePaths)
                    {
                        string sBaseFileName = Path.GetFileName(filePath);
                        if (sBaseFileName.ToUpper().Contains(sFileName.ToUpper()))
                            File.Delete(filePath);

                    }

                    for (int x = 0; x < iCount; x++)
                    {
                        FWAppObj.SetCheckCancelPoint();
                        FWAppObj.UpdateRunStats("Initializing Sigtest\n");

                        IOscilloscope cScopeObj = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                        double UI = (1 / GetDataRate()) * dUILength;
                        cScopeObj.SetHorizontalScalePerDiv(UI / 10);
                        double sRate = GetDataRate() * 5;
                        cScopeObj.SetSampleRate(sRate);

                        double actualRate = cScopeObj.GetSampleRate();
                        cScopeObj.SetBandwidth(ScopeBandwidth);

                        cScopeObj.SetRecordLength((long)(sRate * UI));
                        cScopeObj.SetSampleRate(sRate);
                        cScopeObj.SetBandwidth(ScopeBandwidth);
                        cScopeObj.RunSingle();
                        Thread.Sleep(1000);
                        cScopeObj.Wait();
                        Thread.Sleep(1000);
                        FWAppObj.UpdateRunStats("Saving waveform file: " + sFileName + x.ToString() + "\n");

                        strWaveformPath = cScopeObj.SaveWaveformToLocal(lProcessChannel[0], sFileName + x.ToString());
                        if (!File.Exists(strWaveformPath))
                            throw new Exception("Error in capturing waveform during Sigtest measurement");

                        lWaveformFileName.Add(strWaveformPath);

                    }

                }
                else if (existingWaveforms == null)
                {

                    for (int x = 0; x < iCount; x++)
                    {
                        string strFileExt = ".bin";
                        if (GetScopeLib() == BeltaraScope) { strFileExt = ".wfm"; }
                        strWaveformPath = Path.Combine(path, sFileName + x.ToString() + strFileExt);
                        lWaveformFileName.Add(strWaveformPath);
                    }
                }
                else
                {
                    lWaveformFileName = existingWaveforms;
                    lLastImage2 = new string[existingWaveforms.Count];
                    lSigObject2 = new ISigTestMethod[existingWaveforms.Count];
                }

                int iProcessCount = 4;
                try
                {
                    iProcessCount = int.Parse(FWAppObj.GetProperty("MaxThreadSpawn"));
                }
                catch { }

                ParallelSigTest.ParallelProcessCount = iProcessCount;
                ParallelSigTestPhoenix.ParallelProcessCount = iProcessCount;

                return RunNSigTest(lWaveformFileName, strMeasurementType, TemplateFile, SpecifyRj, dRjValue, onStart, onComplete);
            }
            catch (Exception ex)
            {
                debug.PrintLine("GetNSigTestMeasurementsParellel2: Error in running parellel sigtest");
                throw new AppFrameworkException(ex.Message);
            }
        }

        /// <summary>
        /// This runs one analysis per waveform, in batches of ParallelSigTest.ParallelProcessCount.
        /// It averages every result item over all waveforms and then replaces items 0 and 1 with
        /// their means after the median filter. Results are stored by index, so the output order
        /// follows the input order whatever order the tasks finish in.
        /// </summary>
        public List<double> RunNSigTest(IEnumerable<string> lWaveformFileName, string strMeasurementType, string TemplateFile, bool SpecifyRj, double dRjValue,
            Action<int> onStart = null, Action<int, IEnumerable<double>, IDictionary<string, string>> onComplete = null)
        {
            int iTotalCount = lWaveformFileName.Count();

            List<Task> lSigTestTask = new List<Task>();
            lSigParellelFullResult2 = new Dictionary<string, string>[iTotalCount];
            lSigParellelResult2 = new List<double>[iTotalCount];
            for (int i = 0; i < iTotalCount; i++)
            {
                int iTempInt = int.Parse(i.ToString());
                if (i % ParallelSigTest.ParallelProcessCount == 0)
                {
                    if (i != 0)//wait for the remaining thread senmd done
                    {
                        Task.WaitAll(lSigTestTask.ToArray());
                    }

                    lSigTestTask = new List<Task>();
                }
                FWAppObj.UpdateRunStats("Launch Sigtest " + i.ToString() + "\n");

                Action<object> sigTestAction = (ind) =>
                {
                    // The index comes from the task state and not from a captured loop variable,
                    // so each task works on its own waveform.
                    int index = Convert.ToInt32(ind);

                    Action onStartAction = () =>
                    {
                        onStart?.Invoke(index);
                    };

                    SigTestResult sigTestResult = RunSingleSigTest(TemplateFile, lWaveformFileName.ElementAt(Convert.ToInt32(index)), SpecifyRj, dRjValue, onStartAction);
                    // Entries with empty values are removed before the measurement lookup. The
                    // as-cast works because ParseSigTestResults builds its result with
                    // ToDictionary.
                    lSigParellelFullResult2[index] = ParseSigTestResults(sigTestResult.Results) as Dictionary<string, string>;
                    IEnumerable<double> filteredResults = FilterSigTestResults(lSigParellelFullResult2[index], strMeasurementType);

                    onComplete?.Invoke(index, filteredResults, lSigParellelFullResult2[index]);

                    // Each task writes only its own slot, and the shared arrays are written under
                    // lockObj. A filtered result with no items throws on ElementAt(0) inside the
                    // lock, and Task.WaitAll then rethrows that failure as an AggregateException.
                    lock (lockObj)
                    {
                        debug.PrintLine("\n\nAssigning Result");
                        lSigObject2[index] = sigTestResult.LibObj;
                        debug.PrintLine("\n\nAssigning Result[0] " + filteredResults.ElementAt(0));
                        lSigParellelResult2[index] = filteredResults.ToList();
                        debug.PrintLine("Complete Assigning");
                        lLastImage2[index] = sigTestResult.ScreenshotPath;
                        debug.PrintLine("Sigtest result=" + lSigParellelResult2[index][0]);
                    }

                };


                
                Task task = Task.Factory.StartNew(sigTestAction, i);

                if (task == null)
                {
                    FWAppObj.UpdateRunStats("Sigtest " + i.ToString() + "not started.\n");
                }

                lSigTestTask.Add(task);



            }



            // This last wait covers the final, possibly partial batch.
            Task.WaitAll(lSigTestTask.ToArray());


            List<double> lTemp = new List<double>();
            List<double> lHorTemp = new List<double>();
            List<double> lVertTemp = new List<double>();
            List<double> lSubTemp = new List<double>();
            for (int i = 0; i < iTotalCount; i++)
            {

                debug.PrintLine("Complete assigning sig result " + i.ToString());
                strLastSigTestImage = lLastImage2[i];
                oLastSigTestMeas = lSigObject2[i];


                try
                {
                    if (lSigParellelResult2[i].Count >= 2)
                    {
                        lHorTemp.Add(lSigParellelResult2[i][0]);
                        lSubTemp.Add(lSigParellelResult2[i][1]);

                    }
                }
                catch { }

                debug.PrintLine("Complete assigning sig result Image " + i.ToString());
                for (int k = 0; k < lSigParellelResult2[i].Count; k++)
                {
                    if (i == 0)
                    {
                        debug.PrintLine("SigResult " + i.ToString() + " " + k.ToString());
                        lTemp.Add(lSigParellelResult2[i][k]);
                    }
                    else
                    {
                        debug.PrintLine("Sum SigResult " + i.ToString() + " " + k.ToString());
                        lTemp[k] = lTemp[k] + lSigParellelResult2[i][k];
                    }

                }





            }

            debug.PrintLine("All permutation completed");

            for (int i = 0; i < lTemp.Count; i++)
            {

                lTemp[i] = lTemp[i] / iTotalCount;
                debug.PrintLine("Final Result " + i.ToString() + "= " + lTemp[i].ToString());
            }



            bool bUSeMedian = true;


            if (bUSeMedian)
            {
                try
                {
                    List<double> lTempHorRes = new List<double>();
                    List<double> lTempVertRes = new List<double>();

                    for (int i = 0; i < lHorTemp.Count; i++)
                    {
                        lTempHorRes.Add(lHorTemp[i]);
                        lTempVertRes.Add(lSubTemp[i]);
                    }

                    lTempVertRes.Sort();
                    lTempHorRes.Sort();

                    double medianVH = lTempVertRes[lTempVertRes.Count / 2];
                    double medianHW = lTempHorRes[lTempHorRes.Count / 2];

                    debug.PrintLine("EW Median = " + medianVH.ToString());
                    debug.PrintLine("EH Median = " + medianHW.ToString());

                    int iTotalFilteredCount = 0;
                    double TotalVH = 0.0;
                    double TotalHW = 0.0;

                    for (int i = 0; i < lSubTemp.Count; i++)
                    {

                        if (lSubTemp[i] < 1 || Math.Abs(lSubTemp[i] - medianVH) > 5)
                           continue;


                        if (lHorTemp[i] < 0.001 || Math.Abs(lHorTemp[i] - medianHW) > 0.008)
                            continue;

                        TotalVH += lHorTemp[i];
                        TotalHW += lSubTemp[i];
                        iTotalFilteredCount++;

                    }

                    if (iTotalFilteredCount == 0)
                    {
                        lTemp[0] = 0.0;
                        lTemp[1] = 0.0;
                    }
                    else
                    {
                        lTemp[0] = (TotalVH / iTotalFilteredCount);
                        lTemp[1] = (TotalHW / iTotalFilteredCount);
                    }

                    // These lines overwrite the results just computed above. A total of 0.0 or
                    // less gives 0.0, which also avoids dividing by a zero filtered count.
                    lTemp[0] = TotalVH > 0.0 ? TotalVH / iTotalFilteredCount : 0.0;
                    lTemp[1] = TotalHW > 0.0 ? TotalHW / iTotalFilteredCount : 0.0;

                    debug.PrintLine("Final EH  = " + lTemp[0].ToString());
                    debug.PrintLine("Final EW = " + lTemp[1].ToString());
                }
                catch { }
            }

            return lTemp;
        }

        public IDictionary<string, string> ParseSigTestResults(IDictionary<string, string> results)
        {
            // This keeps only entries whose value is neither null nor empty. Duplicate keys cannot
            // occur, because the input is already a dictionary.
            return results.Where(kvp => string.IsNullOrEmpty(kvp.Value) == false).ToDictionary(t => t.Key, t => t.Value);
        }

        public IEnumerable<double> FilterSigTestResults(IDictionary<string, string> results, string strMeasurementType)
        {
            // strMeasurementType lists result names separated by '|', for example "A|B|C", with
            // empty names skipped. Each name gives one value in the same order. A name that is
            // missing or does not parse gives 9e+36, which keeps the positions in line. The result
            // is evaluated lazily, once per enumeration.
            return strMeasurementType.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x =>
            {
                string strValue = "";
                double dSingleValue = 0.0;
                if (results.TryGetValue(x, out strValue) && double.TryParse(strValue, out dSingleValue))
                {
                    return dSingleValue;
                }

                return 9e+36;
            });
        }

        public SigTestResult RunSingleSigTest(string TemplateFile, string strSavedWaveformFilePath, bool SpecifyRj, double dRjValue, Action onStart = null)
        {
            // This uses ParallelSigTest6 when IsSigTest6 is set and ParallelSigTest otherwise. The
            // branches below set the version and flow properties that each one reads.
            ISigTestMethod tempSigObj = new ParallelSigTest();
            if (IsSigTest6)
            {
                tempSigObj = new ParallelSigTest6();
            }
            tempSigObj.SetProperty("SigTestSilentMode", FWAppObj.GetProperty("SigTestSilentMode"));
            if (IsSigTest6)
            {
                string sigVersion = "";
                if (IsGen5Gen6())
                {
                    sigVersion = FWAppObj.GetProperty(GetSigtestPropertyName());
                }
                else
                {
                    sigVersion = FWAppObj.GetProperty("Gen4SigTestVersion");
                }
                ((ParallelSigTest6)tempSigObj).Technology = "PCIe";
                if (FWAppObj.GetProperty("DataRate").Contains("Gen4_16G"))
                {
                    ((ParallelSigTest6)tempSigObj).Version = "4_0";
                }
                else if (FWAppObj.GetProperty("DataRate").Contains("Gen5_32G"))
                {
                    ((ParallelSigTest6)tempSigObj).Version = "5_0";
                }
                else if (FWAppObj.GetProperty("DataRate").Contains("Gen6_64G"))
                {
                    ((ParallelSigTest6)tempSigObj).Version = "6_0";
                }

                if(FWAppObj.GetProperty("DeviceType") == "Add In Card")
                {
                    ((ParallelSigTest6)tempSigObj).TestFlow = "Card";
                }
                else
                {
                    ((ParallelSigTest6)tempSigObj).TestFlow = "System";
                }
                ((ParallelSigTest6)tempSigObj).TestFlow = "RXCal";
                tempSigObj.SetProperty("SigVersion", "SigTest " + sigVersion);
            }
            else
            {
                // The older tool has a fixed default version for each generation, and the matching
                // property replaces it when that property is not empty.
                if (FWAppObj.GetProperty("DataRate").Contains("Gen4_16G"))
                {
                    tempSigObj.SetProperty("SigVersion", "SigTest 4.0.19");
                    if (FWAppObj.GetProperty("Gen4SigTestVersion") != "")
                    {
                        tempSigObj.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty("Gen4SigTestVersion"));
                    }
                }
                else if (IsGen5Gen6())
                {
                    tempSigObj.SetProperty("SigVersion", "SigTest 4.0.19");
                    if (FWAppObj.GetProperty(GetSigtestPropertyName()) != "")
                    {
                        tempSigObj.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty(GetSigtestPropertyName()));
                    }
                }
                else
                {
                    tempSigObj.SetProperty("SigVersion", "SigTest 3.2.11");
                    if (FWAppObj.GetProperty("Gen3SigTestVersion") != "")
                    {
                        tempSigObj.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty("Gen3SigTestVersion"));
                    }
                }
            }


            string SigTestExePath = "";
            string SigTestVersion = tempSigObj.GetProperty("SigVersion");
            // A local run looks for the tool in a versioned folder under the app path. Otherwise
            // the older tool is looked for under Program Files (x86) first and then under Program
            // Files.
            if (tempSigObj.IsLocalRun())
            {
                SigTestExePath = FWAppObj.GetAppPath() + "\\" + SigTestVersion + "\\SigTest.exe";
            }
            else
            {
                if (IsSigTest6)
                {
                    SigTestExePath = "C:\\Program Files\\" + SigTestVersion + "\\SigTest.exe";
                }
                else
                {
                    SigTestExePath = "C:\\Program Files (x86)\\" + SigTestVersion + "\\SigTest.exe";
                    if (!System.IO.File.Exists(SigTestExePath))
                    {
                        SigTestExePath = "C:\\Program Files\\" + SigTestVersion + "\\SigTest.exe";
                    }
                }

            }

            // Only the older tool has its executable checked here. It shows a message and throws
            // when the file is not found.
            if (!IsSigTest6)
            {
                if (!System.IO.File.Exists(SigTestExePath))
                {
                    FWAppObj.ShowMessage(string.Format("Unable to find SigTest EXE ({0})", SigTestVersion), "SigTest not found", "OK");
                    throw new AppFrameworkException("Unable to find SigTest EXE");
                }
            }

            // The output CSV is named after the waveform, so parallel runs on different waveforms
            // write to different files.
            tempSigObj.SetProperty("SigTestOutPath", Path.GetFileNameWithoutExtension(strSavedWaveformFilePath) + ".csv");
            tempSigObj.SetWaveformFile(strSavedWaveformFilePath);
            tempSigObj.LoadSetup(TemplateFile);
            tempSigObj.UseFixedRj(SpecifyRj);
            tempSigObj.FixedRjValue(dRjValue);
            tempSigObj.SetDataRate(GetDataRate());
            Dictionary<string, string> results = new Dictionary<string, string>();

            int iCounter = 0;
            string strTempScreenshotPath = "";

            // The screenshot is taken after the run and before ComputeResult, and is then returned
            // along with the results.
            tempSigObj.RunSigTest();

            strTempScreenshotPath = tempSigObj.GetScreenshots();

            tempSigObj.ComputeResult();
            List<string> tempHeaderList = tempSigObj.GetlResultItem();
            List<string> tempResultList = tempSigObj.GetResultValue();
            // Headers and values are paired by position. Two identical header names make Add
            // throw.
            for (int i = 0; i < tempHeaderList.Count; i++)
            {
                results.Add(tempHeaderList[i], tempResultList[i]);
            }

            SigTestResult sigTestResult = new SigTestResult()
            {
                LibObj = tempSigObj,
                Results = results,
                ScreenshotPath = strTempScreenshotPath
            };

            return sigTestResult;
        }

#if false // out of the build: the struct SigTestResult in PCIECEMStandardCalMethod.Fields.cs is the copy in use
        /// <summary>
        /// This is the output of one analysis run: the tool object, the raw named results and the
        /// screenshot path.
        /// </summary>
        public class SigTestResult
        {
            public ISigTestMethod LibObj { get; set; }
            public IDictionary<string, string> Results { get; set; }
            public string ScreenshotPath { get; set; }
        }
#endif

    }

}
