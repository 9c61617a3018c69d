/*
 * Declares the COM dual interface for an analyzer object. It covers opening trace files,
 * recording, traffic generation for the whole device or per unit and port, scenarios on a board
 * and port, device activation, VSE log settings and self-test. OpenFile, MakeRecording and
 * GetRecordingOptions return untyped IDispatch references that callers cast or call late-bound.
 */
using System;
using System.Runtime.InteropServices;

namespace SasAutomationAPILib
{
	/// <summary>
	/// TypeLibType 4288 is FDual | FNonExtensible | FDispatchable, so members are reachable both
	/// through the vtable, in declaration order, and by DispId.
	/// </summary>
	[ComImport, Guid("12A4B62B-107A-42AE-9C56-08C5EC3C26E2"), TypeLibType(4288)]
	public interface ISasAnalyzer
	{
		[DispId(1)]
		ushort GetVersion([In][ComAliasName("SasAutomationAPILib.EAnalyzerVersionType")] EAnalyzerVersionType version_type);

		/// <summary>
		/// The returned object is marshaled as IDispatch and carries no managed interface type
		/// until the caller casts it.
		/// </summary>
		[return: MarshalAs(UnmanagedType.IDispatch)]
		[DispId(2)]
		object OpenFile([In][MarshalAs(UnmanagedType.BStr)] string file_name);

		[DispId(3)]
		void StartGeneration([In][MarshalAs(UnmanagedType.BStr)] string gen_file_name);

		[DispId(4)]
		void StopGeneration();

		[DispId(5)]
		void StartRecording([In][MarshalAs(UnmanagedType.BStr)] string ro_file_name);

		[DispId(6)]
		void StopRecording([In] int abort_upload);

		[return: MarshalAs(UnmanagedType.IDispatch)]
		[DispId(7)]
		object MakeRecording([In][MarshalAs(UnmanagedType.BStr)] string ro_file_name);

		[DispId(8)]
		void LoadDisplayOptions([In][MarshalAs(UnmanagedType.BStr)] string do_file_name, [In] short do_layers);

		[return: MarshalAs(UnmanagedType.IDispatch)]
		[DispId(9)]
		object GetRecordingOptions();

		[DispId(10)]
		void ResumeGeneration();

		[DispId(13)]
		void ActivateDevice([In][MarshalAs(UnmanagedType.BStr)] string bstrFileName);

		[DispId(14)]
		void DeactivateDevice();

		/// <summary>
		/// Since PreserveSig is not set, the int is the method's return value, and a failing
		/// HRESULT is thrown as COMException rather than returned.
		/// </summary>
		[DispId(15)]
		int SetScenarioToPort([In] int nBoardIndex, [In] int nPortIndex, [In][MarshalAs(UnmanagedType.BStr)] string bstrLibraryName, [In][MarshalAs(UnmanagedType.BStr)] string bstrScenarioName);

		[DispId(16)]
		void StartScenario([In] int nBoardIndex, [In] int nPortIndex);

		[DispId(17)]
		void StopScenario([In] int nBoardIndex, [In] int nPortIndex);

		[DispId(18)]
		void SetPortConfiguration([In] int nBoardIndex, [In] int nPortConfiguration);

		/// <summary>
		/// Unlike StartGeneration, this variant targets one port, selected by unit index and port
		/// index.
		/// </summary>
		[DispId(19)]
		void StartGenerationByPort([In][MarshalAs(UnmanagedType.BStr)] string gen_file_name, [In] int nUnitIndex, [In] int nPortIndex);

		[DispId(20)]
		void StopGenerationByPort([In] int nUnitIndex, [In] int nPortIndex);

		[DispId(21)]
		byte GetTrainerExitCode([In] int nBoardIndex, [In] int nPortIndex);

		[DispId(22)]
		int LoadPreEmphasisSignalFile([In][MarshalAs(UnmanagedType.BStr)] string bstrPreEmphasisSignalFile);

		[DispId(23)]
		int LoadGlobalGenOptions([In][MarshalAs(UnmanagedType.BStr)] string bstrGenOptionsFile);

		[DispId(24)]
		int IsRunning([In] int nFunctionality);

		[DispId(25)]
		void SetTracefileName([In][MarshalAs(UnmanagedType.BStr)] string bstrTraceFileName);

		[DispId(26)]
		int GetBoardPlatform();

		[DispId(27)]
		int SetVSELogModeToMultipleFile([In][MarshalAs(UnmanagedType.BStr)] string bstrLogFolderPath);

		[DispId(28)]
		int SetVSELogModeToSingleFile([In][MarshalAs(UnmanagedType.BStr)] string bstrLogFilePath);

		[DispId(29)]
		int SetVSELogModeToTraceRelativePath();

		/// <summary>
		/// The switch is declared as an int, so the server receives a 32-bit integer rather than a
		/// marshaled bool.
		/// </summary>
		[DispId(30)]
		int SetVSELogToSaveAutomatically([In] int bSaveAutomatically);

		[DispId(31)]
		void ActivateDeviceByBoard([In][MarshalAs(UnmanagedType.BStr)] string bstrFileName, [In] int nBoardIndex);

		[DispId(32)]
		int DoSelfTest([In] int nSleftTestType);
	}
}
