/*
 * A resizable window that shows one image file in a stretched picture box with a caller-set title.
 * Call SetImage with a file path, then SetTitle as needed.
 */
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace PCIECEM6RxTestPlugin.Controls
{
    public class ShowImageView : Form
    {
        PictureBox pictureBoxDefault;
        private IContainer components = null;
        public ShowImageView()
        {
            InitializeComponent();
        }
        public void SetImage(string path)
        {
            // FileMode.Open throws if the file does not exist. The image is decoded from the
            // stream and copied before the using block closes it.
            using (var filestream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var image = System.Drawing.Image.FromStream(filestream))
            {
                this.pictureBoxDefault.Image = new System.Drawing.Bitmap(image);
            }
        }
        public void SetTitle(string text)
        {
            this.Text = text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// StretchImage scales the image to fill the box, which is anchored on all sides, so the
        /// picture follows the window size without keeping its aspect ratio.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxDefault = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDefault)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxDefault
            // 
            this.pictureBoxDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxDefault.Location = new System.Drawing.Point(8, 8);
            this.pictureBoxDefault.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.pictureBoxDefault.Name = "pictureBoxDefault";
            this.pictureBoxDefault.Size = new System.Drawing.Size(359, 233);
            this.pictureBoxDefault.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxDefault.TabIndex = 0;
            this.pictureBoxDefault.TabStop = false;
            // 
            // ShowImageView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(375, 249);
            this.Controls.Add(this.pictureBoxDefault);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "ShowImageView";
            this.ShowIcon = false;
            this.Text = "Image";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDefault)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
