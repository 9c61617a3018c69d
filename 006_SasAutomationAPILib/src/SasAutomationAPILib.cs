#pragma warning disable 1591

namespace SasAutomationAPILib {
    
    
    /// <summary>
    /// _ISierraSasAnalyzerEvents_EventProvider
    /// </summary>
    internal sealed partial class _ISierraSasAnalyzerEvents_EventProvider : SasAutomationAPILib._ISierraSasAnalyzerEvents_Event, System.IDisposable {
        
        /// <summary>
        /// Kept for the provider's whole life, so Init can ask it for the connection point again
        /// after the last handler is removed.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// One sink per added handler, each holding its own cookie. It is null before the first add
        /// and again after the last removal, which the remove methods treat as nothing to remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null doubles as the "not initialised" flag: any add method seeing null calls Init first.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Called only from the add methods, under the lock and only while the connection point is
        /// null, so the sink list is replaced only when no sinks are advised.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
            System.Guid tmp2 = new System.Guid(new byte[] {
                        174,
                        141,
                        116,
                        165,
                        66,
                        7,
                        71,
                        76,
                        156,
                        1,
                        92,
                        122,
                        223,
                        202,
                        250,
                        23});
            // The byte array is the identifier of the event interface to connect to. A failing
            // HRESULT surfaces as an exception, leaving m_ConnectionPoint null so the next add
            // simply retries Init.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp2, out tmp);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tmp));
            // A fresh list starts each connection cycle; sinks from a released connection point
            // are never carried over.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Add a delegate to be invoked when OnTraceCreated is triggered
        /// </summary>
        public void add_OnTraceCreated(SasAutomationAPILib._ISierraSasAnalyzerEvents_OnTraceCreatedEventHandler eventDelegate) {
            // Locking on the provider serialises every add and remove, so Init, Advise and list
            // updates cannot interleave across threads.
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SasAutomationAPILib._ISierraSasAnalyzerEvents_SinkHelper eventSinkHelper = new SasAutomationAPILib._ISierraSasAnalyzerEvents_SinkHelper();
                int cookie = 0;
                // Each handler gets its own sink and its own Advise, so native code calls each
                // subscriber separately. Adding the same delegate twice makes two sinks with two
                // cookies.
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                // The cookie is what the matching remove call hands to Unadvise to end exactly
                // this subscription.
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_OnTraceCreatedDelegate = eventDelegate;
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }
        
