/*
 * Bridges COM connection-point events into .NET delegates. Each SinkHelper class implements a COM
 * event interface and forwards each callback it receives to a delegate field when that field is
 * set. Each EventProvider wraps an object cast to IConnectionPointContainer, looks up the
 * connection point for its event interface on the first subscription, and advises one new sink per
 * handler added. The cookie from Advise is stored on that sink so a later remove_ call can
 * Unadvise exactly that subscription. Per provider, the connection point and the list of sinks
 * form shared state guarded by lock(this); removing the last sink releases the connection point
 * and nulls both fields, so the next add runs Init again.
 */
namespace SasAutomationAPILib
{
    /// <summary>
    /// ClassInterfaceType.None exposes only the implemented event interface to COM, with no
    /// automatic class interface, and FHidden keeps the class out of type library browsing; this
    /// sink carries only a cookie and has no delegate to forward to.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _ISTATSSettingEvents_SinkHelper : SasAutomationAPILib._ISTATSSettingEvents
    {
        /// <summary>
        /// Token returned by IConnectionPoint.Advise for this sink's subscription; Unadvise needs
        /// the same value to end it.
        /// </summary>
        public int m_dwCookie;
        
        internal _ISTATSSettingEvents_SinkHelper()
        {
            // Zero stands for a sink that has not been advised yet; an add_ method overwrites it
            // right after Advise returns.
            this.m_dwCookie = 0;
        }
    }
    
    internal sealed partial class _ISTATSSettingEvents_EventProvider : SasAutomationAPILib._ISTATSSettingEvents_Event, System.IDisposable
    {
        
