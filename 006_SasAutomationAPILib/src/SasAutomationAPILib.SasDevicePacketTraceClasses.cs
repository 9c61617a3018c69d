/*
 * Declares the managed side of COM coclasses from a SAS analyzer automation library, so .NET code
 * can create and call the native objects through interop. None of these classes carries managed
 * logic: each method is `extern` with `MethodImplOptions.InternalCall`, so the runtime forwards
 * every call to the underlying COM object. The marshalling attributes set the wire formats:
 * strings travel as BSTR, `object` parameters marked `UnmanagedType.Struct` travel as VARIANT, and
 * `IDispatch`/`Interface` returns come back as COM interface pointers. The trace class hands out
 * packets by number as untyped objects, and the packet class reports timestamp, data, errors,
 * link, direction, dword count and frame type for one packet. The options class sets recording
 * parameters, and the device and view-sync classes implement `PSGSyncAgentLib` interfaces and
 * raise events.
 */
namespace SasAutomationAPILib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Coclass for a device, implementing `PSGSyncAgentLib.IPSGDevice` plus `SasDevice` and an
    /// event interface. `ComImport` with the CLSID in `Guid` means `new SasDeviceClass()` asks COM
    /// to create the native object, and no managed fields exist. `ComSourceInterfaces` names the
    /// outgoing event interface by assembly-qualified name. The trailing `\0\0` ends the
    /// null-delimited list that this attribute accepts. Each `DispId` fixes the dispatch ID that
    /// late-bound IDispatch callers use, so changing one breaks scripts bound by ID. Many state
    /// queries return `int`, not `bool`. The native object defines their values, so callers should
    /// compare against what it returns rather than assume 0 and 1.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComSourceInterfacesAttribute("PSGSyncAgentLib.IPSGMPASyncClientEvents, Interop.PSGSyncAgentLib, Version=2.1.0" +
        ".0, Culture=neutral, PublicKeyToken=null\0\0")]
    [GuidAttribute("91EC2434-2A11-4B2D-B785-324322FBFDEE")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(((short)(2)))]
    public class SasDeviceClass : PSGSyncAgentLib.IPSGDevice, SasDevice, IPSGMPASyncClientEvents_Event {
        
        /// <summary>
        ///GetProductId
        ///</summary>
        [DispIdAttribute(1)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetProductId();
        
        /// <summary>
        ///GetSerialNumber
        ///</summary>
        [DispIdAttribute(2)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetSerialNumber();
        
        /// <summary>
        ///GetDescription
        ///</summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispIdAttribute(3)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern string GetDescription();
        
        /// <summary>
        ///GetSyncId
        ///</summary>
        [DispIdAttribute(4)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetSyncId();
        
        /// <summary>
        ///GetCapabilities
        ///</summary>
        [DispIdAttribute(5)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetCapabilities();
        
        /// <summary>
        ///InvokeSettingsGUI
        ///</summary>
        [DispIdAttribute(6)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void InvokeSettingsGUI();
        
        /// <summary>
        ///GetAppId
        ///</summary>
        [DispIdAttribute(7)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetAppId();
        
        /// <summary>
        ///IsWorkingProperly
        ///</summary>
        [DispIdAttribute(8)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int IsWorkingProperly();
        
        /// <summary>
        ///IsWorking
        ///</summary>
        [DispIdAttribute(9)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int IsWorking();
        
        /// <summary>
        ///GetConnectState
        ///</summary>
        [DispIdAttribute(10)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern uint GetConnectState();
        
        /// <summary>
        ///GetLocation
        ///</summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispIdAttribute(11)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern string GetLocation();
        
        /// <summary>
        ///GetDeviceName
        ///</summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispIdAttribute(12)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern string GetDeviceName();
        
        /// <summary>
        ///GetDeviceStatusDescription
        ///</summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispIdAttribute(13)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern string GetDeviceStatusDescription();
        
        /// <summary>
        ///IsConnectable
        ///</summary>
        [DispIdAttribute(14)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int IsConnectable();
        
        /// <summary>
        ///GetConnectOwner
        ///</summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispIdAttribute(15)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern string GetConnectOwner();
        
        /// <summary>
        ///GetNumPorts
        ///</summary>
        [DispIdAttribute(16)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetNumPorts();
        
        /// <summary>
        ///GetPortConfig
        ///</summary>
        [DispIdAttribute(17)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetPortConfig([In()] int port);
        
        /// <summary>
        ///Connect
        ///</summary>
        [DispIdAttribute(18)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Connect();
        
        /// <summary>
        ///SetSelect
        ///</summary>
        [DispIdAttribute(19)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void SetSelect([In()] int bSelect);
        
        /// <summary>
        ///IsSelected
        ///</summary>
        [DispIdAttribute(20)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int IsSelected();
        
        /// <summary>
        ///GetHopId
        ///</summary>
        [DispIdAttribute(21)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetHopId();
        
        /// <summary>
        ///GetMasterDeviceInfo
        ///</summary>
        [return: ComAliasNameAttribute("PSGSyncAgentLib.MasterDeviceInfo")]
        [DispIdAttribute(22)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern PSGSyncAgentLib.MasterDeviceInfo GetMasterDeviceInfo();
        
        /// <summary>
        ///IsAuthorized
        ///</summary>
        [DispIdAttribute(23)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int IsAuthorized();
    }
    
    /// <summary>
    /// Coclass for one captured packet, created through COM by the CLSID in `Guid`. `GetPacketData`
    /// takes an `EPacketFormat` and returns its payload through an `out object` marshalled as
    /// VARIANT. The runtime type of that object is whatever the native side places in the VARIANT,
    /// so callers must inspect or cast it. `GetErrors` works the same way for `error_array`. Both
    /// methods also return an `int` whose meaning the native object defines. `GetTimestamp` returns
    /// a `double`, and the remaining getters return plain `int` values with no managed validation.
    /// Dispatch IDs run from 1 to 7, in declaration order.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("FE1D1F2F-5F3E-4877-BDB2-BDB302BE5E42")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(((short)(2)))]
    public class SasPacketClass : ISasPacket, SasPacket {
        
        /// <summary>
        ///GetTimestamp
        ///</summary>
        [DispIdAttribute(1)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern double GetTimestamp();
        
        /// <summary>
        ///GetPacketData
        ///</summary>
        [DispIdAttribute(2)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetPacketData(
            [ComAliasNameAttribute("SasAutomationAPILib.EPacketFormat")] [In()] EPacketFormat format, 
            [MarshalAs(UnmanagedType.Struct)] out object packet);
        
        /// <summary>
        ///GetErrors
        ///</summary>
        [DispIdAttribute(3)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetErrors([MarshalAs(UnmanagedType.Struct)] out object error_array);
        
        /// <summary>
        ///GetLinkNumber
        ///</summary>
        [DispIdAttribute(4)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetLinkNumber();
        
        /// <summary>
        ///GetDirection
        ///</summary>
        [DispIdAttribute(5)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetDirection();
        
        /// <summary>
        ///GetTotalDwords
        ///</summary>
        [DispIdAttribute(6)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetTotalDwords();
        
        /// <summary>
        ///GetFrameType
        ///</summary>
        [DispIdAttribute(7)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetFrameType();
    }
    
    /// <summary>
    /// Coclass holding recording options. Every member is a `void` setter or file operation that
    /// returns nothing, so any failure reaches managed code only as a COM exception raised by
    /// interop. `Load` and `Save` take a file name passed as BSTR. `SetRecMode` takes the
    /// `ERecModes` enum. `SetPostTriggerPercentage` takes a `short`, and the buffer size is an
    /// `int`; this layer checks neither range. The setters change state inside one native object.
    /// The order of these calls, and whether `Reset` undoes earlier setters or a `Load`, is decided
    /// natively, not here.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("3B2FFB71-4B20-4D09-83FB-A29463C836C6")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(((short)(2)))]
    public class SasRecOptionsClass : ISasRecOptions, SasRecOptions {
        
        /// <summary>
        ///Load
        ///</summary>
        [DispIdAttribute(1)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Load([In()] [MarshalAs(UnmanagedType.BStr)] string ro_file_name);
        
        /// <summary>
        ///Save
        ///</summary>
        [DispIdAttribute(2)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Save([In()] [MarshalAs(UnmanagedType.BStr)] string ro_file_name);
        
        /// <summary>
        ///SetRecMode
        ///</summary>
        [DispIdAttribute(3)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void SetRecMode([ComAliasNameAttribute("SasAutomationAPILib.ERecModes")] [In()] ERecModes rec_mode);
        
        /// <summary>
        ///SetBufferSize
        ///</summary>
        [DispIdAttribute(4)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void SetBufferSize([In()] int buffer_size);
        
        /// <summary>
        ///SetPostTriggerPercentage
        ///</summary>
        [DispIdAttribute(5)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void SetPostTriggerPercentage([In()] short posttrigger_percentage);
        
        /// <summary>
        ///SetTriggerBeep
        ///</summary>
        [DispIdAttribute(6)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void SetTriggerBeep([In()] int beep);
        
        /// <summary>
        ///SetSaveExternalSignals
        ///</summary>
        [DispIdAttribute(7)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void SetSaveExternalSignals([In()] int Save);
        
        /// <summary>
        ///SetTracefileName
        ///</summary>
        [DispIdAttribute(8)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void SetTracefileName([In()] [MarshalAs(UnmanagedType.BStr)] string file_name);
        
        /// <summary>
        ///Reset
        ///</summary>
        [DispIdAttribute(9)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Reset();
    }
    
    /// <summary>
    /// Coclass for an opened trace, implementing `ISasTraceForScript`, `SasTrace` and `ISasTrace`.
    /// Each `ISasTrace` member is declared twice: once as a public virtual method with a `DispId`,
    /// used when calling through the class or the script interface, and once as an explicit
    /// `ISasTrace` implementation, used when calling through an `ISasTrace` reference. Both forms
    /// are `InternalCall` and reach the native object. `RunVerificationScript` exists only in the
    /// public form, with `DispId` 102. Optional range arguments default to -1 when omitted; the
    /// native side interprets that value. `GetPacket` passes `packet` as `ref object` (in/out
    /// VARIANT), while `GetBusPacket` returns an IDispatch object instead. `GetPacketIndex` reports
    /// a filtered flag through `out int`.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("EC14C2D2-4724-4CD2-8087-91AF31C7F5FD")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(((short)(2)))]
    public class SasTraceClass : ISasTraceForScript, SasTrace, ISasTrace {
        
        /// <summary>
        ///GetName
        ///</summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispIdAttribute(1)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern string GetName();
        
        /// <summary>
        ///ApplyDisplayOptions
        ///</summary>
        [DispIdAttribute(2)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void ApplyDisplayOptions([In()] [MarshalAs(UnmanagedType.BStr)] string do_file_name, [In()] short do_layers);
        
        /// <summary>
        ///Save
        ///</summary>
        [DispIdAttribute(3)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Save([In()] [MarshalAs(UnmanagedType.BStr)] string file_name, [In()] int packet_from=-1, [In()] int packet_to=-1);
        
        /// <summary>
        ///Close
        ///</summary>
        [DispIdAttribute(5)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Close();
        
        /// <summary>
        ///ReportFileInfo
        ///</summary>
        [DispIdAttribute(6)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void ReportFileInfo([In()] [MarshalAs(UnmanagedType.BStr)] string file_name);
        
        /// <summary>
        ///ReportErrorSummary
        ///</summary>
        [DispIdAttribute(7)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void ReportErrorSummary([In()] [MarshalAs(UnmanagedType.BStr)] string file_name);
        
        /// <summary>
        ///GetPacket
        ///</summary>
        [DispIdAttribute(8)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetPacket([In()] int packet_number, [In()] [Out()] [MarshalAs(UnmanagedType.Struct)] ref object packet);
        
        /// <summary>
        ///GetPacketsCount
        ///</summary>
        [DispIdAttribute(9)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetPacketsCount();
        
        /// <summary>
        ///GetTriggerPacketNum
        ///</summary>
        [DispIdAttribute(10)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetTriggerPacketNum();
        
        /// <summary>
        ///AnalyzerErrors
        ///</summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispIdAttribute(11)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern SasAutomationAPILib.AnalyzerErrors AnalyzerErrors([In()] int error_type);
        
        /// <summary>
        ///GetBusPacket
        ///</summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispIdAttribute(12)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern object GetBusPacket([In()] int packet_number);
        
        /// <summary>
        ///ExportToExcel
        ///</summary>
        [DispIdAttribute(13)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void ExportToExcel([In()] [MarshalAs(UnmanagedType.BStr)] string file_name, [In()] SasAutomationAPILib.VIEW_TYPE export_view_type, [In()] int from_row=-1, [In()] int to_row=-1);
        
        /// <summary>
        ///ExportToText
        ///</summary>
        [DispIdAttribute(14)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void ExportToText([In()] [MarshalAs(UnmanagedType.BStr)] string file_name, [In()] SasAutomationAPILib.VIEW_TYPE export_view_type, [In()] int from_row=-1, [In()] int to_row=-1);
        
        /// <summary>
        ///GetPacketRow
        ///</summary>
        [DispIdAttribute(15)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetPacketRow([In()] int packet_number, [In()] SasAutomationAPILib.VIEW_TYPE VIEW_TYPE);
        
        /// <summary>
        ///GetPacketIndex
        ///</summary>
        [DispIdAttribute(16)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetPacketIndex([In()] short iLayerID, [In()] int nPacketIndexInLayer, out int pPacketIsFiltered);
        
        /// <summary>
        ///GotoUnit
        ///</summary>
        [DispIdAttribute(17)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void GotoUnit([In()] int iLayerID, [In()] int nPacketIndexInLayer);
        
        /// <summary>
        ///RunVerificationScript
        ///</summary>
        [DispIdAttribute(102)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern SasAutomationAPILib.VS_RESULT RunVerificationScript([In()] [MarshalAs(UnmanagedType.BStr)] string verification_script);
        
        /// <summary>
        ///GetName
        ///</summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern string SasAutomationAPILib.ISasTrace.GetName();
        
        /// <summary>
        ///ApplyDisplayOptions
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern void SasAutomationAPILib.ISasTrace.ApplyDisplayOptions([In()] [MarshalAs(UnmanagedType.BStr)] string do_file_name, [In()] short do_layers);
        
        /// <summary>
        ///Save
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern void SasAutomationAPILib.ISasTrace.Save([In()] [MarshalAs(UnmanagedType.BStr)] string file_name, [In()] int packet_from=-1, [In()] int packet_to=-1);
        
        /// <summary>
        ///Close
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern void SasAutomationAPILib.ISasTrace.Close();
        
        /// <summary>
        ///ReportFileInfo
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern void SasAutomationAPILib.ISasTrace.ReportFileInfo([In()] [MarshalAs(UnmanagedType.BStr)] string file_name);
        
        /// <summary>
        ///ReportErrorSummary
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern void SasAutomationAPILib.ISasTrace.ReportErrorSummary([In()] [MarshalAs(UnmanagedType.BStr)] string file_name);
        
        /// <summary>
        ///GetPacket
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern int SasAutomationAPILib.ISasTrace.GetPacket([In()] int packet_number, [In()] [Out()] [MarshalAs(UnmanagedType.Struct)] ref object packet);
        
        /// <summary>
        ///GetPacketsCount
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern int SasAutomationAPILib.ISasTrace.GetPacketsCount();
        
        /// <summary>
        ///GetTriggerPacketNum
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern int SasAutomationAPILib.ISasTrace.GetTriggerPacketNum();
        
        /// <summary>
        ///AnalyzerErrors
        ///</summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern SasAutomationAPILib.AnalyzerErrors SasAutomationAPILib.ISasTrace.AnalyzerErrors([In()] int error_type);
        
        /// <summary>
        ///GetBusPacket
        ///</summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern object SasAutomationAPILib.ISasTrace.GetBusPacket([In()] int packet_number);
        
        /// <summary>
        ///ExportToExcel
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern void SasAutomationAPILib.ISasTrace.ExportToExcel([In()] [MarshalAs(UnmanagedType.BStr)] string file_name, [In()] SasAutomationAPILib.VIEW_TYPE export_view_type, [In()] int from_row=-1, [In()] int to_row=-1);
        
        /// <summary>
        ///ExportToText
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern void SasAutomationAPILib.ISasTrace.ExportToText([In()] [MarshalAs(UnmanagedType.BStr)] string file_name, [In()] SasAutomationAPILib.VIEW_TYPE export_view_type, [In()] int from_row=-1, [In()] int to_row=-1);
        
        /// <summary>
        ///GetPacketRow
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern int SasAutomationAPILib.ISasTrace.GetPacketRow([In()] int packet_number, [In()] SasAutomationAPILib.VIEW_TYPE VIEW_TYPE);
        
        /// <summary>
        ///GetPacketIndex
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern int SasAutomationAPILib.ISasTrace.GetPacketIndex([In()] short iLayerID, [In()] int nPacketIndexInLayer, out int pPacketIsFiltered);
        
        /// <summary>
        ///GotoUnit
        ///</summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        extern void SasAutomationAPILib.ISasTrace.GotoUnit([In()] int iLayerID, [In()] int nPacketIndexInLayer);
    }
    
    /// <summary>
    ///SasViewSyncClient
    ///</summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("2D967159-DA06-4E5A-A75E-EAEDB46A37E0")]
    [ComSourceInterfacesAttribute("SasAutomationAPILib._IAnalyzerEvents\0\0")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(((short)(2)))]
    public class SasViewSyncClientClass : PSGSyncAgentLib.IPSGViewSyncClient, SasViewSyncClient, _IAnalyzerEvents_Event {
        
        /// <summary>
        ///GetAppId
        ///</summary>
        [DispIdAttribute(1610743808)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern int GetAppId();
        
        /// <summary>
        ///MoveAppWindow
        ///</summary>
        [DispIdAttribute(1610743809)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void MoveAppWindow([In()] int x, [In()] int y, [In()] int w, [In()] int h);
        
        /// <summary>
        ///GetAppWindowPos
        ///</summary>
        [DispIdAttribute(1610743810)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void GetAppWindowPos(out int x, out int y, out int w, out int h);
        
        /// <summary>
        ///OpenSyncedFile
        ///</summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispIdAttribute(1610743811)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern object OpenSyncedFile([In()] [MarshalAs(UnmanagedType.BStr)] string path, [In()] [MarshalAs(UnmanagedType.Interface)] PSGSyncAgentLib.PSGViewSyncContext sync_context, [In()] int flags);
        
        /// <summary>
        ///OpenSyncedFile2
        ///</summary>
        [DispIdAttribute(1610743812)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void OpenSyncedFile2([In()] [MarshalAs(UnmanagedType.BStr)] string path, [In()] [MarshalAs(UnmanagedType.Interface)] PSGSyncAgentLib.PSGViewSyncContext sync_context, [In()] int flags);
        
        /// <summary>
        ///CancelOpenFile
        ///</summary>
        [DispIdAttribute(1610743813)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void CancelOpenFile();
        
        /// <summary>
        ///NotifyStatus
        ///</summary>
        [DispIdAttribute(1610743814)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void NotifyStatus([In()] int type, [In()] int state);
    }
}