        /// <summary>
        /// Remove a delegate from the list of OnTraceCreated listeners
        /// </summary>
        public void remove_OnTraceCreated(SasAutomationAPILib._ISierraSasAnalyzerEvents_OnTraceCreatedEventHandler eventDelegate) {
            lock (this) {
                // A null list means nothing was ever added or the last handler was already
                // removed, so the call does nothing.
                if ((this.m_aEventSinkHelpers != null)) {
                    int i = 0;
                    int j = 0;
                    // j is the count before removal. If j is 1, the sink found is the only one and
                    // the connection point can be released.
                    j = this.m_aEventSinkHelpers.Count;
                    for (i = 0; (i < j); i = (i + 1)) {
                        SasAutomationAPILib._ISierraSasAnalyzerEvents_SinkHelper eventSink = ((SasAutomationAPILib._ISierraSasAnalyzerEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        // Delegate equality matches a separately built delegate with the same
                        // target and method, not only the same instance.
                        if (((eventSink.m_OnTraceCreatedDelegate != null) 
                                    && eventSink.m_OnTraceCreatedDelegate.Equals(eventDelegate))) {
                            // Only the first matching sink is removed before the loop breaks, so a
                            // delegate added twice needs two remove calls. If nothing matches,
                            // nothing changes.
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            if ((j == 1)) {
                                // After the last sink, the connection point is released and both
                                // fields reset. The next add then runs Init and looks the
                                // connection point up afresh.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Add a delegate to be invoked when OnStatusReport is triggered
        /// </summary>
        public void add_OnStatusReport(SasAutomationAPILib._ISierraSasAnalyzerEvents_OnStatusReportEventHandler eventDelegate) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                // Same sequence as add_OnTraceCreated, but this sink carries the status delegate,
                // so it forwards only status reports.
                SasAutomationAPILib._ISierraSasAnalyzerEvents_SinkHelper eventSinkHelper = new SasAutomationAPILib._ISierraSasAnalyzerEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_OnStatusReportDelegate = eventDelegate;
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }
        
        /// <summary>
        /// Remove a delegate from the list of OnStatusReport listeners
        /// </summary>
        public void remove_OnStatusReport(SasAutomationAPILib._ISierraSasAnalyzerEvents_OnStatusReportEventHandler eventDelegate) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int i = 0;
                    int j = 0;
                    // Count before removal, as in remove_OnTraceCreated. For example, with two
                    // sinks j is 2 and the connection point stays held after one is removed.
                    j = this.m_aEventSinkHelpers.Count;
                    for (i = 0; (i < j); i = (i + 1)) {
                        SasAutomationAPILib._ISierraSasAnalyzerEvents_SinkHelper eventSink = ((SasAutomationAPILib._ISierraSasAnalyzerEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        // Only sinks whose status delegate equals the argument qualify; the first
                        // match is removed and unadvised.
                        if (((eventSink.m_OnStatusReportDelegate != null) 
                                    && eventSink.m_OnStatusReportDelegate.Equals(eventDelegate))) {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            // Removing the only remaining sink, of either event kind, releases the
                            // connection point shared by both events.
                            if ((j == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The argument is cast at once. An object that does not implement
        /// IConnectionPointContainer fails here with InvalidCastException rather than on the first
        /// add.
        /// </summary>
        public _ISierraSasAnalyzerEvents_EventProvider(object connectionPointContainer) {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(connectionPointContainer));
        }
        
        /// <summary>
        /// Dispose only suppresses finalization. It neither unadvises sinks nor releases the
        /// connection point, so subscriptions end only through the remove methods.
        /// </summary>
        public void Dispose() {
            System.GC.SuppressFinalize(this);
        }
    }
    
    
    /// <summary>
    /// ClassInterfaceType.None exposes no class interface, so native code sees this object only as
    /// _IAnalyzerEvents. FHidden hides it in type-library browsers. Each provider add creates one
    /// of these, sets exactly one delegate field and advises it.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IAnalyzerEvents_SinkHelper : SasAutomationAPILib._IAnalyzerEvents {
        
        /// <summary>
        /// Set by client on _IAnalyzerEvents_EventProvider
        /// </summary>
        public SasAutomationAPILib._IAnalyzerEvents_OnTraceCreatedEventHandler m_OnTraceCreatedDelegate;
        
        /// <summary>
        /// Set by client on _IAnalyzerEvents_EventProvider
        /// </summary>
        public SasAutomationAPILib._IAnalyzerEvents_OnStatusReportEventHandler m_OnStatusReportDelegate;
        
        /// <summary>
        /// The cookie value obtained when Advise was called
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Called by native component when event is raised
        /// </summary>
        public void OnTraceCreated(object sender) {
            // The null check lets a sink advised for status reports ignore trace-created calls,
            // since its trace delegate is never set.
            if ((this.m_OnTraceCreatedDelegate != null)) {
                this.m_OnTraceCreatedDelegate(sender);
            }
        }
        
        /// <summary>
        /// Called by native component when event is raised
        /// </summary>
        public void OnStatusReport(short code, short opcode, int percent) {
            // The three values are forwarded unchanged; nothing checks the range of percent or the
            // meaning of code and opcode.
            if ((this.m_OnStatusReportDelegate != null)) {
                this.m_OnStatusReportDelegate(code, opcode, percent);
            }
        }
        
        /// <summary>
        /// Internal, so only this assembly creates sinks. All three fields start cleared, leaving
        /// each sink with just the one delegate its provider assigns after Advise.
        /// </summary>
        internal _IAnalyzerEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnTraceCreatedDelegate = null;
            this.m_OnStatusReportDelegate = null;
        }
    }
    
    
    /// <summary>
    /// _IAnalyzerEvents_EventProvider
    /// </summary>
    internal sealed partial class _IAnalyzerEvents_EventProvider : SasAutomationAPILib._IAnalyzerEvents_Event, System.IDisposable {
        
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Same role as the other provider's Init, but the byte array identifies the
        /// _IAnalyzerEvents interface that the sink implements.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
            System.Guid tmp2 = new System.Guid(new byte[] {
                        33,
                        169,
                        72,
                        13,
                        5,
                        148,
                        212,
                        17,
                        176,
                        183,
                        0,
                        32,
                        24,
                        141,
                        130,
                        65});
            // A failing lookup throws and leaves m_ConnectionPoint null, so no sink list is
            // created and the next add retries.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp2, out tmp);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tmp));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Add a delegate to be invoked when OnTraceCreated is triggered
        /// </summary>
        public void add_OnTraceCreated(SasAutomationAPILib._IAnalyzerEvents_OnTraceCreatedEventHandler eventDelegate) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SasAutomationAPILib._IAnalyzerEvents_SinkHelper eventSinkHelper = new SasAutomationAPILib._IAnalyzerEvents_SinkHelper();
                int cookie = 0;
                // Advise hands the sink to native code before its delegate is set. A callback
                // arriving in between hits the sink's null check and is dropped.
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                // Only the trace delegate is set; the constructor already cleared the status
                // delegate, so this sink ignores status reports.
                eventSinkHelper.m_OnTraceCreatedDelegate = eventDelegate;
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }
        
        /// <summary>
        /// Remove a delegate from the list of OnTraceCreated listeners
        /// </summary>
        public void remove_OnTraceCreated(SasAutomationAPILib._IAnalyzerEvents_OnTraceCreatedEventHandler eventDelegate) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int i = 0;
                    int j = 0;
                    // Count before removal; 1 means this removal empties the list.
                    j = this.m_aEventSinkHelpers.Count;
                    for (i = 0; (i < j); i = (i + 1)) {
                        SasAutomationAPILib._IAnalyzerEvents_SinkHelper eventSink = ((SasAutomationAPILib._IAnalyzerEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        // Sinks created by add_OnStatusReport have a null trace delegate and are
                        // skipped here.
                        if (((eventSink.m_OnTraceCreatedDelegate != null) 
                                    && eventSink.m_OnTraceCreatedDelegate.Equals(eventDelegate))) {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            if ((j == 1)) {
                                // Releasing the connection point when the last sink goes is what
                                // lets the native side drop its reference to this provider's
                                // sinks.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Add a delegate to be invoked when OnStatusReport is triggered
        /// </summary>
        public void add_OnStatusReport(SasAutomationAPILib._IAnalyzerEvents_OnStatusReportEventHandler eventDelegate) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SasAutomationAPILib._IAnalyzerEvents_SinkHelper eventSinkHelper = new SasAutomationAPILib._IAnalyzerEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                // Only the status delegate is set, so this sink ignores trace-created callbacks.
                eventSinkHelper.m_OnStatusReportDelegate = eventDelegate;
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }
        
        /// <summary>
        /// Remove a delegate from the list of OnStatusReport listeners
        /// </summary>
        public void remove_OnStatusReport(SasAutomationAPILib._IAnalyzerEvents_OnStatusReportEventHandler eventDelegate) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int i = 0;
                    int j = 0;
                    j = this.m_aEventSinkHelpers.Count;
                    for (i = 0; (i < j); i = (i + 1)) {
                        SasAutomationAPILib._IAnalyzerEvents_SinkHelper eventSink = ((SasAutomationAPILib._IAnalyzerEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        // Sinks created by add_OnTraceCreated have a null status delegate and
                        // never match here.
                        if (((eventSink.m_OnStatusReportDelegate != null) 
                                    && eventSink.m_OnStatusReportDelegate.Equals(eventDelegate))) {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                            if ((j == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Nothing is connected here. The first add call triggers Init, so a provider with no
        /// handlers holds no connection point.
        /// </summary>
        public _IAnalyzerEvents_EventProvider(object connectionPointContainer) {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(connectionPointContainer));
        }
        
        public void Dispose() {
            System.GC.SuppressFinalize(this);
        }
    }
    
    
    /// <summary>
    /// ComImport with this Guid as the class identifier means constructing this class asks COM to
    /// create the native object. Every call then runs on that object, since no managed body exists.
    /// FCanCreate marks it creatable in the type library.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.GuidAttribute("8D8CEBC1-FE44-4C63-9AA6-B38A644579B5")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class AnalyzerErrorsClass : SasAutomationAPILib.IAnalyzerErrors, SasAutomationAPILib.AnalyzerErrors, System.Collections.IEnumerable {
        
        // Methods
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cu" +
            "stomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// EPacketFormat
    /// </summary>
    public enum EPacketFormat {
        
        /// <summary>
        /// FIRSTID shares 0 with BYTES and NEXTID is 3, one past TEN_BIT. A loop from FIRSTID while
        /// below NEXTID visits 0, 1 and 2. Because two names share 0, ToString of 0 may give either
        /// name.
        /// </summary>
        PACKETFORMAT_FIRSTID = 0,
        
        PACKETFORMAT_BYTES = 0,
        
        PACKETFORMAT_SCRAMBLED_BYTES = 1,
        
        PACKETFORMAT_TEN_BIT = 2,
        
        PACKETFORMAT_NEXTID = 3,
    }
    
    /// <summary>
    /// EAnalyzerVersionType
    /// </summary>
    public enum EAnalyzerVersionType {
        
        /// <summary>
        /// Same bounds pattern: FIRSTID equals SOFTWARE at 0, and NEXTID 3 is one past FIRMWARE, so
        /// valid values are 0 to 2.
        /// </summary>
        ANALYZERVERSION_FIRSTID = 0,
        
        ANALYZERVERSION_SOFTWARE = 0,
        
        ANALYZERVERSION_BUSENGINE = 1,
        
        ANALYZERVERSION_FIRMWARE = 2,
        
        ANALYZERVERSION_NEXTID = 3,
    }
    
    /// <summary>
    /// ERecModes
    /// </summary>
    public enum ERecModes {
        
        /// <summary>
        /// FIRSTID and SNAPSHOT are both 0, and NEXTID 3 is one past USE_TRG. A value is in range
        /// when it is at least FIRSTID and below NEXTID.
        /// </summary>
        RMODE_FIRSTID = 0,
        
        RMODE_SNAPSHOT = 0,
        
        RMODE_MANUAL = 1,
        
        RMODE_USE_TRG = 2,
        
        RMODE_NEXTID = 3,
    }

    /// <summary>
    /// Dual, non-extensible interface, callable through its vtable or through IDispatch. Its
    /// GetEnumerator hides IEnumerable's, so foreach over it enumerates the native collection.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.Guid("0D48161F-9405-11D4-B0B7-0020188D8241")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IAnalyzerErrors : System.Collections.IEnumerable {
        
        /// <summary>
        /// DispId -4 is the standard new-enumerator identifier. The custom marshaler turns the
        /// returned IEnumVARIANT into an IEnumerator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cu" +
            "stomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        new System.Collections.IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// As a ComImport dual interface, declaration order sets the vtable slots and the DispIds 1 to
    /// 19 serve late-bound callers. Reordering or inserting methods would call the wrong native
    /// entries.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("11BE59C9-4FC5-4CAD-8383-EA0AFB45B101")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface ISASATSSetting {
        
        /// <summary>
        /// The path goes to native code as a BSTR; a null string arrives as a null BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void SetOutputPath([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrOutputPath);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void SetSTAutomationAvailability(byte bAutomationTestSuiteIsAvailable);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void CloseAllDocs();
        
        /// <summary>
        /// The speed uses an enum from another interop library; ComAliasName records its
        /// type-library alias name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        void SetSTATSPortInformation([System.Runtime.InteropServices.InAttribute()] int nUnitIndex, [System.Runtime.InteropServices.InAttribute()] int nPortIndex, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("CEISTORAGEENUMLib.AnalyzerSpeedEnum")] CEISTORAGEENUMLib.AnalyzerSpeedEnum eSpeed, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPortAddress);
        
        /// <summary>
        /// The feature check returns a raw int from native code, with no conversion to bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int IsFeatureEnabled([System.Runtime.InteropServices.InAttribute()] int nUnitNumber, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("CEISTORAGEENUMLib.AuthorizationFeaturesEnum")] CEISTORAGEENUMLib.AuthorizationFeaturesEnum eAuthorizationFeatures);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        int Has6GSpeed([System.Runtime.InteropServices.InAttribute()] int nUnitNumber);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        int IsAutoSpeed([System.Runtime.InteropServices.InAttribute()] int nUnitNumber);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        int GetBoardType([System.Runtime.InteropServices.InAttribute()] int nUnitNumber);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        int IsSimulation();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        void SetDUTName([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrDUTName);
        
        /// <summary>
        /// All four results come back through out parameters filled by the native call, not through
        /// a return value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void IsSTRunning(out int bIsAnalyzerRunning, out int bIsInfusionRunning, out int bIsTrainerRunning, out int bIsTargetRunning);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        void InitializeFindDevice();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        void StartFindDevice();
        
        /// <summary>
        /// Polls as an int after StartFindDevice; it gives no event or blocking wait.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        int IsFindDeviceStopped();
        
        /// <summary>
        /// The address arrives as an out BSTR that the marshaler converts to a string and frees.
        /// The int return comes separately from the native call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        int GetSASAddress([System.Runtime.InteropServices.InAttribute()] int nPortIndex, [System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrSASAddress);
        
        /// <summary>
        /// Version and build number come back as two separate ints through out parameters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        void GetSWVersion(out int pnVersion, out int pnBuildNo);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        void ChangeDUTSASAddress([System.Runtime.InteropServices.InAttribute()] int bSetSASAddress);
        
        /// <summary>
        /// The flag is a plain int passed in by value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        void SetChangeDUTSpeed([System.Runtime.InteropServices.InAttribute()] int bSetChangeSpeed);

        /// <summary>
        /// Declared last, with DispId 19; its name is kept exactly as the native interface spells
        /// it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        void RemoveFindDvice();
    }
    
    /// <summary>
    /// ComVisible(false) keeps these delegates out of COM exports. Each parameter is marshaled as
    /// IDispatch, so the device arrives as a late-bound COM object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void IPSGMPASyncClientEvents_OnDeviceConnectedEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object device);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void IPSGMPASyncClientEvents_OnDeviceDisconnectedEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object device);
    
    /// <summary>
    /// Same shape as the connected and disconnected handlers: one IDispatch device argument and no
    /// return value.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void IPSGMPASyncClientEvents_OnDeviceRemovedEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object device);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void IPSGMPASyncClientEvents_OnTopologyChangedEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object device);
}


#pragma warning restore 1591
