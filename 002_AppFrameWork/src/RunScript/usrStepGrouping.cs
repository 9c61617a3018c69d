using System.Drawing;
using System.Windows.Forms;

namespace RunScript
{
    /// <summary>
    /// Rectangle drawn on the canvas behind a group of steps. Main places and sizes it while the
    /// user drags out the group and keeps it in StateOperation.dictGrouping.
    /// </summary>
    public class usrStepGrouping : UserControl
    {
        private Main myParent = null;
        public Panel pnlMain;

        public usrStepGrouping(Point ptLocation, Main Parent)
        {
            myParent = Parent;
            InitializeComponent();
            this.Location = ptLocation;
        }

        private void InitializeComponent()
        {
            this.pnlMain = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(10, 10);
            this.pnlMain.TabIndex = 0;
            // 
            // usrStepGrouping
            // 
            this.Controls.Add(this.pnlMain);
            this.Name = "usrStepGrouping";
            this.Size = new System.Drawing.Size(10, 10);
            this.ResumeLayout(false);
        }
    }
}
