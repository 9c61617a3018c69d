// Stand-in for the ValiFrame remote-control SDK, which drives the ValiFrame test application on
// Windows and can't be had here. It holds only the members GalriRio's VFrameRPI calls. No
// ValiFrame application is installed behind it: it lists no applications and no procedures,
// initialises nothing, and a run completes at once with an empty result; a project that isn't on
// disk can't be loaded.
using System;
using System.IO;
using System.Windows.Forms;

namespace BitifEye.ValiFrame
{
    /// <summary>A ValiFrame test procedure, as a procedure tree node's Tag holds it.</summary>
    public interface IVFProcedure
    {
        int ProcedureID { get; }
        string Name { get; }
    }
}

namespace BitifEye.ValiFrame.ValiFrameRemote
{
    public enum ResultFormatE { Xml, Text }

    public enum VFDialogE { UserDialog, ConnectionDiagram }

    public class VFProcedure : IVFProcedure
    {
        public VFProcedure(int id, string name) { ProcedureID = id; Name = name; }
        public int ProcedureID { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>What ValiFrame tells about a dialog it pops up during a run.</summary>
    public class VFDialogInformation
    {
        public VFDialogE DialogType { get; set; }
        public string DialogText { get; set; }
        public Form Dialog { get; set; }
        public MessageBoxButtons Buttons { get; set; }
        public DialogResult DefaultDialogResult { get; set; }
    }

    public delegate void LogChangedEventHandler(string logEntry);
    public delegate void StatusChangedEventHandler(object sender, string description);
    public delegate void ProcedureCompletedEventHandler(int procedureId, string xmlResult);
    public delegate void DialogShowEventHandler(object sender, VFDialogInformation dialogInformation);

    public class ValiFrameRemote
    {
        private string application;
        private int[] selected = new int[0];

        public event LogChangedEventHandler LogChanged;
        public event StatusChangedEventHandler StatusChanged;
        public event ProcedureCompletedEventHandler ProcedureCompleted;
        public event DialogShowEventHandler DialogPopUp;

        public TreeView ProceduresTreeView { get; } = new TreeView();
        public string[] Results { get; private set; } = new string[0];

        public string[] GetApplications() { return new string[0]; }

        /// <summary>No ValiFrame application is installed, so none can be initialised.</summary>
        public bool InitApplication(string applicationName)
        {
            application = null;
            StatusChanged?.Invoke(this, "Application " + applicationName + " is not installed");
            return false;
        }

        public void SetXmlResultFormat(ResultFormatE format) { }

        public void GetProcedures(out int[] ids, out string[] names)
        {
            ids = new int[0];
            names = new string[0];
        }

        public VFProcedure GetProcedure(int id)
        {
            throw new ArgumentException("No procedure with ID " + id);
        }

        public void SelectProcedures(int[] ids) { selected = ids ?? new int[0]; }

        public void StartRun()
        {
            LogChanged?.Invoke("Run of " + selected.Length + " procedure(s) without an application");
            foreach (int id in selected)
                ProcedureCompleted?.Invoke(id, "");
        }

        public void Abort() { StatusChanged?.Invoke(this, "Aborted"); }

        public void LoadProject(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("Project not found", path);
            throw new InvalidOperationException("No ValiFrame application to load " + path + " into");
        }

        public void SaveProject(string path)
        {
            if (application == null)
                throw new InvalidOperationException("No ValiFrame application initialised");
        }
    }
}
