/*
 * A modal form for editing report settings: a top-left and a top-right header image, a foot note,
 * and a column-size text. The caller fills it from a ReportConfig with DownloadInfo, shows it, and
 * copies the edits back with UploadInfo. Between those two calls, the browse and clear handlers
 * keep the chosen image file names in two string fields. Images are stored only as file names
 * inside the Image folder under the application config path, and browsing copies a picked file
 * into that folder. The column-size text is checked on every edit, and a bad format only shows an
 * ErrorProvider icon.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using System.Text.RegularExpressions;

namespace AppFrameWork.ReportModuleObj
{
    /// <summary>
    /// Handlers for the left and right images are twins: the same steps run on btnBrowseLeft with
    /// strLeftImagePath and on btnBrowseRight with strRightImagePath.
    /// </summary>
    public class ReportConfigurationDlg : DevComponents.DotNetBar.Office2007Form
    {
        private TextBox txtFootNote;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Button btnBrowseLeft;
        private Button btnBrowseRight;
        private Button btnOK;
        private Button btnCancel;
        private TextBox txtColumnSeperator;
        private Label label6;
        private Label label7;
        private ErrorProvider errorProviderColumnSize;
        /// <summary>
        /// Holds a bare file name inside the Image folder, not a full path; "" means no image. It
        /// is set by DownloadInfo, the browse handler and the clear handler, and read only by
        /// UploadInfo.
        /// </summary>
        private String strLeftImagePath = "";
        private String strRightImagePath = "";
        private Button btnClearLeft;
        private Button btnClearRight;
        private System.ComponentModel.IContainer components = null;

        public ReportConfigurationDlg()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only non-empty config values change the form. An empty image name leaves the button and
        /// path field as they are, which on a fresh form is the placeholder and "". A name whose
        /// file is missing resets the button to the placeholder and blanks the field, so the next
        /// UploadInfo writes "" back.
        /// </summary>
        public void DownloadInfo(ReportConfig oReportConfig)
        {
            if (!String.IsNullOrEmpty(oReportConfig.LeftImage))
            {
                // For example, a config path of C:\App and a LeftImage of logo.png give
                // C:\App\Image\logo.png.
                string imgPath = Path.Combine(FWAppObj.GetAppConfigPath(), @"Image\" + oReportConfig.LeftImage);
                if (File.Exists(imgPath))
                {
                    strLeftImagePath = oReportConfig.LeftImage;
                    // Image.FromFile keeps the file open for as long as the Image object lives.
                    btnBrowseLeft.Image = System.Drawing.Image.FromFile(imgPath);
                    btnBrowseLeft.BackgroundImageLayout = ImageLayout.Zoom;
                    btnBrowseLeft.TextImageRelation = TextImageRelation.Overlay;
                    btnBrowseLeft.Text = "";
                }
                else
                {
                    strLeftImagePath = "";
                    btnBrowseLeft.Image = Properties.Resources.AddPhoto;
                    btnBrowseLeft.BackgroundImageLayout = ImageLayout.None;
                    btnBrowseLeft.Text = "Click to Add Image";
                    btnBrowseLeft.TextImageRelation = TextImageRelation.ImageBeforeText;
                }
            }
            if (!String.IsNullOrEmpty(oReportConfig.RightImage))
            {
                string imgPath = Path.Combine(FWAppObj.GetAppConfigPath(), @"Image\" + oReportConfig.RightImage);
                if (File.Exists(imgPath))
                {
                    strRightImagePath = oReportConfig.RightImage;
                    btnBrowseRight.Image = System.Drawing.Image.FromFile(imgPath);
                    btnBrowseRight.BackgroundImageLayout = ImageLayout.Zoom;
                    btnBrowseRight.TextImageRelation = TextImageRelation.Overlay;
                    btnBrowseRight.Text = "";
                }
                else
                {
                    strRightImagePath = "";
                    btnBrowseRight.Image = Properties.Resources.AddPhoto;
                    btnBrowseRight.BackgroundImageLayout = ImageLayout.None;
                    btnBrowseRight.Text = "Click to Add Image";
                    btnBrowseRight.TextImageRelation = TextImageRelation.ImageBeforeText;
                }
            }
            // Empty foot note and column-size values keep whatever text the boxes already hold.
            if (!String.IsNullOrEmpty(oReportConfig.FootNote))
                txtFootNote.Text = oReportConfig.FootNote;
            if (!String.IsNullOrEmpty(oReportConfig.ColumnSize))
                txtColumnSeperator.Text = oReportConfig.ColumnSize;
        }
        /// <summary>
        /// All four fields are written as they stand, including empty strings. The column size is
        /// copied even when the ErrorProvider is showing a format error.
        /// </summary>
        public void UploadInfo(ref ReportConfig oReportConfig)
        {
            oReportConfig.LeftImage = strLeftImagePath;
            oReportConfig.RightImage = strRightImagePath;
            oReportConfig.FootNote = txtFootNote.Text;
            oReportConfig.ColumnSize = txtColumnSeperator.Text;
        }
        /// <summary>
        /// The dialog filter accepts any file, so the decode attempt below is the only check that
        /// the file is an image. A readable image is copied into the Image folder unless it already
        /// lives there, and the button then shows the copy.
        /// </summary>
        private void btnBrowseLeft_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofdImage = new OpenFileDialog();
            ofdImage.InitialDirectory = Path.Combine(FWAppObj.GetAppConfigPath(), "Image");
            ofdImage.Filter = "All files (*.*)|*.*";
            ofdImage.Title = "Select an Image";
            if (ofdImage.ShowDialog() == DialogResult.OK)
            {
                if (ofdImage.FileName != "")
                {
                    System.Drawing.Image img = null;
                    try
                    {
                        // If GDI+ cannot decode the file, the button goes back to the placeholder,
                        // the path field is cleared, and nothing is copied.
                        img = System.Drawing.Image.FromFile(ofdImage.FileName);
                    }
                    catch (Exception)
                    {
                        strLeftImagePath = "";
                        btnBrowseLeft.Image = Properties.Resources.AddPhoto;
                        btnBrowseLeft.BackgroundImageLayout = ImageLayout.None;
                        btnBrowseLeft.Text = "Click to Add Image";
                        btnBrowseLeft.TextImageRelation = TextImageRelation.ImageBeforeText;
                        return;
                    }
                    // The folder is created before the copy because File.Copy does not create
                    // missing directories.
                    if (!Directory.Exists(Path.Combine(FWAppObj.GetAppConfigPath(), "Image")))
                        Directory.CreateDirectory(Path.Combine(FWAppObj.GetAppConfigPath(), "Image"));
                    string appImgPath = Path.Combine(Path.Combine(FWAppObj.GetAppConfigPath(), "Image"), Path.GetFileName(ofdImage.FileName));
                    string newAppImgPath = appImgPath;
                    string Extension = Path.GetExtension(newAppImgPath);
                    // If the picked file is already this exact file in the Image folder, it is
                    // reused without copying. Otherwise a free name is found so that no existing
                    // image is overwritten.
                    if (Path.GetFullPath(ofdImage.FileName) != Path.GetFullPath(newAppImgPath))
                    {
                        int count = 0;
                        while (File.Exists(newAppImgPath))
                        {
                            count += 1;
                            // For example, if Image\logo.png exists, count 1 tries
                            // Image\logo_1.png, then count 2 tries logo_2.png, and so on until a
                            // name is unused.
                            newAppImgPath = appImgPath.Replace(Extension, "") + "_" + count.ToString() + Extension;
                        }
                        File.Copy(ofdImage.FileName, newAppImgPath);
                    }
                    // Only the file name is kept, so that DownloadInfo can later resolve it
                    // against the Image folder again.
                    strLeftImagePath = Path.GetFileName(newAppImgPath);
                    btnBrowseLeft.Image = System.Drawing.Image.FromFile(newAppImgPath);
                    btnBrowseLeft.BackgroundImageLayout = ImageLayout.Zoom;
                    btnBrowseLeft.Text = "";
                    btnBrowseLeft.TextImageRelation = TextImageRelation.Overlay;
                }
            }
        }

        /// <summary>
        /// The same steps as the left-image handler, applied to the right image button and
        /// strRightImagePath.
        /// </summary>
        private void btnBrowseRight_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofdImage = new OpenFileDialog();
            ofdImage.InitialDirectory = Path.Combine(FWAppObj.GetAppConfigPath(), "Image");
            ofdImage.Filter = "All files (*.*)|*.*";
            ofdImage.Title = "Select an Image";
            if (ofdImage.ShowDialog() == DialogResult.OK)
            {
                if (ofdImage.FileName != "")
                {
                    System.Drawing.Image img = null;
                    try
                    {
                        img = System.Drawing.Image.FromFile(ofdImage.FileName);
                    }
                    catch (Exception)
                    {
                        strRightImagePath = "";
                        btnBrowseRight.Image = Properties.Resources.AddPhoto;
                        btnBrowseRight.BackgroundImageLayout = ImageLayout.None;
                        btnBrowseRight.Text = "Click to Add Image";
                        btnBrowseRight.TextImageRelation = TextImageRelation.ImageBeforeText;
                        return;
                    }
                    if (!Directory.Exists(Path.Combine(FWAppObj.GetAppConfigPath(), "Image")))
                        Directory.CreateDirectory(Path.Combine(FWAppObj.GetAppConfigPath(), "Image"));
                    string appImgPath = Path.Combine(Path.Combine(FWAppObj.GetAppConfigPath(), "Image"), Path.GetFileName(ofdImage.FileName));
                    string newAppImgPath = appImgPath;
                    string Extension = Path.GetExtension(newAppImgPath);
                    if (Path.GetFullPath(ofdImage.FileName) != Path.GetFullPath(newAppImgPath))
                    {
                        int count = 0;
                        while (File.Exists(newAppImgPath))
                        {
                            count += 1;
                            newAppImgPath = appImgPath.Replace(Extension, "") + "_" + count.ToString() + Extension;
                        }
                        File.Copy(ofdImage.FileName, newAppImgPath);
                    }
                    strRightImagePath = Path.GetFileName(newAppImgPath);
                    btnBrowseRight.Image = System.Drawing.Image.FromFile(newAppImgPath);
                    btnBrowseRight.BackgroundImageLayout = ImageLayout.Zoom;
                    btnBrowseRight.Text = "";
                    btnBrowseRight.TextImageRelation = TextImageRelation.Overlay;
                }
            }
        }

        /// <summary>
        /// The text must be digits, with optional semicolons between digits. "20;30;50" and
        /// "20;;30" pass, while "20;" (trailing semicolon) and "a;1" fail. Empty text clears the
        /// error. The result only sets or clears the ErrorProvider message and never stops OK.
        /// </summary>
        private void txtColumnSeperator_TextChanged(object sender, EventArgs e)
        {
            Regex regex = new Regex(@"^[0-9]+(;*[0-9])*$");
            if (!regex.IsMatch(txtColumnSeperator.Text) && txtColumnSeperator.Text != "")
                errorProviderColumnSize.SetError(txtColumnSeperator, "Incorrect column seperator format");
            else
                errorProviderColumnSize.SetError(txtColumnSeperator, "");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Forgets the left image and shows the placeholder again. The copied file stays in the
        /// Image folder.
        /// </summary>
        private void btnClearLeft_Click(object sender, EventArgs e)
        {
            strLeftImagePath = "";
            btnBrowseLeft.Image = Properties.Resources.AddPhoto;
            btnBrowseLeft.BackgroundImageLayout = ImageLayout.None;
            btnBrowseLeft.Text = "Click to Add Image";
            btnBrowseLeft.TextImageRelation = TextImageRelation.ImageBeforeText;
        }

        private void btnClearRight_Click(object sender, EventArgs e)
        {
            strRightImagePath = "";
            btnBrowseRight.Image = Properties.Resources.AddPhoto;
            btnBrowseRight.BackgroundImageLayout = ImageLayout.None;
            btnBrowseRight.Text = "Click to Add Image";
            btnBrowseRight.TextImageRelation = TextImageRelation.ImageBeforeText;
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
        /// The designer layout. btnOK and btnCancel carry DialogResult values, so clicking either
        /// one closes the modal form with that result. The browse buttons are 256 x 160, the same
        /// size the "Optimized Size" labels state.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtFootNote = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.btnBrowseLeft = new System.Windows.Forms.Button();
            this.btnBrowseRight = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtColumnSeperator = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.errorProviderColumnSize = new System.Windows.Forms.ErrorProvider(this.components);
            this.btnClearLeft = new System.Windows.Forms.Button();
            this.btnClearRight = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderColumnSize)).BeginInit();
            this.SuspendLayout();
            // 
            // txtFootNote
            // 
            this.txtFootNote.Location = new System.Drawing.Point(274, 82);
            this.txtFootNote.Name = "txtFootNote";
            this.txtFootNote.Size = new System.Drawing.Size(282, 22);
            this.txtFootNote.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(80, 194);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Optimized Size: 256 x 160";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(603, 194);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Optimized Size: 256 x 160";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(12, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(85, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Top Left Image:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(274, 49);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(62, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Foot Note:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(559, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(94, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Top Right Image:";
            // 
            // btnBrowseLeft
            // 
            this.btnBrowseLeft.BackColor = System.Drawing.Color.White;
            this.btnBrowseLeft.Image = global::AppFrameWork.Properties.Resources.AddPhoto;
            this.btnBrowseLeft.Location = new System.Drawing.Point(15, 31);
            this.btnBrowseLeft.Name = "btnBrowseLeft";
            this.btnBrowseLeft.Size = new System.Drawing.Size(256, 160);
            this.btnBrowseLeft.TabIndex = 8;
            this.btnBrowseLeft.Text = "Click to Add Image";
            this.btnBrowseLeft.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnBrowseLeft.UseVisualStyleBackColor = false;
            this.btnBrowseLeft.Click += new System.EventHandler(this.btnBrowseLeft_Click);
            // 
            // btnBrowseRight
            // 
            this.btnBrowseRight.BackColor = System.Drawing.Color.White;
            this.btnBrowseRight.Image = global::AppFrameWork.Properties.Resources.AddPhoto;
            this.btnBrowseRight.Location = new System.Drawing.Point(562, 31);
            this.btnBrowseRight.Name = "btnBrowseRight";
            this.btnBrowseRight.Size = new System.Drawing.Size(256, 160);
            this.btnBrowseRight.TabIndex = 9;
            this.btnBrowseRight.Text = "Click to Add Image";
            this.btnBrowseRight.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnBrowseRight.UseVisualStyleBackColor = false;
            this.btnBrowseRight.Click += new System.EventHandler(this.btnBrowseRight_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(235, 321);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(128, 52);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(425, 321);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(131, 52);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // txtColumnSeperator
            // 
            this.txtColumnSeperator.Location = new System.Drawing.Point(169, 268);
            this.txtColumnSeperator.Name = "txtColumnSeperator";
            this.txtColumnSeperator.Size = new System.Drawing.Size(497, 22);
            this.txtColumnSeperator.TabIndex = 12;
            this.txtColumnSeperator.TextChanged += new System.EventHandler(this.txtColumnSeperator_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Location = new System.Drawing.Point(37, 271);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(126, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "Column Seperator Size:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Location = new System.Drawing.Point(190, 293);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(164, 13);
            this.label7.TabIndex = 14;
            this.label7.Text = "Format: XX;XX;XX; (eg: 20;30;50)";
            // 
            // errorProviderColumnSize
            // 
            this.errorProviderColumnSize.ContainerControl = this;
            // 
            // btnClearLeft
            // 
            this.btnClearLeft.BackColor = System.Drawing.Color.White;
            this.btnClearLeft.Location = new System.Drawing.Point(274, 127);
            this.btnClearLeft.Name = "btnClearLeft";
            this.btnClearLeft.Size = new System.Drawing.Size(62, 45);
            this.btnClearLeft.TabIndex = 15;
            this.btnClearLeft.Text = "Clear";
            this.btnClearLeft.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnClearLeft.UseVisualStyleBackColor = false;
            this.btnClearLeft.Click += new System.EventHandler(this.btnClearLeft_Click);
            // 
            // btnClearRight
            // 
            this.btnClearRight.BackColor = System.Drawing.Color.White;
            this.btnClearRight.Location = new System.Drawing.Point(494, 127);
            this.btnClearRight.Name = "btnClearRight";
            this.btnClearRight.Size = new System.Drawing.Size(62, 45);
            this.btnClearRight.TabIndex = 16;
            this.btnClearRight.Text = "Clear";
            this.btnClearRight.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnClearRight.UseVisualStyleBackColor = false;
            this.btnClearRight.Click += new System.EventHandler(this.btnClearRight_Click);
            // 
            // ReportConfigurationDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(841, 400);
            this.Controls.Add(this.btnClearRight);
            this.Controls.Add(this.btnClearLeft);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtColumnSeperator);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnBrowseRight);
            this.Controls.Add(this.btnBrowseLeft);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFootNote);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ReportConfigurationDlg";
            this.ShowIcon = false;
            this.Text = "Report Configuration";
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderColumnSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
    /// <summary>
    /// A plain data holder that the dialog fills and reads. The image fields hold file names
    /// relative to the Image folder under the application config path.
    /// </summary>
    public class ReportConfig
    {
        public String LeftImage;
        public String RightImage;
        public String FootNote;
        /// <summary>
        /// Text in the digits-and-semicolons form that txtColumnSeperator_TextChanged checks, for
        /// example "20;30;50".
        /// </summary>
        public String ColumnSize;
        public String EncodeKey;
        /// <summary>
        /// Starts as "8"; the dialog neither shows nor changes this field or EncodeKey.
        /// </summary>
        public String FontSize = "8";
    }
}
