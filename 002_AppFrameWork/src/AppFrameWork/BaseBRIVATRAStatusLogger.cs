/*
 * Keeps a timestamped list of status lines in a panel, and Initialize docks that panel into the
 * host's dock manager. A right-click menu lets the user clear the list or save it to a text file.
 * Initialize has to run first, because it stores the host whose WriteToDebugLogger receives every
 * exception these methods catch, so no exception escapes them. AddToStatusLogger builds each line
 * in one reused StringBuilder and adds it to the list box. ClearStatusLogger and the Clear menu
 * item empty the list, and the Save item writes every line to the chosen file, one line each.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO;

using System.Windows.Forms;

namespace AppFrameWork
{
    public class BaseBRIVATRAStatusLogger : UserControl
    {
        private Host m_Host;

        /// <summary>
        /// Scratch buffer shared by every AddToStatusLogger call; it is cleared before each use, so
        /// no text carries over from one line to the next.
        /// </summary>
        StringBuilder m_Status;
		/// <summary>
		/// Passed to the host dock manager as the name of the bar that Initialize creates.
		/// </summary>
		private string m_FormName = "StatusLogger";
        int i = 0;
        private DevComponents.DotNetBar.DotNetBarManager dotNetBarManager1;
        private DevComponents.DotNetBar.DockSite dockSite4;
        private DevComponents.DotNetBar.DockSite dockSite1;
        private DevComponents.DotNetBar.DockSite dockSite2;
        private DevComponents.DotNetBar.DockSite dockSite3;
        private System.Windows.Forms.Panel PanStatusLogger;
        private DevComponents.DotNetBar.DockSite dockSite8;
        private DevComponents.DotNetBar.DockSite dockSite5;
        private DevComponents.DotNetBar.DockSite dockSite6;
        private DevComponents.DotNetBar.DockSite dockSite7;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem contmenustrip;
		private System.Windows.Forms.ToolStripMenuItem SaveContents;
        private System.Windows.Forms.ListBox txtloggerstatus;
        private System.ComponentModel.IContainer components = null;

        public BaseBRIVATRAStatusLogger()
        {
			InitializeComponent();
            m_Status = new StringBuilder();
        }

        /// <summary>
        /// m_Host is set only here, and the catch blocks of the other methods log through it.
        /// </summary>
        public void Initialize(Host HostRef)
        {
            try
            {
                m_Host = HostRef;
                // Docks PanStatusLogger, which holds the list box, into the host's bar manager;
                // the returned bar is not kept.
                DevComponents.DotNetBar.Bar bar1 = m_Host.DockManager.AddDock(m_Host.DockManager.BarManager, m_FormName, PanStatusLogger);
            }
			catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BaseBRIVATRAStatuslogger : Initialize() ->", ex);
            }
        }

        public void AddToStatusLogger(string status)
        {
            try
            {
                m_Status.Clear();
                // A line reads "[<DateTime.Now.ToString()> 042ms] text", where the "000" format
                // pads a millisecond value of 42 to three digits.
                m_Status.Append("[" + DateTime.Now.ToString() + " " + DateTime.Now.Millisecond.ToString("000") + "ms] " + status);
                txtloggerstatus.Items.Add(m_Status.ToString());

                // Show last line in the Log
                txtloggerstatus.SetSelected(txtloggerstatus.Items.Count - 1, true);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BaseBRIVATRAStatuslogger : AddToStatusLogger()", ex);
            }
        }

        public void ClearStatusLogger()
        {
            try
            {
                txtloggerstatus.Items.Clear();
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BaseBRIVATRAStatuslogger : ClearStatusLogger()", ex);
            }
        }

        private void contmenustrip_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtloggerstatus.Items.Count > 0)
                {
                    txtloggerstatus.Items.Clear();
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BaseBRIVATRAStatuslogger : contmenustrip_Click()", ex);
            }
        }

		private void SaveContents_Click(object sender, EventArgs e)
        {
	        try
	        {
				// Format log contents for saving
				StringBuilder tmp = new StringBuilder();
                string consolidatedlog = "";
                // Every item is a string, because AddToStatusLogger adds only strings, so the
                // string-typed loop variable holds; an empty list gives an empty file.
                foreach (string logstring in txtloggerstatus.Items)
                {
                    consolidatedlog += logstring + Environment.NewLine;
                }

                // Create and show SaveFileDialog; Write to file in local  if user has confirmed; Else cancel operation
                SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.FileName = "StatusLogger.txt";
			if (saveFileDlg.ShowDialog() == DialogResult.OK)
			{
				// Writes only after the user confirms with OK, and File.WriteAllText replaces any
				// existing file of that name.
				File.WriteAllText(saveFileDlg.FileName, consolidatedlog);
			}
			}
	        catch (Exception ex)
	        {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "BaseBRIVATRAStatuslogger : SaveContents_Click()", ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list box fills the white panel and carries the context menu whose Clear and Save
        /// items are wired to the handlers above; all eight dock sites start with zero width or
        /// height.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dotNetBarManager1 = new DevComponents.DotNetBar.DotNetBarManager(this.components);
            this.dockSite4 = new DevComponents.DotNetBar.DockSite();
            this.dockSite1 = new DevComponents.DotNetBar.DockSite();
            this.dockSite2 = new DevComponents.DotNetBar.DockSite();
            this.dockSite8 = new DevComponents.DotNetBar.DockSite();
            this.dockSite5 = new DevComponents.DotNetBar.DockSite();
            this.dockSite6 = new DevComponents.DotNetBar.DockSite();
            this.dockSite7 = new DevComponents.DotNetBar.DockSite();
            this.dockSite3 = new DevComponents.DotNetBar.DockSite();
            this.PanStatusLogger = new System.Windows.Forms.Panel();
            this.txtloggerstatus = new System.Windows.Forms.ListBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contmenustrip = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveContents = new System.Windows.Forms.ToolStripMenuItem();
            this.PanStatusLogger.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dotNetBarManager1
            // 
            this.dotNetBarManager1.ApplyDocumentBarStyle = false;
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlA);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlY);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Ins);
            this.dotNetBarManager1.BottomDockSite = this.dockSite4;
            this.dotNetBarManager1.EnableFullSizeDock = false;
            this.dotNetBarManager1.LeftDockSite = this.dockSite1;
            this.dotNetBarManager1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.dotNetBarManager1.ParentForm = null;
            this.dotNetBarManager1.RightDockSite = this.dockSite2;
            this.dotNetBarManager1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.dotNetBarManager1.ToolbarBottomDockSite = this.dockSite8;
            this.dotNetBarManager1.ToolbarLeftDockSite = this.dockSite5;
            this.dotNetBarManager1.ToolbarRightDockSite = this.dockSite6;
            this.dotNetBarManager1.ToolbarTopDockSite = this.dockSite7;
            this.dotNetBarManager1.TopDockSite = this.dockSite3;
            // 
            // dockSite4
            // 
            this.dockSite4.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockSite4.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite4.Location = new System.Drawing.Point(0, 283);
            this.dockSite4.Name = "dockSite4";
            this.dockSite4.Size = new System.Drawing.Size(446, 0);
            this.dockSite4.TabIndex = 22;
            this.dockSite4.TabStop = false;
            // 
            // dockSite1
            // 
            this.dockSite1.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite1.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockSite1.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite1.Location = new System.Drawing.Point(0, 0);
            this.dockSite1.Name = "dockSite1";
            this.dockSite1.Size = new System.Drawing.Size(0, 283);
            this.dockSite1.TabIndex = 19;
            this.dockSite1.TabStop = false;
            // 
            // dockSite2
            // 
            this.dockSite2.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite2.Dock = System.Windows.Forms.DockStyle.Right;
            this.dockSite2.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite2.Location = new System.Drawing.Point(446, 0);
            this.dockSite2.Name = "dockSite2";
            this.dockSite2.Size = new System.Drawing.Size(0, 283);
            this.dockSite2.TabIndex = 20;
            this.dockSite2.TabStop = false;
            // 
            // dockSite8
            // 
            this.dockSite8.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite8.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockSite8.Location = new System.Drawing.Point(0, 283);
            this.dockSite8.Name = "dockSite8";
            this.dockSite8.Size = new System.Drawing.Size(446, 0);
            this.dockSite8.TabIndex = 27;
            this.dockSite8.TabStop = false;
            // 
            // dockSite5
            // 
            this.dockSite5.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite5.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockSite5.Location = new System.Drawing.Point(0, 0);
            this.dockSite5.Name = "dockSite5";
            this.dockSite5.Size = new System.Drawing.Size(0, 283);
            this.dockSite5.TabIndex = 24;
            this.dockSite5.TabStop = false;
            // 
            // dockSite6
            // 
            this.dockSite6.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite6.Dock = System.Windows.Forms.DockStyle.Right;
            this.dockSite6.Location = new System.Drawing.Point(446, 0);
            this.dockSite6.Name = "dockSite6";
            this.dockSite6.Size = new System.Drawing.Size(0, 283);
            this.dockSite6.TabIndex = 25;
            this.dockSite6.TabStop = false;
            // 
            // dockSite7
            // 
            this.dockSite7.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite7.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockSite7.Location = new System.Drawing.Point(0, 0);
            this.dockSite7.Name = "dockSite7";
            this.dockSite7.Size = new System.Drawing.Size(446, 0);
            this.dockSite7.TabIndex = 26;
            this.dockSite7.TabStop = false;
            // 
            // dockSite3
            // 
            this.dockSite3.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite3.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockSite3.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite3.Location = new System.Drawing.Point(0, 0);
            this.dockSite3.Name = "dockSite3";
            this.dockSite3.Size = new System.Drawing.Size(446, 0);
            this.dockSite3.TabIndex = 21;
            this.dockSite3.TabStop = false;
            // 
            // PanStatusLogger
            // 
            this.PanStatusLogger.BackColor = System.Drawing.Color.White;
            this.PanStatusLogger.Controls.Add(this.txtloggerstatus);
            this.PanStatusLogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanStatusLogger.Location = new System.Drawing.Point(0, 0);
            this.PanStatusLogger.Name = "PanStatusLogger";
            this.PanStatusLogger.Size = new System.Drawing.Size(446, 283);
            this.PanStatusLogger.TabIndex = 23;
            this.PanStatusLogger.Tag = "Status Logger";
            // 
            // txtloggerstatus
            // 
            this.txtloggerstatus.BackColor = System.Drawing.SystemColors.Window;
            this.txtloggerstatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtloggerstatus.ContextMenuStrip = this.contextMenuStrip1;
            this.txtloggerstatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtloggerstatus.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtloggerstatus.FormattingEnabled = true;
            this.txtloggerstatus.ItemHeight = 16;
            this.txtloggerstatus.Location = new System.Drawing.Point(0, 0);
            this.txtloggerstatus.Margin = new System.Windows.Forms.Padding(0);
            this.txtloggerstatus.Name = "txtloggerstatus";
            this.txtloggerstatus.Size = new System.Drawing.Size(446, 283);
            this.txtloggerstatus.TabIndex = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contmenustrip,
            this.SaveContents});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(102, 48);
            // 
            // contmenustrip
            // 
            this.contmenustrip.Name = "contmenustrip";
            this.contmenustrip.Size = new System.Drawing.Size(101, 22);
            this.contmenustrip.Text = "Clear";
            this.contmenustrip.Click += new System.EventHandler(this.contmenustrip_Click);
            // 
            // SaveContents
            // 
            this.SaveContents.Name = "SaveContents";
            this.SaveContents.Size = new System.Drawing.Size(101, 22);
            this.SaveContents.Text = "Save";
            this.SaveContents.Click += new System.EventHandler(this.SaveContents_Click);
            // 
            // BaseBRIVATRAStatusLogger
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PanStatusLogger);
            this.Controls.Add(this.dockSite3);
            this.Controls.Add(this.dockSite4);
            this.Controls.Add(this.dockSite1);
            this.Controls.Add(this.dockSite2);
            this.Controls.Add(this.dockSite5);
            this.Controls.Add(this.dockSite6);
            this.Controls.Add(this.dockSite7);
            this.Controls.Add(this.dockSite8);
            this.Name = "BaseBRIVATRAStatusLogger";
            this.Size = new System.Drawing.Size(446, 283);
            this.PanStatusLogger.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }
}
