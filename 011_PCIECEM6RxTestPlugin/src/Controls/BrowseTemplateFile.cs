using System.IO;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestControl;
using AppFrameWork.Reporting;
using AppFrameWork.ConfigFileMgr;
using AppFrameWork.EquipmentLib;
using AppFrameWork.Loader;
using AppFrameWork.ModuleInterface;
using AppFrameWork.BaseLibrary;
using AppFrameWork.CustomExceptions;
using AppFrameWork.GUIBuilder;
using AppFrameWork.GUIBuilder.Element;
using IxraTra.TestImplementation;
using BRIVATRATestConditionLib;

namespace PCIECEM6RxTestPlugin.Controls
{
    using Utility;
    using AppFrameWork.GUIBuilder.Element.Control;
    using AppFrameWork.ControlObjects;
    /// <summary>
    /// Lets the user pick a SigTest template file. The property is stored only when the dialog
    /// returns OK and the file exists, and the result text is always empty.
    /// </summary>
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