        /// <summary>
        /// Set only by the constructor and read only by Init to locate the connection point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Advised sinks of this provider; null until Init runs and again after the last sink is
        /// removed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null means no active subscription, which is the signal add_ methods use to call Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Resolves the connection point for the event interface whose ID is the 16-byte array,
        /// then starts an empty sink list.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pOUT = null;
            // The Guid(byte[]) constructor requires exactly 16 bytes and throws ArgumentException
            // for any other length.
            System.Guid tmp = new System.Guid(new byte [] {
                        (byte)242,
                        (byte)30,
                        (byte)8,
                        (byte)117,
                        (byte)33,
                        (byte)124,
                        (byte)99,
                        (byte)70,
                        (byte)173,
                        (byte)108,
                        (byte)41,
                        (byte)115,
                        (byte)115,
                        (byte)217,
                        (byte)177,
                        (byte)204});
            // The ComTypes interface turns a failing HRESULT, such as an unsupported interface ID,
            // into an exception, so m_ConnectionPoint and the sink list keep their old values.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pOUT);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pOUT));
            // The list is created only after the lookup succeeds, so a failed Init leaves the
            // provider in its uninitialized state.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Only casts the argument; an object without IConnectionPointContainer throws
        /// InvalidCastException here, and no COM call is made until the first subscription.
        /// </summary>
        public _ISTATSSettingEvents_EventProvider(object ConnectionPointContainerObject)
        {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ConnectionPointContainerObject));
        }
        
        /// <summary>
        /// Suppresses finalization for this instance.
        /// </summary>
        public void Dispose()
        {
			// Dispose only calls GC.SuppressFinalize; in this code, sinks are unadvised only
			// through remove_ methods.
			System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// Receives OnStatusReport calls from the COM source and hands them to the delegate set by
    /// _IGeneratorEvents_EventProvider.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IGeneratorEvents_SinkHelper : SasAutomationAPILib._IGeneratorEvents
    {
        
        /// <summary>
        /// Assigned by add_OnStatusReport just after Advise; while it is null, incoming status
        /// reports are dropped.
        /// </summary>
        public SasAutomationAPILib._IGeneratorEvents_OnStatusReportEventHandler m_OnStatusReportDelegate;
        
        /// <summary>
        /// Advise cookie used by remove_OnStatusReport to Unadvise this exact sink.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Passes Device, Type and Code to the delegate unchanged; an exception thrown by the
        /// delegate travels back through interop to the COM caller as a failure HRESULT.
        /// </summary>
        public void OnStatusReport(short Device, short Type, int Code)
        {
            if ((this.m_OnStatusReportDelegate != null))
            {
                this.m_OnStatusReportDelegate(Device, Type, Code);
                return;
            }
        }
        
        /// <summary>
        /// Internal, so only this assembly creates sinks, which happens inside add_OnStatusReport.
        /// </summary>
        internal _IGeneratorEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnStatusReportDelegate = null;
        }
    }
    
    internal sealed partial class _IGeneratorEvents_EventProvider : SasAutomationAPILib._IGeneratorEvents_Event, System.IDisposable
    {
        
        /// <summary>
        /// Source object whose connection point Init queries.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Sinks created by add_OnStatusReport, kept so remove_OnStatusReport can find a sink by
        /// its delegate and reuse its cookie.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Reset to null when the last sink is removed, so the next add_OnStatusReport calls Init
        /// again.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Same lookup as the other providers' Init methods, but with this event interface's
        /// 16-byte ID.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pOUT = null;
            System.Guid tmp = new System.Guid(new byte [] {
                        (byte)230,
                        (byte)40,
                        (byte)227,
                        (byte)117,
                        (byte)97,
                        (byte)201,
                        (byte)156,
                        (byte)67,
                        (byte)143,
                        (byte)63,
                        (byte)226,
                        (byte)227,
                        (byte)119,
                        (byte)225,
                        (byte)90,
                        (byte)120});
            // Throws if the source does not expose this interface, leaving the provider
            // uninitialized.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pOUT);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pOUT));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Every call creates a new sink and a separate Advise, even for a delegate already added;
        /// adding handler H twice yields two cookies and two calls to H per status report.
        /// </summary>
        public void add_OnStatusReport(SasAutomationAPILib._IGeneratorEvents_OnStatusReportEventHandler eventSink)
        {
            // Serializes add, remove and lazy Init on this provider, so the list and connection
            // point change together.
            lock (this)
            {

                // True on the first subscription and after the last one was removed.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                SasAutomationAPILib._IGeneratorEvents_SinkHelper tmp = new SasAutomationAPILib._IGeneratorEvents_SinkHelper();
                int cookie = 0;
                // Advise happens before the delegate is assigned, so a callback arriving in
                // between finds a null delegate and is ignored; if Advise throws, the sink never
                // enters the list.
                this.m_ConnectionPoint.Advise(tmp, out cookie);
                tmp.m_dwCookie = cookie;
                tmp.m_OnStatusReportDelegate = eventSink;
                // The list keeps the sink reachable from managed code and lets removal find its
                // cookie.
                this.m_aEventSinkHelpers.Add(tmp);
            }
        }
        
        /// <summary>
        /// Removes at most one subscription per call: the first sink, in add order, whose delegate
        /// equals eventSink; a handler with no match, or a call before any add, changes nothing.
        /// </summary>
        public void remove_OnStatusReport(SasAutomationAPILib._IGeneratorEvents_OnStatusReportEventHandler eventSink)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // The count captured before the loop serves both as the loop bound and as the
                    // test for removing the last sink; the loop stops with break right after
                    // RemoveAt, so the shrunken list is never indexed again.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < count); i = (i + 1))
                    {
                        SasAutomationAPILib._IGeneratorEvents_SinkHelper tmp = ((SasAutomationAPILib._IGeneratorEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        // Delegate Equals compares target and method, so a new delegate instance
                        // built from the same method and object matches the stored one.
                        if (((tmp.m_OnStatusReportDelegate != null) 
                                    && tmp.m_OnStatusReportDelegate.Equals(eventSink)))
                        {
                            // The sink leaves the list before Unadvise, so if Unadvise throws, the
                            // sink is already gone from the list while the connection point stays.
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            // Count 1 means this sink was the only one; with two handlers added,
                            // the first removal sees 2 and keeps the connection point, and the
                            // second sees 1 and releases it.
                            if ((count == 1))
                            {
                                // ReleaseComObject drops this runtime callable wrapper's reference
                                // before the field is cleared; a later add obtains a fresh
                                // connection point through FindConnectionPoint.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // A null list makes later remove_ calls do nothing until an add
                                // runs Init.
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the cast source; the connection point is not looked up until add_OnStatusReport.
        /// </summary>
        public _IGeneratorEvents_EventProvider(object ConnectionPointContainerObject)
        {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ConnectionPointContainerObject));
        }
        
        /// <summary>
        /// Only suppresses finalization; any still-advised sinks stay advised.
        /// </summary>
        public void Dispose()
        {
			System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// Like the other cookie-only sinks, it implements its event interface and holds just the
    /// Advise cookie, with no delegate to call.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _ISASATSSettingEvents_SinkHelper : SasAutomationAPILib._ISASATSSettingEvents
    {
        
        /// <summary>
        /// Zero until a provider advises this sink and stores the real cookie.
        /// </summary>
        public int m_dwCookie;
        
        internal _ISASATSSettingEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
        }
    }
    
    internal sealed partial class _ISASATSSettingEvents_EventProvider : SasAutomationAPILib._ISASATSSettingEvents_Event, System.IDisposable
    {
        
        /// <summary>
        /// Source object queried by Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Advised sinks; null before Init and after the last removal.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null while no subscription is active.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point for this event interface's 16-byte ID and starts an empty
        /// sink list.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pOUT = null;
            System.Guid tmp = new System.Guid(new byte [] {
                        (byte)34,
                        (byte)155,
                        (byte)115,
                        (byte)33,
                        (byte)24,
                        (byte)19,
                        (byte)85,
                        (byte)76,
                        (byte)150,
                        (byte)177,
                        (byte)141,
                        (byte)138,
                        (byte)18,
                        (byte)157,
                        (byte)205,
                        (byte)127});
            // A failure throws here, so neither field is assigned.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pOUT);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pOUT));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Casts the source only; an object without IConnectionPointContainer throws
        /// InvalidCastException.
        /// </summary>
        public _ISASATSSettingEvents_EventProvider(object ConnectionPointContainerObject)
        {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ConnectionPointContainerObject));
        }
        
        /// <summary>
        /// Only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
			System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Implements the event interface from PSGSyncAgentLib but forwards to delegate types declared
    /// in SasAutomationAPILib; each sink gets exactly one of its four delegates set by the
    /// provider, so the other three callbacks arriving on that sink do nothing.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class IPSGMPASyncClientEvents_SinkHelper : PSGSyncAgentLib.IPSGMPASyncClientEvents
    {
        
        /// <summary>
        /// Set only by add_OnDeviceConnected.
        /// </summary>
        public SasAutomationAPILib.IPSGMPASyncClientEvents_OnDeviceConnectedEventHandler m_OnDeviceConnectedDelegate;
        
        /// <summary>
        /// Set only by add_OnDeviceDisconnected.
        /// </summary>
        public SasAutomationAPILib.IPSGMPASyncClientEvents_OnDeviceDisconnectedEventHandler m_OnDeviceDisconnectedDelegate;
        
        /// <summary>
        /// Set only by add_OnDeviceRemoved.
        /// </summary>
        public SasAutomationAPILib.IPSGMPASyncClientEvents_OnDeviceRemovedEventHandler m_OnDeviceRemovedDelegate;
        
        /// <summary>
        /// Set only by add_OnTopologyChanged.
        /// </summary>
        public SasAutomationAPILib.IPSGMPASyncClientEvents_OnTopologyChangedEventHandler m_OnTopologyChangedDelegate;
        
        /// <summary>
        /// Advise cookie that the matching remove_ method passes to Unadvise.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// DeviceData is forwarded as the same object reference; this code does not inspect or
        /// convert it.
        /// </summary>
        public void OnDeviceConnected(object DeviceData)
        {
            if ((this.m_OnDeviceConnectedDelegate != null))
            {
                this.m_OnDeviceConnectedDelegate(DeviceData);
                return;
            }
        }
        
        /// <summary>
        /// Forwards DeviceData unchanged when this sink was created for disconnection events.
        /// </summary>
        public void OnDeviceDisconnected(object DeviceData)
        {
            if ((this.m_OnDeviceDisconnectedDelegate != null))
            {
                this.m_OnDeviceDisconnectedDelegate(DeviceData);
                return;
            }
        }
        
        /// <summary>
        /// Forwards DeviceData unchanged when this sink was created for removal events.
        /// </summary>
        public void OnDeviceRemoved(object DeviceData)
        {
            if ((this.m_OnDeviceRemovedDelegate != null))
            {
                this.m_OnDeviceRemovedDelegate(DeviceData);
                return;
            }
        }
        
        /// <summary>
        /// Forwards DeviceData unchanged when this sink was created for topology events.
        /// </summary>
        public void OnTopologyChanged(object DeviceData)
        {
            if ((this.m_OnTopologyChangedDelegate != null))
            {
                this.m_OnTopologyChangedDelegate(DeviceData);
                return;
            }
        }
        
        /// <summary>
        /// All four delegates start null, so a fresh sink ignores every callback until the provider
        /// assigns one.
        /// </summary>
        internal IPSGMPASyncClientEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnDeviceConnectedDelegate = null;
            this.m_OnDeviceDisconnectedDelegate = null;
            this.m_OnDeviceRemovedDelegate = null;
            this.m_OnTopologyChangedDelegate = null;
        }
    }
    
    internal sealed partial class IPSGMPASyncClientEvents_EventProvider : SasAutomationAPILib.IPSGMPASyncClientEvents_Event, System.IDisposable
    {
        
        /// <summary>
        /// Source object used by Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// One list shared by all four events; sinks for different events sit side by side in it.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// One connection point serves all four events, since they come through the same event
        /// interface.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point for this event interface's ID; the first add of any of the
        /// four events triggers it.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pOUT = null;
            System.Guid tmp = new System.Guid(new byte [] {
                        (byte)35,
                        (byte)211,
                        (byte)109,
                        (byte)164,
                        (byte)117,
                        (byte)189,
                        (byte)23,
                        (byte)70,
                        (byte)133,
                        (byte)80,
                        (byte)11,
                        (byte)179,
                        (byte)28,
                        (byte)252,
                        (byte)189,
                        (byte)226});
            // Throws on failure, leaving the provider uninitialized.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pOUT);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pOUT));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Advises a new sink whose only set delegate is for the connected event; because the sink
        /// list is shared, the connection point is held as long as any handler of any of the four
        /// events remains.
        /// </summary>
        public void add_OnDeviceConnected(SasAutomationAPILib.IPSGMPASyncClientEvents_OnDeviceConnectedEventHandler eventSink)
        {
            lock (this)
            {

                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper tmp = new SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper();
                int cookie = 0;
                // On the shared connection point, one COM event reaches every advised sink, and
                // only sinks whose matching delegate is set pass it on.
                this.m_ConnectionPoint.Advise(tmp, out cookie);
                tmp.m_dwCookie = cookie;
                tmp.m_OnDeviceConnectedDelegate = eventSink;
                this.m_aEventSinkHelpers.Add(tmp);
            }
        }

        /// <summary>
        /// Matches only on the connected delegate, so a sink created for another event is skipped
        /// even if it wraps the same method.
        /// </summary>
        public void remove_OnDeviceConnected(SasAutomationAPILib.IPSGMPASyncClientEvents_OnDeviceConnectedEventHandler eventSink)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // This count covers sinks for all four events: with one connected handler and
                    // one topology handler, removing the connected one sees 2 and keeps the
                    // connection point.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < count); i = (i + 1))
                    {
                        SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper tmp = ((SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((tmp.m_OnDeviceConnectedDelegate != null) 
                                    && tmp.m_OnDeviceConnectedDelegate.Equals(eventSink)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            // Only when the shared list held just this sink is the connection
                            // point released.
                            if ((count == 1))
                            {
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
        /// Same steps as add_OnDeviceConnected, setting only the disconnection delegate on the new
        /// sink.
        /// </summary>
        public void add_OnDeviceDisconnected(SasAutomationAPILib.IPSGMPASyncClientEvents_OnDeviceDisconnectedEventHandler eventSink)
        {
            lock (this)
            {

                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper tmp = new SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(tmp, out cookie);
                tmp.m_dwCookie = cookie;
                tmp.m_OnDeviceDisconnectedDelegate = eventSink;
                this.m_aEventSinkHelpers.Add(tmp);
            }
        }
        
        /// <summary>
        /// Removes the first sink whose disconnection delegate equals eventSink.
        /// </summary>
        public void remove_OnDeviceDisconnected(SasAutomationAPILib.IPSGMPASyncClientEvents_OnDeviceDisconnectedEventHandler eventSink)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Counts sinks for every event, not only disconnection handlers.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < count); i = (i + 1))
                    {
                        SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper tmp = ((SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((tmp.m_OnDeviceDisconnectedDelegate != null) 
                                    && tmp.m_OnDeviceDisconnectedDelegate.Equals(eventSink)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            // True only when this is the last sink of any event kind.
                            if ((count == 1))
                            {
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
        /// Same steps as the other adds, setting only the removal delegate.
        /// </summary>
        public void add_OnDeviceRemoved(SasAutomationAPILib.IPSGMPASyncClientEvents_OnDeviceRemovedEventHandler eventSink)
        {
            lock (this)
            {

                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper tmp = new SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(tmp, out cookie);
                tmp.m_dwCookie = cookie;
                tmp.m_OnDeviceRemovedDelegate = eventSink;
                this.m_aEventSinkHelpers.Add(tmp);
            }
        }
        
        /// <summary>
        /// Removes the first sink whose removal delegate equals eventSink; with no match the shared
        /// state is unchanged.
        /// </summary>
        public void remove_OnDeviceRemoved(SasAutomationAPILib.IPSGMPASyncClientEvents_OnDeviceRemovedEventHandler eventSink)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Shared count across all four events decides whether the connection point is
                    // released.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < count); i = (i + 1))
                    {
                        SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper tmp = ((SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((tmp.m_OnDeviceRemovedDelegate != null) 
                                    && tmp.m_OnDeviceRemovedDelegate.Equals(eventSink)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            if ((count == 1))
                            {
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
        /// Same steps as the other adds, setting only the topology delegate.
        /// </summary>
        public void add_OnTopologyChanged(SasAutomationAPILib.IPSGMPASyncClientEvents_OnTopologyChangedEventHandler eventSink)
        {
            lock (this)
            {

                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper tmp = new SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(tmp, out cookie);
                tmp.m_dwCookie = cookie;
                tmp.m_OnTopologyChangedDelegate = eventSink;
                this.m_aEventSinkHelpers.Add(tmp);
            }
        }
        
        /// <summary>
        /// Removes the first sink whose topology delegate equals eventSink.
        /// </summary>
        public void remove_OnTopologyChanged(SasAutomationAPILib.IPSGMPASyncClientEvents_OnTopologyChangedEventHandler eventSink)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Counts every sink in the shared list, regardless of event.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < count); i = (i + 1))
                    {
                        SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper tmp = ((SasAutomationAPILib.IPSGMPASyncClientEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((tmp.m_OnTopologyChangedDelegate != null) 
                                    && tmp.m_OnTopologyChangedDelegate.Equals(eventSink)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            if ((count == 1))
                            {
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
        /// Only casts the source; no connection point exists until one of the four add methods
        /// runs.
        /// </summary>
        public IPSGMPASyncClientEvents_EventProvider(object ConnectionPointContainerObject)
        {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ConnectionPointContainerObject));
        }
        
        /// <summary>
        /// Only suppresses finalization; advised sinks remain until removed.
        /// </summary>
        public void Dispose()
        {
			System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// Routes the two callbacks of this event interface to two delegates; a sink created by the
    /// provider has only one of them set.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _ISasAnalyzerEvents_SinkHelper : SasAutomationAPILib._ISasAnalyzerEvents
    {
        
        /// <summary>
        /// Set only by add_OnTraceCreated.
        /// </summary>
        public SasAutomationAPILib._ISasAnalyzerEvents_OnTraceCreatedEventHandler m_OnTraceCreatedDelegate;
        
        /// <summary>
        /// Set only by add_OnStatusReport.
        /// </summary>
        public SasAutomationAPILib._ISasAnalyzerEvents_OnStatusReportEventHandler m_OnStatusReportDelegate;
        
        public int m_dwCookie;

        /// <summary>
        /// Passes the Trace object to the delegate unchanged; a sink created for status reports
        /// ignores this call.
        /// </summary>
        public void OnTraceCreated(object Trace)
        {
            if ((this.m_OnTraceCreatedDelegate != null))
            {
                this.m_OnTraceCreatedDelegate(Trace);
                return;
            }
        }
        
        /// <summary>
        /// Passes Device, Type and Code unchanged; a sink created for trace events ignores this
        /// call.
        /// </summary>
        public void OnStatusReport(short Device, short Type, int Code)
        {
            if ((this.m_OnStatusReportDelegate != null))
            {
                this.m_OnStatusReportDelegate(Device, Type, Code);
                return;
            }
        }
        
        /// <summary>
        /// Both delegates start null, so callbacks are ignored until the provider assigns one.
        /// </summary>
        internal _ISasAnalyzerEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnTraceCreatedDelegate = null;
            this.m_OnStatusReportDelegate = null;
        }
    }
    
    internal sealed partial class _ISasAnalyzerEvents_EventProvider : SasAutomationAPILib._ISasAnalyzerEvents_Event, System.IDisposable
    {
        
        /// <summary>
        /// Source object used by Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Shared by trace and status subscriptions, so the last-sink check covers both kinds.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null until the first add of either event, and again after the last removal.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point for this event interface's 16-byte ID and creates the sink
        /// list.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pOUT = null;
            System.Guid tmp = new System.Guid(new byte [] {
                        (byte)81,
                        (byte)78,
                        (byte)184,
                        (byte)84,
                        (byte)114,
                        (byte)61,
                        (byte)12,
                        (byte)69,
                        (byte)174,
                        (byte)215,
                        (byte)80,
                        (byte)146,
                        (byte)66,
                        (byte)136,
                        (byte)200,
                        (byte)208});
            // Throws on failure before any field is assigned.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pOUT);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pOUT));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each call advises a separate sink, so the same trace handler added twice runs twice per
        /// trace event.
        /// </summary>
        public void add_OnTraceCreated(SasAutomationAPILib._ISasAnalyzerEvents_OnTraceCreatedEventHandler eventSink)
        {
            lock (this)
            {

                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                SasAutomationAPILib._ISasAnalyzerEvents_SinkHelper tmp = new SasAutomationAPILib._ISasAnalyzerEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(tmp, out cookie);
                tmp.m_dwCookie = cookie;
                tmp.m_OnTraceCreatedDelegate = eventSink;
                this.m_aEventSinkHelpers.Add(tmp);
            }
        }
        
        /// <summary>
        /// Removes the first sink whose trace delegate equals eventSink; sinks created for status
        /// reports are skipped.
        /// </summary>
        public void remove_OnTraceCreated(SasAutomationAPILib._ISasAnalyzerEvents_OnTraceCreatedEventHandler eventSink)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Counts trace and status sinks together: with one of each, removing the trace
                    // handler sees 2 and keeps the connection point.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < count); i = (i + 1))
                    {
                        SasAutomationAPILib._ISasAnalyzerEvents_SinkHelper tmp = ((SasAutomationAPILib._ISasAnalyzerEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((tmp.m_OnTraceCreatedDelegate != null) 
                                    && tmp.m_OnTraceCreatedDelegate.Equals(eventSink)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            if ((count == 1))
                            {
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
        /// Same steps as add_OnTraceCreated, setting only the status delegate on the new sink.
        /// </summary>
        public void add_OnStatusReport(SasAutomationAPILib._ISasAnalyzerEvents_OnStatusReportEventHandler eventSink)
        {
            lock (this)
            {

                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                SasAutomationAPILib._ISasAnalyzerEvents_SinkHelper tmp = new SasAutomationAPILib._ISasAnalyzerEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(tmp, out cookie);
                tmp.m_dwCookie = cookie;
                tmp.m_OnStatusReportDelegate = eventSink;
                this.m_aEventSinkHelpers.Add(tmp);
            }
        }
        
        /// <summary>
        /// Removes one matching status sink per call; duplicates need one call each.
        /// </summary>
        public void remove_OnStatusReport(SasAutomationAPILib._ISasAnalyzerEvents_OnStatusReportEventHandler eventSink)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Shared count covers both event kinds when deciding whether to release the
                    // connection point.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < count); i = (i + 1))
                    {
                        SasAutomationAPILib._ISasAnalyzerEvents_SinkHelper tmp = ((SasAutomationAPILib._ISasAnalyzerEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                        if (((tmp.m_OnStatusReportDelegate != null) 
                                    && tmp.m_OnStatusReportDelegate.Equals(eventSink)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            if ((count == 1))
                            {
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
        /// Casts the source only; the connection point is looked up lazily in Init.
        /// </summary>
        public _ISasAnalyzerEvents_EventProvider(object ConnectionPointContainerObject)
        {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ConnectionPointContainerObject));
        }
        
        /// <summary>
        /// Only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
			System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Same shape as _ISasAnalyzerEvents_SinkHelper, with two delegates routing trace and status
    /// callbacks for this event interface.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _ISierraSasAnalyzerEvents_SinkHelper : SasAutomationAPILib._ISierraSasAnalyzerEvents
    {
        
        /// <summary>
        /// Trace callback target; null means trace events on this sink are ignored.
        /// </summary>
        public SasAutomationAPILib._ISierraSasAnalyzerEvents_OnTraceCreatedEventHandler m_OnTraceCreatedDelegate;
        
        /// <summary>
        /// Status callback target; null means status reports on this sink are ignored.
        /// </summary>
        public SasAutomationAPILib._ISierraSasAnalyzerEvents_OnStatusReportEventHandler m_OnStatusReportDelegate;
        
        /// <summary>
        /// Advise cookie that the providing code needs to Unadvise this sink.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Passes Trace unchanged to the delegate when one is set.
        /// </summary>
        public void OnTraceCreated(object Trace)
        {
            if ((this.m_OnTraceCreatedDelegate != null))
            {
                this.m_OnTraceCreatedDelegate(Trace);
                return;
            }
        }
        
        /// <summary>
        /// Passes Device, Type and Code unchanged to the delegate when one is set.
        /// </summary>
        public void OnStatusReport(short Device, short Type, int Code)
        {
            if ((this.m_OnStatusReportDelegate != null))
            {
                this.m_OnStatusReportDelegate(Device, Type, Code);
                return;
            }
        }
        
        /// <summary>
        /// Starts unadvised with no delegates, so nothing is forwarded until fields are assigned.
        /// </summary>
        internal _ISierraSasAnalyzerEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnTraceCreatedDelegate = null;
            this.m_OnStatusReportDelegate = null;
        }
    }
}
