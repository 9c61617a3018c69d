/*
 * Declares the managed COM interop surface for four automation objects: a SATA analyzer API for
 * capture sync, trace navigation and markers; a settings object for test-suite setup and device
 * discovery; a service object that hands out engine objects; and a SAS analyzer for recording,
 * generation, scenarios and logging. Each coclass interface names its implementing class through
 * CoClassAttribute, and each ComImport class carries the GUID used to create the COM object when
 * the class is constructed. The classes have no managed method bodies. Each extern InternalCall
 * method is forwarded by the runtime to the COM object, and arguments are converted as the
 * MarshalAs attributes on the I-prefixed interfaces specify. These types hold no fields, so
 * anything one call sets and a later call relies on is kept by the COM object.
 */
namespace SasAutomationAPILib
{
#pragma warning disable 108, 114

	/// <summary>The class exposes the coclass SATAAnalyzerAutomationAPI.</summary>
	[global::System.Runtime.InteropServices.CoClassAttribute(typeof(SATAAnalyzerAutomationAPIClass))]
	[global::System.Runtime.InteropServices.GuidAttribute("04D119B4-26ED-460A-B5E8-013D9789EDBF")]
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)2)]
	public interface SATAAnalyzerAutomationAPI : ISATAAnalyzerAutomationAPI
	{	
	}

	/// <summary>The class exposes the coclass STATSSetting.</summary>
	[global::System.Runtime.InteropServices.CoClassAttribute(typeof(STATSSettingClass))]
	[global::System.Runtime.InteropServices.GuidAttribute("41ECBDB5-28BB-4281-8801-94AE17D21772")]
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)2)]
	public interface STATSSetting : ISTATSSetting		
	{
		
	}

	/// <summary>The class exposes the coclass SasAPISrvs.</summary>
	[global::System.Runtime.InteropServices.CoClassAttribute(typeof(SasAPISrvsClass))]
	[global::System.Runtime.InteropServices.GuidAttribute("329A7FD4-762F-497A-8074-3F0C6FB5F7F3")]
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)2)]
	public interface SasAPISrvs : ISasAPISrvs		
	{
		
	}

	/// <summary>The class exposes the coclass SasAnalyzer.</summary>
	[global::System.Runtime.InteropServices.CoClassAttribute(typeof(SasAnalyzerClass))]
	[global::System.Runtime.InteropServices.GuidAttribute("BBACC8A1-2196-473B-9580-8F335D894A68")]
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)2)]
	public interface SasAnalyzer : ISasAnalyzer
	{		
	}

	/// <summary>SATAAnalyzerAutomationAPI class implements the ISATAAnalyzerAutomationAPI and PSGSyncAgentLib.IPSGMPASyncClient</summary>
	[global::System.Runtime.InteropServices.ComImport()]
	[global::System.Runtime.InteropServices.GuidAttribute("04D119B4-26ED-460A-B5E8-013D9789EDBF")]
	[global::System.Runtime.InteropServices.ComSourceInterfaces("SasAutomationAPILib._IAnalyzerEvents\0PSGSyncAgentLib.IPSGMPASyncClientEvents, Interop.PSGSyncAgentLib, Version=2.1.0.0, Culture=neutral, PublicKeyToken=null\0\0")]
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)2)]
	[global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class SATAAnalyzerAutomationAPIClass : global::SasAutomationAPILib.ISATAAnalyzerAutomationAPI, global::SasAutomationAPILib.SATAAnalyzerAutomationAPI, global::SasAutomationAPILib._IAnalyzerEvents_Event, global::PSGSyncAgentLib.IPSGMPASyncClient, global::PSGSyncAgentLib.IPSGRecSyncClient, global::PSGSyncAgentLib.IPSGViewSyncTrace, global::PSGSyncAgentLib.IPSGViewSyncTrace2, global::PSGSyncAgentLib.IPSGFileAgent, global::SasAutomationAPILib.IPSGMPASyncClientEvents_Event
	{
		/// <summary>
		/// No method in this class carries a DispIdAttribute; the ids come from
		/// ISATAAnalyzerAutomationAPI, which it implements. The device list comes back as a
		/// SAFEARRAY of VARIANT, which arrives as a System.Array of boxed values, so check each
		/// element's runtime type before casting.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern global::System.Array GetDeviceList();

		/// <summary>
		/// Returns a plain int from the COM object on every call; nothing is cached on the managed
		/// side, so repeated calls each reach the server.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern int GetAppId();

		/// <summary>
		/// The list is passed in only and is not read back. The interface marshals it as a
		/// SAFEARRAY of VARIANT, the same element kind GetDeviceList returns, so an array obtained
		/// there can be passed here without conversion.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SelectDevices([global::System.Runtime.InteropServices.InAttribute()] global::System.Array analyzer_list);

		/// <summary>
		/// Both context arguments are marshalled as COM interface pointers, so they must be COM
		/// objects from PSGSyncAgentLib rather than plain managed objects. Capture start takes both
		/// an MPA and a view context, while stop and trigger take only the MPA context.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void StartCapture([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] PSGSyncAgentLib.PSGMPASyncContext mpa_sync_context, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] PSGSyncAgentLib.PSGViewSyncContext view_sync_context);

		/// <summary>
		/// Takes only the MPA sync context. Passing the same context object given to StartCapture
		/// is what links the two calls; the managed side keeps no record of which capture is
		/// running.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void StopCapture([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] PSGSyncAgentLib.PSGMPASyncContext mpa_sync_context);

		/// <summary>
		/// Uses the same single MPA context argument as StopCapture. Whether a trigger is accepted
		/// outside a running capture is up to the server, since this method has no body.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void TriggerCapture([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] PSGSyncAgentLib.PSGMPASyncContext mpa_sync_context);

		/// <summary>
		/// The session id is a System.Guid here, while LookUpTraceFile and GetFileInfo carry a guid
		/// as a string, so callers moving between them must convert. The interface marshals AppIds
		/// as a SAFEARRAY of BSTR, so the array elements must be strings, unlike the VARIANT arrays
		/// used elsewhere in this class.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetSessionInfo([global::System.Runtime.InteropServices.InAttribute()] System.Guid session_guid, [global::System.Runtime.InteropServices.InAttribute()] System.Array AppIds);

		/// <summary>
		/// The full path is sent as a single BSTR; no path checks or normalisation happen on the
		/// managed side before the call.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetTracePathName([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFullPathName);

		/// <summary>
		/// Time and duration are both doubles passed by value. Their unit is not fixed by this
		/// code, but GetFirstVisiblePktTime also returns a double and is the shown source of a time
		/// value in the same form.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void GotoTimeAndDuration([global::System.Runtime.InteropServices.InAttribute()] double time, [global::System.Runtime.InteropServices.InAttribute()] double duration);

		/// <summary>
		/// Navigates by two ints, level and index, instead of by time. Range checking for either
		/// value, including negatives, happens only in the server.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void GotoUnit([global::System.Runtime.InteropServices.InAttribute()] int level, [global::System.Runtime.InteropServices.InAttribute()] int index);

		/// <summary>
		/// A marker is described by time, an int type and a BSTR text. ClearMarkerAtTime takes the
		/// same time and type but no text, so those two values are what a caller needs to remove a
		/// marker again.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetMarkerAtTime([global::System.Runtime.InteropServices.InAttribute()] double time, [global::System.Runtime.InteropServices.InAttribute()] int type, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string text);

		/// <summary>
		/// Matches the time and type arguments of SetMarkerAtTime. Passing a slightly different
		/// double than the one used to set the marker may not hit the same marker, because the
		/// server receives the exact double value.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ClearMarkerAtTime([global::System.Runtime.InteropServices.InAttribute()] double time, [global::System.Runtime.InteropServices.InAttribute()] int type);

		/// <summary>
		/// Returns a double time, which can be passed back into GotoTimeAndDuration or the marker
		/// methods, since they take time in the same type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern double GetFirstVisiblePktTime();

		/// <summary>
		/// Both inputs and the result are BSTRs. The guid argument is a string here, not a
		/// System.Guid as in SetSessionInfo, so a Guid value must be formatted to text before it is
		/// passed.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
		public virtual extern string LookUpTraceFile([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string file_path, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string guid);

		/// <summary>
		/// Returns two values through out parameters: a guid as a BSTR string and an AppIds array
		/// marshalled as a SAFEARRAY of VARIANT. The out array uses VARIANT elements, while
		/// SetSessionInfo expects BSTR elements, so its contents may need converting to string[]
		/// before being fed back.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void GetFileInfo([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string file_name, [global::System.Runtime.InteropServices.OutAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] out string guid, [global::System.Runtime.InteropServices.OutAttribute()] out global::System.Array AppIds);
	}

	/// <summary>STATSSetting class implements the ISTATSSetting</summary>
	[global::System.Runtime.InteropServices.ComImport()]
	[global::System.Runtime.InteropServices.GuidAttribute("01E237ED-0CAD-473B-B838-250E751BE9A3")]
	[global::System.Runtime.InteropServices.ComSourceInterfaces("SasAutomationAPILib._ISTATSSettingEvents\0\0")]
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)2)]
	[global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class STATSSettingClass : global::SasAutomationAPILib.ISTATSSetting, global::SasAutomationAPILib.STATSSetting, global::SasAutomationAPILib._ISTATSSettingEvents_Event
	{
		/// <summary>
		/// DispIds in this class run 1 to 18 and match ISTATSSetting one for one; late-bound
		/// callers reach methods by these numbers, so they must stay in step with the interface and
		/// the server. The output path is sent as a BSTR with no managed validation.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(1)]
		public virtual extern void SetOutputPath([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrOutputPath);

		/// <summary>
		/// Takes a byte flag by value rather than a bool or int. This is the only method in the
		/// class whose parameter has no InAttribute, which makes no difference for a by-value byte.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(2)]
		public virtual extern void SetSTAutomationAvailability(byte bAutomationTestSuiteIsAvailable);

		/// <summary>
		/// Takes no arguments and returns nothing, so a caller gets no count of closed documents;
		/// any failure reported by the server surfaces as an exception from the interop call.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(3)]
		public virtual extern void CloseAllDocs();

		/// <summary>
		/// Sets port data for one unit and port pair. The speed is an AnalyzerSpeedEnum value from
		/// CEISTORAGEENUMLib, marked with ComAliasName so the type library keeps its alias, and the
		/// port address is a BSTR string.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(4)]
		public virtual extern void SetSTATSPortInformation([global::System.Runtime.InteropServices.InAttribute()] int nUnitIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex, [global::System.Runtime.InteropServices.ComAliasNameAttribute("CEISTORAGEENUMLib.AnalyzerSpeedEnum")] [global::System.Runtime.InteropServices.InAttribute()] global::CEISTORAGEENUMLib.AnalyzerSpeedEnum eSpeed, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPortAddress);

		/// <summary>
		/// Asks whether one authorization feature is enabled on a given unit and returns an int,
		/// not a bool. Its values are defined by the server, so test the result against what the
		/// server documents rather than casting.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(5)]
		public virtual extern int IsFeatureEnabled([global::System.Runtime.InteropServices.InAttribute()] int nUnitNumber, [global::System.Runtime.InteropServices.ComAliasNameAttribute("CEISTORAGEENUMLib.AuthorizationFeaturesEnum")] [global::System.Runtime.InteropServices.InAttribute()] global::CEISTORAGEENUMLib.AuthorizationFeaturesEnum eAuthorizationFeatures);

		/// <summary>
		/// Returns an int for one unit number, like the neighbouring IsAutoSpeed and GetBoardType.
		/// The unit number is passed straight through without range checks here.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(6)]
		public virtual extern int Has6GSpeed([global::System.Runtime.InteropServices.InAttribute()] int nUnitNumber);

		/// <summary>
		/// Same shape as Has6GSpeed: one unit number in, an int out, with meaning set by the
		/// server.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(7)]
		public virtual extern int IsAutoSpeed([global::System.Runtime.InteropServices.InAttribute()] int nUnitNumber);

		/// <summary>
		/// Returns the board type as a raw int for the given unit; no enum mapping is applied on
		/// the managed side.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(8)]
		public virtual extern int GetBoardType([global::System.Runtime.InteropServices.InAttribute()] int nUnitNumber);

		/// <summary>
		/// Takes no unit number, unlike the per-unit queries above, so the answer applies to the
		/// whole server object.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(9)]
		public virtual extern int IsSimulation();

		/// <summary>
		/// Sends the device-under-test name as a BSTR; no length or character checks happen before
		/// the call.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(10)]
		public virtual extern void SetDUTName([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrDUTName);

		/// <summary>
		/// Fills four separate int out parameters in one call. All four must be supplied as out
		/// variables even if only one is needed, and each is set by the server on return.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(11)]
		public virtual extern void IsSTRunning([global::System.Runtime.InteropServices.OutAttribute()] out int bIsAnalyzerRunning, [global::System.Runtime.InteropServices.OutAttribute()] out int bIsInfusionRunning, [global::System.Runtime.InteropServices.OutAttribute()] out int bIsTrainerRunning, [global::System.Runtime.InteropServices.OutAttribute()] out int bIsTargetRunning);

		/// <summary>
		/// One of four find-device calls in this class, along with StartFindDevice,
		/// IsFindDeviceStopped and RemoveFindDvice. Nothing in the managed side enforces an order
		/// among them; each goes straight to the server.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(12)]
		public virtual extern void InitializeFindDevice();

		/// <summary>
		/// Returns nothing. To learn whether the search has finished, poll IsFindDeviceStopped,
		/// which is the only find-device query that returns a value.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(13)]
		public virtual extern void StartFindDevice();

		/// <summary>
		/// Returns an int status for the find-device run. Since StartFindDevice gives no result, a
		/// caller waiting for completion has to call this repeatedly.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(14)]
		public virtual extern int IsFindDeviceStopped();

		/// <summary>
		/// Returns an int and also writes the address through an out BSTR for the given port index.
		/// Check the int as well as the string, since the out value is whatever the server wrote.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(15)]
		public virtual extern int GetSASAddress([global::System.Runtime.InteropServices.InAttribute()] int nPortIndex, [global::System.Runtime.InteropServices.OutAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrSASAddress);

		/// <summary>
		/// Returns version and build number as two separate int out parameters rather than one
		/// packed value.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(16)]
		public virtual extern void GetSWVersion([global::System.Runtime.InteropServices.OutAttribute()] out int pnVersion, [global::System.Runtime.InteropServices.OutAttribute()] out int pnBuildNo);

		/// <summary>
		/// The flag is an int rather than a byte, unlike SetSTAutomationAvailability, so pass 0 or
		/// a nonzero int rather than a bool.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(17)]
		public virtual extern void SetChangeDUTSpeed([global::System.Runtime.InteropServices.InAttribute()] int bSetChangeSpeed);

		/// <summary>
		/// The method name is spelled RemoveFindDvice here and in ISTATSSetting; it must keep that
		/// exact spelling for the interface mapping to match, and late-bound callers use DispId 18.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(18)]
		public virtual extern void RemoveFindDvice();
	}

	/// <summary>SasAPISrvsClass class implements the ISasAPISrvs</summary>
	[global::System.Runtime.InteropServices.ComImport()]
	[global::System.Runtime.InteropServices.GuidAttribute("03315A7C-E5E9-4016-A508-7AA6FC9EA255")]
	[global::System.Runtime.InteropServices.ComSourceInterfaces("SasAutomationAPILib._IGeneratorEvents\0\0")]
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)2)]
	[global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class SasAPISrvsClass : global::SasAutomationAPILib.ISasAPISrvs, global::SasAutomationAPILib.SasAPISrvs, global::SasAutomationAPILib._IGeneratorEvents_Event
	{
		/// <summary>
		/// DispIds in this class run 1 to 14, matching ISasAPISrvs. The int is passed by ref, so
		/// the server can read the caller's value and write a new one back into the same variable.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(1)]
		public virtual extern void HelloAutomation([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.OutAttribute()] ref int lReturnValue);

		/// <summary>
		/// Each Get...Ptr method hands back an object through a ref parameter marshalled as
		/// IDispatch. The result is a late-bound COM object, so use dynamic or reflection to call
		/// it; the parameter is ref, so the caller must initialise the variable, for example to
		/// null, before the call.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(2)]
		public virtual extern void GetSASGeneralServicePtr([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppSASGeneralSrvPtr);

		/// <summary>
		/// Same ref IDispatch pattern as GetSASGeneralServicePtr; the object written into the
		/// parameter replaces whatever the caller passed in.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(3)]
		public virtual extern void GetSerialSCSICaptureProjectPtr([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppSerialSCSICapturePrjPtr);

		/// <summary>
		/// Same ref IDispatch pattern; the returned object has no managed type here, so its members
		/// are known only at run time.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(4)]
		public virtual extern void GetSerialSCSIExtractionPtr([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppSerialSCSIExtractionPtr);

		/// <summary>
		/// Same ref IDispatch pattern as the other engine getters.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(5)]
		public virtual extern void GetTargetEmulEnginePtr([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppTargetEmulEnginePtr);

		/// <summary>
		/// Same ref IDispatch pattern. STATSSettingClass also exposes find-device calls directly,
		/// so there are two routes to find-device work, and they do not share managed state.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(6)]
		public virtual extern void GetFindDeviceEnginePtr([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppFindDeviceEnginePtr);

		/// <summary>
		/// Same ref IDispatch pattern as the other engine getters.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(7)]
		public virtual extern void GetSASPAnalyzerEnginePtr([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppSASPAnalyzerEnginePtr);

		/// <summary>
		/// Same ref IDispatch pattern as the other engine getters.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(8)]
		public virtual extern void GetExerciserEnginePtr([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppExerciserEnginePtr);

		/// <summary>
		/// Same ref IDispatch pattern. SasAnalyzerClass also has DoSelfTest, which returns an int
		/// directly instead of an engine object.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(9)]
		public virtual extern void GetSelfTestEnginePtr([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppSelfTestEnginePtr);

		/// <summary>
		/// This overload takes a mode, a loop count and a DeviceConfiguartionTypeEnum port
		/// configuration; SasAnalyzerClass's StartGeneration takes only the file name. The enum
		/// name is spelled Configuartion and must stay that way to match CEISTORAGEENUMLib.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(10)]
		public virtual extern void StartGeneration([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string gen_file_name, [global::System.Runtime.InteropServices.InAttribute()] int gen_mode, [global::System.Runtime.InteropServices.InAttribute()] int loop_count, [global::System.Runtime.InteropServices.ComAliasNameAttribute("CEISTORAGEENUMLib.DeviceConfiguartionTypeEnum")] [global::System.Runtime.InteropServices.InAttribute()] global::CEISTORAGEENUMLib.DeviceConfiguartionTypeEnum portConfig);

		/// <summary>
		/// No arguments, so it acts on whatever generation this server object started; the managed
		/// side keeps no handle to it.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(11)]
		public virtual extern void StopGeneration();

		/// <summary>
		/// Has no file argument, so it continues the generation already known to the server rather
		/// than starting a new one.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(12)]
		public virtual extern void ResumeGeneration();

		/// <summary>
		/// Reports three ints through out parameters in one call, so a caller gets a consistent
		/// view of the generating, break and connection states together instead of three separate
		/// reads.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(13)]
		public virtual extern void GetGenerationStatus([global::System.Runtime.InteropServices.OutAttribute()] out int pbIsGenerating, [global::System.Runtime.InteropServices.OutAttribute()] out int pbIsBreaked, [global::System.Runtime.InteropServices.OutAttribute()] out int pbIsConnected);

		/// <summary>
		/// Returns an int result. The default port is a byte, the device id a BSTR and the product
		/// type a ProductTypeEnum value from CEISTORAGEENUMLib, all passed in only.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(14)]
		public virtual extern int Attach([global::System.Runtime.InteropServices.InAttribute()] byte yDefaultPort, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrDeviceId, [global::System.Runtime.InteropServices.ComAliasNameAttribute("CEISTORAGEENUMLib.ProductTypeEnum")] [global::System.Runtime.InteropServices.InAttribute()] global::CEISTORAGEENUMLib.ProductTypeEnum eProductType);
	}
	
	/// <summary>SasAnalyzerClass class implements the ISasAnalyzer</summary>
	[global::System.Runtime.InteropServices.ComImport()]
	[global::System.Runtime.InteropServices.GuidAttribute("A7BCC9ED-6E96-49E5-8379-58A9F2CFFB0B")]
	[global::System.Runtime.InteropServices.ComSourceInterfaces("SasAutomationAPILib._ISasAnalyzerEvents\0\0")]
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)2)]
	[global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class SasAnalyzerClass : global::SasAutomationAPILib.ISasAnalyzer, global::SasAutomationAPILib.SasAnalyzer, global::SasAutomationAPILib._ISasAnalyzerEvents_Event
	{
		/// <summary>
		/// DispIds in this class run 1 to 10 and then 13 to 32, skipping 11 and 12, and match
		/// ISasAnalyzer. Late-bound callers rely on these exact numbers. GetVersion returns a
		/// ushort, so one version field per call is chosen through EAnalyzerVersionType.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(1)]
		public virtual extern ushort GetVersion([global::System.Runtime.InteropServices.ComAliasNameAttribute("SasAutomationAPILib.EAnalyzerVersionType")] [global::System.Runtime.InteropServices.InAttribute()] EAnalyzerVersionType version_type);

		/// <summary>
		/// Returns the opened file as an IDispatch object, so the caller gets a late-bound document
		/// with no managed type; the file name goes in as a BSTR.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(2)]
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object OpenFile([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string file_name);

		/// <summary>
		/// Takes only the file name, unlike the SasAPISrvsClass version with mode, loop count and
		/// port configuration; StartGenerationByPort is the per-port variant.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(3)]
		public virtual extern void StartGeneration([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string gen_file_name);

		/// <summary>
		/// Stops the generation started by StartGeneration. The per-port run started by
		/// StartGenerationByPort has its own StopGenerationByPort.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(4)]
		public virtual extern void StopGeneration();

		/// <summary>
		/// Returns nothing, whereas MakeRecording takes the same file name argument and returns an
		/// IDispatch object, so use MakeRecording when a handle to the recording is needed.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(5)]
		public virtual extern void StartRecording([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string ro_file_name);

		/// <summary>
		/// The abort flag is an int, not a bool; pass 0 or a nonzero value as the server expects.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(6)]
		public virtual extern void StopRecording([global::System.Runtime.InteropServices.InAttribute()] int abort_upload);

		/// <summary>
		/// Same BSTR file name input as StartRecording, but returns a late-bound IDispatch object
		/// for the recording.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(7)]
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object MakeRecording([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string ro_file_name);

		/// <summary>
		/// The layers argument is a 16-bit short, so values above 32767 cannot be passed. The
		/// options file name goes in as a BSTR.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(8)]
		public virtual extern void LoadDisplayOptions([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string do_file_name, [global::System.Runtime.InteropServices.InAttribute()] short do_layers);

		/// <summary>
		/// Takes no arguments and returns the options as an IDispatch object whose members are
		/// known only at run time.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(9)]
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		public virtual extern object GetRecordingOptions();

		/// <summary>
		/// Continues generation on this server object without a file argument; it pairs with
		/// StartGeneration and StopGeneration, not with the per-port methods.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(10)]
		public virtual extern void ResumeGeneration();

		/// <summary>
		/// First method after the DispId gap. The device is activated from a file name;
		/// ActivateDeviceByBoard adds a board index for the same purpose.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(13)]
		public virtual extern void ActivateDevice([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFileName);

		/// <summary>
		/// Takes no board or file, so it applies to whatever the server treats as the active
		/// device.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(14)]
		public virtual extern void DeactivateDevice();

		/// <summary>
		/// Returns an int result. A scenario is chosen by library and scenario name strings and
		/// bound to one board and port pair; StartScenario and StopScenario then act on that same
		/// pair.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(15)]
		public virtual extern int SetScenarioToPort([global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLibraryName, [global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrScenarioName);

		/// <summary>
		/// Takes only board and port indices, so it relies on the scenario the server stored for
		/// that pair through SetScenarioToPort.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(16)]
		public virtual extern void StartScenario([global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex);

		/// <summary>
		/// Uses the same board and port pair as StartScenario; there is no scenario name here.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(17)]
		public virtual extern void StopScenario([global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex);

		/// <summary>
		/// Sets the configuration for a whole board as a raw int, not an enum, so no managed check
		/// limits the value.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(18)]
		public virtual extern void SetPortConfiguration([global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortConfiguration);

		/// <summary>
		/// Per-port form of StartGeneration. It uses unit and port indices, while the scenario
		/// methods use board and port indices for their pair.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(19)]
		public virtual extern void StartGenerationByPort([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string gen_file_name, [global::System.Runtime.InteropServices.InAttribute()] int nUnitIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex);

		/// <summary>
		/// Stops generation for the same unit and port pair given to StartGenerationByPort.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(20)]
		public virtual extern void StopGenerationByPort([global::System.Runtime.InteropServices.InAttribute()] int nUnitIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex);

		/// <summary>
		/// Returns a single byte for one board and port pair, so the exit code range is 0 to 255.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(21)]
		public virtual extern byte GetTrainerExitCode([global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex);

		/// <summary>
		/// Returns an int result for loading one signal file named by a BSTR.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(22)]
		public virtual extern int LoadPreEmphasisSignalFile([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPreEmphasisSignalFile);

		/// <summary>
		/// Returns an int result for loading the global generation options file; it takes only a
		/// file name and no board or port.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(23)]
		public virtual extern int LoadGlobalGenOptions([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrGenOptionsFile);

		/// <summary>
		/// Takes an int that selects which functionality to check and returns an int; neither value
		/// is mapped to an enum here.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(24)]
		public virtual extern int IsRunning([global::System.Runtime.InteropServices.InAttribute()] int nFunctionality);

		/// <summary>
		/// Sets the trace file name as a BSTR. SATAAnalyzerAutomationAPIClass has a separate
		/// SetTracePathName on a different COM object; the two do not share managed state.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(25)]
		public virtual extern void SetTracefileName([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrTraceFileName);

		/// <summary>
		/// Returns the board platform as a raw int, with no arguments, so it reports one value for
		/// the server object.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(26)]
		public virtual extern int GetBoardPlatform();

		/// <summary>
		/// The four VSE log methods each return an int. This one takes a folder path, while
		/// SetVSELogModeToSingleFile takes a file path.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(27)]
		public virtual extern int SetVSELogModeToMultipleFile([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLogFolderPath);

		/// <summary>
		/// Takes a file path rather than a folder path, the counterpart of
		/// SetVSELogModeToMultipleFile.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(28)]
		public virtual extern int SetVSELogModeToSingleFile([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLogFilePath);

		/// <summary>
		/// Takes no path at all, unlike the other two log-mode setters.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(29)]
		public virtual extern int SetVSELogModeToTraceRelativePath();

		/// <summary>
		/// The flag is an int; pass 0 or a nonzero value as the server expects.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(30)]
		public virtual extern int SetVSELogToSaveAutomatically([global::System.Runtime.InteropServices.InAttribute()] int bSaveAutomatically);

		/// <summary>
		/// Board-specific form of ActivateDevice; the extra board index is the only difference in
		/// arguments.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(31)]
		public virtual extern void ActivateDeviceByBoard([global::System.Runtime.InteropServices.InAttribute(), global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFileName, [global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex);

		/// <summary>
		/// The parameter is spelled nSleftTestType and is passed as a raw int; the result is an int
		/// returned directly.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[global::System.Runtime.InteropServices.DispIdAttribute(32)]
		public virtual extern int DoSelfTest([global::System.Runtime.InteropServices.InAttribute()] int nSleftTestType);
	}
}
namespace SasAutomationAPILib
{
	using System.Runtime.InteropServices;
	using System;
	using PSGSyncAgentLib;

	#pragma warning disable 108, 114
	#region COM Interface SasAutomationAPILib.ISATAAnalyzerAutomationAPI

	/// <summary>The class exposes ISATAAnalyzerAutomationAPI interface.</summary>
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)4144)]
	[global::System.Runtime.InteropServices.GuidAttribute("414E5092-A43A-4F28-B857-5FC7CB99503F")]
	public interface ISATAAnalyzerAutomationAPI
	{
		/// <summary>
		/// Interface DispIds 1 to 15 give the ids that SATAAnalyzerAutomationAPIClass relies on.
		/// The return is marshalled as a SAFEARRAY of VARIANT.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(1)]
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=global::System.Runtime.InteropServices.VarEnum.VT_VARIANT)]
		System.Array GetDeviceList();
		
		/// <summary>
		/// DispId 2; returns a plain int with no marshalling attributes.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(2)]
		int GetAppId();
		
		/// <summary>
		/// Marshalled as a SAFEARRAY of VARIANT going in, so a managed object[] fits; an array of
		/// another element type may fail to marshal.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(3)]
		void SelectDevices([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=global::System.Runtime.InteropServices.VarEnum.VT_VARIANT)] System.Array analyzer_list);
		
		/// <summary>
		/// Both contexts are marshalled as interface pointers, so they must be COM objects from
		/// PSGSyncAgentLib, not arbitrary managed objects.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(4)]
		void StartCapture([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] PSGSyncAgentLib.PSGMPASyncContext mpa_sync_context, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] PSGSyncAgentLib.PSGViewSyncContext view_sync_context);
		
		/// <summary>
		/// Only the MPA context is needed to stop; the view context given to StartCapture is not
		/// passed again.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(5)]
		void StopCapture([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] PSGSyncAgentLib.PSGMPASyncContext mpa_sync_context);
		
		/// <summary>
		/// Takes the same single MPA context as StopCapture.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(6)]
		void TriggerCapture([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] PSGSyncAgentLib.PSGMPASyncContext mpa_sync_context);
		
		/// <summary>
		/// The AppIds SAFEARRAY is typed VT_BSTR, so the managed array must hold strings; the
		/// session guid is passed as a Guid value.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(7)]
		void SetSessionInfo([global::System.Runtime.InteropServices.InAttribute()] System.Guid session_guid, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=global::System.Runtime.InteropServices.VarEnum.VT_BSTR)] System.Array AppIds);
		
		/// <summary>
		/// The path goes in as a BSTR.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(8)]
		void SetTracePathName([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFullPathName);
		
		/// <summary>
		/// Two doubles passed by value.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(9)]
		void GotoTimeAndDuration([global::System.Runtime.InteropServices.InAttribute()] double time, [global::System.Runtime.InteropServices.InAttribute()] double duration);
		
		/// <summary>
		/// Two ints passed by value.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(10)]
		void GotoUnit([global::System.Runtime.InteropServices.InAttribute()] int level, [global::System.Runtime.InteropServices.InAttribute()] int index);
		
		/// <summary>
		/// Time is a double, type an int and text a BSTR.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(11)]
		void SetMarkerAtTime([global::System.Runtime.InteropServices.InAttribute()] double time, [global::System.Runtime.InteropServices.InAttribute()] int type, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string text);
		
		/// <summary>
		/// Same time and type as SetMarkerAtTime, without text.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(12)]
		void ClearMarkerAtTime([global::System.Runtime.InteropServices.InAttribute()] double time, [global::System.Runtime.InteropServices.InAttribute()] int type);
		
		/// <summary>
		/// Returns a double with no arguments.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(13)]
		double GetFirstVisiblePktTime();
		
		/// <summary>
		/// Both inputs and the return are BSTRs, so the guid is text here.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(14)]
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
		string LookUpTraceFile([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string file_path, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string guid);
		
		/// <summary>
		/// The guid comes back as a BSTR and AppIds as a SAFEARRAY of VARIANT, a different element
		/// type from the VT_BSTR array SetSessionInfo takes in.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(15)]
		void GetFileInfo([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string file_name, [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] out string guid, [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=global::System.Runtime.InteropServices.VarEnum.VT_VARIANT)] out System.Array AppIds);
	}
	#endregion
	#region COM Interface SasAutomationAPILib.ISTATSSetting

	/// <summary>The class exposes ISTATSSetting interface.</summary>
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)4144)]
	[global::System.Runtime.InteropServices.GuidAttribute("38E8FE71-3410-4BF2-8D4B-DD150DCB2DC5")]
	public interface ISTATSSetting
	{
		/// <summary>
		/// Interface DispIds 1 to 18 give the ids STATSSettingClass also declares; keep the two in
		/// step.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(1)]
		void SetOutputPath([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrOutputPath);
		
		/// <summary>
		/// The byte parameter carries no InAttribute, unlike the other inputs, so it is marshalled
		/// with default by-value rules.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(2)]
		void SetSTAutomationAvailability(byte bAutomationTestSuiteIsAvailable);
		
		/// <summary>
		/// DispId 3; no arguments or result.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(3)]
		void CloseAllDocs();
		
		/// <summary>
		/// The speed enum carries ComAliasName so the type library keeps the CEISTORAGEENUMLib
		/// alias.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(4)]
		void SetSTATSPortInformation([global::System.Runtime.InteropServices.InAttribute()] int nUnitIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.ComAliasNameAttribute("CEISTORAGEENUMLib.AnalyzerSpeedEnum")] global::CEISTORAGEENUMLib.AnalyzerSpeedEnum eSpeed, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPortAddress);
		
		/// <summary>
		/// Returns an int rather than a bool for the feature check.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(5)]
		int IsFeatureEnabled([global::System.Runtime.InteropServices.InAttribute()] int nUnitNumber, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.ComAliasNameAttribute("CEISTORAGEENUMLib.AuthorizationFeaturesEnum")] global::CEISTORAGEENUMLib.AuthorizationFeaturesEnum eAuthorizationFeatures);
		
		/// <summary>
		/// One int in, one int out.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(6)]
		int Has6GSpeed([global::System.Runtime.InteropServices.InAttribute()] int nUnitNumber);
		
		/// <summary>
		/// One int in, one int out.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(7)]
		int IsAutoSpeed([global::System.Runtime.InteropServices.InAttribute()] int nUnitNumber);
		
		/// <summary>
		/// One int in, one int out.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(8)]
		int GetBoardType([global::System.Runtime.InteropServices.InAttribute()] int nUnitNumber);
		
		/// <summary>
		/// No arguments; returns an int.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(9)]
		int IsSimulation();
		
		/// <summary>
		/// The name goes in as a BSTR.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(10)]
		void SetDUTName([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrDUTName);
		
		/// <summary>
		/// Four int out parameters, each written by the server.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(11)]
		void IsSTRunning([global::System.Runtime.InteropServices.OutAttribute()] out int bIsAnalyzerRunning, [global::System.Runtime.InteropServices.OutAttribute()] out int bIsInfusionRunning, [global::System.Runtime.InteropServices.OutAttribute()] out int bIsTrainerRunning, [global::System.Runtime.InteropServices.OutAttribute()] out int bIsTargetRunning);
		
		/// <summary>
		/// DispId 12; first of the find-device calls.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(12)]
		void InitializeFindDevice();
		
		/// <summary>
		/// DispId 13; returns nothing.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(13)]
		void StartFindDevice();
		
		/// <summary>
		/// DispId 14; returns an int.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(14)]
		int IsFindDeviceStopped();
		
		/// <summary>
		/// Returns an int and an out BSTR for one port index.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(15)]
		int GetSASAddress([global::System.Runtime.InteropServices.InAttribute()] int nPortIndex, [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrSASAddress);
		
		/// <summary>
		/// Two int out parameters for version and build.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(16)]
		void GetSWVersion([global::System.Runtime.InteropServices.OutAttribute()] out int pnVersion, [global::System.Runtime.InteropServices.OutAttribute()] out int pnBuildNo);

		/// <summary>
		/// The flag is an int, not a byte.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(17)]
		void SetChangeDUTSpeed([global::System.Runtime.InteropServices.InAttribute()] int bSetChangeSpeed);
	
		/// <summary>
		/// Spelled RemoveFindDvice; renaming it would break the match with STATSSettingClass and
		/// the server's DispId 18 mapping.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(18)]
		void RemoveFindDvice();
	}
	#endregion

	#region COM Interface SasAutomationAPILib.ISasAPISrvs

	/// <summary>The class exposes ISasAPISrvs interface.</summary>
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)4144)]
	[global::System.Runtime.InteropServices.GuidAttribute("7DEBF07F-117F-47DD-B34C-D4A2598F93E9")]
	public interface ISasAPISrvs
	{
		/// <summary>
		/// Interface DispIds 1 to 14 give the ids SasAPISrvsClass also declares. The int is both In
		/// and Out, matching ref.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(1)]
		void HelloAutomation([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] ref int lReturnValue);
		
		/// <summary>
		/// The object parameter is In and Out and marshalled as IDispatch, so the server may
		/// replace the reference the caller passed.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(2)]
		void GetSASGeneralServicePtr([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppSASGeneralSrvPtr);
		
		/// <summary>
		/// Same In/Out IDispatch parameter as the other engine getters.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(3)]
		void GetSerialSCSICaptureProjectPtr([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppSerialSCSICapturePrjPtr);
		
		/// <summary>
		/// Same In/Out IDispatch parameter as the other engine getters.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(4)]
		void GetSerialSCSIExtractionPtr([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppSerialSCSIExtractionPtr);
		
		/// <summary>
		/// Same In/Out IDispatch parameter as the other engine getters.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(5)]
		void GetTargetEmulEnginePtr([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppTargetEmulEnginePtr);
		
		/// <summary>
		/// Same In/Out IDispatch parameter as the other engine getters.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(6)]
		void GetFindDeviceEnginePtr([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppFindDeviceEnginePtr);
		
		/// <summary>
		/// Same In/Out IDispatch parameter as the other engine getters.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(7)]
		void GetSASPAnalyzerEnginePtr([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppSASPAnalyzerEnginePtr);
		
		/// <summary>
		/// Same In/Out IDispatch parameter as the other engine getters.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(8)]
		void GetExerciserEnginePtr([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppExerciserEnginePtr);
		
		/// <summary>
		/// Same In/Out IDispatch parameter as the other engine getters.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(9)]
		void GetSelfTestEnginePtr([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.OutAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] ref object ppSelfTestEnginePtr);
		
		/// <summary>
		/// The port configuration enum keeps its misspelled CEISTORAGEENUMLib name, which must
		/// match the enum's declaration exactly.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(10)]
		void StartGeneration([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string gen_file_name, [global::System.Runtime.InteropServices.InAttribute()] int gen_mode, [global::System.Runtime.InteropServices.InAttribute()] int loop_count, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.ComAliasNameAttribute("CEISTORAGEENUMLib.DeviceConfiguartionTypeEnum")] global::CEISTORAGEENUMLib.DeviceConfiguartionTypeEnum portConfig);
		
		/// <summary>
		/// DispId 11; no arguments.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(11)]
		void StopGeneration();
		
		/// <summary>
		/// DispId 12; no arguments.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(12)]
		void ResumeGeneration();
		
		/// <summary>
		/// Three int out parameters reported together.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(13)]
		void GetGenerationStatus([global::System.Runtime.InteropServices.OutAttribute()] out int pbIsGenerating, [global::System.Runtime.InteropServices.OutAttribute()] out int pbIsBreaked, [global::System.Runtime.InteropServices.OutAttribute()] out int pbIsConnected);

		/// <summary>
		/// The default port is a byte, the device id a BSTR and the product type an enum.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(14)]
		int Attach([global::System.Runtime.InteropServices.InAttribute()] byte yDefaultPort, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrDeviceId, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.ComAliasNameAttribute("CEISTORAGEENUMLib.ProductTypeEnum")] global::CEISTORAGEENUMLib.ProductTypeEnum eProductType);
	}
	
	#endregion
	#region COM Interface SasAutomationAPILib.ISasAnalyzer

	/// <summary>The class exposes ISasAnalyzer interface.</summary>
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)4144)]
	[global::System.Runtime.InteropServices.GuidAttribute("02025C05-7B12-4536-A76C-7CD9A2702867")]
	public interface ISasAnalyzer
	{
		/// <summary>
		/// Interface DispIds skip 11 and 12, jumping from 10 to 13; SasAnalyzerClass uses the same
		/// numbers. The version type carries ComAliasName for EAnalyzerVersionType.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(1)]
		ushort GetVersion([global::System.Runtime.InteropServices.ComAliasNameAttribute("SasAutomationAPILib.EAnalyzerVersionType")] [global::System.Runtime.InteropServices.InAttribute()] EAnalyzerVersionType version_type);
		
		/// <summary>
		/// The return is marshalled as IDispatch, giving a late-bound object.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(2)]
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		object OpenFile([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string file_name);
		
		/// <summary>
		/// One BSTR file name.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(3)]
		void StartGeneration([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string gen_file_name);
		
		/// <summary>
		/// DispId 4; no arguments.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(4)]
		void StopGeneration();
		
		/// <summary>
		/// One BSTR file name.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(5)]
		void StartRecording([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string ro_file_name);
		
		/// <summary>
		/// The abort flag is an int.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(6)]
		void StopRecording([global::System.Runtime.InteropServices.InAttribute()] int abort_upload);
		
		/// <summary>
		/// Returns IDispatch for the recording.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(7)]
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		object MakeRecording([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string ro_file_name);
		
		/// <summary>
		/// The layers value is a short.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(8)]
		void LoadDisplayOptions([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string do_file_name, [global::System.Runtime.InteropServices.InAttribute()] short do_layers);
		
		/// <summary>
		/// Returns IDispatch with no arguments.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(9)]
		[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		object GetRecordingOptions();
		
		/// <summary>
		/// DispId 10, the last id before the gap.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(10)]
		void ResumeGeneration();
		
		/// <summary>
		/// DispId 13, the first id after the gap.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(13)]
		void ActivateDevice([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFileName);
		
		/// <summary>
		/// DispId 14; no arguments.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(14)]
		void DeactivateDevice();
		
		/// <summary>
		/// Two ints and two BSTR names in; an int out.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(15)]
		int SetScenarioToPort([global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLibraryName, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrScenarioName);
		
		/// <summary>
		/// Board and port indices only.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(16)]
		void StartScenario([global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex);
		
		/// <summary>
		/// Board and port indices only.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(17)]
		void StopScenario([global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex);
		
		/// <summary>
		/// Board index and a raw int configuration.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(18)]
		void SetPortConfiguration([global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortConfiguration);
		
		/// <summary>
		/// File name plus unit and port indices.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(19)]
		void StartGenerationByPort([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string gen_file_name, [global::System.Runtime.InteropServices.InAttribute()] int nUnitIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex);
		
		/// <summary>
		/// Unit and port indices only.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(20)]
		void StopGenerationByPort([global::System.Runtime.InteropServices.InAttribute()] int nUnitIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex);
		
		/// <summary>
		/// Returns a byte exit code.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(21)]
		byte GetTrainerExitCode([global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex, [global::System.Runtime.InteropServices.InAttribute()] int nPortIndex);
		
		/// <summary>
		/// One BSTR path in; an int out.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(22)]
		int LoadPreEmphasisSignalFile([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPreEmphasisSignalFile);
		
		/// <summary>
		/// One BSTR path in; an int out.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(23)]
		int LoadGlobalGenOptions([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrGenOptionsFile);
		
		/// <summary>
		/// One int selector in; an int out.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(24)]
		int IsRunning([global::System.Runtime.InteropServices.InAttribute()] int nFunctionality);
		
		/// <summary>
		/// One BSTR name in.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(25)]
		void SetTracefileName([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrTraceFileName);
		
		/// <summary>
		/// Returns an int with no arguments.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(26)]
		int GetBoardPlatform();
		
		/// <summary>
		/// A folder path in; an int out.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(27)]
		int SetVSELogModeToMultipleFile([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLogFolderPath);
		
		/// <summary>
		/// A file path in; an int out.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(28)]
		int SetVSELogModeToSingleFile([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLogFilePath);
		
		/// <summary>
		/// No arguments; an int out.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(29)]
		int SetVSELogModeToTraceRelativePath();
		
		/// <summary>
		/// An int flag in; an int out.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(30)]
		int SetVSELogToSaveAutomatically([global::System.Runtime.InteropServices.InAttribute()] int bSaveAutomatically);
		
		/// <summary>
		/// A BSTR file name and a board index.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(31)]
		void ActivateDeviceByBoard([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFileName, [global::System.Runtime.InteropServices.InAttribute()] int nBoardIndex);

		/// <summary>
		/// DispId 32, the highest id in this interface.
		/// </summary>
		[global::System.Runtime.InteropServices.DispIdAttribute(32)]
		int DoSelfTest([global::System.Runtime.InteropServices.InAttribute()] int nSleftTestType);
	}
	#endregion

	/// <summary>
	/// Declares no members, so SATAAnalyzerAutomationAPIClass, which lists it among its interfaces,
	/// gets no event members from it. It sits in SasAutomationAPILib, while that class's
	/// ComSourceInterfaces names PSGSyncAgentLib.IPSGMPASyncClientEvents, a different type.
	/// </summary>
	[global::System.Runtime.InteropServices.TypeLibTypeAttribute((short)4096)]
	[global::System.Runtime.InteropServices.GuidAttribute("58E4FEE4-A1C0-4A70-B3E7-B96A2F6F49BC")]
	public interface IPSGMPASyncClientEvents_Event {
        
    }
}
#pragma warning restore 108, 114
