// Stand-in for the PSGSyncAgentLib COM type library (its interop assembly Interop.PSGSyncAgentLib,
// version 2.1.0.0 as SasAutomationAPILib's ComSourceInterfaces strings name it), which can't be had
// here. Only the types that SasAutomationAPILib names are declared.
[assembly: System.Reflection.AssemblyVersion("2.1.0.0")]

namespace PSGSyncAgentLib
{
    public interface IPSGMPASyncClient { }

    public interface IPSGRecSyncClient { }

    public interface IPSGViewSyncTrace { }

    public interface IPSGViewSyncTrace2 { }

    public interface IPSGFileAgent { }

    public interface IPSGDevice { }

    public interface IPSGViewSyncClient { }

    public interface IPSGMPASyncClientEvents { }

    public interface PSGMPASyncContext { }

    public interface PSGViewSyncContext { }

    public struct MasterDeviceInfo { }
}
