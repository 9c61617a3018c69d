/*
 * A label that can take focus and passes it to an attached control, so clicking it or tabbing onto
 * it moves the cursor to that control.
 */
using System;
using System.Windows.Forms;

namespace FenvoDex.AppPanels
{
    internal class SelectableLabel : Label
    {
        public Control oAttachedControl = null;
        public SelectableLabel()
        {
            this.SetStyle(ControlStyles.Selectable, true);
        }
        protected override void OnClick(System.EventArgs e)
        {
            if (oAttachedControl != null)
            {
                // Focusing the label first raises OnGotFocus, which also forwards focus to the
                // attached control.
                this.Focus();
                oAttachedControl.Focus();
            }
            base.OnClick(e);
        }
        protected override void OnGotFocus(System.EventArgs e)
        {
            if (oAttachedControl != null)
            {
                oAttachedControl.Focus();
            }
            else
            {
                this.Focus();
            }
            base.OnGotFocus(e);
        }
    }
}
