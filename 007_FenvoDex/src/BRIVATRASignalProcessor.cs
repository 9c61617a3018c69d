/*
 * Keeps a static registry of signal processors, looked up by name, where each processor owns a
 * fixed set of named signal slots that remote callers can reach through reflection.
 * LaunchSignalProcessor returns the registered processor with a given name or creates one, and
 * Initialize fills the new processor's channel and memory slots. Per-channel operations resolve a
 * name to a BRIVATRASignal through GetBRIVATRASignal and delegate to it, and several refresh the
 * waveform first. SendCommand takes a TCPIPCommand and chooses either the static path or a named
 * processor. It then finds a public method by name and argument count, converts the text arguments
 * to the parameter types, invokes the method and serializes the result back into a command string.
 */
using System;
using System.Collections.Generic;
using AppFrameWork;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Reflection;
using AppFrameWork.DebugConsole;
using AppFrameWork.TCPIPServer;

namespace FenvoDex
{
    public class BRIVATRASignalProcessor
    {
        /// <summary>
        /// Key that LaunchSignalProcessor matches on, also passed to every slot through
        /// SetIdentifier; Initialize sets it.
        /// </summary>
        public string Name;
        /// <summary>
        /// Add the channel to channel list
        /// </summary>
        /// <param name="strChanName"></param>
        public void AddChannel(string strChanName)
        {
            // Channels already has a field initializer, so this only recreates the list if it was
            // set to null; AddBuffer does the same for Buffers.
            if (Channels == null)
            {
                Channels = new List<BRIVATRASignal>();
            }
            BRIVATRASignal oChan = new BRIVATRASignal();
            oChan.ChannelName = strChanName;
            // Each slot is tagged with the owning processor's Name, so Name must be set before
            // slots are added, as Initialize does.
            oChan.SetIdentifier(Name);
            Channels.Add(oChan);
        }
        /// <summary>
        /// Add the memory to list 
        /// </summary>
        /// <param name="strChanName"></param>
        public void AddBuffer(string strChanName)
        {
            if (Buffers == null)
            {
                Buffers = new List<BRIVATRASignal>();
            }
            BRIVATRASignal oChan = new BRIVATRASignal();
            oChan.ChannelName = strChanName;
            oChan.SetIdentifier(Name);
            Buffers.Add(oChan);
        }
        /// <summary>
        /// Slot counts used by Initialize: eight channels named Channel1 to Channel8 and twenty
        /// buffers named Memory1 to Memory20, and these are the names the per-channel methods and
        /// remote commands must pass.
        /// </summary>
        private int iMaxChannelSupported = 8;
        private int iMaxBufferSupported = 20;
        public void Initialize(string Name)
        {
            // Slots are appended to the existing lists rather than replacing them, so a second
            // call adds duplicate names and lookups keep resolving to the first copy.
            this.Name = Name;
            for (int i = 0; i < iMaxChannelSupported; i++)
            {
                AddChannel("Channel" + (i + 1).ToString());
            }
            for (int j = 0;j< iMaxBufferSupported;j++)
            {
                AddBuffer("Memory" + (j + 1).ToString());
            }
        }
        /// <summary>
        /// Get the signal processor with the given name, create it if it does not exist yet
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public static BRIVATRASignalProcessor LaunchSignalProcessor(string strName)
        {
            if (s_obj == null)
            {
                s_obj = new List<BRIVATRASignalProcessor>();
            }
            // Names are compared with ordinal, case-sensitive equality, so Scope1 and scope1 give
            // two separate processors; null entries are skipped.
            for (int i = 0; i < s_obj.Count; i++)
            {
                if (s_obj[i] != null)
                {
                    if (s_obj[i].Name == strName)
                    {
                        FWDebug.PrintLine("BRIVATRA signal object " + strName + " already existed.");
                        return s_obj[i];
                    }
                }
            }
            BRIVATRASignalProcessor oProcessor = new BRIVATRASignalProcessor();
            // Initialize runs before the processor is registered, so any entry found in the
            // registry already has its slots filled.
            oProcessor.Initialize(strName);
            s_obj.Add(oProcessor);
            return oProcessor;
        }
        /// <summary>
        /// BRIVATRA Signal stores actual waveform, instantiate
        /// </summary>
        public List<BRIVATRASignal> Channels = new List<BRIVATRASignal>();
        /// <summary>
        /// BRIVATRA Signal stores actual waveform, instantiate
        /// </summary>
        public List<BRIVATRASignal> Buffers = new List<BRIVATRASignal>();
        //========================================================================
        //============ Define Base Path ==========================================
        //========================================================================
        private string ScopeBasePath = "C:\\BRIVATRA\\MeasLib\\";
        private BaseSignal oTempSignal = null;

