using System.Windows.Forms;
namespace HostApplication
{
    partial class ProgressImage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressImage));
            this.Progess = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.picTestResult = new System.Windows.Forms.PictureBox();
            this.picFilmBorder2 = new System.Windows.Forms.PictureBox();
            this.picFilmBorder1 = new System.Windows.Forms.PictureBox();
            this.picLoadImage = new System.Windows.Forms.PictureBox();
            this.picImage = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.txtFrameNumber = new DevComponents.DotNetBar.LabelX();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.picTestResult)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFilmBorder2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFilmBorder1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLoadImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picImage)).BeginInit();
            this.SuspendLayout();
            // 
            // Progess
            // 
            this.Progess.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(250)))), ((int)(((byte)(232)))));
            // 
            // 
            // 
            this.Progess.BackgroundStyle.BackColor = System.Drawing.Color.Transparent;
            this.Progess.BackgroundStyle.BackColor2 = System.Drawing.Color.Transparent;
            this.Progess.BackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.Progess.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.Progess.BackgroundStyle.CornerTypeBottomLeft = DevComponents.DotNetBar.eCornerType.Rounded;
            this.Progess.BackgroundStyle.CornerTypeBottomRight = DevComponents.DotNetBar.eCornerType.Rounded;
            this.Progess.BackgroundStyle.CornerTypeTopLeft = DevComponents.DotNetBar.eCornerType.Rounded;
            this.Progess.BackgroundStyle.CornerTypeTopRight = DevComponents.DotNetBar.eCornerType.Rounded;
            this.Progess.FocusCuesEnabled = false;
            this.Progess.Location = new System.Drawing.Point(60, 34);
            this.Progess.Margin = new System.Windows.Forms.Padding(0);
            this.Progess.Name = "Progess";
            this.Progess.PieBorderDark = System.Drawing.Color.Transparent;
            this.Progess.PieBorderLight = System.Drawing.Color.Transparent;
            this.Progess.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Wedge;
            this.Progess.ProgressColor = System.Drawing.Color.Maroon;
            this.Progess.ProgressText = "1";
            this.Progess.ProgressTextColor = System.Drawing.Color.Maroon;
            this.Progess.ProgressTextFormat = "{0}";
            this.Progess.ProgressTextVisible = true;
            this.Progess.Size = new System.Drawing.Size(32, 32);
            this.Progess.SpokeBorderDark = System.Drawing.Color.Transparent;
            this.Progess.SpokeBorderLight = System.Drawing.Color.Transparent;
            this.Progess.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.Progess.TabIndex = 69;
            // 
            // picTestResult
            // 
            this.picTestResult.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picTestResult.Location = new System.Drawing.Point(123, 100);
            this.picTestResult.Margin = new System.Windows.Forms.Padding(0);
            this.picTestResult.Name = "picTestResult";
            this.picTestResult.Size = new System.Drawing.Size(16, 14);
            this.picTestResult.TabIndex = 74;
            this.picTestResult.TabStop = false;
            // 
            // picFilmBorder2
            // 
            this.picFilmBorder2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picFilmBorder2.BackgroundImage")));
            this.picFilmBorder2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picFilmBorder2.Location = new System.Drawing.Point(0, 83);
            this.picFilmBorder2.Margin = new System.Windows.Forms.Padding(0);
            this.picFilmBorder2.Name = "picFilmBorder2";
            this.picFilmBorder2.Size = new System.Drawing.Size(149, 17);
            this.picFilmBorder2.TabIndex = 73;
            this.picFilmBorder2.TabStop = false;
            // 
            // picFilmBorder1
            // 
            this.picFilmBorder1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picFilmBorder1.BackgroundImage")));
            this.picFilmBorder1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picFilmBorder1.Dock = System.Windows.Forms.DockStyle.Top;
            this.picFilmBorder1.Location = new System.Drawing.Point(0, 0);
            this.picFilmBorder1.Margin = new System.Windows.Forms.Padding(0);
            this.picFilmBorder1.Name = "picFilmBorder1";
            this.picFilmBorder1.Size = new System.Drawing.Size(149, 16);
            this.picFilmBorder1.TabIndex = 72;
            this.picFilmBorder1.TabStop = false;
            // 
            // picLoadImage
            // 
            this.picLoadImage.BackgroundImage = global::HostApplication.Properties.Resources.LoadingFrame;
            this.picLoadImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picLoadImage.Location = new System.Drawing.Point(0, 16);
            this.picLoadImage.Margin = new System.Windows.Forms.Padding(0);
            this.picLoadImage.Name = "picLoadImage";
            this.picLoadImage.Size = new System.Drawing.Size(149, 67);
            this.picLoadImage.TabIndex = 0;
            this.picLoadImage.TabStop = false;
            // 
            // picImage
            // 
            this.picImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picImage.Location = new System.Drawing.Point(0, 16);
            this.picImage.Margin = new System.Windows.Forms.Padding(0);
            this.picImage.Name = "picImage";
            this.picImage.Size = new System.Drawing.Size(149, 67);
            this.picImage.TabIndex = 70;
            this.picImage.TabStop = false;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 50;
            this.toolTip1.ReshowDelay = 100;
            // 
            // txtFrameNumber
            // 
            this.txtFrameNumber.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtFrameNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFrameNumber.ForeColor = System.Drawing.Color.Maroon;
            this.txtFrameNumber.Location = new System.Drawing.Point(45, 100);
            this.txtFrameNumber.Name = "txtFrameNumber";
            this.txtFrameNumber.Size = new System.Drawing.Size(58, 17);
            this.txtFrameNumber.TabIndex = 75;
            this.txtFrameNumber.Text = "Frame 100";
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(22, 101);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(98, 13);
            this.panel1.TabIndex = 76;
            // 
            // ProgressImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtFrameNumber);
            this.Controls.Add(this.picFilmBorder2);
            this.Controls.Add(this.picFilmBorder1);
            this.Controls.Add(this.Progess);
            this.Controls.Add(this.picLoadImage);
            this.Controls.Add(this.picImage);
            this.Controls.Add(this.picTestResult);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ProgressImage";
            this.Size = new System.Drawing.Size(149, 116);
            this.Load += new System.EventHandler(this.ProgressImage_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picTestResult)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFilmBorder2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFilmBorder1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLoadImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picImage)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        private PictureBox picLoadImage;
        public DevComponents.DotNetBar.Controls.CircularProgress Progess;
        public PictureBox picImage;
        private PictureBox picFilmBorder1;
        private PictureBox picFilmBorder2;
        private PictureBox picTestResult;
        public ToolTip toolTip1;
        private DevComponents.DotNetBar.LabelX txtFrameNumber;
        private Panel panel1;
    }
}
