/*
 * Hooks framework run events to manage the scope and Rx application projects. At run start it
 * loads both project entities and records their paths and a not-loaded flag as framework
 * variables. Around each stress condition it saves, exports or clears scope results when any
 * selected test uses the KeysightTx entity.
 */
using AppFrameWork;
using FenvoDex.KeysightRxImport;
using FenvoDex.KeysightTxImport;
using System;
using System.Collections.Generic;

namespace FenvoDex
{
    public class ScopeAppEventHandler : AppFrameWork.FWEventHandler
    {

        public override void OnAppStarted()
        {
            base.OnAppStarted();
        }

        /// <summary>
        /// Both entities load inside one try, so an exception in the scope steps also skips the Rx
        /// setup, with nothing reported. The project path has the form
        /// C:\BRIVATRA\ScopeAppProject\&lt;app name&gt;\&lt;project&gt;\&lt;project&gt;.proj.
        /// </summary>
        public override void OnRunStarted()
        {
            try
            {
                ScopeAppImport.LoadScopeAppEntity();
                FWAppObj.SetVar("ScopeAppProjectLoaded", "False");
                FWAppObj.SetVar("ScopeAppProjectPath", "C:\\BRIVATRA\\ScopeAppProject\\" + FWAppObj.GetAppName() + "\\" + ScopeAppImport.ScopeAppProjEntity.ProjectName + "\\" + ScopeAppImport.ScopeAppProjEntity.ProjectName + ".proj");

                RxAppImport.LoadRxAppEntity();
                FWAppObj.SetVar("RxAppProjectLoaded", "False");
                FWAppObj.SetVar("RxAppProjectPath", RxAppImport.RxAppProjEntity.ProjectFileName);
            }
            catch (Exception)
            {

            }
            base.OnRunStarted();
        }

        /// <summary>
        /// Acts only when the test tree has a node and a selected test uses the KeysightTx entity.
        /// It then saves the scope project and exports its results, both named from the project and
        /// the current stress condition with commas turned into "__", so "25,3.3" becomes
        /// "25__3.3".
        /// </summary>
        public override void OnStressConditonRunEnded()
        {
            if (FWAppObj.TestTree.Node != null)
            {
                List<TestListObj.TestNode> lTestsToRun = FWAppObj.TestTree.GetSelectedTests(FWAppObj.TestTree.Node);
                bool bTxTestSelected = false;

                DebugConsole.FWDebug.Print("OnStressConditionRunEnded");
                for (int j = 0; j < lTestsToRun.Count; j++)
                {
                    if (lTestsToRun[j].TestEntity == "KeysightTx")
                    {
                        bTxTestSelected = true;
                        break;
                    }
                }

                if (bTxTestSelected)
                {
                    try
                    {
                        DebugConsole.FWDebug.Print("Saving Project");
                        ScopeAppImport.SaveResults(ScopeAppImport.ScopeAppProjEntity.ProjectName + "_Trial_" + AppFrameWork.PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToString().Replace(",", "__") + "_Project");
                        DebugConsole.FWDebug.Print("Saving Results");
                        ScopeAppImport.ExportResult("C:\\BRIVATRA\\ScopeAppProject\\" + FWAppObj.GetAppName() + "\\Report", ScopeAppImport.ScopeAppProjEntity.ProjectName + "_Trial_" + AppFrameWork.PVTModuleObj.PVTStressTestPlan.CurrStressTestCondition.ToString().Replace(",", "__"));
                    }
                    catch (Exception exp)
                    {
                        // Save or export failures are shown to the user and logged, not rethrown.
                        FWAppObj.ShowMessage("Error in Saving Projects/Results.\nError: " + exp.Message, "Error", "OK");
                        DebugConsole.FWDebug.Print("Error in Saving Projects " + exp.Message);
                    }
                }
            }
            base.OnStressConditonRunEnded();
        }

        /// <summary>
        /// Clears scope results when the stress condition changes, under the same KeysightTx check;
        /// errors from clearing are ignored.
        /// </summary>
        public override void OnStressTestConditionChanged()
        {
            if (FWAppObj.TestTree.Node != null)
            {
                List<TestListObj.TestNode> lTestsToRun = FWAppObj.TestTree.GetSelectedTests(FWAppObj.TestTree.Node);
                bool bTxTestSelected = false;
                for (int j = 0; j < lTestsToRun.Count; j++)
                {
                    if (lTestsToRun[j].TestEntity == "KeysightTx")
                    {
                        bTxTestSelected = true;
                        break;
                    }
                }

                if (bTxTestSelected)
                {
                    try
                    {
                        ScopeAppImport.ClearResults();
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            base.OnStressTestConditionChanged();
        }
    }
}
