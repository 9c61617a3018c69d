/*
 * Lets the user bind each event in a fixed list of framework event names to a Python or visual
 * script, and stores those bindings in the static FWPythonEventHandler.PythonEventMap. Initiaize
 * first clears the shared map, then runs the base setup, then reloads the map from
 * EventHandler.xml in the app config folder through LoadTemplate. Edit Event opens a FormEvent
 * dialog filled from the matching entry, and on OK it updates that entry in place or appends a new
 * one. Save writes the whole map back to the same XML file, so dialog edits stay only in memory
 * until then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace AppFrameWork.EventPanelObj
{
    public class EventPanel : BaseBRIVATRAPanel, IAppPanel
    {
        private ListBox listBoxEvent;
        private Button btnEditEvent;
        private Button btnSave;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets the identity the host uses to find this panel: CUSTOM type, icon, display name and
        /// the EVENT_OVERRIDE key. HostRef starts out null.
        /// </summary>
        public EventPanel()
        {
            InitializeComponent();
            AppPanelType = PanelType.CUSTOM;
            Icon = global::AppFrameWork.Properties.Resources.EvenOverrideIcon;
            this.HostRef = null;
            DisplayName = "Event Override";
            PanelName = "EVENT_OVERRIDE";

        }
        /// <summary>
        /// These explicit IAppPanel members pass straight through to the control's own Width and
        /// Height.
        /// </summary>
        int IAppPanel.Width { get => Width; set => Width = value; }
        int IAppPanel.Height { get => Height; set => Height = value; }

        /// <summary>
        /// Returns false if clearing the map, the base setup or loading throws. The exception
        /// itself is discarded, so the caller only sees the flag.
        /// </summary>
        public bool Initiaize(Host host)
        {
            try
            {
                // The map is cleared before loading. If no EventHandler.xml exists, LoadTemplate
                // returns early and the panel starts with no bindings instead of keeping an older
                // map.
                FWPythonEventHandler.PythonEventMap = null;
                base.Initiaize(host);
                LoadTemplate();
            }
            catch (Exception)
            {

                return false;
            }

            return true;
        }

        private void btnEditEvent_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so there is no event name to edit.
            if (listBoxEvent.SelectedIndex == -1)
                return;
            string EventName = listBoxEvent.Items[listBoxEvent.SelectedIndex].ToString();
            FormEvent formEvent = new FormEvent();
            if (FWPythonEventHandler.PythonEventMap != null)
            {
                if (FWPythonEventHandler.PythonEventMap.EventMap != null)
                {
                    // The loop has no break, so if the list held two entries with this name, the
                    // dialog would show the last one.
                    foreach (EventObj ob in FWPythonEventHandler.PythonEventMap.EventMap)
                    {
                        if (ob.strEventName == EventName)
                        {
                            formEvent.DownLoadInfoFromObject(ob);
                        }
                    }
                }
            }

            // Only an OK result commits anything. btnOK carries DialogResult.OK, so clicking it
            // closes the dialog with that result.
            if (formEvent.ShowDialog() == DialogResult.OK)
            {

                // This branch handles the first binding ever made: it creates the map and its list
                // and then adds this single entry.
                if (FWPythonEventHandler.PythonEventMap == null)
                {
                    FWPythonEventHandler.PythonEventMap = new EventList();
                    FWPythonEventHandler.PythonEventMap.EventMap = new List<EventObj>();
                    EventObj ob = new EventObj();
                    ob.strEventName = EventName;
                    ob.strScriptName = formEvent.GetScriptName();
                    if (formEvent.rbPython.Checked)
                    {
                        ob.ScriptType = "Python";
                    }
                    else
                    {
                        ob.ScriptType = "Visual";
                    }
                    FWPythonEventHandler.PythonEventMap.EventMap.Add(ob);
                }
                else
                {
                    if (FWPythonEventHandler.PythonEventMap.EventMap != null)
                    {
                        bool bFind = false;
                        // Updates the first entry with the same exact name and stops. For example,
                        // editing OnRunEnded twice changes one entry instead of adding a second.
                        foreach (EventObj ob in FWPythonEventHandler.PythonEventMap.EventMap)
                        {
                            if (ob.strEventName == EventName)
                            {
                                ob.strScriptName = formEvent.GetScriptName();
                                if (formEvent.rbPython.Checked)
                                {
                                    ob.ScriptType = "Python";
                                }
                                else
                                {
                                    ob.ScriptType = "Visual";
                                }
                                bFind = true;
                                break;
                            }
                        }
                        // No entry had this name, so a new one is appended with the dialog's
                        // script name and type.
                        if (!bFind)
                        {
                            EventObj ob = new EventObj();
                            ob.strEventName = EventName;
                            ob.strScriptName = formEvent.GetScriptName();
                            if (formEvent.rbPython.Checked)
                            {
                                ob.ScriptType = "Python";
                            }
                            else
                            {
                                ob.ScriptType = "Visual";
                            }
                            FWPythonEventHandler.PythonEventMap.EventMap.Add(ob);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Save the event handler map
        /// </summary>
        public override void SavePanel()
        {
            // Writes the current in-memory map to EventHandler.xml in the app config folder, which
            // is the same path LoadTemplate reads.
            XmlEncription oXML = new XmlEncription();
            oXML.Serialize(FWPythonEventHandler.PythonEventMap, FWAppObj.GetAppConfigPath() + "\\EventHandler.xml");

        }
        /// <summary>
        /// Load the event handler map
        /// </summary>
        public void LoadTemplate()
        {
            string filePath = FWAppObj.GetAppConfigPath() + "\\EventHandler.xml";
            // Either the plain file or its .BRIVATRACrypt companion counts as present. DeSerialize
            // is always given the plain path, so it must resolve the companion itself.
            if(System.IO.File.Exists(FWAppObj.GetAppConfigPath() + "\\EventHandler.xml")==false &&
                System.IO.File.Exists(FWAppObj.GetAppConfigPath() + "\\EventHandler.xml.BRIVATRACrypt") == false)
            {
                // If neither file is present, the map is left unchanged. Right after Initiaize,
                // that means it stays null.
                return;
            }
            XmlEncription oXML = new XmlEncription();
            // The "as" cast gives null when the result is not an EventList, and a null map means
            // no event runs a script.
            FWPythonEventHandler.PythonEventMap = oXML.DeSerialize(filePath, typeof(EventList)) as EventList;
            return;
        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            SavePanel();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The items added here are the only event names this panel can bind. FWPythonEventHandler
        /// matches them after trimming and ignoring case. OnAppStarted and OnAppEnded, which the
        /// handler also raises, are not in this list.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBoxEvent = new System.Windows.Forms.ListBox();
            this.btnEditEvent = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listBoxEvent
            // 
            this.listBoxEvent.FormattingEnabled = true;
            this.listBoxEvent.Items.AddRange(new object[] {
            "OnRunStarted",
            "OnTestConditionChanged",
            "OnStressTestConditionChanged",
            "OnTestGroupChanged",
            "OnTestStarted",
            "OnTestEnded",
            "OnStressConditonRunEnded",
            "OnRunEnded",
            "OnUserStopped",
            "OnControlChanged"});
            this.listBoxEvent.Location = new System.Drawing.Point(46, 23);
            this.listBoxEvent.Name = "listBoxEvent";
            this.listBoxEvent.Size = new System.Drawing.Size(494, 147);
            this.listBoxEvent.TabIndex = 1;
            // 
            // btnEditEvent
            // 
            this.btnEditEvent.BackColor = System.Drawing.Color.White;
            this.btnEditEvent.Location = new System.Drawing.Point(586, 46);
            this.btnEditEvent.Name = "btnEditEvent";
            this.btnEditEvent.Size = new System.Drawing.Size(130, 23);
            this.btnEditEvent.TabIndex = 2;
            this.btnEditEvent.Text = "Edit Event";
            this.btnEditEvent.UseVisualStyleBackColor = false;
            this.btnEditEvent.Click += new System.EventHandler(this.btnEditEvent_Click);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(586, 75);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(130, 23);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // EventPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnEditEvent);
            this.Controls.Add(this.listBoxEvent);
            this.Name = "EventPanel";
            this.Size = new System.Drawing.Size(792, 202);
            this.ResumeLayout(false);

        }


    }
}
