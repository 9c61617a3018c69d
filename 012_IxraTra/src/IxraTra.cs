/*
 * Connects a test application to a host framework by supplying its project file extension, panel
 * list, plug-in object and report generation. Setup runs through AddEvenHandler, which registers a
 * calibration step module and an application event handler and stores the framework's plug-in in a
 * static field that GetBERTType later reads. GetSubApps finds sub-applications by loading one
 * project file from each folder under a fixed Applications directory. CreateNewProject writes new
 * projects in the same folder-per-project layout. After a run, GenerateReport writes an aggregated
 * CSV of stress results, then builds a PDF report that external report assemblies can add to, and
 * finally emits stress-test sections either appended to the main PDF or as separate reports.
 */
using AppFrameWork;
using AppFrameWork.TestImplementation;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.TestListObj;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FenvoDex;
using AppFrameWork.TestConditionsObj;
using IxraTra.AppPanel;
using IxraTra.CustomStepModule;

namespace IxraTra
{
    /// <summary>
    /// Most members work on state inherited from the FenvoDex base, such as FWAppObj, Plugin,
    /// ProjectInfo, ResultReport and HostRef, rather than on fields of their own.
    /// </summary>
    public class IxraTra : FenvoDex.FenvoDex, IModule
    {
        /// <summary>
        /// Static, so it is shared by all instances. It is set only in AddEvenHandler, which means
        /// the last instance to run that method decides which plug-in GetBERTType queries; until
        /// then it is null.
        /// </summary>
        private static GenericSinkTestPlugin SinkPlugin;

        /// <summary>
        /// The base constructor runs first. This one then leaves HostRef null and Panels empty,
        /// fixes PanelCount at 6 and marks the license as free.
        /// </summary>
        public IxraTra()
        {
            AppDisplayName = "Rx Test Solution";
            AppLicenseName = "Rx Test Solution";
            PanelCount = 6;
            License = LicenseType.FREE;

            HostRef = null;
            Panels = new List<IAppPanel>();
            PanelCount = 6;
        }

        /// <summary>
        /// Delegates to the static plug-in, so AddEvenHandler must have run first; with SinkPlugin
        /// still null this call raises NullReferenceException.
        /// </summary>
        public static string GetBERTType()
        {
            return SinkPlugin.GetBERTType();
        }

        public override void AddEvenHandler()
        {
            // Registers the step module as a type, not an instance, and does so ahead of the base
            // call.
            FWAppObj.lCustomStepModule.Add(typeof(CalibrationStepModule));
            base.AddEvenHandler();
            // The base handler starts the list afresh; the application's own handler joins it.
            FWAppObj.listEvenHandler.Add(new SinkTestAppEvent());

            // Explicit cast: if Plugin is not a GenericSinkTestPlugin it throws
            // InvalidCastException and SinkPlugin keeps its previous value. GetDefaultPlugin below
            // supplies that type.
            SinkPlugin = (GenericSinkTestPlugin)Plugin;
        }

