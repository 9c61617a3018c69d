using System.Collections.Generic;
using System.Drawing;

namespace AppFrameWork
{
    /// <summary>
    /// Placeholder module: no panels, always licensed as PERM, and every operation reports success
    /// without doing anything.
    /// </summary>
    public class DummyModule : BaseBRIVATRAModule, IModule
    {
        public DummyModule()
        {
            ///Initialize App Name to NO_APP
            ///Initialize License information to PERM
            AppLicenseName = "NO_APP";
            AppDisplayName = "";
            License = LicenseType.PERM;
            PanelCount = 0;
            Panels = new List<IAppPanel>();
            AppVersion = "";
            AppDataFolder = "";
        }
        #region IModule Implimentation

        /// <summary>
        /// Both GetPanel lookups return null, so callers must handle a missing panel.
        /// </summary>
        IAppPanel IModule.GetPanel(string name)
        {
            return null;
        }

        IAppPanel IModule.GetPanel(PanelType pType)
        {
            return null;
        }

        bool IModule.Initiaize(Host host)
        {
            return true;
        }
        /// <summary>
        /// Returns null rather than an empty list, so there are no colours for callers to apply.
        /// </summary>
        List<Color> IModule.UpdateBusdiagramColor()
        {
            return null;
        }

        bool IModule.CheckLicense()
        { return true; }
        bool IModule.WorkerMethod()
        { return true; }
        bool IModule.UnLoad()
        { return true; }
        bool IModule.PrepareExecute()
        { return true; }
        LicenseType IModule.LicenseState()
        { return LicenseType.PERM; }
        bool IModule.UpdateProperties()
        { return true; }
        bool IModule.UpdateUI()
        { return true; }
        public void UnLoadProperties()
        {
            //if the module also uses a file system and those files have changed,
            //override the method for unloading the file system
        }
        public void GenerateModuleDocks()
        {

        }
        #endregion
    }
}
