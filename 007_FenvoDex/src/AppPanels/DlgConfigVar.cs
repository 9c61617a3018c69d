/*
 * A dialog edits one ConfigVariable. The caller fills the form with DownloadInfoFromVar and, after
 * editing, copies the values back with UploadInfoToVar. IsEdit is shared state: it turns off tag
 * validation, and it locks the tag box only if it is set before DownloadInfoFromVar runs. When
 * adding a variable, validateText runs on load and on every tag change, and it keeps OK disabled
 * until the tag is valid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace FenvoDex.AppPanels
{
    public class DlgConfigVar : DevComponents.DotNetBar.Office2007Form
    {
        /// <summary>
        /// When true, the tag is treated as fixed: validateText accepts it as is, and
        /// DownloadInfoFromVar makes the tag box read-only.
        /// </summary>
        public bool IsEdit = false;

        public DlgConfigVar()
        {
            InitializeComponent();
            // The item texts must match ConfigType names, because UploadInfoToVar parses the
            // selected text back into the enum.
            comboConfigType.Items.Clear();
            comboConfigType.Items.Add("ComboBox");
            comboConfigType.Items.Add("TextBox");
            comboConfigType.SelectedIndex = 0;
        }

        public void UploadInfoToVar(ConfigVariable oConfig)
        {
            // The parse ignores case, so "textbox" would also map to the TextBox member.
            oConfig.ConfigVarType = (ConfigType)Enum.Parse(typeof(ConfigType), comboConfigType.Items[comboConfigType.SelectedIndex].ToString(), true);
            // Blank lines are dropped, so "a\r\n\r\nb" gives the two choices a and b.
            String[] temparr = this.txtConfigChoices.Text.Split(new String[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            oConfig.ConfigChoices = new List<string>();
            oConfig.ConfigChoices.AddRange(temparr);
            oConfig.ConfigDefaultChoice = txtConfigDefaultChoice.Text;
            oConfig.ConfigDescription = this.textBox4.Text;
            oConfig.ConfigTag = txtConfigTag.Text;
            oConfig.ConfigName = txtConfigName.Text;
        }
        public void DownloadInfoFromVar(ConfigVariable oConfig)
        {
            if (oConfig == null)
                return;

            try
            {
                // IndexOf gives -1 for a type that is not listed, and setting -1 leaves nothing
                // selected.
                this.comboConfigType.SelectedIndex = this.comboConfigType.Items.IndexOf(oConfig.ConfigVarType.ToString());
            }
            catch (Exception)
            {

            }
            String sTmp = "";
            if (oConfig.ConfigChoices != null)
            {
                for (int i = 0; i < oConfig.ConfigChoices.Count; i++)
                {
                    // Choices are joined one per line, the reverse of the split in
                    // UploadInfoToVar.
                    sTmp = sTmp + oConfig.ConfigChoices[i] + "\r\n";
                }
            }
            // Removes only the line break after the last choice, so no empty line shows in the
            // box.
            sTmp = sTmp.TrimEnd('\n', '\r');
            this.txtConfigChoices.Text = sTmp;
            txtConfigDefaultChoice.Text = oConfig.ConfigDefaultChoice;
            textBox4.Text = oConfig.ConfigDescription;
            this.txtConfigTag.Text = oConfig.ConfigTag;
            this.txtConfigName.Text = oConfig.ConfigName;
            if (this.IsEdit)
            {
                this.txtConfigTag.ReadOnly = true;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Returns true at once in edit mode. Otherwise both checks run on every call, and the
        /// second can only keep or override the result of the first.
        /// </summary>
        private bool validateText()
        {
            bool bReturn = true;
            if (!IsEdit)
            {
                // Accepts a letter followed by letters or digits, optionally followed by
                // underscore groups. For example, "Temp_1" passes, while "Temp_", "1Temp" and
                // "A__b" fail.
                Regex matcher = new Regex(@"((^([a-zA-Z][a-zA-Z0-9]*(_[a-zA-Z0-9]+)+)$))|(^[a-zA-Z]+[a-zA-Z0-9]*$)");
                if (!matcher.IsMatch(txtConfigTag.Text))
                {
                    errorConfigTag.SetError(this.txtConfigTag, "Config Variable must start with a letter and contain only letters, underscore or numbers. example: Temperature, Temp_1");
                    bReturn = false;
                    this.btnOK.Enabled = false;
                }
                else
                {
                    errorConfigTag.SetError(this.txtConfigTag, "");
                    this.btnOK.Enabled = true;
                    bReturn = true;
                }
                // A tag that is already in the host property bag is rejected even if it matches
                // the pattern.
                if (AppFrameWork.FWAppObj.FWHost.PropertyBag.IsExists(txtConfigTag.Text))
                {
                    errorConfigTag.SetError(this.txtConfigTag, "Config Name conflicts with other property name. Please choose a different name.");
                    bReturn = false;
                    this.btnOK.Enabled = false;
                }
                else
                {
                    // Clears the error only when the pattern check passed, so an earlier pattern
                    // error stays visible.
                    if (bReturn)
                    {
                        errorConfigTag.SetError(this.txtConfigTag, "");
                        this.btnOK.Enabled = true;
                        bReturn = true;
                    }
                }
            }
            return bReturn;
        }
        private void txtConfigTag_TextChanged(object sender, EventArgs e)
        {
            validateText();
        }

        private void DlgConfigVar_Load(object sender, EventArgs e)
        {
            validateText();
        }

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtConfigTag = new System.Windows.Forms.TextBox();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.txtConfigName = new System.Windows.Forms.TextBox();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.txtConfigChoices = new System.Windows.Forms.TextBox();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.txtConfigDefaultChoice = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.txtConfigDescription = new DevComponents.DotNetBar.LabelX();
            this.btnCancel1 = new DevComponents.DotNetBar.ButtonX();
            this.btnOK1 = new DevComponents.DotNetBar.ButtonX();
            this.labelX7 = new DevComponents.DotNetBar.LabelX();
            this.comboConfigType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.errorConfigTag = new System.Windows.Forms.ErrorProvider(this.components);
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.errorConfigTag)).BeginInit();
            this.SuspendLayout();
            // 
            // txtConfigTag
            // 
            this.txtConfigTag.BackColor = System.Drawing.Color.White;
            this.txtConfigTag.ForeColor = System.Drawing.Color.Black;
            this.txtConfigTag.Location = new System.Drawing.Point(243, 48);
            this.txtConfigTag.Name = "txtConfigTag";
            this.txtConfigTag.Size = new System.Drawing.Size(179, 22);
            this.txtConfigTag.TabIndex = 2;
            this.txtConfigTag.TextChanged += new System.EventHandler(this.txtConfigTag_TextChanged);
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.BackColor = System.Drawing.Color.Transparent;
            this.labelX2.ForeColor = System.Drawing.Color.Black;
            this.labelX2.Location = new System.Drawing.Point(140, 48);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(90, 23);
            this.labelX2.TabIndex = 3;
            this.labelX2.Text = "Config Tag:";
            // 
            // txtConfigName
            // 
            this.txtConfigName.BackColor = System.Drawing.Color.White;
            this.txtConfigName.ForeColor = System.Drawing.Color.Black;
            this.txtConfigName.Location = new System.Drawing.Point(243, 76);
            this.txtConfigName.Name = "txtConfigName";
            this.txtConfigName.Size = new System.Drawing.Size(179, 22);
            this.txtConfigName.TabIndex = 4;
            // 
            // labelX3
            // 
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.BackColor = System.Drawing.Color.Transparent;
            this.labelX3.ForeColor = System.Drawing.Color.Black;
            this.labelX3.Location = new System.Drawing.Point(140, 74);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(97, 23);
            this.labelX3.TabIndex = 5;
            this.labelX3.Text = "Config Name:";
            // 
            // labelX4
            // 
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.BackColor = System.Drawing.Color.Transparent;
            this.labelX4.ForeColor = System.Drawing.Color.Black;
            this.labelX4.Location = new System.Drawing.Point(129, 113);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(101, 23);
            this.labelX4.TabIndex = 6;
            this.labelX4.Text = "Choices(Optional):";
            // 
            // txtConfigChoices
            // 
            this.txtConfigChoices.BackColor = System.Drawing.Color.White;
            this.txtConfigChoices.ForeColor = System.Drawing.Color.Black;
            this.txtConfigChoices.Location = new System.Drawing.Point(243, 114);
            this.txtConfigChoices.Multiline = true;
            this.txtConfigChoices.Name = "txtConfigChoices";
            this.txtConfigChoices.Size = new System.Drawing.Size(179, 64);
            this.txtConfigChoices.TabIndex = 7;
            // 
            // labelX5
            // 
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.BackColor = System.Drawing.Color.Transparent;
            this.labelX5.ForeColor = System.Drawing.Color.Black;
            this.labelX5.Location = new System.Drawing.Point(89, 129);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(141, 23);
            this.labelX5.TabIndex = 8;
            this.labelX5.Text = "Seperate Choices \"Enter\"";
            // 
            // labelX6
            // 
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.BackColor = System.Drawing.Color.Transparent;
            this.labelX6.ForeColor = System.Drawing.Color.Black;
            this.labelX6.Location = new System.Drawing.Point(129, 190);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(101, 23);
            this.labelX6.TabIndex = 9;
            this.labelX6.Text = "Default Choice:";
            // 
            // txtConfigDefaultChoice
            // 
            this.txtConfigDefaultChoice.BackColor = System.Drawing.Color.White;
            this.txtConfigDefaultChoice.ForeColor = System.Drawing.Color.Black;
            this.txtConfigDefaultChoice.Location = new System.Drawing.Point(243, 191);
            this.txtConfigDefaultChoice.Name = "txtConfigDefaultChoice";
            this.txtConfigDefaultChoice.Size = new System.Drawing.Size(179, 22);
            this.txtConfigDefaultChoice.TabIndex = 10;
            // 
            // textBox4
            // 
            this.textBox4.BackColor = System.Drawing.Color.White;
            this.textBox4.ForeColor = System.Drawing.Color.Black;
            this.textBox4.Location = new System.Drawing.Point(243, 219);
            this.textBox4.Multiline = true;
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(179, 64);
            this.textBox4.TabIndex = 13;
            // 
            // txtConfigDescription
            // 
            this.txtConfigDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtConfigDescription.BackColor = System.Drawing.Color.Transparent;
            this.txtConfigDescription.ForeColor = System.Drawing.Color.Black;
            this.txtConfigDescription.Location = new System.Drawing.Point(129, 219);
            this.txtConfigDescription.Name = "txtConfigDescription";
            this.txtConfigDescription.Size = new System.Drawing.Size(101, 23);
            this.txtConfigDescription.TabIndex = 14;
            this.txtConfigDescription.Text = "Description:";
            // 
            // btnCancel1
            // 
            this.btnCancel1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel1.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnCancel1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel1.ImageTextSpacing = 10;
            this.btnCancel1.Location = new System.Drawing.Point(498, 228);
            this.btnCancel1.Name = "btnCancel1";
            this.btnCancel1.Size = new System.Drawing.Size(106, 50);
            this.btnCancel1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel1.TabIndex = 12;
            this.btnCancel1.Text = "Cancel";
            this.btnCancel1.Visible = false;
            // 
            // btnOK1
            // 
            this.btnOK1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK1.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnOK1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK1.ImageTextSpacing = 10;
            this.btnOK1.Location = new System.Drawing.Point(498, 163);
            this.btnOK1.Name = "btnOK1";
            this.btnOK1.Size = new System.Drawing.Size(106, 50);
            this.btnOK1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK1.TabIndex = 11;
            this.btnOK1.Text = "OK";
            this.btnOK1.Visible = false;
            this.btnOK1.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // labelX7
            // 
            this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX7.BackColor = System.Drawing.Color.Transparent;
            this.labelX7.ForeColor = System.Drawing.Color.Black;
            this.labelX7.Location = new System.Drawing.Point(140, 11);
            this.labelX7.Name = "labelX7";
            this.labelX7.Size = new System.Drawing.Size(90, 23);
            this.labelX7.TabIndex = 15;
            this.labelX7.Text = "Config Type:";
            // 
            // comboConfigType
            // 
            this.comboConfigType.DisplayMember = "Text";
            this.comboConfigType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboConfigType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboConfigType.FormattingEnabled = true;
            this.comboConfigType.ItemHeight = 16;
            this.comboConfigType.Location = new System.Drawing.Point(243, 12);
            this.comboConfigType.Name = "comboConfigType";
            this.comboConfigType.Size = new System.Drawing.Size(179, 22);
            this.comboConfigType.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.comboConfigType.TabIndex = 16;
            // 
            // errorConfigTag
            // 
            this.errorConfigTag.ContainerControl = this;
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.Color.White;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(508, 26);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 62);
            this.btnOK.TabIndex = 17;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(508, 95);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 62);
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // DlgConfigVar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(629, 287);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.comboConfigType);
            this.Controls.Add(this.labelX7);
            this.Controls.Add(this.txtConfigDescription);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.btnCancel1);
            this.Controls.Add(this.btnOK1);
            this.Controls.Add(this.txtConfigDefaultChoice);
            this.Controls.Add(this.labelX6);
            this.Controls.Add(this.labelX5);
            this.Controls.Add(this.txtConfigChoices);
            this.Controls.Add(this.labelX4);
            this.Controls.Add(this.labelX3);
            this.Controls.Add(this.txtConfigName);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.txtConfigTag);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DlgConfigVar";
            this.ShowIcon = false;
            this.Text = "Configuration";
            this.Load += new System.EventHandler(this.DlgConfigVar_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorConfigTag)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox txtConfigTag;
        private DevComponents.DotNetBar.LabelX labelX2;
        private System.Windows.Forms.TextBox txtConfigName;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.LabelX labelX4;
        private System.Windows.Forms.TextBox txtConfigChoices;
        private DevComponents.DotNetBar.LabelX labelX5;
        private DevComponents.DotNetBar.LabelX labelX6;
        private System.Windows.Forms.TextBox txtConfigDefaultChoice;
        private DevComponents.DotNetBar.ButtonX btnOK1;
        private DevComponents.DotNetBar.ButtonX btnCancel1;
        /// <summary>
        /// This text box holds the description; txtConfigDescription is only its label.
        /// </summary>
        private System.Windows.Forms.TextBox textBox4;
        private DevComponents.DotNetBar.LabelX txtConfigDescription;
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.LabelX labelX7;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboConfigType;
        private System.Windows.Forms.ErrorProvider errorConfigTag;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }

}
