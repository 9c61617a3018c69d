/*
 * Drives test instruments through a base class that writes text commands and reads replies over a
 * VISA session, an HTTP endpoint or a proxy object, picked by the form of the resource name.
 * Static tables map lib names to classes, equipment names to live instances, and composite keys to
 * per-instrument properties. Initialize must fill the class table before CreateEquipment or
 * GetEquipment can build more than the base class. GetEquipment rebuilds an instance when the
 * host's property bag names another lib or address. Commands starting with :GFUNC, and serialized
 * TCPIPCommand lists, are dispatched by reflection to methods of a named instance or of the class
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppFrameWork.DebugConsole;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Net.Http;
using AppFrameWork.TCPIPServer;

namespace AppFrameWork.TestEquipmentObj
{
    /// <summary>
    /// Subclasses override the virtual members (type name, vendor, screenshots, presets) and
    /// inherit the transport logic. Each instance stored in EquipmentMapTable is such a subclass,
    /// or the base class itself when no registered lib matches.
    /// </summary>
    public class Equipment
    {
        public int EquipmentRemoteProxyPort
        {
            get
            {
                return this._EquipmentRemoteProxyPort;
            }
            set
            {
                this._EquipmentRemoteProxyPort = value;
            }
        }
        public bool EquipmentRequireInstallFile
        {
            get
            {
                return _EquipmentRequireInstallFile;
            }
            set
            {
                _EquipmentRequireInstallFile = value;
            }
        }
        public string ResourceName
        {
            get
            {
                return m_ResourceName;

            }
            set
            {
                m_ResourceName = value;
            }
        }
        public ScopeVendor ScopeVendorInfo
        {
            get
            {
                return m_ScopeVendorInfo;
            }
            set
            {
                m_ScopeVendorInfo = value;
            }
        }
        protected BRIVATRAVisaIO m_VisaObject = new BRIVATRAVisaIO();
        /// <summary>
        /// Connect replaces this with the per-instrument Timeout property whenever that parses as
        /// an integer, before a new session is opened.
        /// </summary>
        public int Timeout = 60000; //default to 60secs
        protected string m_strDefaultSavePath = "";
        /// <summary>
        /// Set only after a successful Open with a non-zero VI, or for https resources. Every I/O
        /// failure clears it, so the next Connect opens a fresh session.
        /// </summary>
        protected bool m_IsConnected = false;
        /// <summary>
        /// Applied as the read termination character on each newly opened VISA session.
        /// </summary>
        protected char TerminationChar = '\n';
        /// <summary>
        /// Kept until SetResourceName runs. The name-based CreateEquipment does not call it, so
        /// GetEquipment applies the address afterwards.
        /// </summary>
        protected string m_ResourceName = "TCPIP::INSTR";
        private bool UseProxy = false; // Use remote proxy
        private bool _EquipmentRequireInstallFile = false;
        private int _EquipmentRemoteProxyPort = 0;
        /// <summary>
        /// Created lazily by IsBRIVATRAProxy on the first check that sees a PROXY resource name,
        /// then kept for the life of the instance.
        /// </summary>
        public BRIVATRAProxy m_BRIVATRAProx = null;
        protected ScopeVendor m_ScopeVendorInfo = ScopeVendor.UNKNOWN;
        public String EquipmentName = "";
        /// <summary>
        /// Maps equipment names to live instances. CreateEquipment overwrites an existing entry, so
        /// a name maps to the newest object built for it.
        /// </summary>
        public static Dictionary<String, Object> EquipmentMapTable = new Dictionary<string, object>();
        /// <summary>
        /// Maps lib names to classes. Initialize fills it from a fixed list and from plug-in DLLs;
        /// a lib name missing here makes CreateEquipment fall back to the base class.
        /// </summary>
        public static Dictionary<String, Type> EquipmentDictionary = new Dictionary<string, Type>();
        /// <summary>
        /// Maps a string key to a list of lib names; InitializeSupportedEquipmentTable fills it.
        /// </summary>
        public static Dictionary<String, List<String>> SupportedEquipmentTable = new Dictionary<string, List<string>>();
        /// <summary>
        /// Holds per-instrument settings for the whole process, keyed as
        /// TypeName__EquipmentName__Property. For type Standard and name Scope1, the Timeout
        /// setting lives under Standard__Scope1__Timeout.
        /// </summary>
        public static Dictionary<string, string> EquipmentProperty = new Dictionary<string, string>();

        /// <summary>
        /// Caches the public methods of the base class once. The static SendCommand searches these
        /// when a command is flagged STATIC. GetMethods also returns public instance methods, and
        /// invoking one of those without a target ends in the Exception: reply.
        /// </summary>
        private static MethodInfo[] lStaticMethods = typeof(Equipment).GetMethods();

        public Equipment()
        {

        }
        /// <summary>
        /// Checks the prefix without regard to case. As a side effect it creates and initializes
        /// the proxy on the first true result, and that proxy is not replaced if ResourceName later
        /// changes.
        /// </summary>
        public bool IsBRIVATRAProxy()
        {
            if (ResourceName.ToUpper().StartsWith("PROXY")) {
                if (m_BRIVATRAProx == null) {
                    m_BRIVATRAProx = new BRIVATRAProxy();
                    m_BRIVATRAProx.InitBRIVATRAProxy(this);
                }
                return true;
            }
            else
                return false;
        }
        public virtual List<string> GetPermisstionString()
        {
            return null;
        }
        /// <summary>
        /// Returns "" when the key is absent, so an unset property and an empty one look alike to
        /// callers. The key depends on the virtual type name and on EquipmentName, so renaming an
        /// instance hides properties set before the rename.
        /// </summary>
        public virtual string GetEquipmentProperty(string strProperty)
        {
            if (!EquipmentProperty.ContainsKey(this.GetEquipmentTypeName() + "__" + EquipmentName + "__" + strProperty)) {
                return "";
            }
            else {
                return EquipmentProperty[this.GetEquipmentTypeName() + "__" + EquipmentName + "__" + strProperty];
            }
        }
        /// <summary>
        /// Adds or overwrites under the same composite key that GetEquipmentProperty reads.
        /// </summary>
        public virtual void SetEquipmentProperty(string strProperty, string Value)
        {
            if (!EquipmentProperty.ContainsKey(this.GetEquipmentTypeName() + "__" + EquipmentName + "__" + strProperty)) {
                EquipmentProperty.Add(this.GetEquipmentTypeName() + "__" + EquipmentName + "__" + strProperty, Value);
            }
            else {
                EquipmentProperty[this.GetEquipmentTypeName() + "__" + EquipmentName + "__" + strProperty] = Value;
            }
        }
        private bool SetTriggerMode(bool isAuto)
        {
            return false;
        }
#region valid virtual function.
        /// <summary>
        /// This mehtod returns the equipment status... eg. ALARM, or OK.
        /// </summary>
        /// <returns></returns>
        public virtual String QueryStatus()
        {
            // Goes through Query, so an https resource answers this through HttpQuery instead of
            // VISA.
            return this.Query(":SYST:ERR?");
        }

        /// <summary>
        /// This method returns the vendor name.
        /// eg. 
        /// For Agilent Wavelength Meter, return HP. This method should never return null.
        /// </summary>
        /// <returns></returns>
        public virtual String GetVendorName()
        {
            return "Standard";
        }

        /// <summary>
        /// Used inside every EquipmentProperty key. For plug-in classes it is also their key in
        /// EquipmentDictionary, and it names their Setup folder in LoadGPIBCommandFromFile.
        /// </summary>
        public virtual String GetEquipmentTypeName()
        {
            return "Standard";
        }

        /// <summary>
        /// Any non-empty reply to *IDN? counts as present. A communication failure surfaces from
        /// Query as an exception or a retry prompt, not as false.
        /// </summary>
        public virtual Boolean CheckDevice() {
            if (this.Query("*IDN?") != "")
                return true;
            return false;
        }

        /// <summary>
        /// Vendor names are separated by | and matched without regard to case as substrings of the
        /// ID reply; "" or Standard accepts any non-empty reply. For "abc|xyz" and a reply
        /// containing XYZ, the second entry matches and true is returned.
        /// </summary>
        public virtual Boolean CheckDevice(String VendorName) {
            String id = this.Query("*IDN?");
            if (id != "")
            {
                if (VendorName != "" && VendorName != "Standard")
                {
                    String[] vendors = VendorName.Split('|');
                    foreach (String v in vendors)
                        if (id.ToLower().IndexOf(v.ToLower()) >= 0) // match.
                            return true;
                    return false;
                }
                return true;
            }

            return false;
        }
        public virtual String GetEquipmentConnectionHint()
        {
            return "";
        }

        /// <summary>
        /// Uses Dictionary.Add, so a second call throws on the first duplicate key.
        /// </summary>
        public static void InitializeSupportedEquipmentTable()
        {
            Equipment.SupportedEquipmentTable.Add("AgilentBERT", new List<String>() { "AgilentJBert" });
            Equipment.SupportedEquipmentTable.Add("AgilentScope", new List<String>() { "AgilentScope" });
            Equipment.SupportedEquipmentTable.Add("KeysightScope", new List<String>() { "KeysightScope" });
            Equipment.SupportedEquipmentTable.Add("TektronixScope", new List<String>() { "BeltaraDPOJETScope" });
            Equipment.SupportedEquipmentTable.Add("TektronixBERT", new List<String>() { "BeltaraBertScope" });
            Equipment.SupportedEquipmentTable.Add("ArtekJitterInjector", new List<String>() { "ArtekJitterInjector" });
            Equipment.SupportedEquipmentTable.Add("RnSOscilloscope", new List<String>() { "RnSOscilloscope" });
        }
        /// <summary>
        /// Must run once before CreateEquipment; a second call throws on the first duplicate Add.
        /// </summary>
        public static void Initialize()
        {
            Equipment.InitializeSupportedEquipmentTable();
            EquipmentDictionary.Add("AgilentScope", typeof(AgilentScope));
            EquipmentDictionary.Add("AgilentJBert", typeof(AgilentJBert));
            EquipmentDictionary.Add("BeltaraDPOJETScope", typeof(BeltaraDPOJETScope));
            EquipmentDictionary.Add("BeltaraBertScope", typeof(BeltaraBertScope));
            // Two lib names share one class here. This is why GetEquipment rewrites one of them
            // before comparing it with the class name.
            EquipmentDictionary.Add("KeysightScope", typeof(AgilentScope));
            EquipmentDictionary.Add("ArtekJitterInjector", typeof(AppFrameWork.EquipmentLib.ArtekJitterInjector));
            EquipmentDictionary.Add("StandardSerialPort", typeof(AppFrameWork.EquipmentLib.StandardSerialPort));
            EquipmentDictionary.Add("GenericVISA", typeof(AppFrameWork.EquipmentLib.GenericVISA));
            EquipmentDictionary.Add("RnSOscilloscope", typeof(RnSOscilloscope));


            // Plug-in scan: every file in the EquipmentLib folder whose name ends in LIB.DLL or
            // CONTROLLER.DLL, compared without regard to case, is loaded and searched for
            // Equipment subclasses.
            if (Directory.Exists(FWAppObj.GetBRIVATRAFrameworkPath() + @"\bin\EquipmentLib"))
            {
                String[] ListFiles = Directory.GetFiles(FWAppObj.GetBRIVATRAFrameworkPath() + @"\bin\EquipmentLib");
                if (ListFiles != null)
                {
                    foreach (String p in ListFiles)
                    {
                        if (p.ToUpper().EndsWith("LIB.DLL") || p.ToUpper().EndsWith("CONTROLLER.DLL"))
                        {
                            // A throw anywhere in here skips the rest of that DLL, and the scan
                            // moves on to the next file. Causes include loading, GetTypes, a
                            // subclass that cannot be built with no arguments, or a type name
                            // already in the dictionary.
                            try
                            {
                                Assembly o = Assembly.LoadFrom(p);
                                foreach (Type type in o.GetTypes())
                                    if (type.IsSubclassOf(typeof(Equipment)))
                                    {
                                        // Each subclass is instantiated only to read its
                                        // GetEquipmentTypeName, which becomes its lib key; that
                                        // instance is then dropped.
                                        Equipment obj = Activator.CreateInstance(type) as Equipment;
                                        EquipmentDictionary.Add(obj.GetEquipmentTypeName(), type);
                                    }
                                    else if (type.IsInstanceOfType(typeof(Equipment)))
                                    {
                                        Equipment obj = Activator.CreateInstance(type) as Equipment;
                                        EquipmentDictionary.Add(obj.GetEquipmentTypeName(), type);
                                    }
                            }
                            catch (Exception e)
                            {

                            }

                        }
                    }
                }
            }

        }
        /// <summary>
        /// Reads the host properties prefixed by the name, builds the class registered under the
        /// lib name and stores it under strName. For Scope1 the keys read include Scope1Lib and
        /// Scope1EquipmentRequireInstall. The address is not applied here; GetEquipment does that
        /// after the call.
        /// </summary>
        public static void CreateEquipment(String strName)
        {
            String strAddress = FWAppObj.GetProperty(strName + "EquipmentAddress");
            String strType = FWAppObj.GetProperty(strName + "Type");
            String strVendor = FWAppObj.GetProperty(strName + "Vendor");
            String strLib = FWAppObj.GetProperty(strName + "Lib");
            String strRequireInstall = FWAppObj.GetProperty(strName + "EquipmentRequireInstall");
            Equipment oEquipment = null;
            try {
                // A lib name absent from EquipmentDictionary, or a constructor that throws, lands
                // in the catch and yields a plain base instance.
                oEquipment = Activator.CreateInstance(EquipmentDictionary[strLib]) as Equipment;
            } catch 
            {
                oEquipment = new Equipment();
            }
            oEquipment.EquipmentName = strName;
            // Only the exact string True enables this; true in lower case or any other value
            // leaves it false.
            oEquipment.EquipmentRequireInstallFile = (strRequireInstall == "True") ? true : false;
            if (!EquipmentMapTable.ContainsKey(strName))
                EquipmentMapTable.Add(strName, oEquipment);
            else
                EquipmentMapTable[strName] = oEquipment;

        }
        /// <summary>
        /// Builds the object the same way as the name-based overload but takes its values from the
        /// proxy's fields. It also applies the address at once and returns the stored instance.
        /// </summary>
        public static Equipment CreateEquipment(BRIVATRAProxy oProxy)
        {
            String strName = oProxy.EquipmentName;
            String strAddress = oProxy.strEquipAddress;
            String strType = oProxy.EquipmentType;
            String strVendor = oProxy.EquipmentVendor;
            String strLib = oProxy.EquipmentLib;
            Equipment oEquipment = null;
            try
            {
                oEquipment = Activator.CreateInstance(EquipmentDictionary[strLib]) as Equipment;
            }
            catch
            {
                oEquipment = new Equipment();
            }
            oEquipment.SetResourceName(strAddress);
            oEquipment.EquipmentName = strName;
            if (!EquipmentMapTable.ContainsKey(strName))
                EquipmentMapTable.Add(strName, oEquipment);
            else
                EquipmentMapTable[strName] = oEquipment;

            return EquipmentMapTable[strName] as Equipment;
        }
        public virtual void SetResourceName(String strEquipmentAddress)
        {
            Boolean bResult = false;
            try
            {
                // A PROXY form sets UseProxy when it splits into two parts on :ADDRESS:. Any
                // string containing :ADDRESS: has at least two colons, so it reaches the verbatim
                // case, which keeps the PROXY prefix that IsBRIVATRAProxy looks for.
                if (strEquipmentAddress.ToUpper().StartsWith("PROXY")) {
                    String[] sp = strEquipmentAddress.Split(new String[] { ":ADDRESS:" },StringSplitOptions.RemoveEmptyEntries);
                    if (sp.Length == 2) {
                        String strRealAddress = sp[0].Trim();
                        String strProxyAddress = sp[1].Trim();
                        UseProxy = true;
                    }
                }
                if (strEquipmentAddress.StartsWith("https://"))
                {
                    ResourceName = strEquipmentAddress;
                    return;
                }

                // Used only as a test: a parse failure jumps to the catch with bResult still
                // false.
                System.Net.IPAddress.Parse(strEquipmentAddress);
                bResult = true;
            }
            catch (Exception)
            {

            }
            if (bResult)
            {
                ResourceName = "TCPIP0::" + strEquipmentAddress + "::inst0::INSTR";
            }
            else
            {
                // Splits on every colon; only a count of exactly two parts is read as host and
                // port.
                if (strEquipmentAddress.Split(':').Length == 2)
                    ResourceName = "TCPIP0::" + strEquipmentAddress.Split(':')[0].Trim() + "::" + strEquipmentAddress.Split(':')[1] + "::SOCKET";
                else
                    ResourceName = strEquipmentAddress;
            }
        }
        /// <summary>
        /// Returns the named instance, first syncing it with the host property bag when a host
        /// exists. A lib name that differs from the current class name, ignoring case, replaces the
        /// object, and an address that changes ResourceName replaces it again. Without a host, an
        /// existing instance is returned as is.
        /// </summary>
        public static Equipment GetEquipment(String strName)
        {
            if (EquipmentMapTable.ContainsKey(strName))
            {
                if (FWAppObj.FWHost != null) {
                    String str = FWAppObj.FWHost.PropertyBag.GetValue(strName + "Lib");
                    // One lib name is registered to a class with a different name, so it is
                    // rewritten to that class name before the compare; without this, every call
                    // would rebuild the object.
                    if (str == "KeysightScope") str = "AgilentScope";
                    String str2 = EquipmentMapTable[strName].GetType().Name.ToString();
                    if (str.ToLower() != str2.ToLower()) { // Need to recreate the equipment of new type.
                        // An empty lib property keeps the current object even when the names
                        // differ.
                        if (FWAppObj.FWHost.PropertyBag.GetValue(strName + "Lib") != "") {
                            CreateEquipment(strName);
                        }
                    }
                    // Applying the address to the current object first lets the compare use the
                    // normalized form. A replacement from CreateEquipment has only the default
                    // resource name, which is why the address is applied once more below.
                    String oldAddress = ((Equipment)EquipmentMapTable[strName]).ResourceName;
                    ((Equipment)EquipmentMapTable[strName]).SetResourceName(FWAppObj.FWHost.PropertyBag.GetValue(strName + "EquipmentAddress"));
                    if (oldAddress != ((Equipment)EquipmentMapTable[strName]).ResourceName)
                    { // Need to recreate the equipment.
                        CreateEquipment(strName);
                    }
                    ((Equipment)EquipmentMapTable[strName]).SetResourceName(FWAppObj.FWHost.PropertyBag.GetValue(strName + "EquipmentAddress"));
                }
                return (Equipment)EquipmentMapTable[strName];
            }
            else
            {
                // Unknown names are created on first request rather than reported as missing.
                // Without a host, the new object keeps the default resource name.
                CreateEquipment(strName);
                if (FWAppObj.FWHost != null)
                    ((Equipment)EquipmentMapTable[strName]).SetResourceName(FWAppObj.FWHost.PropertyBag.GetValue(strName + "EquipmentAddress"));
                return (Equipment)EquipmentMapTable[strName];
            }
        }

        /// <summary>
        /// Reads the error queue once and pauses 300 ms, discarding the reply, then returns true.
        /// </summary>
        public virtual bool Wait()
        {
            this.Query(":SYST:ERR?");
            System.Threading.Thread.Sleep(300);
            return true;
        }

        /// <summary>
        /// Turns a text command of exactly three colon-separated parts into a TCPIPCommand for this
        /// instance and runs it through the static SendCommand. For :GFUNC:SetGain:1,2 the parts
        /// are GFUNC, SetGain and 1,2, which gives the list "", "", EquipmentName, SetGain, 1, 2.
        /// The first part is ignored.
        /// </summary>
        public virtual string SendCommand(string command)
        {
            String[] lsCommands = command.Split(new Char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            
            // Empty parts are dropped before counting, so a command with an empty argument part
            // has two parts and returns Error. Any call made this way passes at least one argument
            // string.
            if (lsCommands.Length == 3) 
            {
                string strResult;
                String[] Parameters = lsCommands[lsCommands.Length - 1].Split(new Char[] { ',' });
                try
                {
                    TCPIPCommand oNewCommand = new TCPIPCommand();
                    oNewCommand.Command = new List<object>();
                    // The first two slots are placeholders. A second slot other than STATIC makes
                    // the static SendCommand look up the instance by the name in the third slot.
                    oNewCommand.Command.Add("");
                    oNewCommand.Command.Add("");
                    oNewCommand.Command.Add(this.EquipmentName);
                    oNewCommand.Command.Add(lsCommands[1]);
                    for (int i = 0; i < Parameters.Length; i++)
                        oNewCommand.Command.Add(Parameters[i]);

                    // Returns the first element of the deserialized reply; any exception while
                    // deserializing or indexing it yields Error.
                    TCPIPCommand oCommand = TCPIPCommand.Deserialize(SendCommand(oNewCommand));
                    strResult = oCommand.Command[0].ToString();
                }
                catch (Exception e)
                {
                    strResult = "Error";
                }
                
                return strResult;
            }
            return "Error";
        }
        
        /// <summary>
        /// This virtual hook receives :GFUNC text from WriteCmd and Query; the base class routes it
        /// to SendCommand.
        /// </summary>
        public virtual string ExecuteBRIVATRAFunction(string command)
        {
            return  this.SendCommand(command);
        }
        /// <summary>
        /// This method writes command to equipment
        /// </summary>
        /// <param name="command">command to write</param>
        /// <returns></returns>
        public virtual Boolean WriteCmd(String command)
        {
            Boolean lbResult = true;
            try
            {
                String scmd = command;
                // A :GFUNC command, in any case, bypasses VISA entirely; its reply is dropped and
                // true is returned.
                if (command.ToUpper().StartsWith(":GFUNC"))
                {
                    this.ExecuteBRIVATRAFunction(command);
                    return true;
                }
                // Connect returns at once when a session is open. The else branch calls it a
                // second time before giving up with false.
                this.Connect();
                if (this.m_IsConnected)
                {
                    AppFrameWork.DebugConsole.FWDebug.Print(
                            "[Command][" + this.EquipmentName + "] "
                            + command.Trim('\n') + "\n"
                        );
                    this.m_VisaObject.WriteString(command);
                }
                else
                    if (this.Connect())
                {
                    AppFrameWork.DebugConsole.FWDebug.Print(
                            "[Command][" + this.EquipmentName + "] "
                            + command.Trim('\n') + "\n"
                        );
                    this.m_VisaObject.WriteString(command);
                }
                else
                {
                    lbResult = false;
                }
            }
            catch (Exception e)
            {
                lbResult = false;
                // Closes the session, zeroes its fields and clears m_IsConnected, which forces the
                // next Connect to open a new session.
                if (this.m_VisaObject.VI != 0 || this.m_VisaObject.Sesssion != 0)
                {
                    m_IsConnected = false;
                    this.m_VisaObject.Close();
                    this.m_VisaObject.VI = 0;
                    this.m_VisaObject.Sesssion = 0;                    
                }
                // Only the exact value False throws. An unset property, which GetEquipmentProperty
                // returns as "", or any other value shows the retry dialog.
                if (this.GetEquipmentProperty("PopUpOnError") == "False")
                {
                    throw new AppFrameworkException("WriteCmd Error: " + e.Message + "\nCommand: " + command);
                }
                else
                {
                    if (FWAppObj.ShowMessage("Error: VISA communication is lost. Please Ok to retry, Cancel to exit", "VISA Error", "OKCancel") == "OK")
                    {
                        // OK retries by recursion, as many times as the user keeps choosing OK;
                        // Cancel throws.
                        lbResult = WriteCmd(command);
                    }
                    else
                    {
                        throw new AppFrameworkException("WriteCmd Error: " + e.Message + "\nCommand: " + command);
                    }
                }
            }
            finally
            {
                if (this.m_VisaObject.VI != 0 || this.m_VisaObject.Sesssion != 0)
                {
                }
            }
            return lbResult;
        }
        /// <summary>
        /// This method reads response from equipment.
        /// </summary>
        /// <param name="response">이부분에 Response값을 출력 - In이 아니라 Out parameter</param>
        /// <returns></returns>
        public virtual Boolean ReadCmd(ref String response)
        {
            Boolean lbResult = true;
            try
            {
                this.Connect();
                if (this.m_IsConnected)
                {
                    response = this.m_VisaObject.ReadString();
                }
                else
                {
                    response = "";
                    lbResult = false;
                }
            }
            catch (Exception e)
            {
                lbResult = false;
                if (this.m_VisaObject.VI != 0 || this.m_VisaObject.Sesssion != 0)
                {
                    this.m_VisaObject.Close();
                    m_IsConnected = false;
                    this.m_VisaObject.VI = 0;
                    this.m_VisaObject.Sesssion = 0;
                }
            }
            finally
            {

            }
            return lbResult;
        }

        /// <summary>
        /// This method returns whether this equipment supports screen captures.
        /// True means that the equipment supports screen captures.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsScreenshotSupported()
        {
            return false;
        }
        /// <summary>
        /// This method updates the GUI on QResultView with the live update of equipment screenshot.
        /// </summary>
        public virtual void LiveUpdateScreenshots()
        {
            // The base class reports no screenshot support, so this does nothing unless a subclass
            // overrides IsScreenshotSupported and CaptureScreenshot.
            if (this.IsScreenshotSupported())
            {
                String strTempDir = FWAppObj.GetAppAppDataPath() + "\\ScreenshotsTemp";
                if (!Directory.Exists(strTempDir))
                {
                    Directory.CreateDirectory(strTempDir);
                }
                // The path passed in is only a file prefix under AppData\ScreenshotsTemp. The
                // string CaptureScreenshot returns, not the prefix, is what LiveUpdateImage
                // receives.
                String strFile = this.CaptureScreenshot(strTempDir + "\\ScreenShotsTemp");
                FWAppObj.LiveUpdateImage(this.EquipmentName + " Screen shot", strFile);
            }
        }

        /// <summary>
        /// This method updates the GUI on QResultView with the live update of equipment screenshot.
        /// </summary>
        public virtual void LiveUpdateAllScreenshots()
        {
            if (this.IsScreenshotSupported())
            {
                String strTempDir = FWAppObj.GetAppAppDataPath() + "\\ScreenshotsTemp";
                if (!Directory.Exists(strTempDir))
                {
                    Directory.CreateDirectory(strTempDir);
                }
                String[] strFiles = this.CaptureAllScreenShots(strTempDir + "\\ScreenShotsTemp");
                // A null array shows nothing. Otherwise images are titled from 1, for example
                // Scope1 Screen shots 1 and then Scope1 Screen shots 2.
                if (strFiles != null)
                    for (int i = 0; i < strFiles.Length; i++)
                        FWAppObj.LiveUpdateImage(this.EquipmentName + " Screen shots " + (i + 1).ToString(), strFiles[i]);
            }
        }
        /// <summary>
        /// This method load GPIB Command File.
        /// The Commands which start with '*' are sent as GPIB commands
        /// and the rest are treated as general commands.
        /// eg.
        /// *:FUNC FOM
        /// *:FOMPROT:TYPE SEQUENCE
        /// filter CDM FLAT
        /// CDR GENERIC
        /// *:SCH
        /// </summary>
        /// <param name="strFile"></param>
        public virtual void LoadGPIBCommandFromFile(String strFile)
        {
            StreamReader sr = null;
            try
            {
                String strFileName = strFile;
                // A bare name without a slash or backslash is resolved under the app's Setup
                // folder. With type name Standard and strFile Init, the path ends in
                // Setup\Standard\Standard_Init.InitSequence. The folder is created even when the
                // file does not exist.
                if (!strFile.Contains("\\") && !strFile.Contains("/"))
                {
                    strFileName = FWAppObj.GetAppPath() + "\\Setup\\" + this.GetEquipmentTypeName() + "\\" + this.GetEquipmentTypeName() + "_" + strFile + ".InitSequence";
                    if (!Directory.Exists(Path.GetDirectoryName(strFileName)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(strFileName));
                    }
                }
                if (File.Exists(strFileName))
                {
                    FWDebug.Print("Loading File " + strFile + ".");
                    sr = new StreamReader(strFileName);
                    int i = 0;
                    while (sr.Peek() != -1)
                    {
                        // Counts every physical line, blank ones included, so the number in the
                        // sleep error matches the file.
                        i++;
                        String line = sr.ReadLine().Trim();
                        line = FWAppObj.Evaluate(line);
                        if (line.Trim().ToUpper().StartsWith(":FWSLEEP"))
                        {
                            // Splits on single spaces: :FWSLEEP 500 passes 500. Two spaces give an
                            // empty token whose parse fails and is only logged, and a bare
                            // :FWSLEEP does nothing.
                            if (line.Split(' ').Length >= 2)
                            {
                                try
                                {
                                    int n_delay = Int32.Parse(line.Split(' ')[1]);
                                    FWAppObj.Sleep(n_delay);
                                }
                                catch (Exception)
                                {
                                    FWDebug.PrintErr("Error: syntax in sleep command at line " + i.ToString() + "at " + strFileName + "\n");
                                }
                            }
                        }
                        else
                            if (line.Trim() != "")
                            {
                                // Each write is preceded by a 10 ms pause and followed by
                                // QueryStatus, whose reply is not checked.
                                System.Threading.Thread.Sleep(10);
                                this.WriteCmd(line);
                                this.QueryStatus();
                            }
                    }
                    
                }
                else
                {
                    FWDebug.Print("File " + strFile + "is not Found.");
                }
            }
            catch (Exception e)
            { throw new Exception("Error in running GPIB Command File " + strFile + ".\n" + e.Message); }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                    sr.Dispose();
                }
            }
        }

        /// <summary>
        /// Close connection to the equipment.
        /// </summary>
        /// <returns>true when the connection has been closed.</returns>
        public virtual Boolean Disconnect()
        {
            // Always returns true; a failure to close or release shows a message instead of
            // throwing.
            try
            {
                if (this.m_VisaObject != null)
                {
                    m_IsConnected = false;
                    this.m_VisaObject.Close();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_VisaObject);
                }
            }
            catch (System.Exception x)
            {
                FWAppObj.ShowMessage("Fail to close Equipment " + this.EquipmentName, "Error", "OK");
            }
            return true;
        }
        /// <summary>
        /// Order matters here. A PROXY resource delegates to the proxy and an https resource is
        /// marked connected without a session, both before the already-connected shortcut, so
        /// neither opens VISA. Otherwise a new session counts as connected only if Open returns 0
        /// and VI is non-zero.
        /// </summary>
        public virtual Boolean Connect()
        {
            try
            {
                if (this.IsBRIVATRAProxy()) {
                    return m_BRIVATRAProx.Connect();
                }
                if (this.m_ResourceName.StartsWith("https://"))
                {
                    this.m_IsConnected = true;
                    return true;
                }
                if (this.m_IsConnected)
                    return true;
                try
                {
                    // An unset or non-numeric Timeout property leaves the current value, 60000 by
                    // default.
                    this.Timeout = Int32.Parse(GetEquipmentProperty("Timeout"));
                }
                catch (Exception eo)
                {

                }
                if (this.m_VisaObject.Open(this.m_ResourceName, AccessMode.NO_LOCK
                    , this.Timeout
                    ) == 0)
                {
                    if ((this.m_VisaObject.VI != 0))
                    {
                        // Reads on this session then end at TerminationChar ('\n') and time out
                        // after Timeout.
                        this.m_VisaObject.SetTerminationEnabled(true);
                        this.m_VisaObject.SetTerminationChar(this.TerminationChar);
                        this.m_VisaObject.SetTimeOut(this.Timeout);
                        m_IsConnected = true;
                    }
                    else
                    {
                        m_IsConnected = false;
                    }
                }
                else
                {
                    m_IsConnected = false;
                }
                return m_IsConnected;
            }
            catch (Exception e)
            {
                // Failures here are logged and reported as false.
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "Equipment Conncet Error " + e.Message);
                return false;
            }
        }
        /// <summary>
        /// This method reads binary from equipment
        /// </summary>
        /// <returns></returns>
        public virtual List<byte> ReadBinary()
        {
            try
            {
                List<byte> rnByte = null; ;
                AppFrameWork.DebugConsole.FWDebug.Print("Reading Binary\n");
                this.Connect();
                rnByte = this.m_VisaObject.ReadBinary();
                if (rnByte != null)
                {

                    AppFrameWork.DebugConsole.FWDebug.Print("Read Successfull:" + rnByte.Count.ToString() + " byte retuned!\n");
                }
                return rnByte;
            }
            catch (Exception e)
            {
                if (this.m_VisaObject.VI != 0 || this.m_VisaObject.Sesssion != 0)
                {
                    this.m_VisaObject.Close();
                    m_IsConnected = false;
                    this.m_VisaObject.VI = 0;
                    this.m_VisaObject.Sesssion = 0;
                }
                throw new AppFrameworkException("Read Binary Error: " + e.Message);
            }
            finally
            {
                if (this.m_VisaObject.VI != 0)
                {
                }
            }
        }

        /// <summary>
        /// Sends the query as a GET to ResourceName, with id set to EquipmentName and command set
        /// to the query with trailing newlines trimmed, and blocks on Result. A success status
        /// returns the body. A failure status, a body over 256000 bytes or any exception all return
        /// "", so callers cannot tell an empty answer from an error.
        /// </summary>
        public string HttpQuery(String query)
        {
            FWDebug.Print(
                "[Query][" + this.EquipmentName + "] "
                + query.Trim('\n') + "\n"
               );
            
            try
            {
                HttpClient client = new HttpClient();
                client.MaxResponseContentBufferSize = 256000;
                Uri uri = new Uri(string.Format(this.m_ResourceName + "?id=" + this.EquipmentName + "&command=" + query.Trim('\n'), string.Empty));
                var response = client.GetAsync(uri).Result;

                if (response.IsSuccessStatusCode)

                {

                    string content = response.Content.ReadAsStringAsync().Result;
                    FWDebug.Print(
                        "[Response][" + this.EquipmentName + "] "
                        + content.Trim('\n') + "\n"
                    );
                    return content;
                }
            }
            catch
            {
            }
            return "";
        }
        /// <summary>
        /// Checks run in order. https resources go to HttpQuery before anything else, so even a
        /// :GFUNC query on such a resource is sent over HTTP. Next, :GFUNC goes to the function
        /// path. Otherwise the VISA buffer is cleared, the query is written, the thread pauses and
        /// one reply is read.
        /// </summary>
        public virtual String Query(String query)
        {

            try
            {
                if (this.m_ResourceName.StartsWith("https://"))
                {
                    return this.HttpQuery(query);
                }
                if (query.ToUpper().StartsWith(":GFUNC"))
                {
                    return this.ExecuteBRIVATRAFunction(query);
                }
                String strResponse = "";
                AppFrameWork.DebugConsole.FWDebug.Print(
                    "[Query][" + this.EquipmentName + "] "
                    + query.Trim('\n') + "\n"
                    );
                this.Connect();
                this.m_VisaObject.Clear();
                this.m_VisaObject.WriteString(query);
                // The pause between write and read is 30 ms unless the SleepTime property parses
                // as an integer.
                int nSleepTime = 30;
                try
                {
                    nSleepTime = Int32.Parse(GetEquipmentProperty("SleepTime"));
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Sleep Time:"+nSleepTime.ToString());
                }
                catch(Exception exo)
                {

                }
                System.Threading.Thread.Sleep(nSleepTime);
                strResponse = this.m_VisaObject.ReadString();
                FWDebug.Print(
                    "[Response][" + this.EquipmentName + "] "
                    + strResponse.Trim('\n') + "\n"
                    );
                // Gives the framework a cancel point after each successful reply.
                FWAppObj.SetCheckCancelPoint();
                return strResponse;
            }
            catch(AppFrameworkUserStopException sto)
            {
                throw sto;
            }
            catch (Exception e)
            {                
                m_IsConnected = false;
                if (this.m_VisaObject.VI != 0 || this.m_VisaObject.Sesssion != 0)
                {
                    this.m_VisaObject.Close();
                    this.m_VisaObject.VI = 0;
                    this.m_VisaObject.Sesssion = 0;
                    m_IsConnected = false;
                }
                // Uses the same retry dialog as WriteCmd, but failures throw
                // AppFrameworkUserStopException, so callers see a failed query and a user stop as
                // the same type.
                if (this.GetEquipmentProperty("PopUpOnError") == "False")
                {
                    
                    throw new AppFrameworkUserStopException("Error in Query: " + query);
                }
                else
                {
                    if (FWAppObj.ShowMessage("Error: VISA communication is lost. Please Ok to retry, Cancel to exit", "VISA Error", "OKCancel") == "OK")
                    {
                        return this.Query(query);
                    }
                    else
                    {
                        throw new AppFrameworkUserStopException("Error in Query: " + query);
                    }
                }
            }
            finally
            {
                if (this.m_VisaObject.VI != 0)
                {
                }
            }
        }
        /// <summary>
        /// Invokes the first public method whose name and parameter count match, passing the
        /// strings as arguments, and returns the result through Convert.ToString, so a void or null
        /// result gives "". With no match it returns Error. A method whose parameters are not
        /// strings makes Invoke throw, and that exception is rethrown.
        /// </summary>
        public String Call(String functionName, String[] arguments)
        {
            try { 
                foreach (MethodInfo f in this.GetType().GetMethods())
                {
                    if (f.Name == functionName)
                    {
                        if (f.GetParameters().Length == arguments.Length)
                        {
                            return Convert.ToString(f.Invoke(this, arguments));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return "Error";
        }

        /// <summary>
        /// Returns the public methods of the instance's runtime class, so subclass methods are
        /// reachable; null input gives null.
        /// </summary>
        private static MethodInfo[] GetLocalMethods(Equipment objEquipment)
        {
            if (objEquipment != null)
                return objEquipment.GetType().GetMethods();
            return null;
        }

        /// <summary>
        /// Executes a serialized call. If slot 1 is STATIC in any case, the base class's methods
        /// are searched for the name in slot 2, with arguments from slot 3. Otherwise slot 2 names
        /// an instance fetched through GetEquipment, slot 3 names the method and arguments start at
        /// slot 4. For "", "", Scope1, Query, *IDN? the call is
        /// GetEquipment(Scope1).Query("*IDN?").
        /// </summary>
        public static String SendCommand(TCPIPCommand oCommand)
        {
            try
            {
                int cmdIndex = 3;
                // A single-element list, the shape this method itself uses for replies, returns
                // null.
                if (oCommand.Command.Count == 1)
                {
                    return null;
                }
                object obj = null;
                MethodInfo[] lMethodsInfo = Equipment.lStaticMethods;
                if (oCommand.Command[1].ToString().ToUpper() != "STATIC")
                {
                    obj = Equipment.GetEquipment(oCommand.Command[2].ToString());
                    cmdIndex = 4;
                    if (obj == null)
                    {
                        throw new Exception("Equipment with ID " + oCommand.Command[2].ToString() + " cannot be found!");
                    }
                    lMethodsInfo = Equipment.GetLocalMethods(obj as Equipment);
                }
                
                MethodInfo tobeInvoken = null;
                // The first method matching both name and argument count wins; among overloads
                // with equal counts, the pick follows GetMethods order.
                for (int i = 0; i < lMethodsInfo.Length; i++)
                {
                    if (lMethodsInfo[i].Name == oCommand.Command[cmdIndex - 1].ToString())
                    {
                        if (lMethodsInfo[i].GetParameters().Length == oCommand.Command.Count - cmdIndex)
                        {
                            tobeInvoken = lMethodsInfo[i];
                            break;
                        }
                    }
                }
                if (tobeInvoken == null)
                {
                    return "Exception: Method " + oCommand.Command[cmdIndex - 1].ToString() + " with " +
                        (oCommand.Command.Count - cmdIndex).ToString() + " parameters are not found!";
                }
                ParameterInfo[] lstParameterInfo = new ParameterInfo[0];
                lstParameterInfo = tobeInvoken.GetParameters();
                Type typ = tobeInvoken.GetType();
                int n = cmdIndex;
                Object[] paramArray = new object[oCommand.Command.Count - cmdIndex];
                if (lstParameterInfo.Length != (oCommand.Command.Count - cmdIndex))
                    return "Exception: invalid call of " + oCommand.Command[cmdIndex - 1].ToString() + ". Parameters unmatched."; 
                foreach (ParameterInfo pInfo in lstParameterInfo)
                {
                    Type pType = pInfo.ParameterType;

                    // String parameters receive the list element as it is. Primitives and decimal
                    // go through their static Parse(string), so an int parameter given 42 receives
                    // 42 and a bool given True receives true. Any other type is read as JSON.
                    if (pType == typeof(string))
                        paramArray[n - cmdIndex] = oCommand.Command[n];
                    else if (pType.IsPrimitive || pType == typeof(decimal) || pType == typeof(string))
                    {
                        paramArray[n - cmdIndex] = pType.GetMethod("Parse", new Type[] { typeof(string) }).Invoke(null, new object[]{oCommand.Command[n].ToString()});
                    }
                    else
                        paramArray[n - cmdIndex] = JSONSerializer.Deserialize(pType, oCommand.Command[n].ToString());
                    n++;
                }
                if (tobeInvoken.DeclaringType == typeof(void))
                {
                    return "";
                }
                else
                {
                    // A null result, including from a void method, returns "". Strings and
                    // primitives come back as their ToString in a one-element serialized
                    // TCPIPCommand, and other objects come back as JSON inside the same wrapper.
                    Object ResultObj = tobeInvoken.Invoke(obj, paramArray);
                    if (ResultObj == null)
                        return "";
                    if (ResultObj.GetType() == typeof(String))
                    {
                        TCPIPCommand str = new TCPIPCommand();
                        str.Command = new List<object>();
                        str.Command.Add(ResultObj.ToString());
                        return TCPIPCommand.SerializeCommand(str);
                    }
                    else if (ResultObj.GetType().IsPrimitive)
                    {
                        TCPIPCommand str = new TCPIPCommand();
                        str.Command = new List<object>();
                        str.Command.Add(ResultObj.ToString());
                        return TCPIPCommand.SerializeCommand(str);
                    }
                    else
                    {
                        TCPIPCommand str = new TCPIPCommand();
                        str.Command = new List<object>();
                        str.Command.Add(JSONSerializer.Serialize(ResultObj));
                        return TCPIPCommand.SerializeCommand(str);
                    }
                }
            }
            catch (Exception e)
            {
                // On any failure the whole command is logged and an Exception: text is returned
                // instead of a throw, so failures reach the remote caller as a string.
                if (oCommand != null)
                {
                    if (oCommand.Command != null)
                    {
                        FWDebug.Print("Error in calling:");
                        for (int t = 0; t < oCommand.Command.Count; t++)
                        {
                            FWDebug.Print(oCommand.Command[t].ToString() + " ");
                        }
                        FWDebug.PrintLine("");
                    }
                }
                FWDebug.PrintErr(e.Message);
                return "Exception:" + e.Message;
            }
        }
        /// <summary>
        /// Save the preset to file.
        /// </summary>
        /// <param name="strFile"></param>
        public virtual void SavePreset(String strFile)
        {

        }
        /// <summary>
        /// Load a preset from a file.
        /// </summary>
        /// <param name="strFile"></param>
        public virtual void LoadPreset(String strFile)
        {
        }
        /// <summary>
        /// Set the default path for saving config and screenshot files.
        /// </summary>
        /// <param name="strPath"></param>
        public virtual void SetSavedFilePath(String strPath)
        {
            this.m_strDefaultSavePath = strPath;
        }
        /// <summary>
        /// This method returns the path for saved config and screenshot files.
        /// </summary>
        /// <returns></returns>
        public virtual String GetSavedFilePath() {
            // An empty path falls back to the Config folder under the app data path.
            if (m_strDefaultSavePath == "")
                return FWAppObj.GetAppAppDataPath()+"\\Config";
            else
                return m_strDefaultSavePath; 
        }
        /// <summary>
        /// This method sets default setup for the equipment.
        /// </summary>
        public virtual void DefaultSetup()
        {
        }
        /// <summary>
        /// This method returns a string of instrument details. It could be model info or hardware info. 
        /// </summary>
        /// <returns></returns>
        public virtual String GetInfo()
        {
            return "";
        }
        /// <summary>
        /// This mehtod captures all supported screenshot and save the screenshots to the file with the prefix strFileName. 
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public virtual String[] CaptureAllScreenShots(string strFilePreFix)
        {
            // The base version wraps the single CaptureScreenshot result. The array is empty when
            // that result is null or empty, as it always is in the base class.
            List<string> lstResult = new List<string>();
            String strFileSettings = this.CaptureScreenshot(strFilePreFix);
            if (!string.IsNullOrEmpty(strFileSettings))
            {
                lstResult.Add(strFileSettings);
            }
            return lstResult.ToArray();
        }
        /// <summary>
        /// This mehtod captures the current screenshot of the equipment and save it to a file with the name strFileName. 
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public virtual String CaptureScreenshot(String strFileName)
        {
            return "";
        }
#endregion
    }


    /// <summary>
    /// Groups EquipmentInfo entries under a module name. The list stays null until the first
    /// AddEquipment, and every member treats null as empty.
    /// </summary>
    [Serializable]
    public class EquimentTable
    {
        public List<EquipmentInfo> EquipmentList;

        public string ModuleName
        {
            get;
            set;
        }

        public void AddEquipment(EquipmentInfo oEquipment) {
            if (EquipmentList == null) {
                EquipmentList = new List<EquipmentInfo>();
            }
            // No duplicate check is made, so an entry already present by reference or by ID is
            // added again.
            EquipmentList.Add(oEquipment);
        }

        /// <summary>
        /// Matches by ID. RemoveEquipment matches by reference through List.Contains, so a separate
        /// object with the same ID is found here but not removed there.
        /// </summary>
        public Boolean Contains(EquipmentInfo oEquipment) {
            if (EquipmentList == null) {
                return false;
            }
            else {
                foreach (EquipmentInfo ei in EquipmentList) {
                    if (oEquipment.ID == ei.ID) {
                        return true;
                    }
                }
                return false;
            }
        }

        public void RemoveEquipment(EquipmentInfo oEquipment) {
            if (EquipmentList != null) {
                if (EquipmentList.Contains(oEquipment)) {
                    EquipmentList.Remove(oEquipment);
                }
            }
        }

        public int GetCount() {
            if (EquipmentList != null) {
                return EquipmentList.Count;
            }
            return 0;
        }

        public void RemoveAll() {
            if (EquipmentList != null) {
                EquipmentList.Clear();
            }
        }
    }

    /// <summary>
    /// Serializable description of one piece of equipment; EquimentTable.Contains compares entries
    /// only by ID.
    /// </summary>
    [Serializable]
    public class EquipmentInfo
    {
        public string DeveloperKey;

        public string Name
        {
            get;
            set;
        }

        public string ID
        {
            get;
            set;
        }

        public string EquipmentType
        {
            get;
            set;
        }
        public string EquipmentAddress
        {
            get;
            set;
        }
        public string EquipmentRequireInstallation
        {
            get;
            set;
        }
        public List<String> SupportedVendors
        {
            get;
            set;
        }
        public List<List<String>> SupportedLib
        {
            get;
            set;
        }
    }
}
