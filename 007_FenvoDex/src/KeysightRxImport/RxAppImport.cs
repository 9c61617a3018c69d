/*
 * Keeps one static settings object, loaded from and saved to RxAppEntity.xml in the app config
 * folder, and builds a "Rx App Configuration" page on the SETUP custom panel. LoadRxAppEntity has
 * to run before ConfigureUI, because the IP address box takes its default from RxAppProjEntity.
 * ConfigureUI rebuilds the page on every call. It clears the old page's properties from the host
 * property bag, deletes the page and adds a fresh one with three controls. It then saves and
 * refreshes the panel.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.ControlObjects;
using AppFrameWork.CustomPanelObj;

namespace FenvoDex.KeysightRxImport
{
    public class RxAppImport
    {

        /// <summary>
        /// Shared by load, save and the page builder; it stays null until LoadRxAppEntity runs.
        /// </summary>
        public static RxAppEntity RxAppProjEntity;


        public static void LoadRxAppEntity()
        {
            XmlEncription xEncrypt = new XmlEncription();
            xEncrypt.EncriptXml = false;
            //load RxAppEntity.xml file
            if (File.Exists(Path.Combine(FWAppObj.GetAppConfigPath(), "RxAppEntity.xml")))
                RxAppProjEntity = xEncrypt.DeSerialize(Path.Combine(FWAppObj.GetAppConfigPath(), "RxAppEntity.xml"), typeof(RxAppEntity)) as RxAppEntity;
            else
            {
                // With no saved file, a new default object is used, so the page can still be
                // built.
                RxAppProjEntity = new RxAppEntity();
            }
        }

        public static void SaveRxAppEntity()
        {
            XmlEncription xEncrypt = new XmlEncription();
            xEncrypt.EncriptXml = false;
            // Saving does nothing when the config folder is missing or when nothing was loaded.
            if (Directory.Exists(FWAppObj.GetAppConfigPath()))
            {
                if (RxAppProjEntity != null)
                {
                    xEncrypt.Serialize(RxAppProjEntity, Path.Combine(FWAppObj.GetAppConfigPath(), "RxAppEntity.xml"));
                }
            }
        }

        public static void ConfigureUI()
        {
            if (FWAppObj.FWCurrentAppModule != null)
            {
                var oPanel = FWAppObj.FWCurrentAppModule.GetPanel("SETUP") as CustomControPanel;
                if (oPanel != null)
                {
                    // The container and its list are created on first use, so a fresh panel can
                    // take the page.
                    if (oPanel.CustomPageContainer == null)
                        oPanel.CustomPageContainer = new CustomPages();
                    {
                        if (oPanel.CustomPageContainer.listCustomGUI == null)
                            oPanel.CustomPageContainer.listCustomGUI = new List<CustomGUI>();

                        bool bPageExisted = false;
                        for (int index = 0; index < oPanel.CustomPageContainer.listCustomGUI.Count; index++)
                        {
                            if (oPanel.CustomPageContainer.listCustomGUI[index].Name == "Rx App Configuration")
                            {
                                bPageExisted = true;
                                //full controls remving
                                if (oPanel.CustomPageContainer.listCustomGUI[index] != null)
                                {
                                    for (int ctlindex = 0; ctlindex < oPanel.CustomPageContainer.listCustomGUI[index].listControls.Count; ctlindex++)
                                    {
                                        // Each control's name is a property bag key, so removing
                                        // it drops the value tied to a control that is about to be
                                        // discarded.
                                        FWAppObj.FWHost.PropertyBag.RemoveProperty(oPanel.CustomPageContainer.listCustomGUI[index].listControls[ctlindex].ControlName);
                                    }
                                    oPanel.CustomPageContainer.listCustomGUI[index].listControls.Clear();
                                }
                                // Only the first page with this name is cleared.
                                break;
                            }
                        }
                        // An existing page is deleted before the new one is added, so each call
                        // rebuilds the page from the controls listed below.
                        if (bPageExisted)
                            oPanel.DeletePage("Rx App Configuration");

                        var oCustomGUI = new CustomGUI();
                        oCustomGUI.Name = "Rx App Configuration";
                        oCustomGUI.listControls = new List<SharedControlComponent>();
                        oPanel.CustomPageContainer.listCustomGUI.Add(oCustomGUI);

                        // Controls sit in two columns, labels at x 20 and value controls at x 130,
                        // so the label and the IP box share the row at y 20.
                        var iValueX = 130;
                        var iLabelX = 20;

                        var oText1 = new SharedControlComponent();
                        oText1.ControlName = "lblRxRemoteRPIAddress"; //has to match AddProperty of PropertyBag
                        oText1.ControlType = "Label";
                        oText1.DefaultText = "IP Address";
                        oText1.ControlText = "IP Address";
                        oText1.Size = 100;
                        oText1.ControlPoint = new System.Drawing.Point(iLabelX, 20);
                        oCustomGUI.listControls.Add(oText1);


                        var oText2 = new SharedControlComponent();
                        oText2.ControlName = "RxRemoteRPIAddress"; //has to match AddProperty of PropertyBag
                        oText2.ControlType = "TextBox";
                        // Reads from RxAppProjEntity, so the settings must already be loaded.
                        oText2.DefaultText = RxAppProjEntity.IPAddress;
                        oText2.ControlText = "Remote IP Address";
                        oText2.Size = 200;
                        oText1.AutoSize = false;
                        oText2.ControlPoint = new System.Drawing.Point(iValueX, 20);
                        oCustomGUI.listControls.Add(oText2);


                        // The variable is reused for a third control, a check box placed lower at
                        // y 110 in the label column.
                        oText2 = new SharedControlComponent();
                        oText2.ControlName = "OverrideRxAppMessage"; //has to match AddProperty of PropertyBag
                        oText2.ControlType = "CheckBox";
                        oText2.DefaultText = "Override Rx App message";
                        oText2.ControlText = "Override Rx App message";
                        oText2.ControlPoint = new System.Drawing.Point(iLabelX, 110);
                        oText2.Size = 200;
                        oText2.AutoSize = false;
                        oCustomGUI.listControls.Add(oText2);
                    }

                    // The panel is saved before its UI and controls are refreshed.
                    oPanel.SavePanel();
                    oPanel.UpdateUI();
                    oPanel.UpdateControls();
                }
            }
        }



    }
}
