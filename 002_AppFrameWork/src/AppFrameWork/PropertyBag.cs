/*
 * Keeps a module's named settings in two dictionaries: AppProperty entries that are written to and
 * read back from property files, and plain objects held only in memory. SaveProperty writes a
 * header line, then one comma-separated eight-field line per property with its value escaped, then
 * an [EndOfProperties] marker and the selected tests between list markers. RecallProperty parses
 * that layout, pushes each value through FWAppObj.SetProperty for names already registered, then
 * notifies the event handlers and refreshes the dock panels. SaveActiveApp and the two readers of
 * ActiveApp.ini record which app and project were last active. UpdateProperty also pushes a new
 * value into a bound control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using AppFrameWork.ProjectInfo;
using AppFrameWork.TestListObj;
namespace AppFrameWork
{
    public class PropertyBag
    {
        /// <summary>
        /// Keyed by property name using the default ordinal, case-sensitive string comparison; only
        /// these entries are written to files.
        /// </summary>
        Dictionary<string, AppProperty> m_Properties = null;
        /// <summary>
        /// Held in memory only; none of the save methods here write these.
        /// </summary>
        Dictionary<string, object> m_NonSerializedProperties = null;
       

        #region Public Methods
        public PropertyBag()
        {
            m_Properties = new Dictionary<string, AppProperty>();
            m_NonSerializedProperties = new Dictionary<string, object>();
        }

        public void SaveActiveApp(ProjectInfoContainer prjInfo)
        {
            try
            {            
                // CreateDirectory does nothing if AppData already exists.
                Directory.CreateDirectory(FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData");
                using (StreamWriter sw = new StreamWriter(FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini"))
                {
                    // The first line records the running framework version; the readers below pass
                    // over it because its first field is neither key they look for.
                    sw.WriteLine("Framework version," + Application.ProductVersion);
                    foreach (KeyValuePair<string, AppProperty> pair in m_Properties)
                    {
                        // Only the ACTIVE_APP entry is written, in the same eight-field layout
                        // SaveProperty uses but without the value escaping.
                        if (pair.Key == "ACTIVE_APP")
                        {
                            sw.WriteLine(pair.Key + "," + pair.Value.Value + "," + pair.Value.Type.ToString() + "," + pair.Value.Validate.ToString() + "," + pair.Value.Min.ToString() + "," + pair.Value.Max.ToString() + "," + pair.Value.Default.ToString() + "," + pair.Value.FormatString.ToString());
                        }
                    }

                    // Written as "PROJECT_INFO, " with a space, so GetProjectInfo returns the path
                    // with a leading space; e.g. Path C:\P, name X and extension prj give "
                    // C:\P\X\X.prj".
                    if(prjInfo != null)
                        sw.WriteLine("PROJECT_INFO, " + prjInfo.Path + "\\" + prjInfo.ProjectName + "\\" + prjInfo.ProjectName + "." + prjInfo.FileExtension);
                    sw.Close();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void ClearPropertyBag()
        {
            if (m_Properties != null)
            {
                // Clears only the serialized properties; the in-memory objects stay.
                m_Properties.Clear();

            }

        }

        /// <summary>
        /// Returns the second field of the first PROJECT_INFO line, untrimmed, or "" if the file or
        /// the line is missing. Because the split is on every comma, a path that contains a comma
        /// comes back cut off at it.
        /// </summary>
        public string GetProjectInfo()
        {
            string filePath = FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini";
            if (File.Exists(filePath))
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    string strLine = "";
                    while ((strLine = sr.ReadLine()) != null)
                    {
                        if (strLine == "")
                        {
                            continue;
                        }
                        else
                        {
                            string[] strValues = strLine.Split(new char[] { ',' });
                            if (strValues.Length > 1)
                            {
                                if (strValues[0] == "PROJECT_INFO")
                                {
                                    return strValues[1];
                                }
                            }
                        }
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Same scan as GetProjectInfo but for ACTIVE_APP, returning the raw value field, or ""
        /// when the file is absent or has no such line.
        /// </summary>
        public string GetActiveApp()
        {
            string filePath = FWAppObj.GetBRIVATRAFrameworkPath() + "\\AppData\\ActiveApp.ini";
            if (File.Exists(filePath))
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    string strLine = "";
                    while ((strLine = sr.ReadLine()) != null)
                    {
                        if (strLine == "")
                        {
                            continue;
                        }
                        else
                        {
                            string[] strValues = strLine.Split(new char[] { ',' });
                            if (strValues[0] == "ACTIVE_APP")
                            {
                                return strValues[1];
                            }                            
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// An existing name is left untouched; UpdateNonSerializeProperty is the call that
        /// overwrites.
        /// </summary>
        public void AddNonSerializeProperty(string strName, object property)
        {
            if (IsNonSerializePropertyExists(strName))
            {
            }
            else
                m_NonSerializedProperties.Add(strName, property);
        }

        /// <summary>
        /// Adds or overwrites, so the given value ends up stored either way. A null name makes the
        /// exists check return false, and the Add then throws ArgumentNullException, which is
        /// rethrown.
        /// </summary>
        public bool UpdateNonSerializeProperty(string propertyName, object propertyValue)
        {
            bool status = true;
            try
            {

                if (IsNonSerializePropertyExists(propertyName))
                {
                    m_NonSerializedProperties[propertyName] = propertyValue;
                }
                else
                    m_NonSerializedProperties.Add(propertyName, propertyValue);

            }
            catch (System.ArgumentException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return status;
        }

        /// <summary>
        /// Returns true whether or not the name was present.
        /// </summary>
        public bool RemoveNonSerializeProperty(string properyName)
        {
            if (IsNonSerializePropertyExists(properyName))
            {
                m_NonSerializedProperties.Remove(properyName);
            }
            return true;
        }

        /// <summary>
        /// A missing name returns "", so callers cannot tell it apart from an entry stored as "";
        /// null comes back for a stored null or after an exception.
        /// </summary>
        public object GetNonSerializePropertyValue(string propertyName)
        {
            object propertyValue = null;
            try
            {
                if (IsNonSerializePropertyExists(propertyName))
                {
                    propertyValue = m_NonSerializedProperties[propertyName];
                }
                else
                {
                    propertyValue = "";
                }
            }
            catch (System.Exception)
            {
                propertyValue = null;
            }
            return propertyValue;
        }
        #endregion
        /// <summary>
        /// For an existing name, the whole AppProperty is replaced through UpdateProperty(string,
        /// AppProperty), not merged.
        /// </summary>
        public void AddProperty(string strName, AppProperty property)
        {
            if (IsExists(strName)==true)
            {
                UpdateProperty(strName, property);
            }
            else
              m_Properties.Add(strName, property);
        }

        /// <summary>
        /// Sets only the Value string on the stored AppProperty; a missing name throws
        /// ArgumentException, so the property must be added first. For a CONTROL property whose
        /// object implements IFWControls and is a WinForms Control, the control is then told to
        /// refresh itself from the new value.
        /// </summary>
        public bool UpdateProperty(string propertyName, string propertyValue)
        {
            bool status = true;
            try
            {

                if (IsExists(propertyName))
                {
                    m_Properties[propertyName].Value = propertyValue;

                    if (m_Properties[propertyName].Type == PropertyType.CONTROL)
                    {
                        if (m_Properties[propertyName].PropertyObject != null)
                        {
                            // Looks through the object's interfaces for IFWControls; the break
                            // after a match ends the search whether or not the object was a
                            // Control.
                            Type[] itp = m_Properties[propertyName].PropertyObject.GetType().GetInterfaces();
                            foreach (Type t in itp)
                            {
                                if (t == typeof(ControlObjects.IFWControls))
                                {
                                    if (m_Properties[propertyName].PropertyObject is Control oControl)
                                    {
                                        // Off the UI thread the refresh is queued and this call
                                        // returns before it runs; on the UI thread it runs at
                                        // once, also before the control has a window (a module
                                        // recalling its saved properties while it loads).
                                        if (oControl.InvokeRequired == true)  //Async call
                                        {
                                             oControl.BeginInvoke(
                                           (System.Windows.Forms.MethodInvoker)(
                                           () => {
                                               ((ControlObjects.IFWControls)oControl).UpdateControlValue(true);
                                           }
                                               )
                                           );

                                        }
                                        else
                                        {
                                            ((ControlObjects.IFWControls)oControl).UpdateControlValue(true);
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                    throw new System.ArgumentException("Property Not Found", "Property Name: " + propertyName);
            }
            catch (System.ArgumentException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return status;
        }

        /// <summary>
        /// Puts in a new AppProperty object; unlike the string overload, no bound control is
        /// refreshed. A missing name throws ArgumentException.
        /// </summary>
        public bool UpdateProperty(string propertyName, AppProperty propertyValue)
        {
            bool status = true;
            try
            {

                if (IsExists(propertyName))
                {
                    m_Properties[propertyName] = propertyValue;
                }
                else
                    throw new System.ArgumentException("Property Not Found", "Property Name: " + propertyName);
            }
            catch (System.ArgumentException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return status;
        }

        /// <summary>
        /// Returns the stored object only if its runtime type derives from Control; a plain Control
        /// instance fails IsSubclassOf. A missing name gives null, and so does a null
        /// PropertyObject, through the caught NullReferenceException.
        /// </summary>
        public Control GetFWControl(string propertyName)
        {
            Control propertyValue = null;
            try
            {
                if (IsExists(propertyName))
                {
                    if (m_Properties[propertyName].PropertyObject.GetType().IsSubclassOf(typeof(Control)))
                    {
                        propertyValue = m_Properties[propertyName].PropertyObject as Control;
                    }
                }
                else
                {
                    propertyValue = null;
                }
            }
            catch (System.Exception)
            {
                propertyValue = null;
            }
            return propertyValue;
        }

        /// <summary>
        /// Returns "" for a missing name; a stored null Value is returned as null.
        /// </summary>
        public string GetValue(string propertyName)
        {
            string propertyValue = "";
            try
            {
                if (IsExists(propertyName))
                {
                    propertyValue = m_Properties[propertyName].Value;
                }
                else
                {
                    propertyValue = "";
                }
            }
            catch (System.Exception)
            {
                propertyValue = "";
            }
            return propertyValue;
        }

        /// <summary>
        /// The out value is not used; a null name makes TryGetValue throw, and that is reported as
        /// false.
        /// </summary>
        public bool IsNonSerializePropertyExists(string propertyName)
        {
            bool status = true;
            try
            {
                object oValue = new object();
                if (m_NonSerializedProperties.TryGetValue(propertyName, out oValue))
                {
                    status = true;
                }
                else
                    status = false;
            }
            catch (System.Exception)
            {
                status = false;
            }
            return status;
        }

        public bool RemoveProperty(string properyName)
        {
            if (IsExists(properyName))
            {
                m_Properties.Remove(properyName);
            }
            return true;
        }

        /// <summary>
        /// True only for an exact, case-sensitive key; a null name is caught and reported as false.
        /// </summary>
        public bool IsExists(string propertyName)
        {
            bool status = true;
            try
            {
                AppProperty oValue = new AppProperty();
                if (m_Properties.TryGetValue(propertyName, out oValue))
                {
                    status = true;
                }
                else
                    status = false;
            }
            catch (System.Exception)
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Writes only the Tag of each selected non-group test node between the two markers that
        /// RecallSavedTestListState looks for. Any error, including a bad path, is swallowed and
        /// true is still returned.
        /// </summary>
        public bool SaveTestList(string SavePath)
        {        
            try
            {
                using (StreamWriter sw = new StreamWriter(SavePath))
                {
                 
                    List<TestNode> strListTest = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
                    sw.WriteLine("[StartOfSelectedTestList]");
                    for (int i = 0; i < strListTest.Count; i++)
                    {
                        if (strListTest[i].TestSelected == true)
                        {
                            if(!strListTest[i].IsGroup)
                                sw.WriteLine(strListTest[i].Tag);
                        }
                    }                  
                    sw.WriteLine("[EndOfSelectedTestList]");
                    sw.Close();
                }
            }
            catch (Exception)
            {           
            }
            return true;
        }


        public bool SaveProperty(string SavePath)
        {
            bool status = true;
            try
            {
                using (StreamWriter sw = new StreamWriter(SavePath))
                {
                    sw.WriteLine("Framework version," + Application.ProductVersion);
                    foreach (KeyValuePair<string, AppProperty> pair in m_Properties)
                    {
                        // An empty key is skipped, since RecallProperty rejects lines whose name
                        // field is empty.
                        if (pair.Key == "")
                            continue;
                        string strPropValue = pair.Value.Value;
                        if(!string.IsNullOrEmpty(pair.Value.Value))
                            strPropValue = pair.Value.Value.Replace("\\", "\\&bslash").Replace("\r", "\\r").Replace("\n", "\\n").Replace(",", "\\&comma");
                        // The eight fields are name, value, type, validate, min, max, default and
                        // format string; RecallProperty accepts only lines that split into exactly
                        // eight parts.
                        string strValue = pair.Key + "," + strPropValue + "," + pair.Value.Type.ToString() + "," + pair.Value.Validate.ToString() + "," + pair.Value.Min.ToString() + "," + pair.Value.Max.ToString() + "," + pair.Value.Default.ToString() + "," + pair.Value.FormatString.ToString();
                        sw.WriteLine(strValue);
                    }

                    // A failure while writing the test list is swallowed, so the properties
                    // written above stay in the file.
                    try
                    {
                        // RecallProperty stops reading properties at this marker; the test list
                        // after it is read by RecallSavedTestListState.
                        sw.WriteLine("[EndOfProperties]");
                        List<TestNode> strListTest = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
                        // The extra fields after the marker do not matter, because
                        // RecallSavedTestListState finds it with StartsWith and RecallProperty has
                        // already stopped at [EndOfProperties].
                        sw.WriteLine("[StartOfSelectedTestList],True,STRING,False,NA,NA,,");
                        for (int i = 0; i < strListTest.Count; i++)
                        {
                            if (strListTest[i].TestSelected == true)
                            {
                                if (!strListTest[i].IsGroup)
                                    sw.WriteLine(strListTest[i].Tag);
                            }
                        }
                        sw.WriteLine("[EndOfSelectedTestList]");
                    }
                    catch (Exception)
                    {                  
                    }
                    sw.Close();
                }
            }
            catch (System.Exception ex)
            {
                status = false;
                throw ex;
            }
            return status;
        }

        /// <summary>
        /// Finds each [StartOfSelectedTestList] block, collects trimmed lines up to
        /// [EndOfSelectedTestList] or the end of the file, and marks each node with a matching Tag
        /// as selected. Tests not listed keep their current selection, since nothing is cleared
        /// first. Returns false only if opening or reading the file throws.
        /// </summary>
        public bool RecallSavedTestListState(string SavePath)
        {
          
            try
            {
                using (StreamReader sr = new StreamReader(SavePath))
                {
                    string strLine = "";
                    while ((strLine = sr.ReadLine()) != null)
                    {
                        if (strLine.StartsWith("[StartOfSelectedTestList]"))
                        {
                            List<string> lTests = new List<string>();
                            while ((strLine = sr.ReadLine()) != null)
                            {
                                if (strLine.StartsWith("[EndOfSelectedTestList]"))
                                {
                                    break;
                                }
                                lTests.Add(strLine.Trim());
                            }
                            if (lTests.Count > 0)
                            {
                                for (int i = 0; i < lTests.Count; i++)
                                {
                                    try
                                    {
                                        // A tag with no matching node, or a lookup that throws, is
                                        // skipped without stopping the rest.
                                        TestNode n = FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, lTests[i], "Tag");
                                        if(n != null)
                                            n.TestSelected = true;
                                    }
                                    catch (Exception )
                                    {                                       
                                    }
                                }
                            }
                        }
                        else
                            continue;
                    }
                    sr.Close();
                    sr.Dispose();
                }
            }
            catch (Exception)
            {              
                return false;
            }
         
            return true;            
        
        }

        /// <summary>
        /// Works in two passes: it first parses every line before [EndOfProperties] into
        /// AppProperty objects, then applies the values of names already registered in this bag.
        /// LoadingProperties stays true for the whole call, including the handler calls and panel
        /// refreshes after the recall.
        /// </summary>
        public bool RecallProperty(string SavePath)
        {
           
            FWAppObj.LoadingProperties = true;            
            bool status = true;
            string strValidPropName = "";
            string strProp = "";
            try
            {
                List<AppProperty> allProperties = new List<AppProperty>();
                if (File.Exists(SavePath))
                {
                    using (StreamReader sr = new StreamReader(SavePath))
                    {
                        String line = "";
                        while ((line = sr.ReadLine()) != null)
                        {
                            // Lines after the marker, which hold the test list, are never parsed
                            // as properties.
                            if (line.Contains("[EndOfProperties]"))
                                break;
                            string [] arrLine = line.Split(new char[] { ',' });
                            // Lines that do not split into exactly eight parts, such as the
                            // "Framework version,x" header, are skipped without error.
                            if(arrLine.Length == 8)
                            {                                
                                if (!string.IsNullOrEmpty(arrLine[0]))
                                {
                                    strProp = arrLine[0];
                                    AppProperty aProp = new AppProperty();
                                    aProp.Name = arrLine[0];
                                    if (!string.IsNullOrEmpty(arrLine[1]))
                                    {
                                        // Reverses the escaping done by SaveProperty; "\r" and
                                        // "\n" are restored before commas, and backslashes last.
                                        aProp.Value = arrLine[1].Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\,", ",").Replace("\\&comma", ",").Replace("\\&bslash", "\\");
                                    }
                                    else
                                        aProp.Value = arrLine[1];
                                    PropertyType pType = PropertyType.STRING;
                                    // A type name that is not defined, compared case-sensitively,
                                    // falls back to STRING instead of failing.
                                    if (Enum.IsDefined(typeof(PropertyType), arrLine[2]))
                                        pType = (PropertyType)Enum.Parse(typeof(PropertyType), arrLine[2]);
                                    aProp.Type = pType;
                                    bool bValidate = false;
                                    // Field 3 is the Validate flag; the text CONTROL there also
                                    // counts as true, and any other text that does not parse as a
                                    // bool gives false.
                                    if (arrLine[3] == "CONTROL")
                                    {                                        
                                        bValidate = true;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            bool.TryParse(arrLine[3], out bValidate);
                                        }
                                        catch (Exception ex1)
                                        {                                            
                                            throw ex1;
                                        }
                                    }
                                    aProp.Validate = bValidate;                                   
                                    // Min, Max, Default and FormatString are kept as the raw text
                                    // from the file.
                                    aProp.Min = arrLine[4];                        
                                    aProp.Max = arrLine[5];                                 
                                    aProp.Default = arrLine[6];                                  
                                    aProp.FormatString = arrLine[7];                                
                                   

                                    allProperties.Add(aProp);

                                }
                                else
                                    throw new Exception("Property name not exist, Provide a valid property file");                            
                            }
                        }
                        sr.Close();
                    }

                    foreach (AppProperty a in allProperties)
                    {
                        // ACTIVE_APP is never restored from a property file.
                        if(a.Name != "ACTIVE_APP")
                        {
                          
                            // Only names already registered are set, so names in the file that are
                            // not registered are ignored. A failure setting one value is swallowed
                            // so the rest still apply, and values go through FWAppObj.SetProperty
                            // rather than straight into the dictionary.
                            if (IsExists(a.Name))
                            {
                                strProp = a.Name;
                                strValidPropName = a.Name;
                                try
                                {
                                    FWAppObj.SetProperty(a.Name, a.Value);
                                }
                                catch (Exception)
                                {                              
                                }
                            }
                        }
                    }                    
                }
               
            }
            catch (Exception)
            {                
                status = false;
                // strProp holds the name of the last property read or applied when the error
                // happened.
                MessageBox.Show(strProp + " Error in saving Properties. Properties are not recalled.");
            }

            try
            {
                // Runs even when the recall failed, so the handlers are told after every call.
                if (FWAppObj.listEvenHandler != null)
                {
                    foreach (FWEventHandler f in FWAppObj.listEvenHandler)
                    {
                        if(f != null)
                            f.OnPropertiesLoaded();
                    }
                }
            }
            catch (Exception)
            {            
            }


            try
            {
                
                // Dock style only: refreshes the SELECT panel, then the current module's test
                // panel, each in its own try so one failure does not skip the other.
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                    ((BaseBRIVATRAPanel)FWAppObj.GetPanel("SELECT")).UpdateUI();
            }
            catch (Exception)
            {
            }

            try
            {
                
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                    ((IAppPanel)((BaseBRIVATRAModule)FWAppObj.FWCurrentAppModule).mTestPanel).UpdateUI();
            }
            catch (Exception)
            {
            }

            // Cleared last, after the handlers and panel updates, so any code they trigger still
            // sees that loading is in progress.
            FWAppObj.LoadingProperties = false;         
            return status;
        }      

      
    }
}
