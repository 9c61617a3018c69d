/*
 * Small square handle that resizes the step control held in FocusedControl when dragged with the
 * mouse. Mouse down records a start point. Each move with the left button held grows or shrinks
 * the control by the distance since the last point and hides the parent's four handles. Mouse up
 * enforces a minimum size and calls InvalidateLinkage, except for usrStepCondition controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RunScript;

namespace RunScript
{
    public class usrIndice : UserControl
    {
        #region PenSetup
        Pen BorderPEN = new Pen(Color.Gray, 2.0F);
        Pen HBorderPEN = new Pen(Color.Gray, 2.0F);
        SolidBrush xFIllBrush = new SolidBrush(Color.WhiteSmoke);
        SolidBrush yFIllBrush = new SolidBrush(Color.Red);
        #endregion
        Point ptCurrent;
        Main myParent = null;
        int intIndiceNo = -1;
        /// <summary>
        /// Must be set before the mouse reaches the handle, because the enter and up handlers read
        /// it without checking for null.
        /// </summary>
        public CStepControl FocusedControl = null;

        public Panel pnlIndice;
        private System.ComponentModel.IContainer components = null;

        public usrIndice(Main parent)
        {
            myParent = parent;
            InitializeComponent();
            this.Size = new Size(10, 10);
        }

        private void pnlIndice_MouseEnter(object sender, EventArgs e)
        {
            if (FocusedControl.CanResize)
            {
                pnlIndice.BackColor = Color.Red;
            }
        }

        private void pnlIndice_MouseLeave(object sender, EventArgs e)
        {
            pnlIndice.BackColor = Color.White;
        }

        private void pnlIndice_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (FocusedControl != null)
                {
                    if (FocusedControl.CanResize)
                    {
                        #region Remove Indice while it resizing
                        myParent.Indice_1.Visible = false;
                        myParent.Indice_2.Visible = false;
                        myParent.Indice_3.Visible = false;
                        myParent.Indice_4.Visible = false;
                        #endregion

                        // The deltas are measured in the handle's own coordinates, and ptCurrent
                        // moves after each step. Pressing at (3,3) and moving to (8,5) adds 5 to
                        // the width and 2 to the height, and the next move is measured from (8,5).
                        int xDiff = e.X - ptCurrent.X;
                        int yDiff = e.Y - ptCurrent.Y;

                        if (Math.Abs(xDiff) > 0 || Math.Abs(yDiff) > 0)
                        {
                            ptCurrent = new Point(e.X, e.Y);
                            FocusedControl.Size = new Size(FocusedControl.Width + xDiff, FocusedControl.Height + yDiff);
                            FocusedControl.Refresh();
                        }
                    }
                }
            }
        }

        private void pnlIndice_MouseDown(object sender, MouseEventArgs e)
        {
            ptCurrent = new Point(e.X, e.Y);
        }

        private void pnlIndice_MouseUp(object sender, MouseEventArgs e)
        {
            if (FocusedControl.GetType() != typeof(usrStepCondition))
            {
                if (FocusedControl.CanResize)
                {
                    // Height is checked before width, so a control dragged down to 80x40 ends at
                    // 100x60.
                    if (FocusedControl.Height < 60) FocusedControl.Size = new Size(FocusedControl.Width, 60);
                    if (FocusedControl.Width < 100) FocusedControl.Size = new Size(100, FocusedControl.Height);
                }
                // Called for every non-condition control on release, whether or not it could be
                // resized.
                FocusedControl.InvalidateLinkage();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlIndice = new Panel();
            this.SuspendLayout();
            // 
            // pnlIndice
            // 
            this.pnlIndice.BackColor = SystemColors.ControlLightLight;
            this.pnlIndice.BorderStyle = BorderStyle.FixedSingle;
            this.pnlIndice.Dock = DockStyle.Fill;
            this.pnlIndice.Location = new Point(0, 0);
            this.pnlIndice.Margin = new Padding(2, 2, 2, 2);
            this.pnlIndice.Name = "pnlIndice";
            this.pnlIndice.Size = new Size(7, 6);
            this.pnlIndice.TabIndex = 0;
            this.pnlIndice.MouseDown += new MouseEventHandler(this.pnlIndice_MouseDown);
            this.pnlIndice.MouseEnter += new EventHandler(this.pnlIndice_MouseEnter);
            this.pnlIndice.MouseLeave += new EventHandler(this.pnlIndice_MouseLeave);
            this.pnlIndice.MouseMove += new MouseEventHandler(this.pnlIndice_MouseMove);
            this.pnlIndice.MouseUp += new MouseEventHandler(this.pnlIndice_MouseUp);
            // 
            // usrIndice
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlIndice);
            this.Margin = new Padding(2, 2, 2, 2);
            this.Name = "usrIndice";
            this.Size = new Size(7, 6);
            this.ResumeLayout(false);
        }
    }
}
