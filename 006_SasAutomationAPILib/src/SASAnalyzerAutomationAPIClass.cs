/*
 * Declares the wrapper for a COM analyzer object that also implements the PSGSyncAgentLib client,
 * view-sync and file-agent interfaces. Each member is an extern InternalCall, so calls go straight
 * to the COM object. No member carries a DispId, so dispatch IDs come from the interface
 * declarations that each method implements by name and signature. Capture control takes sync
 * context objects, and view navigation takes times and units. The device list, app IDs and file
 * info cross the boundary as SAFEARRAYs and BSTRs.
 */
namespace SasAutomationAPILib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using PSGSyncAgentLib;

    /// <summary>
    /// The second event interface is given by its assembly-qualified name because it is defined in
    /// the Interop.PSGSyncAgentLib assembly. The runtime has to load that assembly to hook those
    /// events.
    /// </summary>
    [ComImport, TypeLibType(2), ComSourceInterfaces("SasAutomationAPILib._IAnalyzerEvents\0PSGSyncAgentLib.IPSGMPASyncClientEvents, Interop.PSGSyncAgentLib, Version=2.1.0.0, Culture=neutral, PublicKeyToken=null\0\0"), ClassInterface(ClassInterfaceType.None), Guid("47D70AC6-D526-4AB9-A476-A1DCFA24E274")]
    public class SASAnalyzerAutomationAPIClass : ISASAnalyzerAutomationAPI, SASAnalyzerAutomationAPI, _IAnalyzerEvents_Event, IPSGMPASyncClient, IPSGRecSyncClient, IPSGViewSyncTrace, IPSGViewSyncTrace2, IPSGFileAgent, IPSGMPASyncClientEvents_Event
    {
        /// <summary>
        /// The SAFEARRAY returned by the server is marshaled to a System.Array whose element type
        /// the server decides, so callers must cast each element.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern Array GetDeviceList();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetAppId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SelectDevices([In] Array analyzer_list);
        /// <summary>
        /// Both context parameters are marshaled as COM interface pointers, so they must be COM
        /// objects or COM-visible .NET objects. A null argument is passed as a null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void StartCapture([In, MarshalAs(UnmanagedType.Interface)] PSGMPASyncContext mpa_sync_context, [In, MarshalAs(UnmanagedType.Interface)] PSGViewSyncContext view_sync_context);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void StopCapture([In, MarshalAs(UnmanagedType.Interface)] PSGMPASyncContext mpa_sync_context);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void TriggerCapture([In, MarshalAs(UnmanagedType.Interface)] PSGMPASyncContext mpa_sync_context);
        /// <summary>
        /// session_guid is passed by value as a GUID structure, and AppIds is passed as a
        /// SAFEARRAY.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetSessionInfo([In] Guid session_guid, [In] Array AppIds);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetTracePathName([In, MarshalAs(UnmanagedType.BStr)] string bstrFullPathName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GotoTimeAndDuration([In] double time, [In] double duration);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GotoUnit([In] int level, [In] int index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetMarkerAtTime([In] double time, [In] int type, [In, MarshalAs(UnmanagedType.BStr)] string text);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ClearMarkerAtTime([In] double time, [In] int type);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern double GetFirstVisiblePktTime();
        /// <summary>
        /// Both arguments go in as BSTRs and the returned BSTR is converted to a .NET string. Here
        /// guid is text, not a System.Guid.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string LookUpTraceFile([In, MarshalAs(UnmanagedType.BStr)] string file_path, [In, MarshalAs(UnmanagedType.BStr)] string guid);
        /// <summary>
        /// Returns two results through out parameters: the file's GUID as a string and its app IDs
        /// as an array.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetFileInfo([In, MarshalAs(UnmanagedType.BStr)] string file_name, [MarshalAs(UnmanagedType.BStr)] out string guid, out Array AppIds);
    }
}
