/*
 * Draws a titled panel with gradient bands. The thickness of every band is the height of panel1,
 * an invisible inner panel that also holds the title label. Because panel1 is hidden, the label
 * never shows itself; OnPaint draws the label's text at the label's location instead,
 * repositioning it through Resize on every paint. TitleBackGradientColor blends into BackColor
 * across a top band, and iGradientSide adds a bottom band at 2, a left wedge at 3 and a right
 * wedge at 4. Size changes stretch panel1 to full width and recompute the title's x position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AppFrameWork.ControlObjects
{
    public class CustPanel : Panel
    {
        /// <summary>
        /// 1 draws only the top band, and 2, 3 and 4 each add one more region. Any value other than
        /// 2, 3 or 4 draws just the top band.
        /// </summary>
        private int iSide = 1;
        private Color colorBackGradient = Color.DimGray;
        /// <summary>
        /// True centres the title horizontally; false pins it at x = 2.
        /// </summary>
        private bool bTextAlign = true;
        /// <summary>
        /// Hidden (Visible = false). Its height sets the thickness of every gradient band, and it
        /// is the label's parent.
        /// </summary>
        public System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblTitle;
        private  global::System.ComponentModel.IContainer components = null;

        [Category("Misc"), Description("Custom Panel Property")]
        public string TitleText
        {
            get
            {
                return lblTitle.Text;
            }
            set
            {
                lblTitle.Text = value;
                // Recomputes the position because the autosized label changes width with its text.
                OnSizeChanged(null);
            }

        }
        /// <summary>
        /// Only OnPaint reads this, and the setter does not invalidate the panel, so a new style
        /// shows on the next repaint.
        /// </summary>
        public int iGradientSide
        {
            get { return iSide; }
            set
            {
                iSide = value;
            }
        }

        public Color TitleBackGradientColor
        {
            get { return colorBackGradient; }
            set
            {
                colorBackGradient = value;
            }
        }

        public Color ForeTextColor
        {
            get { return lblTitle.ForeColor; }
            set
            {
                lblTitle.ForeColor = value;
            }
        }

        public System.Drawing.Font TextFont
        {
            get { return lblTitle.Font; }
            set
            {
                lblTitle.Font = value;
            }
        }

        public bool TitleTextAlign
        {
            get { return bTextAlign; }
            set
            {
                bTextAlign = value;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Compute location for lblTitle
            int width = this.Size.Width;
            // panel1 is stretched to the full width but keeps its height, so ClientRec in OnPaint
            // spans the panel.
            panel1.Size = new System.Drawing.Size(width, panel1.Size.Height);
            int title_width = lblTitle.Size.Width;
            // With a panel width of 174 and a label width of 35, x = (174 - 35) / 2 = 69. A label
            // wider than the panel gives a negative x.
            int location = (width - title_width) / 2;
            if (!bTextAlign)
            {
                location = 2;
            }
            lblTitle.Location = new System.Drawing.Point(location, lblTitle.Location.Y);
        }


        /// <summary>
        /// Same computation as OnSizeChanged but without raising SizeChanged. OnPaint calls it just
        /// before drawing the title text.
        /// </summary>
        protected void Resize()
        {
            int width = this.Size.Width;
            panel1.Size = new System.Drawing.Size(width, panel1.Size.Height);
            int title_width = lblTitle.Size.Width;
            int location = (width - title_width) / 2;
            if (!bTextAlign)
            {
                location = 2;
            }
            lblTitle.Location = new System.Drawing.Point(location, lblTitle.Location.Y);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draw parent
            Rectangle ClientRec = new Rectangle(new Point(0, 0),
                                              new Size(this.Size.Width, panel1.Height));
            // Each region is painted into this off-screen bitmap first and then copied region by
            // region to the screen. A zero width or height makes the Bitmap constructor throw.
            var bbits = new Bitmap(this.Size.Width,
                                            this.Size.Height,
                                            System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(bbits);

            // Alpha is forced to 255, so both gradient colours are opaque whatever alpha they
            // carry.
            int nAlphaColor = 255;
            // Top band: a vertical gradient from the title colour at y = 0 to BackColor at the
            // band's lower edge. With the default 30-pixel panel1 this covers rows 0 to 29.
            LinearGradientBrush brush = new LinearGradientBrush(new Point(0,0),
                                                                        new Point(0, ClientRec.Height*1),
                                                                        Color.FromArgb(nAlphaColor, TitleBackGradientColor), Color.FromArgb(nAlphaColor, this.BackColor));

            Rectangle rectf = new Rectangle(0, 0, ClientRec.Width, ClientRec.Height);
            g.FillRectangle(brush, ClientRec);
            e.Graphics.DrawImage(bbits,
                                 ClientRec,
                                 ClientRec,
                                 GraphicsUnit.Pixel);

            // The bottom band mirrors the top: BackColor at its upper edge blends into the title
            // colour at the control's bottom. For a height of 163 and a 30-pixel band it starts at
            // y = 133.
            LinearGradientBrush brush3 = new LinearGradientBrush(
                                                                        new  System.Drawing.Point(0, this.Size.Height - ClientRec.Height),
                                                                        new System.Drawing.Point(0, this.Size.Height * 1),
                                                                        Color.FromArgb(nAlphaColor, this.BackColor),
                                                                        Color.FromArgb(nAlphaColor, TitleBackGradientColor));

            rectf = new Rectangle(0, this.Size.Height - ClientRec.Height, ClientRec.Width, ClientRec.Height);
            if (iGradientSide == 2 || iGradientSide == 3 || iGradientSide == 4)
            {
                rectf = new Rectangle(0, this.Size.Height - ClientRec.Height, ClientRec.Width, ClientRec.Height);
                Rectangle newRec = new Rectangle(0, Height - ClientRec.Height, ClientRec.Width, ClientRec.Height);
                g.FillRectangle(brush3, newRec);
                e.Graphics.DrawImage(bbits,
                                     newRec,
                                     newRec,
                                     GraphicsUnit.Pixel);
            }

            if (iGradientSide == 3 || iGradientSide == 4)
            {
                // Left wedge: a trapezoid that narrows from the full left edge to a column one
                // band-height wide. Its horizontal gradient runs from the title colour at x = 0 to
                // BackColor at x = band height.
                LinearGradientBrush brush1 = new LinearGradientBrush(new Point(0, 0), 
                                                                    new Point(ClientRec.Height, 0),
                                                                    Color.FromArgb(nAlphaColor, TitleBackGradientColor), Color.FromArgb(nAlphaColor, this.BackColor));
                rectf = new Rectangle(0, 0, ClientRec.Height, this.Size.Height);

                Rectangle newRec = new Rectangle(0, 0,
                                                (ClientRec.Height),
                                                this.Size.Height);

                Rectangle newRecBackground = new Rectangle(0,0, 
                                                (this.Size.Width),
                                                (this.Size.Height));



                System.Drawing.Point[] curvePoints =
                                        {
                                                new System.Drawing.Point(0, 0),
                                                new System.Drawing.Point(ClientRec.Height, ClientRec.Height),
                                                new System.Drawing.Point(ClientRec.Height, Height - ClientRec.Height),
                                                new System.Drawing.Point(0, Height)
                                        };
                g.FillPolygon(brush1, curvePoints);
                e.Graphics.DrawImage(bbits,
                                     newRec,
                                     newRec,
                                     GraphicsUnit.Pixel);
            }

            if (iGradientSide == 4)
            {
                // The right wedge mirrors the left. Its gradient runs from the title colour at the
                // right edge inward to BackColor three pixels past the wedge's inner side.
                LinearGradientBrush brush1 = new LinearGradientBrush(new Point(this.Size.Width, 0),
                                                                    new Point(Size.Width - ClientRec.Height-3, 0),
                                                                    Color.FromArgb(nAlphaColor, TitleBackGradientColor), Color.FromArgb(nAlphaColor, this.BackColor));

                rectf = new Rectangle(0, 0, ClientRec.Height, this.Size.Height);

                Rectangle newRec = new Rectangle(this.Size.Width-ClientRec.Height, 0, this.Size.Width,
                                                this.Size.Height);



                System.Drawing.Point[] curvePoints =
                                        {
                                                new System.Drawing.Point(this.Size.Width, 0),
                                                new System.Drawing.Point(Size.Width-ClientRec.Height-1, ClientRec.Height),
                                                new System.Drawing.Point(Size.Width-ClientRec.Height-1, Height - ClientRec.Height),
                                                new System.Drawing.Point(this.Size.Width, Height)
                                        };
                g.FillPolygon(brush1, curvePoints);
                e.Graphics.DrawImage(bbits,
                                     newRec,
                                     newRec,
                                     GraphicsUnit.Pixel);
            }
                
            
            var pen = new Pen(Color.Black);
            var brush2 = new SolidBrush(lblTitle.ForeColor);

            // The separator is the two characters backslash and n, not a newline, so a multi-line
            // title is entered with a literal \n. Empty pieces are dropped.
            string[] separators = { "\\n" };
            string[] strTexts = this.lblTitle.Text.Split(separators, StringSplitOptions.RemoveEmptyEntries);

            Resize();
            System.Drawing.Point loc = lblTitle.Location;
            for (int y = 0; y < strTexts.Length; y++)
            {
                e.Graphics.DrawString(strTexts[y], lblTitle.Font, brush2, loc);
                // The step grows with the line index. With an 8-point Font the steps are 14, 28,
                // 42, so lines land at y, y+14, y+42 and y+84. The step uses the panel's Font
                // size, not the label's.
                loc.Y += (int)this.Font.Size * (y + 1) + 6 * (y + 1);
            }

            Color color = Color.FromArgb(255, TitleBackGradientColor.R, TitleBackGradientColor.G, TitleBackGradientColor.B);
            // A 4-pixel strip along the top edge, with the gradient axis running from y = 10
            // (title colour, alpha 255) up to y = 5 (BackColor).
            LinearGradientBrush brush4 = new LinearGradientBrush(new Point(0, 10), new Point(0, 5), color, this.BackColor);

            e.Graphics.FillRectangle(brush4, new Rectangle(0, 0, ClientRec.Width, 4));
            brush4.Dispose();
            brush.Dispose();
            brush3.Dispose();
            brush2.Dispose();
            pen.Dispose();
            bbits.Dispose();
            g.Dispose();
            // base.OnPaint runs after the custom drawing, so Paint event handlers draw over the
            // gradients and the title.
            base.OnPaint(e);

            //  Give the user control a 3D border.
            if (this.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D)
            {
                ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, Border3DStyle.Raised);
            }
        }


        public CustPanel()
        {
            InitializeComponent();
        }
        private void panel1_Paint(object sender, PaintEventArgs e)
        {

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
        /// panel1 sits at (-1, -1) and is hidden. The label's y of 6 inside it becomes the y of the
        /// first drawn title line.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel1.Controls.Add(this.lblTitle);
            this.panel1.Location = new System.Drawing.Point(-1, -1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(174, 30);
            this.panel1.TabIndex = 0;
            this.panel1.Visible = false;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(65, 6);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(35, 13);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "label1";
            // 
            // CustPanel
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel1);
            this.Size = new System.Drawing.Size(174, 163);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