        /// <summary>
        /// Shared by all instances and grows by one entry per new name; nothing in this class
        /// removes entries.
        /// </summary>
        public static List<BRIVATRASignalProcessor> s_obj = new List<BRIVATRASignalProcessor>();

        public string GetSignalCachePath()
        {
            return ScopeBasePath; ;
        }
        /// <summary>
        /// Get Signal waveform Path 
        /// </summary>
        /// <param name="strChanName"></param>
        /// <returns></returns>
        public string GetSignalWaveformPath(string strChanName)
        {
            // The name must match a slot; otherwise GetBRIVATRASignal returns null and this call
            // throws.
            return GetBRIVATRASignal(strChanName).GetCacheWaveformPath();
        }
        /// <summary>
        /// Get Signal Waveform Info
        /// </summary>
        /// <param name="strChanName"></param>
        /// <returns></returns>
        public WaveformInfo GetWaveformInfo(string strChanName)
        {
            WaveformInfo d = new WaveformInfo();
            // The return value of LoadFromJsonFileFormat replaces the empty instance, so the
            // result is whatever that call builds from the slot's cache file.
            d = d.LoadFromJsonFileFormat(GetBRIVATRASignal(strChanName).GetCacheWaveformPath());
            return d;
        }
        public BRIVATRASignal GetBRIVATRASignal(string strChanName)
        {
            // Channels are searched before Buffers, so a name present in both resolves to the
            // channel; the first match wins and null is returned when nothing matches.
            for (int i = 0; i < Channels.Count; i++)
            {
                if (Channels[i].ChannelName == strChanName)
                {
                    return Channels[i];
                }
            }
            for (int i = 0;i < Buffers.Count;i++)
            {
                if (Buffers[i].ChannelName == strChanName)
                {
                    return Buffers[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Create Form and host BRIVATRAScopeview user control 
        /// </summary>
        public void ThreadProc()
        {
            // Builds the WPF scope view, hosts it in an ElementHost inside a Windows Forms dialog
            // and adds oTempSignal to the host's displayed signals before showing it.
            BRIVATRAScopeView oForm = new BRIVATRAScopeView(FWAppObj.FWHost);
            oForm.InstantiateObject(5120, 5120);
            FormContainer t = new FormContainer();
            ElementHost uiElement = new ElementHost();
            uiElement.Child = oForm;
            t.panel1.Controls.Add(uiElement);
            FWAppObj.FWHost.DisplayInfo.Signals.Signals.Add(new SignalElement(oTempSignal));
            // ShowDialog blocks the calling thread until the dialog is closed.
            t.ShowDialog();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strChanName"></param>
        /// <param name="strWaveformFile"></param>
        /// <returns></returns>
        public virtual int LoadSignalFromFile(string strChanName, string strWaveformFile)
        {
            try
            {
                // An unknown channel name gives null here, so the next call throws and the catch
                // reports a failed read with -1; otherwise the slot's own return code is passed
                // through.
                BRIVATRASignal oChan = GetBRIVATRASignal(strChanName);
                return oChan.LoadSignalFromFile(strWaveformFile);
            }
            catch (Exception e)
            {
                FWAppObj.ShowMessage("Unable to read waveform file " + strWaveformFile, "Read Waveform", "OK");
                return -1;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strChanName"></param>
        /// <param name="strWaveformFile"></param>
        /// <param name="strFormat"></param>
        /// <returns></returns>
        public virtual int LoadSignalFromFile(string strChanName, string strWaveformFile, string strFormat)
        {
            try
            {
                BRIVATRASignal oChan = GetBRIVATRASignal(strChanName);
                // This overload ignores the slot's return value and reports 0 whenever no
                // exception is thrown.
                oChan.LoadSignalFromFile(strWaveformFile, strFormat);
                return 0;
            }
            catch (Exception e)
            {
                FWAppObj.ShowMessage("Unable to read waveform file " + strWaveformFile, "Read Waveform", "OK");
                return -1;
            }
        }
        public virtual void ClearSignal(string strChanName)
        {
            BRIVATRASignal oChan = GetBRIVATRASignal(strChanName);
            oChan.ClearSignal();
        }
        public virtual void Save(string strFromChanName, string strToChannelName)
        {
            // Only the source name is resolved here; the copy is done by the source slot's SaveAs,
            // which receives the target name.
            BRIVATRASignal oChan = GetBRIVATRASignal(strFromChanName);
            oChan.SaveAs(strToChannelName);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strChannelName"></param>
        /// <returns></returns>
        public string GetUniqueID(string strChannelName)
        {
            // Like GetCacheID and CheckIfUniqueIDMatch below, this resolves the slot and
            // delegates, so an unknown name makes the call throw.
            BRIVATRASignal oChan = GetBRIVATRASignal(strChannelName);
            return oChan.GetCurrUniqueID();
        }
        public string GetCacheID(string strChanName)
        {
            BRIVATRASignal oChan = GetBRIVATRASignal(strChanName);
            return oChan.GetCacheID();
        }
        public bool CheckIfUniqueIDMatch(string strChanName)
        {
            BRIVATRASignal oChan = GetBRIVATRASignal(strChanName);
            return oChan.CheckIfUniqueIDMatch();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strChanNamel"></param>
        /// <returns></returns>
        public virtual double[] GetSignalData(string strChanNamel)
        {
            try
            {
                // A failed refresh only shows a message box; the data returned below is whatever
                // the slot currently holds.
                RefreshWaveform(strChanNamel);
            }
            catch (Exception e)
            {
                FWAppObj.ShowMessage("Error in Getting waveform Signal", "error", "OK");
            }
            BRIVATRASignal oChan = GetBRIVATRASignal(strChanNamel);
            return oChan.GetSignals();

        }
        /// <summary>
        /// Save Signal as Waveform file format
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="strFormat"></param>
        /// <returns></returns>
        public virtual bool SaveSignalAsFile(string strFileName, string strFormat)
        {
            return true;
        }
        public virtual bool SaveChannelAsFile( string strChannel,  string strFileName, string strFormat)
        {
            // Refreshes first so the written file reflects the latest waveform; SaveAs takes the
            // format before the file name, the reverse of this method's parameter order.
            RefreshWaveform(strChannel);
            GetBRIVATRASignal(strChannel).SaveAs(strFormat, strFileName);
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="iChannel"></param>
        /// <returns></returns>
        public virtual bool RefreshToUI(int iChannel)
        {
            return true;
        }

        public virtual void RefreshWaveform(string strChanName)
        {
            BRIVATRASignal oChan = GetBRIVATRASignal(strChanName);
            oChan.RefreshWaveform();
        }
        public virtual double Measure(string strChanName, string MeasType)
        {
            RefreshWaveform(strChanName);
            BRIVATRASignal oChan = GetBRIVATRASignal(strChanName);
            return 9e36;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="objEquipment"></param>
        /// <returns></returns>
        private static MethodInfo[] GetLocalMethods(BRIVATRASignalProcessor objEquipment)
        {
            if (objEquipment != null)
            {
                // Uses the runtime type, so methods added or overridden by a derived processor
                // class are found as well.
                return objEquipment.GetType().GetMethods();
            }
            return null;
        }
        /// <summary>
        /// Computed once for the type; Type.GetMethods returns public static and instance methods,
        /// including those inherited from object, but on the static path the target is null, so
        /// only static ones can be invoked.
        /// </summary>
        private static MethodInfo[] lStaticMethods = typeof(BRIVATRASignalProcessor).GetMethods();
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oCommand"></param>
        /// <returns></returns>
        public static string SendCommand(TCPIPCommand oCommand)
        {
            try
            {
                // Command layout: element 1 is STATIC (in any case) or anything else. On the
                // static path the method name is element 2 and the arguments start at 3; otherwise
                // element 2 names the processor, the method name is element 3 and the arguments
                // start at 4. For example, [x, OBJ, Scope1, GetUniqueID, Channel1] gives iParIdx
                // 4, method GetUniqueID and one argument.
                int iParIdx = 3;
                // A one-element command carries no target or method, so null is returned instead
                // of a response string; an empty command fails on the index below and comes back
                // as an Exception text.
                if (oCommand.Command.Count == 1)
                {
                    return null;
                }
                object oObject = null;
                MethodInfo[] lMethods = lStaticMethods;
                if (oCommand.Command[1].ToString().ToUpper() != "STATIC")
                {
                    // Goes through LaunchSignalProcessor, so an unknown processor name creates and
                    // registers a new processor rather than failing.
                    oObject = LaunchSignalProcessor((oCommand.Command[2].ToString()));
                    iParIdx = 4;
                    if (oObject == null)
                    {
                        throw new Exception("Signal Object with ID " + oCommand.Command[2]?.ToString() + " cannot be found!");
                    }
                    lMethods = GetLocalMethods((BRIVATRASignalProcessor)oObject);

                }
                MethodInfo oMethod = null;
                // The first public method with a matching name and parameter count wins, so
                // overloads are told apart only by argument count, as with the two
                // LoadSignalFromFile overloads.
                foreach (var onemethod in lMethods)
                {

                    if (onemethod.Name == oCommand.Command[iParIdx - 1].ToString())
                    {
                        if (onemethod.GetParameters().Length == (oCommand.Command.Count - iParIdx))
                        {
                            oMethod = onemethod;
                            break;
                        }
                    }
                }

                if (oMethod == null)
                {
                    return "Exception: Method " + oCommand.Command[iParIdx - 1]?.ToString() + " with " + (oCommand.Command.Count - iParIdx).ToString() + " parameters are not found!";
                }
                ParameterInfo[] oParameters = oMethod.GetParameters();
                var methodType = oMethod.GetType();
                int index = iParIdx;
                object[] oWaiting = new object[oCommand.Command.Count - iParIdx];
                if (!(oParameters.Length == (oCommand.Command.Count - iParIdx)))
                {
                    return "Exception: invalid call of " + oCommand.Command[iParIdx - 1]?.ToString() + ". Parameters unmatched.";
                }
                foreach (var Par in oParameters)
                {
                    Type oType = Par.ParameterType;
                    // String parameters receive the command element as it is. Primitives and
                    // decimal go through the type's static Parse(string) under the current
                    // culture, so "5" becomes 5 for an int parameter. Any other type is
                    // deserialized from JSON text.
                    if (oType == typeof(string))
                    {
                        oWaiting[index - iParIdx] = oCommand.Command[index];
                    }
                    else if (oType.IsPrimitive || oType == typeof(decimal) || oType == typeof(string))
                    {
                        oWaiting[index - iParIdx] = oType.GetMethod("Parse", new Type[] { typeof(string) }).Invoke(null, new object[] { oCommand.Command[index].ToString() });
                    }
                    else
                    {
                        oWaiting[index - iParIdx] = JSONSerializer.Deserialize(oType, oCommand.Command[index].ToString());
                    }
                    index += 1;
                }
                if (oMethod.DeclaringType == typeof(void))
                {
                    return "";
                }

                // Invoking a void method yields null, which is returned below as an empty string.
                object temp = oMethod.Invoke(oObject, oWaiting);
                if (temp == null)
                {
                    return "";
                }

                else if (temp.GetType() == typeof(string) || temp.GetType().IsPrimitive)
                {
                    // Strings and primitives are sent as their ToString text, so a double 2.5
                    // becomes "2.5" inside a one-element command; other results are
                    // JSON-serialized first.
                    TCPIPCommand oComm = new TCPIPCommand();
                    oComm.Command = new List<object>();
                    oComm.Command.Add(temp.ToString());
                    return TCPIPCommand.SerializeCommand(oComm);
                }
                else
                {
                    TCPIPCommand oComm = new TCPIPCommand();
                    oComm.Command = new List<object>();
                    oComm.Command.Add(JSONSerializer.Serialize(temp));
                    return TCPIPCommand.SerializeCommand(oComm);
                }
            }
            catch (Exception E)
            {
                // Any failure, including parse errors and exceptions from the invoked method,
                // comes back as text starting with "Exception:" instead of being thrown. Invoke
                // wraps the method's exceptions in TargetInvocationException, whose message is the
                // one reported.
                return "Exception:" + E.Message;
            }
        }
    }

}
