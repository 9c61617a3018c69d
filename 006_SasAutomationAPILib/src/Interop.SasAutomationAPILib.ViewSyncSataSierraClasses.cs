/*
 * Declares .NET bindings for COM classes, enums and an event interface used to drive an analyzer
 * and its view-sync clients. Every method is extern with InternalCall and has no managed body.
 * Each call goes through the runtime's COM wrapper to the object whose class id is in the Guid
 * attribute, and `new` on one of these classes activates that COM class. Arguments and results
 * cross the boundary as their MarshalAs attributes state: strings as BSTR, objects as IUnknown,
 * IDispatch or interface pointers. Events flow the other way, through the source interface each
 * class names in ComSourceInterfaces, such as _IAnalyzerEvents for the view-sync clients.
 */
namespace SasAutomationAPILib {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Coclass interface for SasViewSyncClientViewerOnlyClass
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("SasAutomationAPILib._IAnalyzerEvents\0\0")]
    [ComImport()]
    [Guid("66FB02A5-7047-48FA-AF98-3DEC22D8A38E")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SasViewSyncClientViewerOnlyClass : PSGSyncAgentLib.IPSGViewSyncClient, SasViewSyncClientViewerOnly, _IAnalyzerEvents_Event {
        
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020000)]
        public virtual extern int GetAppId();
        
        /// <summary>
        /// Position and size travel as four plain 32-bit integers in the order x, y, w, h. Swapping
        /// two of them at a call site still compiles, because all four share one type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020001)]
        public virtual extern void MoveAppWindow([In()] int x, [In()] int y, [In()] int w, [In()] int h);
        
        /// <summary>
        /// The COM side writes each out parameter. The values are only meaningful once the call
        /// returns normally, because a failing HRESULT is raised as an exception before the caller
        /// can read them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020002)]
        public virtual extern void GetAppWindowPos([Out()] out int x, [Out()] out int y, [Out()] out int w, [Out()] out int h);
        
        /// <summary>
        /// The opened object comes back as a raw IUnknown held in an object reference. A caller
        /// must cast it to a known interface to use it. path crosses as a BSTR and sync_context as
        /// an interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020003)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object OpenSyncedFile([MarshalAs(UnmanagedType.BStr), In()] string path, [MarshalAs(UnmanagedType.Interface), In()] PSGSyncAgentLib.PSGViewSyncContext sync_context, [In()] int flags);
        
        /// <summary>
        /// Takes the same three arguments as OpenSyncedFile but returns nothing, so a caller that
        /// needs the opened object has to use the other method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020004)]
        public virtual extern void OpenSyncedFile2([MarshalAs(UnmanagedType.BStr), In()] string path, [MarshalAs(UnmanagedType.Interface), In()] PSGSyncAgentLib.PSGViewSyncContext sync_context, [In()] int flags);
        
        /// <summary>
        /// No handle from OpenSyncedFile is passed back, so the COM object itself decides which
        /// pending open this cancels.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020005)]
        public virtual extern void CancelOpenFile();
        
        /// <summary>
        /// type and state are raw integers. No enum here constrains them, so their meaning lives
        /// entirely with the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020006)]
        public virtual extern void NotifyStatus([In()] int type, [In()] int state);
    }
    
    /// <summary>
    /// Coclass interface for SataDeviceClass
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("PSGSyncAgentLib.IPSGMPASyncClientEvents, Interop.PSGSyncAgentLib, Version=2.1.0.0" +
        ", Culture=neutral, PublicKeyToken=null\0\0")]
    [ComImport()]
    [Guid("9D0C1A01-EBA5-4C4A-BF3C-288254BFBEF8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SataDeviceClass : PSGSyncAgentLib.IPSGDevice, SataDevice, IPSGMPASyncClientEvents_Event {
        
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000001)]
        public virtual extern int GetProductId();
        
        /// <summary>
        /// The serial number comes back as a signed 32-bit int, not a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000002)]
        public virtual extern int GetSerialNumber();
        
        /// <summary>
        /// The marshaler converts the returned BSTR into a managed string and then frees the native
        /// copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000003)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetDescription();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000004)]
        public virtual extern int GetSyncId();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000005)]
        public virtual extern int GetCapabilities();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000006)]
        public virtual extern void InvokeSettingsGUI();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000007)]
        public virtual extern int GetAppId();
        
        /// <summary>
        /// Returned as int instead of bool, so test the result against zero. Comparing it to 1
        /// would depend on which nonzero value the COM side chooses.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000008)]
        public virtual extern int IsWorkingProperly();
        
        /// <summary>
        /// Same int-as-flag convention as IsWorkingProperly: zero and nonzero are the only
        /// distinction a caller can rely on.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000009)]
        public virtual extern int IsWorking();
        
        /// <summary>
        /// Unlike the other getters, this one is unsigned. Casting the result to int turns any
        /// value at or above 0x80000000 negative.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x0000000A)]
        public virtual extern uint GetConnectState();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x0000000B)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetLocation();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x0000000C)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetDeviceName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x0000000D)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetDeviceStatusDescription();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x0000000E)]
        public virtual extern int IsConnectable();
        
        /// <summary>
        /// Returned as a BSTR and converted to a managed string, like the other text getters of
        /// this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x0000000F)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetConnectOwner();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000010)]
        public virtual extern int GetNumPorts();
        
        /// <summary>
        /// No range check on port happens on this side. Keeping it within the count from
        /// GetNumPorts is left to the caller or the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000011)]
        public virtual extern int GetPortConfig([In()] int port);
        
        /// <summary>
        /// Returns nothing. The outcome shows either as an exception from a failing HRESULT or
        /// later through GetConnectState.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000012)]
        public virtual extern void Connect();
        
        /// <summary>
        /// bSelect crosses as a 32-bit int, so the caller maps true or false to an integer itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000013)]
        public virtual extern void SetSelect([In()] int bSelect);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000014)]
        public virtual extern int IsSelected();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000015)]
        public virtual extern int GetHopId();
        
        /// <summary>
        /// Returns the MasterDeviceInfo struct by value. ComAliasName keeps the type-library name
        /// of the type for tools that read the metadata.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000016)]
        [return: ComAliasName("PSGSyncAgentLib.MasterDeviceInfo")]
        public virtual extern PSGSyncAgentLib.MasterDeviceInfo GetMasterDeviceInfo();
        
        /// <summary>
        /// Int-as-flag like the other Is methods, so test against zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000017)]
        public virtual extern int IsAuthorized();
    }
    
    /// <summary>
    /// Coclass interface for SataViewSyncClientClass
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("SasAutomationAPILib._IAnalyzerEvents\0\0")]
    [ComImport()]
    [Guid("2AD80371-528C-40D6-A45B-24C032976D4C")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SataViewSyncClientClass : PSGSyncAgentLib.IPSGViewSyncClient, SataViewSyncClient, _IAnalyzerEvents_Event {
        
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020000)]
        public virtual extern int GetAppId();
        
        /// <summary>
        /// Uses the same DispIds, 0x60020000 upward, as SasViewSyncClientViewerOnlyClass. A
        /// late-bound IDispatch caller therefore reaches the same-named member on either class by
        /// the same id.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020001)]
        public virtual extern void MoveAppWindow([In()] int x, [In()] int y, [In()] int w, [In()] int h);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020002)]
        public virtual extern void GetAppWindowPos([Out()] out int x, [Out()] out int y, [Out()] out int w, [Out()] out int h);
        
        /// <summary>
        /// Same marshaling as the other view-sync classes: the result is an IUnknown-typed object
        /// that must be cast before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020003)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object OpenSyncedFile([MarshalAs(UnmanagedType.BStr), In()] string path, [MarshalAs(UnmanagedType.Interface), In()] PSGSyncAgentLib.PSGViewSyncContext sync_context, [In()] int flags);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020004)]
        public virtual extern void OpenSyncedFile2([MarshalAs(UnmanagedType.BStr), In()] string path, [MarshalAs(UnmanagedType.Interface), In()] PSGSyncAgentLib.PSGViewSyncContext sync_context, [In()] int flags);
        
        /// <summary>
        /// Takes no handle, like the other view-sync classes, so the COM object picks what to
        /// cancel.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020005)]
        public virtual extern void CancelOpenFile();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020006)]
        public virtual extern void NotifyStatus([In()] int type, [In()] int state);
    }
    
    /// <summary>
    /// Coclass interface for SataViewSyncClientViewerOnlyClass
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("SasAutomationAPILib._IAnalyzerEvents\0\0")]
    [ComImport()]
    [Guid("84845CD6-F0FE-49AD-ABBD-09FFD2A1C738")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SataViewSyncClientViewerOnlyClass : PSGSyncAgentLib.IPSGViewSyncClient, SataViewSyncClientViewerOnly, _IAnalyzerEvents_Event {
        
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020000)]
        public virtual extern int GetAppId();
        
        /// <summary>
        /// The member set and DispIds match SataViewSyncClientClass exactly. Code written against
        /// IPSGViewSyncClient can take either class without change.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020001)]
        public virtual extern void MoveAppWindow([In()] int x, [In()] int y, [In()] int w, [In()] int h);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020002)]
        public virtual extern void GetAppWindowPos([Out()] out int x, [Out()] out int y, [Out()] out int w, [Out()] out int h);
        
        /// <summary>
        /// path is converted to a BSTR for the call. The returned IUnknown is wrapped in a managed
        /// object, which the caller must cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020003)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object OpenSyncedFile([MarshalAs(UnmanagedType.BStr), In()] string path, [MarshalAs(UnmanagedType.Interface), In()] PSGSyncAgentLib.PSGViewSyncContext sync_context, [In()] int flags);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020004)]
        public virtual extern void OpenSyncedFile2([MarshalAs(UnmanagedType.BStr), In()] string path, [MarshalAs(UnmanagedType.Interface), In()] PSGSyncAgentLib.PSGViewSyncContext sync_context, [In()] int flags);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020005)]
        public virtual extern void CancelOpenFile();
        
        /// <summary>
        /// Both arguments are passed through unchecked as 32-bit integers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020006)]
        public virtual extern void NotifyStatus([In()] int type, [In()] int state);
    }
    
    /// <summary>
    /// Coclass interface for SierraSasAnalyzerClass
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("SasAutomationAPILib._ISierraSasAnalyzerEvents\0\0")]
    [ComImport()]
    [Guid("8EBF31F8-8861-435C-8305-51EAFD4F5BCE")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SierraSasAnalyzerClass : ISierraSasAnalyzer, SierraSasAnalyzer, _ISierraSasAnalyzerEvents_Event {
        
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern ushort GetVersion([In()] [ComAliasName("SasAutomationAPILib.EAnalyzerVersionType")] EAnalyzerVersionType version_type);
        
        /// <summary>
        /// The opened file comes back as an IDispatch-marshaled object. Its members are reached by
        /// casting it to an interface or through late binding such as dynamic.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object OpenFile([MarshalAs(UnmanagedType.BStr), In()] string file_name);
        
        /// <summary>
        /// gen_file_name crosses as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void StartGeneration([MarshalAs(UnmanagedType.BStr), In()] string gen_file_name);
        
        /// <summary>
        /// Takes no argument, so any generation state begun by StartGeneration lives in the COM
        /// object. Nothing on this side checks that a generation is running.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void StopGeneration();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void StartRecording([MarshalAs(UnmanagedType.BStr), In()] string ro_file_name);
        
        /// <summary>
        /// abort_upload is a 32-bit int rather than a bool, so the caller's integer is passed
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void StopRecording([In()] int abort_upload);
        
        /// <summary>
        /// Unlike StartRecording, this returns an object, marshaled as IDispatch, so the caller
        /// receives something to work with after recording.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object MakeRecording([MarshalAs(UnmanagedType.BStr), In()] string ro_file_name);
        
        /// <summary>
        /// do_layers is a 16-bit short. A value held in an int, such as 40000, must be narrowed
        /// explicitly by the caller before this call compiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void LoadDisplayOptions([MarshalAs(UnmanagedType.BStr), In()] string do_file_name, [In()] short do_layers);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object GetRecordingOptions();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void ResumeGeneration();
        
        /// <summary>
        /// The DispId jumps from 10 to 13 here. Dispatch matches ids by number, so the gap does not
        /// affect these calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void ActivateDevice([MarshalAs(UnmanagedType.BStr), In()] string bstrFileName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void DeactivateDevice();
        
        /// <summary>
        /// Returns an int result, unlike StartScenario and StopScenario, which are void and report
        /// failure only through exceptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern int SetScenarioToPort([In()] int nBoardIndex, [In()] int nPortIndex, [MarshalAs(UnmanagedType.BStr), In()] string bstrLibraryName, [MarshalAs(UnmanagedType.BStr), In()] string bstrScenarioName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        public virtual extern void StartScenario([In()] int nBoardIndex, [In()] int nPortIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void StopScenario([In()] int nBoardIndex, [In()] int nPortIndex);
        
        /// <summary>
        /// Takes a board index but no port index, so one configuration value applies to the whole
        /// board.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern void SetPortConfiguration([In()] int nBoardIndex, [In()] int nPortConfiguration);
        
        /// <summary>
        /// The index parameters are named nUnitIndex and nPortIndex here, while the scenario
        /// methods use nBoardIndex. Both are plain ints passed unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        public virtual extern void StartGenerationByPort([MarshalAs(UnmanagedType.BStr), In()] string gen_file_name, [In()] int nUnitIndex, [In()] int nPortIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void StopGenerationByPort([In()] int nUnitIndex, [In()] int nPortIndex);
        
        /// <summary>
        /// The exit code is a single byte, so it always falls in the range 0 to 255.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        public virtual extern byte GetTrainerExitCode([In()] int nBoardIndex, [In()] int nPortIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        public virtual extern int LoadPreEmphasisSignalFile([MarshalAs(UnmanagedType.BStr), In()] string bstrPreEmphasisSignalFile);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        public virtual extern int LoadGlobalGenOptions([MarshalAs(UnmanagedType.BStr), In()] string bstrGenOptionsFile);
        
        /// <summary>
        /// nFunctionality is an unconstrained int. The int result follows the zero versus nonzero
        /// convention used elsewhere.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        public virtual extern int IsRunning([In()] int nFunctionality);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        public virtual extern void SetTracefileName([MarshalAs(UnmanagedType.BStr), In()] string bstrTraceFileName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        public virtual extern int GetBoardPlatform();
        
        /// <summary>
        /// One of three setters for the log mode: a folder path here, a single file path next, and
        /// a trace-relative mode with no argument. Each returns an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(27)]
        public virtual extern int SetVSELogModeToMultipleFile([MarshalAs(UnmanagedType.BStr), In()] string bstrLogFolderPath);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(28)]
        public virtual extern int SetVSELogModeToSingleFile([MarshalAs(UnmanagedType.BStr), In()] string bstrLogFilePath);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(29)]
        public virtual extern int SetVSELogModeToTraceRelativePath();
        
        /// <summary>
        /// bSaveAutomatically is an int flag, so the caller supplies zero or nonzero.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(30)]
        public virtual extern int SetVSELogToSaveAutomatically([In()] int bSaveAutomatically);
        
        /// <summary>
        /// Takes the same file name as ActivateDevice plus a board index, so a single board can be
        /// targeted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(31)]
        public virtual extern void ActivateDeviceByBoard([MarshalAs(UnmanagedType.BStr), In()] string bstrFileName, [In()] int nBoardIndex);
        
        /// <summary>
        /// nSleftTestType is passed through as a raw int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(32)]
        public virtual extern int DoSelfTest([In()] int nSleftTestType);
    }
    
    /// <summary>
    /// Values run from 0 to 7 with no gaps, so a value can index an eight-element array directly.
    /// Unlike VS_RESULT, this enum has no Guid.
    /// </summary>
    public enum VIEW_TYPE {
        
        COLUMN_VIEW = 0,
        
        FRAME_TEXT_VIEW = 1,
        
        PACKET_VIEW = 2,
        
        WAVEFORM_VIEW = 3,
        
        ST_REPORT_VIEW = 4,
        
        SPREAD_SHEET_VIEW = 5,
        
        HISTOGRAM_VIEW = 6,
        
        BUS_UTILIZATION_VIEW = 7,
    }
    
    /// <summary>
    /// Carries a Guid so the enum keeps its type-library identity when it crosses into COM.
    /// </summary>
    [Guid("CE79A528-30CC-461F-A348-F47CC1200517")]
    public enum VS_RESULT {
        
        /// <summary>
        /// Both negative values sit below FAILED, so a check such as result &gt; 0 accepts only
        /// PASSED and DONE, and result &lt; 0 picks out the two script states.
        /// </summary>
        SCRIPT_RUNNING = -2,
        
        SCRIPT_NOT_FOUND = -1,
        
        /// <summary>
        /// FAILED is zero, so a default-initialized VS_RESULT reads as FAILED.
        /// </summary>
        FAILED = 0,
        
        PASSED = 1,
        
        DONE = 2,
    }
    
    /// <summary>
    /// A pure dispatch interface, so the COM source fires these events through IDispatch::Invoke by
    /// DispId. The ids 1 and 2 must stay matched to their handlers, whatever order the methods are
    /// declared in.
    /// </summary>
    [ComImport()]
    [Guid("0D48A921-9405-11D4-B0B7-0020188D8241")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IAnalyzerEvents {
        
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000001)]
        void OnTraceCreated([In()] [MarshalAs(UnmanagedType.IDispatch)] object trace);
        
        /// <summary>
        /// subsystem and state arrive as 16-bit shorts and percent_done as a 32-bit int. Nothing on
        /// this side clamps percent_done to the range 0 to 100.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x00000002)]
        void OnStatusReport([In()] short subsystem, [In()] short state, [In()] int percent_done);
    }
    
    /// <summary>
    /// Declaration of the OnTraceCreated event
    /// </summary>
    [ComVisible(false)]
    public delegate void _IAnalyzerEvents_OnTraceCreatedEventHandler([In()] [MarshalAs(UnmanagedType.IDispatch)] object trace);
    
    /// <summary>
    /// Declaration of the OnStatusReport event
    /// </summary>
    [ComVisible(false)]
    public delegate void _IAnalyzerEvents_OnStatusReportEventHandler([In()] short subsystem, [In()] short state, [In()] int percent_done);
}
