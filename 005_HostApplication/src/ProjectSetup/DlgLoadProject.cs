using System.Windows.Forms;
using AppFrameWork;

namespace HostApplication.ProjectSetup
{
    /// <summary>Picks a project file of the module's kind (its file extension) to load.</summary>
    public class DlgLoadProject
    {
        public IModule oModule = null;
        private string m_FileName = "";

        public DialogResult ShowDialog()
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Title = "Load Project" })
            {
                string ext = oModule == null ? "" : oModule.GetFileExtention();
                dlg.Filter = string.IsNullOrEmpty(ext) ? "All files (*.*)|*.*" : "Project (*." + ext + ")|*." + ext + "|All files (*.*)|*.*";
                DialogResult result = dlg.ShowDialog();
                m_FileName = dlg.FileName;
                return result;
            }
        }

        public string GetFileName() { return m_FileName; }
    }
}