        /// <summary>
        /// Builds one ModuleInfo for each sub-application folder whose project file loads and names
        /// an application. Every entry is marked as a sub-app owned by this module, with its parent
        /// menu and license options copied from the project file.
        /// </summary>
        public override List<ModuleInfo> GetSubApps()
        {
            List<ModuleInfo> lAppInfo = new List<ModuleInfo>();

            // The Applications folder sits in a fixed directory at the drive root, named after
            // AppDisplayName, so changing AppDisplayName changes where sub-apps are searched.
            String AppDir = @"C:\BRIVATRA\" + AppDisplayName + @"\Applications\";

            // Both early exits return null rather than an empty list, so callers must check for
            // null. An existing folder with no valid projects yields an empty list instead.
            if (!Directory.Exists(AppDir))
                return null;

            if (IsLaunchAsFramework() == true)
                return null;




            string[] directories = Directory.GetDirectories(AppDir);
            foreach (String directory in directories)
            {
                // Each folder is tried on its own. A missing or unreadable project file throws,
                // the empty catch drops that folder, and the scan moves on to the next one.
                try
                {
                    String _SubFolder = Path.GetFileName(directory);
                    // The project file takes its folder's name. For example, folder "Foo" gives
                    // "Foo\Foo.BRIVATRASinkProj".
                    string Filepath = directory + "\\" + _SubFolder + "." + GetFileExtention();

                    AppFrameWork.ProjectInfo.ProjectInfoContainer elem =
                        AppFrameWork.ProjectInfo.ProjectInfoContainer.Load(Filepath);

                    elem.Path = Filepath;
                    elem.FileExtension = GetFileExtention();

                    // Projects with an empty AppName are skipped. A null or empty AppLicenseName
                    // falls back to AppName; for example, AppName "Cal" with no license name gives
                    // license name "Cal".
                    if (elem.AppName != "")
                    {
                        if (!(elem.AppLicenseName != null && elem.AppLicenseName != ""))
                            elem.AppLicenseName = elem.AppName;

                        ModuleInfo _info = new ModuleInfo(elem.AppLicenseName, elem.AppName,
                                  Filepath, elem.Version, true);

                        _info.ParentMenuName = elem.ParentAppName;
                        _info.IsSubApp = true;
                        _info.ModuleObj = this;

                        _info.AddRequireLicenses(elem.GetRequiredLicenseOption());
                        _info.AddOptionalLicenses(elem.GetOptionalLicenseOption());
                       


                        lAppInfo.Add(_info);

                    }
                }
                catch (Exception)
                {

                }
            }


            return lAppInfo;
        }

        public override bool Customizable()
        {
            return true;
        }

        //Data File Extension for this particular Module/Application
        public override string GetFileExtention()
        {
            return "BRIVATRASinkProj";
        }

        public override List<string> GetCompatibleFileExtension()
        {
            // Projects with either extension are accepted. New projects are always saved with the
            // first one, which is the value GetFileExtention returns.
            return new List<string>() { "BRIVATRASinkProj", "BeltaraProj" };
        }


        public override List<string> GetOptionMenu()
        {

            List<string> lSubMenu = new List<string>();
            // The base entries are copied into a new list, so callers can add entries without
            // altering the list the base returned.
            lSubMenu.AddRange(base.GetOptionMenu());
            return lSubMenu;
        }



        /// <summary>
        /// Starts from the base panel list, swaps in the sink report panel and inserts two extra
        /// panels just before the last two base panels. The base list must hold at least two
        /// panels, or Insert receives a negative index and throws.
        /// </summary>
        public override List<IAppPanel> GetAppPanels()
        {
            var lBase = base.GetAppPanels();
            for (int i = 0; i < lBase.Count; i++)
            {
                // The comparison checks the exact type, so only plain ReportModulePanel entries
                // are replaced; subclasses of it stay in place.
                if (lBase[i].GetType() == typeof(ReportModulePanel))
                {
                    lBase[i] = new SinkTestReportPanel();
                }
            }
            // The index is recomputed after the first insert, so both panels land ahead of the
            // final two in this order. For example, [A,B,C,D] becomes [A,B,Cal,C,D] and then
            // [A,B,Cal,Margin,C,D].
            lBase.Insert(lBase.Count-2, new MyCalPanel());
            lBase.Insert(lBase.Count - 2, new MarginSearchTestPannel());
            return lBase;
        }

        public override int GetHeight()
        {
            // A stored height of 0 means no height was set, and the default of 280 applies.
            if (this.ProjectInfo.Height != 0)
                return this.ProjectInfo.Height;
            return 280;
        }

