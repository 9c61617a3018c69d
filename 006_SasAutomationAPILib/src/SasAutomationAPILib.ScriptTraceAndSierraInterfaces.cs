/*
 * Declares two dual COM interfaces. One covers a trace opened by a script and extends ISasTrace
 * with naming, saving, exporting, packet lookup and verification. The other covers the analyzer
 * and extends ISasAnalyzer with file opening, generation, recording, scenario, port and log
 * control. Objects that come back as IDispatch, such as from OpenFile and MakeRecording, reach
 * .NET as plain object and can be used late-bound or queried for a matching interface. Member
 * order is the vtable order for early-bound calls and DispIds serve late-bound calls, so neither
 * may change independently of the type library.
 */
namespace SasAutomationAPILib
{
    using System;
    using System.Runtime.InteropServices;
    using CEISTORAGEENUMLib;

    /// <summary>
    /// FDual lets clients call either through the vtable or through IDispatch by DispId.
    /// FOleAutomation limits the interface to automation types, so strings cross as BStr.
    /// </summary>
    [ComImport, Guid("828F17CB-1FEE-41C3-BCDC-E389ED351BA6"), TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDual)]
    public interface ISasTraceForScript : ISasTrace
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        [DispId(2)]
        void ApplyDisplayOptions([In, MarshalAs(UnmanagedType.BStr)] string do_file_name, [In] short do_layers);
        /// <summary>
        /// When omitted from C#, packet_from and packet_to are sent as -1; what -1 selects is
        /// decided by the COM server.
        /// </summary>
        [DispId(3)]
        void Save([In, MarshalAs(UnmanagedType.BStr)] string file_name, [In] int packet_from = -1, [In] int packet_to = -1);

        [DispId(5)]
        void Close();
        [DispId(6)]
        void ReportFileInfo([In, MarshalAs(UnmanagedType.BStr)] string file_name);
        [DispId(7)]
        void ReportErrorSummary([In, MarshalAs(UnmanagedType.BStr)] string file_name);
        /// <summary>
        /// packet is an in/out VARIANT: the caller's object goes in and the server may replace it,
        /// so read the ref variable after the call. The int result is returned separately.
        /// </summary>
        [DispId(8)]
        int GetPacket([In] int packet_number, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object packet);
        [DispId(9)]
        int GetPacketsCount();
        [DispId(10)]
        int GetTriggerPacketNum();
        /// <summary>
        /// The method shares its name with the AnalyzerErrors interface type it returns, so a call
        /// reads trace.AnalyzerErrors(error_type) and yields a COM interface pointer.
        /// </summary>
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AnalyzerErrors AnalyzerErrors([In] int error_type);
        /// <summary>
        /// The packet comes back as an IDispatch object with no compile-time type, so callers use
        /// dynamic or reflection to read its members.
        /// </summary>
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetBusPacket([In] int packet_number);
        /// <summary>
        /// from_row and to_row take the same -1 default as Save when omitted, and export_view_type
        /// chooses the view passed to the server.
        /// </summary>
        [DispId(13)]
        void ExportToExcel([In, MarshalAs(UnmanagedType.BStr)] string file_name, [In] VIEW_TYPE export_view_type, [In] int from_row = -1, [In] int to_row = -1);
        [DispId(14)]
        void ExportToText([In, MarshalAs(UnmanagedType.BStr)] string file_name, [In] VIEW_TYPE export_view_type, [In] int from_row = -1, [In] int to_row = -1);
        [DispId(15)]
        int GetPacketRow([In] int packet_number, [In] VIEW_TYPE VIEW_TYPE);
        [DispId(0x10)]
        int GetPacketIndex([In] short iLayerID, [In] int nPacketIndexInLayer, out int pPacketIsFiltered);
        [DispId(0x11)]
        void GotoUnit([In] int iLayerID, [In] int nPacketIndexInLayer);
        /// <summary>
        /// DispId 0x66 is 102, set apart from the 1 to 17 run above, and late-bound callers must
        /// use 102.
        /// </summary>
        [DispId(0x66)]
        VS_RESULT RunVerificationScript([In, MarshalAs(UnmanagedType.BStr)] string verification_script);
    }

    /// <summary>
    /// FDispatchable marks this interface as derived from IDispatch in the type library, in
    /// addition to being dual.
    /// </summary>
    [ComImport, Guid("BCFF322C-6FCE-44E2-87D3-DBC1A1AA354B"), TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ISierraSasAnalyzer : ISasAnalyzer
    {
        /// <summary>
        /// ComAliasName keeps the type library's enum alias for tools that read it; at run time the
        /// value crosses as the enum's integer.
        /// </summary>
        [DispId(1)]
        ushort GetVersion([In, ComAliasName("SasAutomationAPILib.EAnalyzerVersionType")] EAnalyzerVersionType version_type);
        /// <summary>
        /// Returns the opened file as a late-bound IDispatch object, after the file name is sent as
        /// a BSTR.
        /// </summary>
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object OpenFile([In, MarshalAs(UnmanagedType.BStr)] string file_name);
        [DispId(3)]
        void StartGeneration([In, MarshalAs(UnmanagedType.BStr)] string gen_file_name);
        [DispId(4)]
        void StopGeneration();
        [DispId(5)]
        void StartRecording([In, MarshalAs(UnmanagedType.BStr)] string ro_file_name);
        /// <summary>
        /// abort_upload is an int passed through as-is; the wrapper gives it no bool conversion.
        /// </summary>
        [DispId(6)]
        void StopRecording([In] int abort_upload);
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object MakeRecording([In, MarshalAs(UnmanagedType.BStr)] string ro_file_name);
        [DispId(8)]
        void LoadDisplayOptions([In, MarshalAs(UnmanagedType.BStr)] string do_file_name, [In] short do_layers);
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetRecordingOptions();
        [DispId(10)]
        void ResumeGeneration();
        [DispId(13)]
        void ActivateDevice([In, MarshalAs(UnmanagedType.BStr)] string bstrFileName);
        [DispId(14)]
        void DeactivateDevice();
        /// <summary>
        /// The same board index and port index pair identifies a port here and in StartScenario and
        /// StopScenario.
        /// </summary>
        [DispId(15)]
        int SetScenarioToPort([In] int nBoardIndex, [In] int nPortIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrLibraryName, [In, MarshalAs(UnmanagedType.BStr)] string bstrScenarioName);
        [DispId(0x10)]
        void StartScenario([In] int nBoardIndex, [In] int nPortIndex);
        [DispId(0x11)]
        void StopScenario([In] int nBoardIndex, [In] int nPortIndex);
        [DispId(0x12)]
        void SetPortConfiguration([In] int nBoardIndex, [In] int nPortConfiguration);
        [DispId(0x13)]
        void StartGenerationByPort([In, MarshalAs(UnmanagedType.BStr)] string gen_file_name, [In] int nUnitIndex, [In] int nPortIndex);
        /// <summary>
        /// DispId 20 is 0x14, written in decimal, and sits between 0x13 and 0x15.
        /// </summary>
        [DispId(20)]
        void StopGenerationByPort([In] int nUnitIndex, [In] int nPortIndex);
        [DispId(0x15)]
        byte GetTrainerExitCode([In] int nBoardIndex, [In] int nPortIndex);
        [DispId(0x16)]
        int LoadPreEmphasisSignalFile([In, MarshalAs(UnmanagedType.BStr)] string bstrPreEmphasisSignalFile);
        [DispId(0x17)]
        int LoadGlobalGenOptions([In, MarshalAs(UnmanagedType.BStr)] string bstrGenOptionsFile);
        [DispId(0x18)]
        int IsRunning([In] int nFunctionality);
        [DispId(0x19)]
        void SetTracefileName([In, MarshalAs(UnmanagedType.BStr)] string bstrTraceFileName);
        [DispId(0x1a)]
        int GetBoardPlatform();
        /// <summary>
        /// The three SetVSELogMode methods take a folder, a file or no path, and each returns an
        /// int from the server.
        /// </summary>
        [DispId(0x1b)]
        int SetVSELogModeToMultipleFile([In, MarshalAs(UnmanagedType.BStr)] string bstrLogFolderPath);
        [DispId(0x1c)]
        int SetVSELogModeToSingleFile([In, MarshalAs(UnmanagedType.BStr)] string bstrLogFilePath);
        [DispId(0x1d)]
        int SetVSELogModeToTraceRelativePath();
        [DispId(30)]
        int SetVSELogToSaveAutomatically([In] int bSaveAutomatically);
        /// <summary>
        /// Takes the same file name as ActivateDevice plus a board index.
        /// </summary>
        [DispId(0x1f)]
        void ActivateDeviceByBoard([In, MarshalAs(UnmanagedType.BStr)] string bstrFileName, [In] int nBoardIndex);
        [DispId(0x20)]
        int DoSelfTest([In] int nSleftTestType);
    }
}
