/*
 * Declares a runtime-callable wrapper for a COM coclass that exposes settings, device discovery
 * and status queries for a SAS analyzer host. No logic runs in .NET. Each member is an extern
 * InternalCall that the CLR forwards to the COM object created from the class GUID, through the
 * interfaces the class lists. Event subscriptions go through _ISASATSSettingEvents_Event, which
 * the runtime connects to the COM source interface named in the attributes.
 */
namespace SasAutomationAPILib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using CEISTORAGEENUMLib;

    /// <summary>
    /// ComImport with this GUID makes new SASATSSettingClass() create the COM object by CLSID, and
    /// the TypeLibType flag marks the coclass as creatable. ClassInterfaceType.None means no class
    /// interface is generated, so clients call through the listed interfaces. The
    /// ComSourceInterfaces string separates interface names with null characters and ends with a
    /// double null.
    /// </summary>
    [ComImport, TypeLibType(2), ComSourceInterfaces("SasAutomationAPILib._ISASATSSettingEvents\0\0"), Guid("A16EFF5A-8858-423B-82D1-E11AEC4A8D29"), ClassInterface(ClassInterfaceType.None)]
    public class SASATSSettingClass : ISASATSSetting, SASATSSetting, _ISASATSSettingEvents_Event
    {
        /// <summary>
        /// Late-bound IDispatch callers invoke members by these DispId numbers, so they must match
        /// the type library; changing one breaks those callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern void SetOutputPath([In, MarshalAs(UnmanagedType.BStr)] string bstrOutputPath);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern void SetSTAutomationAvailability(byte bAutomationTestSuiteIsAvailable);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern void CloseAllDocs();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern void SetSTATSPortInformation([In] int nUnitIndex, [In] int nPortIndex, [In, ComAliasName("CEISTORAGEENUMLib.AnalyzerSpeedEnum")] AnalyzerSpeedEnum eSpeed, [In, MarshalAs(UnmanagedType.BStr)] string bstrPortAddress);
        /// <summary>
        /// The query methods here return int rather than bool, and the wrapper passes the server's
        /// value through unconverted, so the meaning of the number comes from the COM server.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern int IsFeatureEnabled([In] int nUnitNumber, [In, ComAliasName("CEISTORAGEENUMLib.AuthorizationFeaturesEnum")] AuthorizationFeaturesEnum eAuthorizationFeatures);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        public virtual extern int Has6GSpeed([In] int nUnitNumber);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        public virtual extern int IsAutoSpeed([In] int nUnitNumber);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        public virtual extern int GetBoardType([In] int nUnitNumber);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        public virtual extern int IsSimulation();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        public virtual extern void SetDUTName([In, MarshalAs(UnmanagedType.BStr)] string bstrDUTName);
        /// <summary>
        /// All four running states come back from a single call through out parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        public virtual extern void IsSTRunning(out int bIsAnalyzerRunning, out int bIsInfusionRunning, out int bIsTrainerRunning, out int bIsTargetRunning);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        public virtual extern void InitializeFindDevice();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        public virtual extern void StartFindDevice();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        public virtual extern int IsFindDeviceStopped();
        /// <summary>
        /// The address arrives as a BSTR that the marshaler converts to a .NET string and frees.
        /// The int result is returned separately from the address.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        public virtual extern int GetSASAddress([In] int nPortIndex, [MarshalAs(UnmanagedType.BStr)] out string bstrSASAddress);
        /// <summary>
        /// The hex DispIds continue the decimal sequence: 0x10 is 16, following 15 above, and 0x13
        /// below is 19.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
        public virtual extern void GetSWVersion(out int pnVersion, out int pnBuildNo);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
        public virtual extern void ChangeDUTSASAddress([In] int bSetSASAddress);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x12)]
        public virtual extern void SetChangeDUTSpeed([In] int bSetChangeSpeed);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)]
        public virtual extern void RemoveFindDvice();
    }
}
