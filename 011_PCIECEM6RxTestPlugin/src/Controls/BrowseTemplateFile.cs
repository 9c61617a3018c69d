/*
 * Lets the user pick one template file, filtered to *.dat or any file, and stores its path in the
 * SigTestTemplateFile application property when the chosen file exists. Cancelling the dialog or
 * choosing a missing file leaves the property unchanged, and every click returns an empty string.
 */
using System.IO;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.EquipmentLib;
using IxraTra.TestImplementation;

namespace PCIECEM6RxTestPlugin.Controls
{
    using AppFrameWork.ControlObjects;
    public class BrowseTemplateFile : FWControlWrapper
    {
        public override string RunOnClick()
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Multiselect = false;
            openDialog.Filter = "Template Files|*.dat|All Files|*.*";
            if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (File.Exists(openDialog.FileName))
                {
                    FWAppObj.SetProperty("SigTestTemplateFile", openDialog.FileName);
                }
            }
            return "";
        }
    }
}
