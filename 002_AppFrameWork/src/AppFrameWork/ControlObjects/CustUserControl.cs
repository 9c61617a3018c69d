/*
 * A UserControl that paints a gradient background with the same band-and-wedge scheme as the
 * titled panel, using fixed settings. The band thickness is the control's full height, the title
 * colour is the system Control colour and the style value is 2. Each region is painted into an
 * off-screen bitmap and copied to the screen. A 4-pixel strip is then drawn along the top, and a
 * raised 3D border is added when the border style is Fixed3D.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AppFrameWork.ControlObjects
{
    public class CustUserControl : UserControl
    {
        /// <summary>
        /// Fixed at the system Control colour, with no property to change it.
        /// </summary>
        private Color TitleBackGradientColor = SystemColors.Control;
        /// <summary>
        /// Fixed at 2, which selects the top fill plus the reversed bottom fill.
        /// </summary>
        private int iGradientSide = 2;

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draw parent

            Rectangle ClientRec = new Rectangle(new Point(0, 0),
                                             new Size(this.Size.Width,
                                                      this.Size.Height));

            // Here ClientRec covers the whole control rather than a title-height band. A zero
            // width or height makes this Bitmap constructor throw.
            var bbits = new Bitmap(this.Size.Width,
                                            this.Size.Height,
                                            System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(bbits);

 
            int nAlphaColor = 255;
            // First fill: a vertical gradient from the title colour at the top to BackColor at the
            // bottom, across the whole control.
            LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0),
                                                                        new Point(0, ClientRec.Height * 1),
                                                                        Color.FromArgb(nAlphaColor, TitleBackGradientColor), Color.FromArgb(nAlphaColor, this.BackColor));

            Rectangle rectf = new Rectangle(0, 0, ClientRec.Width, ClientRec.Height);
            g.FillRectangle(brush, ClientRec);
            e.Graphics.DrawImage(bbits,
                                 ClientRec,
                                 ClientRec,
                                 GraphicsUnit.Pixel);


            // Because the band height equals Height, this band starts at y = Height - Height = 0.
            // For a 150-pixel-high control both points span 0 to 150, with BackColor at the top.
            LinearGradientBrush brush3 = new LinearGradientBrush(
                                                                        new System.Drawing.Point(0, this.Size.Height - ClientRec.Height),
                                                                        new System.Drawing.Point(0, this.Size.Height * 1),
                                                                        Color.FromArgb(nAlphaColor, this.BackColor),
                                                                        Color.FromArgb(nAlphaColor, TitleBackGradientColor));

            rectf = new Rectangle(0, this.Size.Height - ClientRec.Height, ClientRec.Width, ClientRec.Height);
            if (iGradientSide == 2 || iGradientSide == 3 || iGradientSide == 4)
            {
                rectf = new Rectangle(0, this.Size.Height - ClientRec.Height, ClientRec.Width, ClientRec.Height);
                Rectangle newRec = new Rectangle(0, Height - ClientRec.Height, ClientRec.Width, ClientRec.Height);
                // This rectangle therefore covers the whole control, and its
                // BackColor-to-title-colour fill replaces the first fill on screen.
                g.FillRectangle(brush3, newRec);
                e.Graphics.DrawImage(bbits,
                                     newRec,
                                     newRec,
                                     GraphicsUnit.Pixel);
            }

            // Values 3 and 4 add side wedges as in the titled panel. Their width is the band
            // height, which here is the whole control height.
            if (iGradientSide == 3 || iGradientSide == 4)
            {
                LinearGradientBrush brush1 = new LinearGradientBrush(new Point(0, 0),
                                                                    new Point(ClientRec.Height, 0),
                                                                    Color.FromArgb(nAlphaColor, TitleBackGradientColor), Color.FromArgb(nAlphaColor, this.BackColor));

                rectf = new Rectangle(0, 0, ClientRec.Height, this.Size.Height);

                Rectangle newRec = new Rectangle(0, 0,
                                                (ClientRec.Height),
                                                this.Size.Height);

                Rectangle newRecBackground = new Rectangle(0, 0,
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
                LinearGradientBrush brush1 = new LinearGradientBrush(new Point(this.Size.Width, 0),
                                                                    new Point(Size.Width - ClientRec.Height - 3, 0),
                                                                    Color.FromArgb(nAlphaColor, TitleBackGradientColor), Color.FromArgb(nAlphaColor, this.BackColor));

                rectf = new Rectangle(0, 0, ClientRec.Height, this.Size.Height);

                Rectangle newRec = new Rectangle(this.Size.Width - ClientRec.Height, 0, this.Size.Width,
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

            Color color = Color.FromArgb(255, TitleBackGradientColor.R, TitleBackGradientColor.G, TitleBackGradientColor.B);
            // A 4-pixel strip across the top edge, with its gradient axis from y = 10 (opaque
            // title colour) to y = 5 (BackColor).
            LinearGradientBrush brush4 = new LinearGradientBrush(new Point(0, 10), new Point(0, 5), color, this.BackColor);

            e.Graphics.FillRectangle(brush4, new Rectangle(0, 0, ClientRec.Width, 4));

            // Releases the brushes, pen, bitmap and bitmap Graphics that were created outside the
            // wedge branches.
            brush4.Dispose();

            brush.Dispose();
            brush3.Dispose();
            pen.Dispose();
            bbits.Dispose();
            g.Dispose();
            // base.OnPaint runs after the gradients, so Paint subscribers draw over them, and the
            // 3D border then goes on top of both.
            base.OnPaint(e);

            //  Give the user control a 3D border.
            if (this.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D)
            {
                ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, Border3DStyle.Raised);
            }


        }
    }
}
