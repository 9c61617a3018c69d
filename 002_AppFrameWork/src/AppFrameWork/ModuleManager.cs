/*
 * Finds module assemblies in a library directory, records one ModuleInfo per module, and switches
 * the active IModule that the host runs. Initialize must run first. It reads AppConfig.cfg beside
 * the executable to pick the directory and the dock style, scans the directory through
 * GetInsalledModuleDetails, then passes the list by reference to the host's license manager.
 * LoadModule later loads the chosen module's assembly again, collects its ITestImpl types into the
 * shared TestListCollections, and makes a fresh instance the active module. UnLoadModule puts a
 * new DummyModule back, and Execute, UpdateProperties and the lookup helpers all work on the
 * shared list and the active module.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.IO;
using Microsoft.Win32;
using Microsoft.CSharp;
using System.Security.Cryptography;
using AppFrameWork.ProjectInfo;
using AppFrameWork.TestListObj;
using AppFrameWork.TestImplementation;
namespace AppFrameWork
{
    public class ModuleManager
    {
        #region Private Members
        /// <summary>
        /// Source of the license manager, results keeper, debug logger and framework style this
        /// class uses.
        /// </summary>
        Host m_Host;
        /// <summary>
        /// Starts as a DummyModule and goes back to a new one on unload; the ActiveModule getter
        /// also replaces null.
        /// </summary>
        IModule m_ActiveModule = null;
        /// <summary>
        /// Set by Initialize from its argument or from AppConfig.cfg; LoadModule and
        /// GetInsalledModuleDetails both read it.
        /// </summary>
        string m_ModuleDirectory = null;
        List<ModuleInfo> m_Modules;
        private const string PROP_ACTIVE_MODULE = "ACTIVE_MODULE";
        #endregion

        #region Public Methods
        public ModuleManager(Host hostReference)
        {
            m_Host = hostReference;
            m_Modules = new List<ModuleInfo>();
            m_ActiveModule = new DummyModule();
            AppProperty property = new AppProperty();
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Active application is the application currently loaded in the memory.
        /// </summary>
        public IModule ActiveModule
        {
            get
            {
                // A null assigned through the setter is replaced here on the next read, so Execute
                // and GetActiveApp can call through without a null check.
                if (m_ActiveModule == null)
                {
                    m_ActiveModule = new DummyModule();
                }
                return m_ActiveModule;
            }
            set { m_ActiveModule = value; }
        }

        /// <summary>
        /// List of modules currently installed on the system.
        /// </summary>
        public List<ModuleInfo> Modules
        {
            get { return m_Modules; }
            set { m_Modules = value; }
        }
        #endregion

        #region Initialize
        public bool Initialize(string dirPath)
        {
            bool status = true;
            m_Modules = new List<ModuleInfo>();
            m_ModuleDirectory = dirPath;

            // Each config line is KEY=VALUE, with keys compared case-insensitively after trimming.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\AppConfig.cfg"))
            {
                StreamReader sr = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + "\\AppConfig.cfg");
                try
                {
                    while (sr.Peek() != -1)
                    {
                        String line = sr.ReadLine();
                        // With RemoveEmptyEntries, "BASELIB=" gives one part and "A=B=C" gives
                        // three; either one hits the break below and ends the read, so later lines
                        // are not looked at.
                        String[] arrLine = line.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                        if (arrLine.Length != 2)
                            break;

                        if (arrLine[0].ToUpper().Trim() == "BASELIB")
                        {
                            // The value is taken untrimmed; if that directory does not exist, the
                            // check below falls back to the fixed library path.
                            m_ModuleDirectory = arrLine[1];
                        }
                        if (arrLine[0].ToUpper().Trim() == "LAUNCHASFRAMEWORK")
                        {

                        }
                        if (arrLine[0].ToUpper().Trim() == "FRAMEWORKSTYLE")
                        {
                            if (arrLine[1].ToUpper().Trim() == "DOCK")
                            {
                                // Only DOCK changes the style; any other value leaves the host's
                                // current style as it is.
                                m_Host.FrameworkStyle = FrameworkStyle.DockStyle;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    sr.Close();
                    sr.Dispose();
                }
            }  
            // Runs whether or not the config was read, so the fixed path also covers a dirPath
            // that does not exist.
            if (!Directory.Exists(m_ModuleDirectory))
            {
                m_ModuleDirectory = "C:\\BRIVATRA\\Libraries";
            }
            try
            {
                // GetInsalledModuleDetails catches its own errors and returns what it found, so
                // the catch below is reached mainly when the license manager's Initialize throws.
                m_Modules = GetInsalledModuleDetails();
                // Passed by ref, so the license manager may replace the list that this class then
                // keeps.
                m_Host.LicenseManager.Initialize(ref m_Modules);
            }
            catch (Exception)
            {
                status = false;
            }
            return status;
        }
        #endregion

        #region  AddNonFrameWorkModule

        /// <summary>
        /// Rescans the fixed library directory, ignoring any BASELIB setting, then adds an entry
        /// for an application that has no module assembly: empty path, version "1.0", marked
        /// installed, and its own name as the only required license. The license manager then runs
        /// again over the whole list.
        /// </summary>
        public bool AddNonFrameWorkModule(string appName, string DisplayName)
        {
            bool status = true;
            m_Modules = new List<ModuleInfo>();
            m_ModuleDirectory = @"C:\BRIVATRA\Libraries";
            try
            {
                m_Modules = GetInsalledModuleDetails();
                m_Modules.Add(new ModuleInfo(appName, DisplayName, "", "1.0", true));
                m_Host.LicenseManager.Initialize(ref m_Modules);
            }
            catch (Exception)
            {
                status = false;
            }
            return status;
        }


        /// <summary>
        /// Returns the License enum value, as an int, of the first entry whose AppLicenseName
        /// matches exactly (case-sensitive). It returns -1 when nothing matches or the list is
        /// null. The status comes from the stored ModuleInfo.License.
        /// </summary>
        public int GetLicenseStatus(string appName)
        {
            int status = -1;
            if (m_Modules != null)
            {
                m_Host.LicenseManager.GetLicenseStatus(appName);
                for (int i = 0; i < m_Modules.Count; i++)
                {
                    if (m_Modules[i].AppLicenseName == appName)
                    {
                        return (int)m_Modules[i].License;
                    }
                }
            }
            return status;
        }
        #endregion

        #region GetModuleType
        /// <summary>
        /// Function will return the application class that implements the module interface.
        /// </summary>
        private Type GetIModuleType(Assembly assembly)
        {
            Type[] typeList = assembly.GetTypes();
            foreach (Type type in typeList)
            {
                Type[] interfaceType = type.GetInterfaces();
                foreach (Type type1 in interfaceType)
                {
                    if (type1.Equals(typeof(IModule)))
                    {
                        return type;
                    }
                }
            }
            return null;
        }
        #endregion

        #region Load Module
        /// <summary>
        /// Loads the moduel specified in the parameter and returns the status of the operation. True - Load is successful; False - Load failed.
        /// </summary>
        public bool LoadModule(string moduleAppDisplayName)
        {
            bool status = false;
            try
            {              
                // Cleared before the search, so if no module matches the display name the list
                // stays empty and false is returned.
                TestMethodCollections.TestListCollections.Clear();
                string[] files = System.IO.Directory.GetFiles(m_ModuleDirectory);
                foreach (ModuleInfo mInfo in m_Modules)
                {
                    // The display name must match exactly; on a match the assembly at the stored
                    // ModulePath is loaded with LoadFrom.
                    if (mInfo.AppDisplayName == moduleAppDisplayName)
                    {
                        Assembly asm = System.Reflection.Assembly.LoadFrom(mInfo.ModulePath);
                        Type[] typeList = asm.GetTypes();
                        foreach (Type type in typeList)
                        {
                            Type[] interfaceType = type.GetInterfaces();
                            foreach (Type type1 in interfaceType)
                            {
                                if (type1.Equals(typeof(ITestImpl)))
                                {

                                    // Adds each ITestImpl type from the module once; the break
                                    // stops checking the rest of that type's interfaces.
                                    TestMethodCollections.TestListCollections.Add(type);                                    
                                    break;
                                }
                            }

                        }
                        Type iModuleType = GetIModuleType(asm);
                        if (iModuleType.IsClass == true)
                        {
                            Object obj = Activator.CreateInstance(iModuleType);
                            IModule appLoaded = ((IModule)obj);
                            if (appLoaded != null)
                            {
                                // The new instance must report the same display name; if it does
                                // not, nothing is activated, the outer loop goes on to the next
                                // entry, and status stays false.
                                if (appLoaded.AppDisplayName == moduleAppDisplayName)
                                {
                                    this.ActiveModule = appLoaded;
                                    status = true;
                                    // Copies the version recorded during the scan, which is the
                                    // assembly version, onto the live module; it reads the list
                                    // through the host's ModuleManager rather than this instance's
                                    // field.
                                    for (int i = 0; i < m_Host.ModuleManager.m_Modules.Count; i++)
                                    {
                                        if (moduleAppDisplayName == m_Host.ModuleManager.m_Modules[i].AppDisplayName)
                                        {
                                            ActiveModule.AppVersion = m_Host.ModuleManager.m_Modules[i].Version;
                                            break;
                                        }
                                    }
                                    // Also adds ITestImpl types from every DLL in the
                                    // TestMethodDll folder under the app path; the extension check
                                    // ignores case.
                                    string TestPathDir = FWAppObj.GetAppPath() + "\\" + "TestMethodDll";
                                    if (Directory.Exists(TestPathDir))
                                    {
                                        string[] files1 = System.IO.Directory.GetFiles(TestPathDir);
                                        if (files1 != null)
                                        {
                                            foreach (string file1 in files1)
                                            {
                                                if (file1.ToUpper().EndsWith(".DLL"))
                                                {
                                                    Assembly asm1 = System.Reflection.Assembly.LoadFrom(file1);
                                                    Type[] typeList1 = asm1.GetTypes();
                                                    foreach (Type type in typeList1)
                                                    {
                                                        Type[] interfaceType = type.GetInterfaces();
                                                        foreach (Type type1 in interfaceType)
                                                        {
                                                            if (type1.Equals(typeof(ITestImpl)))
                                                            {
                                                                TestMethodCollections.TestListCollections.Add(type);
                                                            }
                                                        }

                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Stops after the first successful activation, so later
                                    // entries with the same display name are not loaded.
                                    break;
                                }
                            }
                        }
                    }
                }
               
            }
            catch (Exception ex)
            {
                status = false;
                // Rethrows, so callers see the exception rather than a false result.
                throw ex; 
            }
            return status;
        }
        #endregion

        #region UnLoad Module
        /// <summary>
        /// Unloads the active module, by calling the unload() method on the IModule interface.
        /// </summary>
        public bool UnLoadModule(string moduleName)
        {
            bool status = true;
            
            // Order matters here: the old module unloads before the replacement is set, and the
            // results keeper's event is unregistered last.
            if (this.ActiveModule != null)
            {
                this.ActiveModule.UnLoad();
                this.ActiveModule = new DummyModule();
                m_Host.ResultsKeeper.UnRegisterEvent();
            }
            else
            {
                status = false;
            }
            return status;
        }
        #endregion

        #region Execute
        public bool Execute()
        {
            // Runs the active module's WorkerMethod; with no module loaded, the call goes to the
            // DummyModule.
            return this.ActiveModule.WorkerMethod();
        }

        public string GetActiveApp()
        {
            return this.ActiveModule.AppDisplayName;
        }
        #endregion

        #region GetVersionInfo
        public string GetVersionInfo(string strAppDisplayName)
        {
            // Matches on either the display name or the license name; "-" is returned when nothing
            // matches.
            string strVersionInfo = "-";
            try
            {
                foreach (ModuleInfo moduleInfo in m_Modules)
                {
                    if (moduleInfo.AppDisplayName == strAppDisplayName || moduleInfo.AppLicenseName == strAppDisplayName)
                    {
                        strVersionInfo = moduleInfo.Version;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ModuleManager : GetVersionInfo() -> ", ex);
            }


            return strVersionInfo;
        }

        /// <summary>
        /// Maps a license or display name to the display name; a name that matches no entry comes
        /// back unchanged.
        /// </summary>
        public string GetDisplayNameInfo(string strLicenseName)
        {
            string strVersionInfo = strLicenseName;
            try
            {
                foreach (ModuleInfo moduleInfo in m_Modules)
                {
                    if (moduleInfo.AppDisplayName == strLicenseName || moduleInfo.AppLicenseName == strLicenseName)
                    {
                        strVersionInfo = moduleInfo.AppDisplayName;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ModuleManager : GetVersionInfo() -> ", ex);
            }


            return strVersionInfo;
        }
        #endregion

        #region GetInsalledModuleDetails
        /// <summary>
        /// Get installed modules and return the list of modules informaiton.
        /// </summary>
        public List<ModuleInfo> GetInsalledModuleDetails()
        {
            // Returns an empty list, not null, when the directory is missing.
            List<ModuleInfo> modules = new List<ModuleInfo>();
            try
            {
                if (!Directory.Exists(m_ModuleDirectory))
                    return modules;
                string[] files = System.IO.Directory.GetFiles(m_ModuleDirectory);
                foreach (string file in files)
                {
                    string strExtension = Path.GetExtension(file);
                    try
                    {
                        // Only .dll files are examined (case-insensitive); each one is loaded and
                        // instantiated, so module constructors run during the scan.
                        if (strExtension.ToUpper() == ".DLL")
                        {
                            Assembly asm = System.Reflection.Assembly.LoadFrom(file);
                            AssemblyName asmName = asm.GetName();
                            Type iModuleType = GetIModuleType(asm);
                            if (iModuleType != null && iModuleType.IsClass == true)
                            {
                                Object obj = Activator.CreateInstance(iModuleType);
                                IModule appLoaded = ((IModule)obj);
                                if (appLoaded != null)
                                {
                                    Version appVer = asmName.Version;
                                    ModuleInfo moduleInfo = new ModuleInfo(appLoaded.AppLicenseName, appLoaded.AppDisplayName, file, appVer.ToString(), true);
                                    // Assumes every module derives from BaseBRIVATRAModule; a
                                    // module that does not throws here and is logged and skipped.
                                    moduleInfo.AddRequireLicenses(((BaseBRIVATRAModule)appLoaded).GetRequiredLicenseOption());
                                    moduleInfo.AddOptionalLicenses(((BaseBRIVATRAModule)appLoaded).GetOptionalLicenseOption());
                                    moduleInfo.ModuleObj = appLoaded;
                                    modules.Add(moduleInfo);
                                    // Sub-app entries come from the module unchanged and are added
                                    // right after their parent, so the list reads parent, then its
                                    // sub-apps.
                                    List<ModuleInfo> lSubApps = appLoaded.GetSubApps();
                                    if (appLoaded.GetSubApps() != null)
                                    {
                                        modules.AddRange(lSubApps);
                                    }
                                }
                                else
                                {
                                    m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Could not load the module; GetInsalledModuleDetails() : " + file.ToString());
                                    System.Windows.Forms.MessageBox.Show("Could not load the module : " + file);
                                }
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        // A file that fails is logged and skipped, and the scan goes on with the
                        // next file.
                        m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "Could not load the module; GetInsalledModuleDetails() : " + file.ToString(), ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached mainly when listing the directory fails; whatever list was built so far
                // is still returned.
                System.Windows.Forms.MessageBox.Show("get Installed Module details" + ex.Message);
            }
            return modules;
        }
        #endregion

        public bool UpdateProperties()
        {
            // Uses the field rather than the ActiveModule getter, so a null field is not replaced
            // here.
            return m_ActiveModule.UpdateProperties();
        }

        public bool UnLoadProperties()
        {
            // Unloads the active module but, unlike UnLoadModule, keeps it as the active module
            // and leaves the results keeper's event registered.
            return ActiveModule.UnLoad();
        }
    }
}
