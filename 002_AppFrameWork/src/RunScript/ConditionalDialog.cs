using System.Windows.Forms;

namespace RunScript
{
    /// <summary>
    /// Asks which branch of a condition step a new link takes: OK links it as the TRUE branch,
    /// anything else as the FALSE branch.
    /// </summary>
    public class ConditionalDialog : Form
    {
        private Label lblMessage;
        private Button btnTrue;
        private Button btnFalse;

        public ConditionalDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnTrue = new System.Windows.Forms.Button();
            this.btnFalse = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(240, 30);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "Link as the TRUE branch or as the FALSE branch?";
            // 
            // btnTrue
            // 
            this.btnTrue.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnTrue.Location = new System.Drawing.Point(96, 45);
            this.btnTrue.Name = "btnTrue";
            this.btnTrue.Size = new System.Drawing.Size(75, 25);
            this.btnTrue.TabIndex = 1;
            this.btnTrue.Text = "TRUE";
            this.btnTrue.UseVisualStyleBackColor = true;
            // 
            // btnFalse
            // 
            this.btnFalse.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFalse.Location = new System.Drawing.Point(177, 45);
            this.btnFalse.Name = "btnFalse";
            this.btnFalse.Size = new System.Drawing.Size(75, 25);
            this.btnFalse.TabIndex = 2;
            this.btnFalse.Text = "FALSE";
            this.btnFalse.UseVisualStyleBackColor = true;
            // 
            // ConditionalDialog
            // 
            this.AcceptButton = this.btnTrue;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnFalse;
            this.ClientSize = new System.Drawing.Size(264, 80);
            this.Controls.Add(this.btnFalse);
            this.Controls.Add(this.btnTrue);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConditionalDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Condition";
            this.ResumeLayout(false);
        }
    }
}
