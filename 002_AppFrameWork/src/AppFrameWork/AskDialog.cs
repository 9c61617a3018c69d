/*
 * Shows a read-only question box and an answer box, both internal so callers can fill and read
 * them; OK closes with DialogResult.OK. On load the form loses its control box, is hidden, reshown
 * and made topmost.
 */
using System;
using System.Windows.Forms;

namespace AppFrameWork
{
    public partial class AskDialog : Form
    {
        
        static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);



        private const UInt32 SWP_NOSIZE = 0x0001;
        private const UInt32 SWP_NOMOVE = 0x0002;
        private const UInt32 TOPMOST_FLAGS = SWP_NOMOVE | SWP_NOSIZE;

        public AskDialog()
        {
            InitializeComponent();
        }

 

        private void btnOK_Click(object sender, EventArgs e)
        {

        }

        private void AskDialog_Load(object sender, EventArgs e)
        {
            ControlBox = false;
            Visible = false;
            Visible = true;
            TopLevel = true;
            TopMost = true;
        }
    }
}
