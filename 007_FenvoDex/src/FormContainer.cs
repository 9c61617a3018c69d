using System.Windows.Forms;

namespace FenvoDex
{
    /// <summary>
    /// Dialog window whose panel1 fills it and hosts a view (BRIVATRASignalProcessor.ThreadProc
    /// puts the scope view there).
    /// </summary>
    public class FormContainer : Form
    {
        public Panel panel1;

        public FormContainer()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1024, 640);
            this.panel1.TabIndex = 0;
            // 
            // FormContainer
            // 
            this.ClientSize = new System.Drawing.Size(1024, 640);
            this.Controls.Add(this.panel1);
            this.Name = "FormContainer";
            this.Text = "Signal View";
            this.ResumeLayout(false);
        }
    }
}
