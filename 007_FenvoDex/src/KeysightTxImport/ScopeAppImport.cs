/*
 * Keeps a static ScopeAppEntity holding the remote IP, RPI DLL path and config file, and loads it
 * from or saves it to ScopeAppEntity.xml in the app config folder. ConfigureUI builds a "Scope App
 * Configuration" page on the SETUP panel, and the page's text boxes start from that entity. The
 * results methods each open a remote ATE at the address in the RemoteRPIAddress property, the same
 * name the page gives its IP text box, and then clear, save or export results. LoadScopeAppEntity
 * has to run before ConfigureUI, which reads the entity's fields without a null check.
 */
namespace FenvoDex.KeysightTxImport
{
    using AppFrameWork;
    using AppFrameWork.ControlObjects;
    using AppFrameWork.CustomPanelObj;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    public class ScopeAppImport
    {
        /// <summary>
        /// Shared by every method here; it is null until LoadScopeAppEntity runs, and while it is
        /// null SaveScopeAppEntity writes nothing.
        /// </summary>
        public static ScopeAppEntity ScopeAppProjEntity;

        public static void LoadScopeAppEntity()
        {
            // Read as plain XML because EncriptXml is false; a missing file gives a default
            // entity, and a result that is not a ScopeAppEntity leaves the field null through the
            // as cast.
            var serializer = new XmlEncription { EncriptXml = false };
            if (File.Exists(Path.Combine(FWAppObj.GetAppConfigPath(), "ScopeAppEntity.xml")))
            {
                ScopeAppProjEntity = serializer.DeSerialize(Path.Combine(FWAppObj.GetAppConfigPath(), "ScopeAppEntity.xml"), typeof(ScopeAppEntity)) as ScopeAppEntity;
            }
            else
            {
                ScopeAppProjEntity = new ScopeAppEntity();
            }
        }

        public static void SaveScopeAppEntity()
        {
            var serializer = new XmlEncription { EncriptXml = false };
            // Nothing is written when the config folder is missing or the entity is null; the
            // folder is not created here.
            if (Directory.Exists(FWAppObj.GetAppConfigPath()))
            {
                if (ScopeAppProjEntity != null)
                {
                    serializer.Serialize(ScopeAppProjEntity, Path.Combine(FWAppObj.GetAppConfigPath(), "ScopeAppEntity.xml"));
                }
            }
        }

        public static void ClearResults()
        {
            // Opens the remote ATE at the address stored under RemoteRPIAddress and clears all of
            // its results.
            Agilent.Infiniium.AppFW.Remote.IRemoteAte obj = Agilent.Infiniium.AppFW.Remote.RemoteAteUtilities.GetRemoteAte(FWAppObj.GetProperty("RemoteRPIAddress"));
         
            obj.ClearAllResults();                    
        }

        public static void SaveResults(string ProjectName)
        {
            Agilent.Infiniium.AppFW.Remote.IRemoteAte obj = Agilent.Infiniium.AppFW.Remote.RemoteAteUtilities.GetRemoteAte(FWAppObj.GetProperty("RemoteRPIAddress"));

            Agilent.Infiniium.AppFW.Remote.SaveProjectOptions option = new Agilent.Infiniium.AppFW.Remote.SaveProjectOptions();
            
            // Example: app Demo and project Run1 save as Run1 under
            // C:\BRIVATRA\ScopeAppProject\Demo\Projects\, replacing any existing project of that
            // name.
            option.BaseDirectory = "C:\\BRIVATRA\\ScopeAppProject\\" + FWAppObj.GetAppName() + "\\Projects\\";
            option.Name = ProjectName;
            option.OverwriteExisting = true;

            obj.SaveProjectCustom(option);
        }

        /// <summary>
        /// Writes an HTML report and a CSV file into strProjectPath, overwriting both; for Run1
        /// they are named Run1_Html_Report and Run1_csv_Report.csv, and the HTML export runs first,
        /// so if it throws no CSV is written.
        /// </summary>
        public static void ExportResult(string strProjectPath, string ProjectName)
        {
            Agilent.Infiniium.AppFW.Remote.IRemoteAte obj = Agilent.Infiniium.AppFW.Remote.RemoteAteUtilities.GetRemoteAte(FWAppObj.GetProperty("RemoteRPIAddress"));

            Agilent.Infiniium.AppFW.Remote.ExportHtmlOptions option = new Agilent.Infiniium.AppFW.Remote.ExportHtmlOptions();
            option.BasePath = strProjectPath;
            option.ReportName = ProjectName + "_Html_Report";
            option.OverwriteExisting = true;

            obj.ExportResultsHtmlCustom(option);

            Agilent.Infiniium.AppFW.Remote.ExportCsvOptions csv_option = new Agilent.Infiniium.AppFW.Remote.ExportCsvOptions();
            csv_option.FileName = ProjectName + "_csv_Report.csv";
            csv_option.OverwriteExisting = true;
            csv_option.Path = strProjectPath;

            obj.ExportResultsCsvCustom(csv_option);
        }

        public static void ConfigureUI()
        {
            // Does nothing when there is no current app module or when its SETUP panel is not a
            // CustomControPanel.
            if (FWAppObj.FWCurrentAppModule != null)
            {
                CustomControPanel panel = FWAppObj.FWCurrentAppModule.GetPanel("SETUP") as CustomControPanel;
                if (panel != null)
                {
                    if (panel.CustomPageContainer == null)
                    {
                        // A missing container is created first; the page is then built in it.
                        panel.CustomPageContainer = new CustomPages();
                    }
                    {
                        if (panel.CustomPageContainer.listCustomGUI == null)
                        {
                            panel.CustomPageContainer.listCustomGUI = new System.Collections.Generic.List<CustomGUI>();
                        }
                        bool bFound = false;
                        // An existing page is removed before it is rebuilt: each of its controls'
                        // entries is removed from the host PropertyBag by control name, its
                        // control list is cleared, and then DeletePage runs. The break means only
                        // the first page with this name is handled.
                        for (int i = 0; i < panel.CustomPageContainer.listCustomGUI.Count; i++)
                        {
                            if (panel.CustomPageContainer.listCustomGUI[i].Name == "Scope App Configuration")
                            {
                                bFound = true;

                                if (panel.CustomPageContainer.listCustomGUI[i] != null)
                                {
                                    for (int iControl = 0; iControl < panel.CustomPageContainer.listCustomGUI[i].listControls.Count; iControl++)
                                    {
                                        FWAppObj.FWHost.PropertyBag.RemoveProperty(panel.CustomPageContainer.listCustomGUI[i].listControls[iControl].ControlName);
                                    }

                                    panel.CustomPageContainer.listCustomGUI[i].listControls.Clear();
                                }
                                
                                break;
                            }
                        }

                        if (bFound)
                        {
                            panel.DeletePage("Scope App Configuration");
                        }

                        // The page and all its controls are created anew on every call, whether or
                        // not an old page was found.
                        CustomGUI oGUI = new CustomGUI();
                        oGUI.Name = "Scope App Configuration";
                        oGUI.listControls = new System.Collections.Generic.List<SharedControlComponent>();
                        panel.CustomPageContainer.listCustomGUI.Add(oGUI);

                        // Two columns: labels at x=20 and inputs at x=130, in rows at y=20, 50 and
                        // 80, with the checkbox alone on a fourth row at x=20, y=110.
                        int value2X = 130;
                        int value1X = 20;

                        SharedControlComponent comp = new SharedControlComponent();
                        comp.ControlName = "lblRemoteRPIAddress";
                        comp.ControlType = "Label";
                        comp.DefaultText = "IP Address";
                        comp.ControlText = "IP Address";
                        comp.Size = 100;
                        comp.ControlPoint = new Point(value1X, 20);
                        oGUI.listControls.Add(comp);

                        comp = new SharedControlComponent();
                        comp.ControlName = "lblRemoteRPIDLL";
                        comp.ControlType = "Label";
                        comp.DefaultText = "RPI DLL Path";
                        comp.ControlText = "RPI DLL Path";
                        comp.Size = 100;
                        comp.AutoSize = false;
                        comp.ControlPoint = new Point(value1X, 50);
                        oGUI.listControls.Add(comp);

                        comp = new SharedControlComponent();
                        comp.ControlName = "lblRemoteRPIConfiguration";
                        comp.ControlType = "Label";
                        comp.DefaultText = "RPI Config File";
                        comp.ControlText = "RPI Config File";
                        comp.Size = 100;
                        comp.AutoSize = false;
                        comp.ControlPoint = new Point(value1X, 80);
                        oGUI.listControls.Add(comp);

                        SharedControlComponent comp2 = new SharedControlComponent();
                        // This control name is the same string that ClearResults, SaveResults and
                        // ExportResult read with GetProperty, and ControlName is also what
                        // RemoveProperty above is given.
                        comp2.ControlName = "RemoteRPIAddress";
                        comp2.ControlType = "TextBox";
                        // Starts from the entity's stored IP, so ScopeAppProjEntity must be loaded
                        // before this runs.
                        comp2.DefaultText = ScopeAppProjEntity.IPAddress;
                        comp2.ControlText = "Remote IP Address";
                        comp2.Size = 200;
                        comp.AutoSize = false;
                        comp2.ControlPoint = new Point(value2X, 20);
                        oGUI.listControls.Add(comp2);

                        comp2 = new SharedControlComponent();
                        comp2.ControlName = "RemoteRPIDLLPath";
                        comp2.ControlType = "TextBox";
                        comp2.DefaultText = ScopeAppProjEntity.RemoteRPIDLL;
                        comp2.ControlText = "Remote RPI DLL Path";
                        comp2.ControlPoint = new Point(value2X, 50);
                        comp2.Size = 200;
                        comp2.AutoSize = false;
                        oGUI.listControls.Add(comp2);

                        comp2 = new SharedControlComponent();
                        comp2.ControlName = "RemoteRPIConfiguration";
                        comp2.ControlType = "TextBox";
                        comp2.DefaultText = ScopeAppProjEntity.RemoteConfigurationFile;
                        // The config file box shows the stored file path as both its default text
                        // and its control text.
                        comp2.ControlText = ScopeAppProjEntity.RemoteConfigurationFile;
                        comp2.ControlPoint = new Point(value2X, 80);
                        comp2.Size = 200;
                        comp2.AutoSize = false;
                        oGUI.listControls.Add(comp2);

                        comp2 = new SharedControlComponent();
                        comp2.ControlName = "OverrideScopeAppMessage";
                        comp2.ControlType = "CheckBox";
                        comp2.DefaultText = "Override Scope App message";
                        comp2.ControlText = "Override Scope App message";
                        comp2.ControlPoint = new Point(value1X, 110);
                        comp2.Size = 200;
                        comp2.AutoSize = false;
                        oGUI.listControls.Add(comp2);
                    }

                    // Runs whenever a SETUP CustomControPanel is found, so the panel is saved and
                    // refreshed after every rebuild.
                    panel.SavePanel();
                    panel.UpdateUI();
                    panel.UpdateControls();                    
                }
            }
        }
    }
}
