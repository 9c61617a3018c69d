/*
 * Runs the project commands behind the host's menu: new, load, save and save-as. Each command
 * reads ModuleObj, which HostApplication.RunProjectCommand sets to the active module before
 * calling it, and calls back into HostApplication to save properties, reload the module and set
 * the title. A project lives in the folder Path\ProjectName, with its file named
 * ProjectName.FileExtension. A project of a different base application is accepted only when its
 * extension is in the module's compatible list and the user agrees to convert it. Conversion
 * rewrites the extension and base application, in the save-as case after copying the project
 * folder to a new place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppFrameWork;
using AppFrameWork.ProjectInfo;
using System.IO;
using System.Windows.Forms;
namespace HostApplication.ProjectSetup
{
    /// <summary>Used to control the project support.</summary>
    public class ProjectSetup
    {
        /// <summary>Holds current module object.</summary> 
        public IModule ModuleObj = null;

        /// <summary>Holds current HostApplication object.</summary> 
        public HostApplication HostApplication = null;

        /// <summary>ProjectSetup constructor.</summary>
        public ProjectSetup()
        { }

        #region NewProject
        /// <summary>Called to create a new project.</summary> 
        /// <param name="sender">Object that edit was sent from.</param>
        /// <param name="e">Event object.</param>
        public void OnNewProject(object sender, EventArgs e)
        {
            // Nothing changes unless the dialog returns OK.
            DlgNewProjectSource m = new DlgNewProjectSource();
            if (m.ShowDialog() == DialogResult.OK)
            {
                if (HostApplication != null)
                {
                    // The outgoing application's properties are saved before the module is
                    // replaced.
                    HostApplication.SaveProperty();

                    ProjectInfoContainer nProjInfoObj = new ProjectInfoContainer();
                    nProjInfoObj.AppName = m.GetApplicationName();
                    // The new project is based on the module active when the command started.
                    nProjInfoObj.BaseAppName = ModuleObj.AppDisplayName;
                    nProjInfoObj.Path = m.GetDirectoryName();
                    nProjInfoObj.ProjectName = m.GetProjectName();

                    // Reloads the module for the new project and sets the application path to
                    // Path\ProjectName before the path is set again here.
                    HostApplication.ReLoadModule(nProjInfoObj);
                    FWAppObj.SetAppPath(nProjInfoObj.Path + "\\" + nProjInfoObj.ProjectName);
                    // The project folder, its AppData and Config folders, which the project file,
                    // the properties and the module's settings are written into.
                    Directory.CreateDirectory(FWAppObj.GetAppConfigPath());
                    // Re-read because ReLoadModule loaded a module in place of the one ModuleObj
                    // held.
                    ModuleObj = HostApplication.GetActiveModule();
                    // Runs after the project folders exist, since the project's files are written
                    // into them.
                    ModuleObj.CreateNewProject(nProjInfoObj);
                    if (ModuleObj.Customizable())
                    {
                        HostApplication.SetApplicationTitle(nProjInfoObj.AppName);
                    }
                }
            }

        }
        #endregion

        #region SaveAsProject
        /// <summary>
        /// Copies strSource into strDestination recursively, overwriting files with the same name;
        /// files already in the destination that are absent from the source are kept, and a missing
        /// source throws from GetFiles.
        /// </summary>
        void copyDirectory(string strSource, string strDestination)
        {
            //create destination directory if it does not exist

            if (!Directory.Exists(strDestination))
            {
                Directory.CreateDirectory(strDestination);
            }

            //copy all files from source directory to destination directory

            DirectoryInfo dirInfo = new DirectoryInfo(strSource);
            FileInfo[] files = dirInfo.GetFiles();

            foreach (FileInfo tempfile in files)
            {
                tempfile.CopyTo(Path.Combine(strDestination, tempfile.Name), true);
            }

            //copy all sub directories in source directory to destination directory

            DirectoryInfo[] subdirs = dirInfo.GetDirectories();

            foreach (DirectoryInfo subdir in subdirs)
            {
                // Each sub-folder recurses with matching source and destination paths, so the
                // tree's shape is kept.
                copyDirectory(Path.Combine(strSource, subdir.Name), Path.Combine(strDestination, subdir.Name));
            }

        }
        /// <summary>Called to save a project as new project.</summary> 
        /// <param name="sender">Object that edit was sent from.</param>
        /// <param name="e">Event object.</param>
        public void SaveAsProject(object sender, EventArgs e)
        {
            try
            {
               
                bool converteFlag = false;
                // Save-as needs a loaded project whose base application is the active module;
                // either failure shows the same message and stops.
                if (HostApplication.GetActiveModule().ProjectInfo == null)
                {
                    MessageBox.Show("You cannot save a project when there is no projected loaded.");
                    return;
                }
                if (HostApplication.GetActiveModule().AppDisplayName != HostApplication.GetActiveModule().ProjectInfo.BaseAppName)
                {
                    MessageBox.Show("You cannot save a project when there is no projected loaded.");
                    return;
                }

                // The current project folder is captured before the fields below are overwritten,
                // so it can be copied afterwards.
                string directoryBkp = HostApplication.GetActiveModule().ProjectInfo.Path + "\\" + HostApplication.GetActiveModule().ProjectInfo.ProjectName;
                DlgNewProjectSource m = new DlgNewProjectSource();
                if (m.ShowDialog() == DialogResult.OK)
                {
                    if (HostApplication != null)
                    {
                        // The chosen folder is rejected if its full path, trailing backslashes
                        // trimmed, contains the reserved Applications path, so its sub-folders are
                        // rejected too.
                        if( Path.GetFullPath(m.GetDirectoryName()).Trim(new char[]{'\\'}).Contains(Path.GetFullPath("C:\\BRIVATRA\\Rx Test Solution\\Applications")))
                        {
                            FWAppObj.ShowMessage("The location C:\\BRIVATRA\\Rx Test Solution\\Applications is reserved. Please choose a different Location.", "Save Error", "OK");
                            return;
                        }
                        HostApplication.SaveProperty();                                                
                        ProjectInfoContainer nProjInfoObj = HostApplication.GetActiveModule().ProjectInfo;
                        // A base application differing from ModuleObj needs conversion: the
                        // extension is compared trimmed and upper-cased, so " proj" matches
                        // "PROJ".
                        if (nProjInfoObj.BaseAppName != ModuleObj.AppDisplayName)
                        {
                            converteFlag = true;
                            List<string> fileExtArray = ((BaseBRIVATRAModule)ModuleObj).GetCompatibleFileExtension();
                            bool exitsFileExt = false;
                            if (fileExtArray != null)
                            {
                                for (int i = 0; i < fileExtArray.Count; i++)
                                {
                                    if (nProjInfoObj.FileExtension.ToUpper().Trim() == fileExtArray[i].ToUpper().Trim())
                                    {
                                        exitsFileExt = true;
                                    }
                                }
                            }
                            if (exitsFileExt)
                            {
                                if (FWAppObj.ShowMessage("You have loaded a project of different a different base app.\nWould you like to convert the project?", "File Type Error", "YesNo") == "Yes")
                                {
                                    // On Yes the project takes the module's own extension; No, or
                                    // no compatible extension, ends the command without saving.
                                    nProjInfoObj.FileExtension = ModuleObj.GetFileExtention(); 
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                FWAppObj.ShowMessage("You have loaded a project of different a different base app.\n", "File Type Error", "OK");
                                return;
                            }
                        }
                        nProjInfoObj.AppName = m.GetApplicationName();
                        nProjInfoObj.BaseAppName = ModuleObj.AppDisplayName;
                        nProjInfoObj.Path = m.GetDirectoryName();
                        nProjInfoObj.ProjectName = m.GetProjectName();
                        // The project's name, location and base application come from the dialog,
                        // and it is marked to launch as its base application.
                        nProjInfoObj.LaunchAsBaseApp = true;

                        FWAppObj.SetAppPath(nProjInfoObj.Path + "\\" + nProjInfoObj.ProjectName);
                        ModuleObj = HostApplication.GetActiveModule(); 
                        // The old project folder's contents go into the new folder first; the Save
                        // below then writes the project file over any copied one with the same
                        // name.
                        copyDirectory(directoryBkp, nProjInfoObj.Path  + "\\" + nProjInfoObj.ProjectName);
                        // The updated project info is written to a file named
                        // Path\ProjectName\ProjectName.Extension.
                        nProjInfoObj.Save( nProjInfoObj.Path  + "\\" + nProjInfoObj.ProjectName + "\\" + nProjInfoObj.ProjectName + "." + nProjInfoObj.FileExtension);
                        // The module is reloaded for the saved-as project, which also moves the
                        // application path to the new folder.
                        HostApplication.ReLoadModule(nProjInfoObj);
                        HostApplication.SetApplicationTitle(nProjInfoObj.AppName);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends the command with one generic message; its details are not
                // shown or logged.
                MessageBox.Show("Error in Save As.");

            }
        }
        #endregion

        #region LoadProject
        /// <summary>Called to load an existing project.</summary> 
        /// <param name="sender">Object that edit was sent from.</param>
        /// <param name="e">Event object.</param>
        public void OnLoadProject(object sender, EventArgs e)
        {
            try
            {
                // Properties are saved before the dialog opens, even if the user then cancels.
                HostApplication.SaveProperty();
                DlgLoadProject dlg = new DlgLoadProject();
	            dlg.oModule = ModuleObj;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Starts as the chosen file; a converted copy replaces it with the copy's file
                    // path.
                    string filePathForTalvora = dlg.GetFileName();
                    if (HostApplication != null)
                    {
                        ProjectInfoContainer nProjInfoObj = ProjectInfoContainer.Load(dlg.GetFileName());
                        // The application path is first set from the folder the project file
                        // records.
                        FWAppObj.SetAppPath(nProjInfoObj.Path + "\\" + nProjInfoObj.ProjectName);
                        if (ModuleObj.AppDisplayName != nProjInfoObj.BaseAppName)
                        {
                            // Compatibility here is checked against FWAppObj.FWCurrentAppModule,
                            // not ModuleObj.
                            List<string> fileExtArray = ((BaseBRIVATRAModule)FWAppObj.FWCurrentAppModule).GetCompatibleFileExtension();
                            bool exitsFileExt = false;
                            if (fileExtArray != null)
                            {
                                for (int i = 0; i < fileExtArray.Count; i++)
                                {
                                    if (nProjInfoObj.FileExtension.ToUpper().Trim() == fileExtArray[i].ToUpper().Trim())
                                    {
                                        exitsFileExt = true;
                                    }
                                }
                            }

                            if (exitsFileExt)
                            {
                                if (FWAppObj.ShowMessage("You have loaded a project of different a different base app.\nWould you like to convert the project?", "File Type Error", "YesNo") == "Yes")
                                {
                                    FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                                    System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();

                                    // If the folder dialog is cancelled, nothing is converted and
                                    // the command goes on to load the project with its original
                                    // base application.
                                    if (result == System.Windows.Forms.DialogResult.OK)
                                    {
                                        string pathSelecteddir = folderBrowserDialog.SelectedPath;
                                        if(Directory.Exists(pathSelecteddir +"//" + nProjInfoObj.ProjectName))
                                        {
                                            // Answering No ends the command; any other answer
                                            // merges the copy into the existing folder.
                                            if (FWAppObj.ShowMessage("Directory " +pathSelecteddir +"//" + nProjInfoObj.ProjectName + " already exist.\nWould you like to overwrite the directory?", "Overwrite Dir", "YesNo") == "No")
                                            {
                                                return;
                                            }
                                        }
                                        copyDirectory(nProjInfoObj.Path  + "//" + nProjInfoObj.ProjectName, pathSelecteddir + "//" + nProjInfoObj.ProjectName);
                                        nProjInfoObj.FileExtension = ModuleObj.GetFileExtention();
                                        nProjInfoObj.BaseAppName = ModuleObj.AppDisplayName;
                                        nProjInfoObj.Path = pathSelecteddir;
                                        FWAppObj.SetAppPath(nProjInfoObj.Path + "\\" + nProjInfoObj.ProjectName);
                                        // The converted project file is written as
                                        // Path\ProjectName\ProjectName.Extension in the chosen
                                        // folder.
                                        filePathForTalvora = nProjInfoObj.Path  + "\\" + nProjInfoObj.ProjectName + "\\" + nProjInfoObj.ProjectName + "." +  nProjInfoObj.FileExtension;
                                        nProjInfoObj.Save(filePathForTalvora);
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }
                            if (!exitsFileExt)
                            {
                                System.Windows.Forms.MessageBox.Show("You have loaded a project of different a different base app.");
                                return;
                            }

                        }

                        // check whether the project is in same location, if not update that
                        string currentPath =  System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(filePathForTalvora));
                        
                        if(!object.Equals(nProjInfoObj.Path, currentPath))
                        {
                            nProjInfoObj.Path = currentPath;
                            nProjInfoObj.Save(filePathForTalvora);
                        }

                        // update load setting
                        nProjInfoObj.LaunchAsBaseApp = true;

                        HostApplication.ReLoadModule(nProjInfoObj);
                        HostApplication.SetApplicationTitle(nProjInfoObj.AppName);


                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends the command with one generic message.
                MessageBox.Show("Error in Loading project.");
            }
        }
        #endregion

        #region SaveProject
        /// <summary>Called to save an existing project.</summary> 
        /// <param name="sender">Object that edit was sent from.</param>
        /// <param name="e">Event object.</param>
        public void OnSaveProject(object sender, EventArgs e)
        {
            // Saving needs a loaded project whose base application is the active module; either
            // failure shows the same message.
            if (HostApplication.GetActiveModule().ProjectInfo == null)
            {
                MessageBox.Show("You cannot save a project when there is no projected loaded.");
                return;
            }
            if (HostApplication.GetActiveModule().AppDisplayName != HostApplication.GetActiveModule().ProjectInfo.BaseAppName)
            {
                MessageBox.Show("You cannot save a project when there is no projected loaded.");
                return;
            }
            // The module writes its own project; exceptions are left to the caller, which
            // RunProjectCommand logs and shows.
            HostApplication.GetActiveModule().SaveProject(); 
        }
        #endregion
    }
}
