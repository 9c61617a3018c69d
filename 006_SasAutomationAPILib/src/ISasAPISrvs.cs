/*
 * Declares the COM dual interface through which managed code reaches a native automation server.
 * Its getter methods hand back other server objects as late-bound IDispatch references, and the
 * remaining methods start, stop, resume and query generation and attach a device. The runtime
 * wraps any COM object exposing this GUID, so each call is forwarded to native code and a failing
 * HRESULT surfaces as an exception.
 */
using System;
using System.Runtime.InteropServices;

namespace SasAutomationAPILib
{
	/// <summary>
	/// Because the interface is dual, declaration order fixes the vtable slots and must not be
	/// rearranged, and each DispId must match the server's.
	/// </summary>
	[ComImport, Guid("C15F5217-41E8-4A2F-AC12-58AC36A499C6"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface ISasAPISrvs
	{
		[DispId(1)]
		void HelloAutomation([In][Out] ref int lReturnValue);

		/// <summary>
		/// Each Get...Ptr call overwrites the ref argument with an IDispatch-marshaled object,
		/// which the caller must cast or call late-bound.
		/// </summary>
		[DispId(2)]
		void GetSASGeneralServicePtr([MarshalAs(UnmanagedType.IDispatch)] ref object ppSASGeneralSrvPtr);

		[DispId(3)]
		void GetSerialSCSICaptureProjectPtr([MarshalAs(UnmanagedType.IDispatch)] ref object ppSerialSCSICapturePrjPtr);

		[DispId(4)]
		void GetSerialSCSIExtractionPtr([MarshalAs(UnmanagedType.IDispatch)] ref object ppSerialSCSIExtractionPtr);

		[DispId(5)]
		void GetTargetEmulEnginePtr([MarshalAs(UnmanagedType.IDispatch)] ref object ppTargetEmulEnginePtr);

		[DispId(6)]
		void GetFindDeviceEnginePtr([MarshalAs(UnmanagedType.IDispatch)] ref object ppFindDeviceEnginePtr);

		[DispId(7)]
		void GetSASPAnalyzerEnginePtr([MarshalAs(UnmanagedType.IDispatch)] ref object ppSASPAnalyzerEnginePtr);

		[DispId(8)]
		void GetExerciserEnginePtr([MarshalAs(UnmanagedType.IDispatch)] ref object ppExerciserEnginePtr);

		[DispId(9)]
		void GetSelfTestEnginePtr([MarshalAs(UnmanagedType.IDispatch)] ref object ppSelfTestEnginePtr);

		/// <summary>
		/// ComAliasName keeps the type-library alias of the enum defined in CEISTORAGEENUMLib.
		/// </summary>
		[DispId(10)]
		void StartGeneration([In][MarshalAs(UnmanagedType.BStr)] string gen_file_name, [In] int gen_mode, [In] int loop_count, [In][ComAliasName("CEISTORAGEENUMLib.DeviceConfiguartionTypeEnum")] CEISTORAGEENUMLib.DeviceConfiguartionTypeEnum portConfig);

		[DispId(11)]
		void StopGeneration();

		[DispId(12)]
		void ResumeGeneration();

		/// <summary>
		/// One call reports three status values through separate int out parameters.
		/// </summary>
		[DispId(13)]
		void GetGenerationStatus(out int pbIsGenerating, out int pbIsBreaked, out int pbIsConnected);

		[DispId(14)]
		int Attach([In] byte yDefaultPort, [In][MarshalAs(UnmanagedType.BStr)] string bstrDeviceId, [In][ComAliasName("CEISTORAGEENUMLib.ProductTypeEnum")] CEISTORAGEENUMLib.ProductTypeEnum eProductType);
	}
}