        private bool LoadProperties(String absPath)
        {
            //Typed this so that this is not optimized by the compiler
            //Unless we use it, it wouldnt get loaded.
            bool ret = true;

            try
            {
                // The method returns false only when the AppProperty constructor throws; the
                // absPath argument plays no part in the result.
                AppProperty appProperty = new AppProperty();
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        public bool LoadProperties()
        {
            bool ret = true;
            try
            {

            }
            catch (Exception e)
            {
                ret = false;
                throw new Exception("Property error", e);
            }

            return ret;
        }

        /// <summary>
        /// Calls each panel in list order. An exception from any panel leaves this method at once,
        /// so later panels are not updated; when every panel succeeds the result is true.
        /// </summary>
        public bool UpdateProperties()
        {
            for (int i = 0; i < Panels.Count; i++)
            {
                IAppPanel p = Panels[i];
                p.UpdateProperties();
            }
            return true;
        }

        /// <summary>
        /// Turns any exception from UpdateProperties into a false result after logging it.
        /// </summary>
        public bool PrepareExecute()
        {
            bool ret = true;
            try
            {
                UpdateProperties();
            }
            catch (Exception e)
            {
                // This path relies on HostRef having been assigned by then, because the
                // constructor leaves it null.
                HostRef.WriteToDebugLogger(DebugModeType.Low, "PrepareExecute() : ", e);
                ret = false;
            }
            return ret;
        }

        public bool SaveProperty(string absPath)
        {
            bool ret = true;
            try
            {

            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        public bool UnLoad()
        {

            bool ret = true;
            try
            {

            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }

        public bool UnLoadProperties()
        {
            bool ret = true;
            try
            {

            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Passes on the base worker's result, but turns any exception into false instead of
        /// letting it reach the caller.
        /// </summary>
        public bool WorkerMethod()
        {
            bool ret = true;
            try
            {
                ret = base.WorkerMethod();
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// The parameter shadows the inherited ProjectInfo property. The first line copies it
        /// across, so both names refer to the same object from then on.
        /// </summary>
        public override bool CreateNewProject(AppFrameWork.ProjectInfo.ProjectInfoContainer ProjectInfo)
        {
            this.ProjectInfo = ProjectInfo;
            // Both version strings are replaced with fixed starting values, whatever the caller
            // supplied. The method returns true unless Save throws, in which case the exception
            // reaches the caller.
            ProjectInfo.BaseVersion = "1.0.0.0";
            ProjectInfo.Version = "0.0.0.1";
            ProjectInfo.FileExtension = GetFileExtention();
            // The project is saved into a subfolder named after the project. For example, Path
            // "C:\P" and name "A" give "C:\P\A\A.BRIVATRASinkProj".
            string path = ProjectInfo.Path + @"\" + ProjectInfo.ProjectName + @"\" + ProjectInfo.ProjectName + "." + GetFileExtention();
            ProjectInfo.Save(path);
            return true;
        }

        protected override FrameworkPlugin GetDefaultPlugin()
        {
            // Supplies a GenericSinkTestPlugin, the type that AddEvenHandler casts Plugin to.
            return new GenericSinkTestPlugin();
        }

        /// <summary>
        /// Alternative to GenerateReport. It writes one CSV row per test, condition and stress
        /// condition, instead of one column pair per stress condition, and always gives each stress
        /// result its own PDF without asking.
        /// </summary>
        public void GenerateReport2()
        {
            GenerateGeneralInfo();
            StressTestResults _Strsults = ResultReport.StressTestResults;
            // The CSV is written only when a test tree exists and at least one stress result was
            // recorded; otherwise the method goes straight to the PDF steps.
            if (FWAppObj.TestTree != null && FWAppObj.TestTree.Node != null && _Strsults != null && _Strsults.listStressTestsResult != null && _Strsults.listStressTestsResult.Count != 0)
            {
                List<TestNode> _testNodes = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
                List<ConditionIteration> lConditions = FWAppObj.TestConditionContainer.GetAllPossibleConditions();
                List<ConditionIteration> lStressConditions = PVTModuleObj.PVTStressTestPlan.GetAllPossibleConditions();
                List<List<TestVar>> lStressConditionsAll = new List<List<TestVar>>();

                //Reporting
                string fileName = "AggregratedReport.csv";
                StreamWriter w = null;
                try
                {
                    // The file name is fixed, so each run overwrites the previous aggregated
                    // report. If the file is open elsewhere, the constructor throws and the catch
                    // below shows the error message.
                    w = new StreamWriter(FWAppObj.GetAppReportPath() + "\\" + fileName);
                    for (int i = 0; i < lConditions.Count; i++)
                    {
                        for (int j = 0; j < lStressConditions.Count; j++)
                        {
                            List<TestVar> tVarGen2 = new List<TestVar>();
                            List<TestVar> tVar2 = new List<TestVar>();
                            tVar2.AddRange(lConditions[i].lTestVars);
                            tVarGen2.AddRange(lStressConditions[j].lTestVars);
                            lStressConditionsAll = new List<List<TestVar>> { tVar2, tVarGen2 };

                        }
                    }

                    w.Write("Test Item, TestTag, Test Name, Test Conditions, Stress Conditions, Limits, Result, Unit");

                    w.Write(",Pass/Fail");
                    w.WriteLine();
                    int count = 0;
                    foreach (TestNode node in _testNodes)
                    {
                        for (int i = 0; i < lConditions.Count; i++)
                        {
                            #region conditional results 
                            if (node.IsConditional) //more than one result - display once but debug all
                            {
                                bool _resultAvailable = false;
                                bool _resultWritten = false;
                                ResultsContainer _results = null;

                                for (int j = 0; j < lStressConditions.Count; j++)
                                {
                                    // Results are looked up by stress condition, test tag and test
                                    // condition. Rows begin at the first stress condition that has
                                    // a result, and a SkipStressTest result ends the rows for this
                                    // test condition.
                                    ResultsContainer _tempResults = ResultReport.GetStressResultContainer(lStressConditions[j].ToDescriptiveString(), node.Tag, lConditions[i].ToDescriptiveString());
                                    if (_tempResults != null)
                                    {
                                        _results = _tempResults;
                                        _resultAvailable = true;
                                    }
                                    if (!_resultAvailable)
                                        continue;
                                    if (_results == null)
                                        break;
                                    if (_results.Result == ResultValue.SkipStressTest)
                                        break;

                                    {
                                        count++;
                                        w.Write(count.ToString() + "," + node.Tag + ",\"" + node.TestNodeName + "\",");
                                        // Commas inside condition strings become "__" so each
                                        // condition stays in one CSV column; the test name is
                                        // quoted for the same reason.
                                        w.Write(lConditions[i].ToString().Replace(",", "__"));
                                        w.Write("," + lStressConditions[j].ToString().Replace(",", "__"));

                                        w.Write("," + _results.Limits.ToString());
                                        // _results keeps the last container found, so a later
                                        // stress condition with no result still gets a row with
                                        // the earlier limits and NA as its value. For example,
                                        // with a result at stress condition 0 only, out of 3, rows
                                        // are written for 0, 1 and 2, and the last two read NA.
                                        if (_tempResults == null)
                                        {
                                            w.Write(",NA");
                                            _resultWritten = false;
                                        }
                                        else
                                        {
                                            w.Write("," + _tempResults.ReportValueString() + "," + _tempResults.Limits.Unit);
                                            w.Write("," );
                                            w.Write(_tempResults.DeterminePassFail().ToString());
                                            _resultWritten = true;
                                        }
                                        w.WriteLine();
                                    }
                                }
                            }
                            #endregion
                        }
                        #region non conditional result
                        if (!node.IsConditional) //expect 1 result - pass or fail and is debugable
                        {
                            bool _resultAvailable = false;
                            bool _resultWritten = false;
                            ResultsContainer _results = null;
                            for (int j = 0; j < lStressConditions.Count; j++)
                            {
                                // Non-conditional tests are looked up without a test condition. A
                                // test with no result under any stress condition gets no row.
                                ResultsContainer _tempResults = ResultReport.GetStressResultContainer(lStressConditions[j].ToDescriptiveString(), node.Tag);
                                if (_tempResults != null)
                                {
                                    _results = _tempResults;
                                    _resultAvailable = true;
                                }
                            }
                            if (!_resultAvailable)
                                continue;
                            if (_results == null)
                                break;

                            count++;
                            w.Write(count.ToString() + "," + node.Tag + ",\"" + node.TestNodeName + "\",");

                            w.Write("," + _results.Limits.ToString());

                            // The value and pass/fail for every stress condition follow on the
                            // same row, with NA wherever a result is missing.
                            for (int j = 0; j < lStressConditions.Count; j++)
                            {
                                ResultsContainer _tempResults = ResultReport.GetStressResultContainer(lStressConditions[j].ToDescriptiveString(), node.Tag);
                                if (_tempResults == null)
                                {
                                    w.Write(",NA");
                                    _resultWritten = false;
                                }
                                else
                                {
                                    w.Write("," + _tempResults.ReportValueString() + _tempResults.Limits.Unit);
                                    w.Write(",");
                                    w.Write(_tempResults.DeterminePassFail().ToString());
                                    _resultWritten = true;
                                }

                            }


                            w.WriteLine();
                        }
                        #endregion
                    }
                }
                catch (Exception)
                {
                    // The catch covers the whole CSV block. A failure part-way leaves a partial
                    // file, and the PDF steps below still run; finally closes the writer in either
                    // case.
                    FWAppObj.ShowMessage(@"Error in generating data aggregration report. Please close all reports generated previously", "Report Error");
                }
                finally
                {
                    if (w != null)
                        w.Close();
                }
                //Reporting
            }
            // The main PDF is built in a fixed order: new report, general items, result table,
            // sections from plug-in assemblies, and then the final GenerateReport call.
            FWReporter _PDFreporter = new FWReporter();
            _PDFreporter.CreateNewReport();
            _PDFreporter.GenerateGeneralItemsReport(_PDFreporter.GetPdfWriter());
            _PDFreporter.GenerateResultTable();

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (Directory.Exists(FWAppObj.GetAppPath() + "\\TestMethodDll"))
            {
                string[] dlls = Directory.GetFiles(FWAppObj.GetAppPath() + "\\TestMethodDll");
                if (dlls != null)
                    foreach (string s in dlls)
                    {
                        // Any file whose name ends in DLL, in any letter case, is loaded. A file
                        // that is not a valid assembly makes LoadFrom throw, and nothing here
                        // catches that exception.
                        if (!s.ToUpper().EndsWith("DLL"))
                            continue;

                        Assembly assembly = Assembly.LoadFrom(s);
                        Type[] types = assembly.GetTypes();

                        foreach (Type t in types)
                        {
                            // Each subclass of BaseReportMethod is created through its
                            // parameterless constructor and writes into the shared reporter before
                            // the main report is finished. IsSubclassOf does not match
                            // BaseReportMethod itself.
                            if (t.IsSubclassOf(typeof(BaseReportMethod)))
                            {
                                BaseReportMethod test = Activator.CreateInstance(t) as BaseReportMethod;
                                test.FWReporter = _PDFreporter;
                                test.GenerateReport();
                            }
                        }
                    }
            }



            //hide extra items

            if (ResultReport.AllResults != null && ResultReport.AllResults.listResults != null)
            {
                foreach (ResultsContainer node in ResultReport.AllResults.listResults)
                {
                    if (node != null && node.listResultItem != null && node.Result != ResultValue.SkipStressTest)
                    {
                        foreach (ResultItem res in node.listResultItem)
                        {
                            // The match needs a space before PLOT, in any case. For example, "Eye
                            // Plot" matches, while a description that begins with "Plot" does not;
                            // only image items are affected.
                            if (res != null && !string.IsNullOrEmpty(res.Description) && res.Description.ToUpper().Contains(" PLOT"))
                            {
                                if (res.ItemType == ReportItemType.Image)
                                {
                                    // PlotCalData set to false, in any letter case, hides these
                                    // images; any other value shows them.
                                    if (FWAppObj.GetProperty("PlotCalData").ToUpper() == "FALSE")
                                        res.Viewable = false;
                                    else
                                        res.Viewable = true;
                                }
                            }
                        }
                    }
                }
            }

            _PDFreporter.GenerateReport();
            _PDFreporter.CompleteAndViewReport();
            // Each stress result gets a fresh reporter and a separate report, and the reports are
            // opened for viewing one after another.
            if (_Strsults != null && _Strsults.listStressTestsResult != null)
                foreach (StressTestResult strRes in _Strsults.listStressTestsResult)
                {

                    _PDFreporter = new FWReporter();
                    _PDFreporter.CreateNewStressReport(strRes);
                    _PDFreporter.GenerateStressTestReport(strRes);
                    _PDFreporter.CompleteStressTestReport(strRes);
                    _PDFreporter.ViewStressTestReport(strRes);
                }

        }

        /// <summary>
        /// Writes the aggregated stress CSV with one row per test and condition and a
        /// value/pass-fail column pair per stress condition. It then builds the main PDF and lets
        /// the user choose whether stress results are appended to it or reported separately.
        /// </summary>
        public override void GenerateReport()
        {
            
            GenerateGeneralInfo();
            StressTestResults _Strsults = ResultReport.StressTestResults;
            if (FWAppObj.TestTree != null && FWAppObj.TestTree.Node != null && _Strsults != null && _Strsults.listStressTestsResult != null && _Strsults.listStressTestsResult.Count != 0)
            {
                List<TestNode> _testNodes = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
                List<ConditionIteration> lConditions = FWAppObj.TestConditionContainer.GetAllPossibleConditions();
                List<ConditionIteration> lStressConditions = PVTModuleObj.PVTStressTestPlan.GetAllPossibleConditions();
                List<List<TestVar>> lStressConditionsAll= new List<List<TestVar>>();

                //Reporting
                string fileName = "AggregratedReport.csv";
                StreamWriter w = null;
                try
                {
                    w = new StreamWriter(FWAppObj.GetAppReportPath() + "\\" + fileName);
                    for (int i = 0; i < lConditions.Count; i++)
                    {
                        for (int j = 0; j < lStressConditions.Count; j++)
                        {
                            List<TestVar> tVar = new List<TestVar>();
                            List<TestVar> tVar2 = new List<TestVar>();
                            tVar2.AddRange(lConditions[i].lTestVars);
                            tVar.AddRange(lStressConditions[j].lTestVars);
                            lStressConditionsAll = new List<List<TestVar>> { tVar2, tVar };
                        }
                    }
                    
                    w.Write("Test Item, TestTag, Test Name, Test Conditions, Limits");
                    // Each stress condition adds two columns, value and pass/fail. With 3 stress
                    // conditions, a row has 5 fixed columns plus 6 result columns.
                    for (int i = 0; i < lStressConditions.Count; i++)
                    {
                        w.Write("," + lStressConditions[i].ToString().Replace(",", "__") + ", ");
                    }
                    w.WriteLine();
                    int count=0;
                    foreach (TestNode node in _testNodes)
                    {
                        // Conditional tests get one row for each test condition; non-conditional
                        // tests get a single row from the block further down.
                        if(node.IsConditional)
                        for (int i = 0; i < lConditions.Count; i++)
                        {
                            #region conditional results 
                            if (node.IsConditional) //more than one result - display once but debug all
                            {
                                bool _resultAvailable = false;
                                bool _resultWritten = false;
                                ResultsContainer _results = null;

                                for (int j = 0; j < lStressConditions.Count; j++)
                                {
                                    // Results are looked up by stress condition, test tag and test
                                    // condition, and stress conditions before the first result are
                                    // skipped.
                                    ResultsContainer _tempResults = ResultReport.GetStressResultContainer(lStressConditions[j].ToDescriptiveString(), node.Tag, lConditions[i].ToDescriptiveString());
                                    if (_tempResults != null)
                                    {
                                        _results = _tempResults;
                                        _resultAvailable = true;
                                    }
                                    if (!_resultAvailable)
                                        continue;
                                    if (_results == null)
                                        break;
                                    // SkipStressTest ends the loop, so the row stops early but is
                                    // still closed by the WriteLine below.
                                    if (_results.Result == ResultValue.SkipStressTest)
                                        break;

                                    if (!_resultWritten)
                                    {
                                        count++;
                                        w.Write(count.ToString()+","+node.Tag+",\"" + node.TestNodeName + "\",");
                                        w.Write(lConditions[i].ToString().Replace(",", "__"));
                                        w.Write("," +_results.Limits.ToString());
                                        // The row prefix is written once, at the first result, and
                                        // the stress conditions already skipped are padded with NA
                                        // pairs to keep the columns aligned. For example, a first
                                        // result at j=2 writes two NA pairs before its own values.
                                        for (int k = 0; k < j; k++)
                                            w.Write(",NA ,NA");

                                        _resultWritten = true;
                                    }
                                    // After the first result, each further stress condition adds
                                    // its own pair, or an NA pair when it has no result.
                                    if (_tempResults == null)
                                        w.Write(",NA ,NA");
                                    else
                                    {
                                        w.Write("," + _tempResults.ReportValueString()+_tempResults.Limits.Unit);
                                        w.Write("," + _tempResults.DeterminePassFail().ToString());
                                    }

                                }
                                w.WriteLine();
                            }
                            #endregion
                        }
                        #region non conditional result
                        if (!node.IsConditional) //expect 1 result - pass or fail and is debugable
                        {
                            // This first pass only decides whether the test has a result under any
                            // stress condition; a test without one gets no row.
                            bool _resultAvailable = false;
                            ResultsContainer _results = null;
                            for (int j = 0; j < lStressConditions.Count; j++)
                            {
                                ResultsContainer _tempResults = ResultReport.GetStressResultContainer(lStressConditions[j].ToDescriptiveString(), node.Tag);
                                if (_tempResults != null)
                                {
                                    _results = _tempResults;
                                    _resultAvailable = true;
                                }
                            }
                            if (!_resultAvailable)
                                continue;
                            if (_results == null)
                                break;

                            count++;
                          w.Write(count.ToString() + "," + node.Tag + ",\"" + node.TestNodeName + "\",");
                            // Non-conditional rows have no test condition, so NA fills that column
                            // ahead of the limits.
                            w.Write("NA ," + "" + _results.Limits.ToString());

                            for (int j = 0; j < lStressConditions.Count; j++)
                            {
                                ResultsContainer _tempResults = ResultReport.GetStressResultContainer(lStressConditions[j].ToDescriptiveString(), node.Tag);
                                if (_tempResults == null)
                                    w.Write(",NA,NA");
                                else
                                {
                                    // The value and its unit share one cell, and the pass/fail
                                    // outcome takes the next.
                                    w.Write("," + _tempResults.ReportValueString()+_tempResults.Limits.Unit);
                                    w.Write("," + _tempResults.DeterminePassFail().ToString());
                                }

                            }


                            w.WriteLine();
                        }
                        #endregion
                    }
                }
                catch (Exception)
                {
                    FWAppObj.ShowMessage(@"Error in generating data aggregration report. Please close all reports generated previously", "Report Error");
                }
                finally
                {
                    if (w != null)
                        w.Close();
                }
                //Reporting

            }
            // The same fixed PDF build order as GenerateReport2 applies: general items, result
            // table, plug-in sections, then GenerateReport.
            FWReporter _PDFreporter = new FWReporter();
            _PDFreporter.CreateNewReport();
            _PDFreporter.GenerateGeneralItemsReport(_PDFreporter.GetPdfWriter());
            _PDFreporter.GenerateResultTable();

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (Directory.Exists(FWAppObj.GetAppPath() + "\\TestMethodDll"))
            {
                string[] dlls = Directory.GetFiles(FWAppObj.GetAppPath() + "\\TestMethodDll");
                if (dlls != null)
                    foreach (string s in dlls)
                    {
                        if (!s.ToUpper().EndsWith("DLL"))
                            continue;

                        Assembly assembly = Assembly.LoadFrom(s);
                        Type[] types = assembly.GetTypes();

                        foreach (Type t in types)
                        {
                            if (t.IsSubclassOf(typeof(BaseReportMethod)))
                            {
                                BaseReportMethod test = Activator.CreateInstance(t) as BaseReportMethod;
                                test.FWReporter = _PDFreporter;
                                test.GenerateReport();
                            }
                        }
                    }
            }



            //hide extra items

            if (ResultReport.AllResults != null && ResultReport.AllResults.listResults != null)
            {
                foreach (ResultsContainer node in ResultReport.AllResults.listResults)
                {
                    if (node != null && node.listResultItem != null && node.Result != ResultValue.SkipStressTest)
                    {
                        foreach (ResultItem res in node.listResultItem)
                        {
                            if (res != null && !string.IsNullOrEmpty(res.Description) && res.Description.ToUpper().Contains(" PLOT"))
                            {
                                if (res.ItemType == ReportItemType.Image)
                                {
                                    if (FWAppObj.GetProperty("PlotCalData").ToUpper() == "FALSE")
                                        res.Viewable = false;
                                    else
                                        res.Viewable = true;
                                }
                            }
                        }
                    }
                }
            }


            _PDFreporter.GenerateReport();
            


            // Set whenever stress results exist, to mark that the stress branch takes charge of
            // completing the main report. The final call at the end therefore runs only when there
            // are no stress results.
            bool _appendStressResult = false;
            //completing the PDF
            if (_Strsults != null && _Strsults.listStressTestsResult != null && _Strsults.listStressTestsResult.Count > 0)
            {
                _appendStressResult = true;
                // The reply decides the layout. "No" completes and opens the main report now and
                // moves the stress sections to separate reports; "Yes" appends them to the main
                // report, which is completed once after the loop.
                string aresult = FWAppObj.ShowMessage("Would you like to append Stress Test Results to main report? Yes to append, No to create seperate report", "Generate Report", "YesNo"); 
                if (aresult == "No")
                {
                    _PDFreporter.CompleteAndViewReport();
                    // One new reporter serves every separate stress report, and each iteration
                    // starts its own report on it with CreateNewStressReport.
                    _PDFreporter = new FWReporter();
                }

                foreach (StressTestResult strRes in _Strsults.listStressTestsResult)
                {

                    if (aresult == "No")
                    {
                        _PDFreporter.CreateNewStressReport(strRes);
                        _PDFreporter.GenerateStressTestReport(strRes);
                        _PDFreporter.CompleteStressTestReport(strRes);
                        _PDFreporter.ViewStressTestReport(strRes);
                    }
                    else
                        _PDFreporter.GenerateStressTestReport(strRes);
                } 
                if (aresult == "Yes")
                _PDFreporter.CompleteAndViewReport();

            }
            if(!_appendStressResult)
            _PDFreporter.CompleteAndViewReport();
        }

        /// <summary>
        /// Builds a PDF for only the given result containers, using the simple general-items
        /// section. It writes no CSV, runs no plug-in report assemblies and produces no stress
        /// reports. A null list makes the foreach below throw.
        /// </summary>
        public override void GenerateSelectedTestReport(List<ResultsContainer> lReportToGenerate)
        {
            GenerateGeneralInfo();

            FWReporter _PDFreporter = new FWReporter();
            _PDFreporter.CreateNewReport();
            _PDFreporter.GenerateGeneralItemsSimpleReport(_PDFreporter.GetPdfWriter());

            //hide extra items
         
            foreach (ResultsContainer node in lReportToGenerate)
            {
                // Plot visibility is applied only to the chosen containers, using the same
                // PlotCalData rule as the full report.
                if (node != null && node.listResultItem != null && node.Result != ResultValue.SkipStressTest)
                {
                    foreach (ResultItem res in node.listResultItem)
                    {
                        if (res != null && !string.IsNullOrEmpty(res.Description) && res.Description.ToUpper().Contains(" PLOT"))
                        {
                            if (res.ItemType == ReportItemType.Image)
                            {
                                if (FWAppObj.GetProperty("PlotCalData").ToUpper() == "FALSE")
                                    res.Viewable = false;
                                else
                                    res.Viewable = true;
                            }
                        }
                    }
                }
            }



            _PDFreporter.GenerateSelectedTestReport(lReportToGenerate);
            _PDFreporter.CompleteAndViewReport();
        } 
    }


}
