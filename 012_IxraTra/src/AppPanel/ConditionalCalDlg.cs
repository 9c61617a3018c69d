using System.Windows.Forms;

using IxraTra.AppPanel;

namespace IxraTra.AppPanel
{
    public partial class ConditionalCalDlg : Form
    {
    }
}
