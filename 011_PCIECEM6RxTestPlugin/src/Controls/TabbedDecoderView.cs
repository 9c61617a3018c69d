/*
 * Wraps one docked tab control so a caller can fill it with pages built elsewhere. ClearTabs
 * empties it, AddTab appends a page, and IsMultiline lets the tab headers wrap into several rows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PCIECEM6RxTestPlugin.Controls
{
    public class TabbedDecoderView : UserControl
    {
        private System.Windows.Forms.TabControl tabControlMain;
        private System.ComponentModel.IContainer components = null;

        public TabbedDecoderView()
        {
            InitializeComponent();
            // Paints this control through an off-screen buffer to cut flicker.
            DoubleBuffered = true;
        }

        public void ClearTabs()
        {
            // Clearing Controls removes every TabPage, since a tab control's pages are its child
            // controls.
            tabControlMain.Controls.Clear();
        }

        public void AddTab(TabPage page)
        {
            tabControlMain.TabPages.Add(page);
        }

        protected override void OnResize(EventArgs e)
        {
            // We don't handle resize here.  Controls all use Anchor properties
            // to allow automatic re-size
            base.OnResize(e);
        }
        public void IsMultiline(bool multi)
        {
            tabControlMain.Multiline = multi;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.SuspendLayout();
            // 
            // tabControlMain
            // 
            this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlMain.Location = new System.Drawing.Point(0, 0);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(848, 580);
            this.tabControlMain.TabIndex = 0;
            // 
            // TabbedDecoderView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControlMain);
            this.Name = "TabbedDecoderView";
            this.Size = new System.Drawing.Size(848, 580);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
