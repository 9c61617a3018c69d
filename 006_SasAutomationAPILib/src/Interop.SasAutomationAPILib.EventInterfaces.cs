/*
 * Declares the dispatch-based COM event interfaces that the analyzer and generator automation
 * objects call back on, along with matching delegate types that .NET clients attach to those
 * events, and three numeric enums used by the automation API. Each event interface is identified
 * by its GUID and called through IDispatch, so the DispId on each method, not its name or
 * position, selects the callback that runs. Each delegate mirrors one event method's parameters
 * exactly.
 */
namespace SasAutomationAPILib
{
    using System;
    using System.Runtime.InteropServices;
    
 /// <summary>
 /// FHidden keeps this interface out of type-library browsers, and InterfaceIsIDispatch means
 /// callbacks arrive through IDispatch::Invoke rather than a vtable.
 /// </summary>
 [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.TypeLibType(TypeLibTypeFlags.FHidden), System.Runtime.InteropServices.InterfaceType(ComInterfaceType.InterfaceIsIDispatch), System.Runtime.InteropServices.Guid("75E328E6-C961-439C-8F3F-E2E377E15A78")]
 public interface _IGeneratorEvents
 {
  /// <summary>
  /// The server invokes by this number, so changing it silently disconnects the handler.
  /// </summary>
  [System.Runtime.InteropServices.DispId(0x00000001)]
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
  void OnStatusReport([System.Runtime.InteropServices.In] short subsystem, [System.Runtime.InteropServices.In] short state, [System.Runtime.InteropServices.In] int percent_done);
 }

 /// <summary>
 /// Hidden from COM because only managed code subscribes with it, and its parameter list must stay
 /// identical to OnStatusReport for the event to bind.
 /// </summary>
 [System.Runtime.InteropServices.ComVisible(false)]
 public delegate void _IGeneratorEvents_OnStatusReportEventHandler([System.Runtime.InteropServices.In] short subsystem, [System.Runtime.InteropServices.In] short state, [System.Runtime.InteropServices.In] int percent_done);

 /// <summary>
 /// Unlike the generator interface, OnTraceCreated takes DispId 1 here, which pushes OnStatusReport
 /// to DispId 2.
 /// </summary>
 [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.InterfaceType(ComInterfaceType.InterfaceIsIDispatch), System.Runtime.InteropServices.Guid("54B84E51-3D72-450C-AED7-50924288C8D0"), System.Runtime.InteropServices.TypeLibType(TypeLibTypeFlags.FHidden)]
 public interface _ISasAnalyzerEvents
 {
  [System.Runtime.InteropServices.DispId(0x00000001)]
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
  void OnTraceCreated([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(UnmanagedType.IDispatch)] object trace);

  [System.Runtime.InteropServices.DispId(0x00000002)]
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
  void OnStatusReport([System.Runtime.InteropServices.In] short subsystem, [System.Runtime.InteropServices.In] short state, [System.Runtime.InteropServices.In] int percent_done);
 }

 [System.Runtime.InteropServices.ComVisible(false)]
 public delegate void _ISasAnalyzerEvents_OnStatusReportEventHandler([System.Runtime.InteropServices.In] short subsystem, [System.Runtime.InteropServices.In] short state, [System.Runtime.InteropServices.In] int percent_done);

 [System.Runtime.InteropServices.ComVisible(false)]
 public delegate void _ISasAnalyzerEvents_OnTraceCreatedEventHandler([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(UnmanagedType.IDispatch)] object trace);

 /// <summary>
 /// Same DispId layout as _ISasAnalyzerEvents but a different GUID, so a sink built for one
 /// interface does not receive the other's events.
 /// </summary>
 [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("A5748DAE-0742-4C47-9C01-5C7ADFCAFA17"), System.Runtime.InteropServices.TypeLibType(TypeLibTypeFlags.FHidden), System.Runtime.InteropServices.InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
 public interface _ISierraSasAnalyzerEvents
 {
  [System.Runtime.InteropServices.DispId(0x00000001)]
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
  void OnTraceCreated([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(UnmanagedType.IDispatch)] object trace);

  [System.Runtime.InteropServices.DispId(0x00000002)]
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
  void OnStatusReport([System.Runtime.InteropServices.In] short subsystem, [System.Runtime.InteropServices.In] short state, [System.Runtime.InteropServices.In] int percent_done);
 }

 [System.Runtime.InteropServices.ComVisible(false)]
 public delegate void _ISierraSasAnalyzerEvents_OnStatusReportEventHandler([System.Runtime.InteropServices.In] short subsystem, [System.Runtime.InteropServices.In] short state, [System.Runtime.InteropServices.In] int percent_done);

 [System.Runtime.InteropServices.ComVisible(false)]
 public delegate void _ISierraSasAnalyzerEvents_OnTraceCreatedEventHandler([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(UnmanagedType.IDispatch)] object trace);

 /// <summary>
 /// FIRSTID aliases the first real value, and NEXTID sits one past the last, so valid values
 /// satisfy FIRSTID &lt;= v &lt; NEXTID, here 0 to 2.
 /// </summary>
 public enum __MIDL___MIDL_itf_SASAutomation_0000_0000_0002
 {
  PACKETFORMAT_FIRSTID = 0,
  PACKETFORMAT_BYTES = 0,
  PACKETFORMAT_SCRAMBLED_BYTES = 1,
  PACKETFORMAT_TEN_BIT = 2,
  PACKETFORMAT_NEXTID = 3
 }

 /// <summary>
 /// Follows the same FIRSTID/NEXTID bounding, giving three version kinds, 0 to 2.
 /// </summary>
 public enum __MIDL___MIDL_itf_SASAutomation_0001_0022_0001
 {
  ANALYZERVERSION_FIRSTID = 0,
  ANALYZERVERSION_SOFTWARE = 0,
  ANALYZERVERSION_BUSENGINE = 1,
  ANALYZERVERSION_FIRMWARE = 2,
  ANALYZERVERSION_NEXTID = 3
 }

 /// <summary>
 /// Follows the same FIRSTID/NEXTID bounding, with NEXTID = 3 marking the end of the three modes.
 /// </summary>
 public enum __MIDL___MIDL_itf_SASAutomation_0001_0022_0002
 {
  RMODE_FIRSTID = 0,
  RMODE_SNAPSHOT = 0,
  RMODE_MANUAL = 1,
  RMODE_USE_TRG = 2,
  RMODE_NEXTID = 3
 }
}
