/*
 * A TreeView that swallows one window message, identified by its numeric code, by answering it
 * with a zero result. Every other message goes through the normal TreeView handling.
 */
using System.Windows.Forms;

namespace AppFrameWork.ControlObjects
{
    public class CustTreeView: TreeView
    {
        protected  override void OnDoubleClick(System.EventArgs e)
        {
 	        base.OnDoubleClick(e);
        }
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0203)
            {
                m.Result = System.IntPtr.Zero;
            }
            else
                base.WndProc(ref m);
        }
    }
}
