// Declarations of the Interop.SasAutomationAPILib pieces that the other files name but no file
// holds: the coclass interfaces, the two event source interfaces without their own file, and the
// "_Event" interfaces the EventProviders and coclasses implement. Written from their users; each
// coclass interface extends the interface its class lists first. The "_Event" interfaces declare no
// members because the EventProviders implement add_X/remove_X as plain methods. The source
// interface IIDs are the ones the matching EventProviders pass to FindConnectionPoint.
namespace SasAutomationAPILib
{
    using System.Runtime.InteropServices;

    public interface AnalyzerErrors : IAnalyzerErrors
    {
    }

    public interface SierraSasAnalyzer : ISierraSasAnalyzer
    {
    }

    public interface SasTrace : ISasTraceForScript
    {
    }

    public interface SasRecOptions : ISasRecOptions
    {
    }

    public interface SasPacket : ISasPacket
    {
    }

    public interface SASATSSetting : ISASATSSetting
    {
    }

    public interface SasDevice : PSGSyncAgentLib.IPSGDevice
    {
    }

    public interface SataDevice : PSGSyncAgentLib.IPSGDevice
    {
    }

    public interface SasViewSyncClient : PSGSyncAgentLib.IPSGViewSyncClient
    {
    }

    public interface SasViewSyncClientViewerOnly : PSGSyncAgentLib.IPSGViewSyncClient
    {
    }

    public interface SataViewSyncClient : PSGSyncAgentLib.IPSGViewSyncClient
    {
    }

    public interface SataViewSyncClientViewerOnly : PSGSyncAgentLib.IPSGViewSyncClient
    {
    }

    public interface ISASAnalyzerAutomationAPI
    {
    }

    public interface SASAnalyzerAutomationAPI : ISASAnalyzerAutomationAPI
    {
    }

    [ComImport, Guid("75081EF2-7C21-4663-AD6C-297373D9B1CC"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ISTATSSettingEvents
    {
    }

    [ComImport, Guid("21739B22-1318-4C55-96B1-8D8A129DCD7F"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ISASATSSettingEvents
    {
    }

    public interface _IAnalyzerEvents_Event
    {
    }

    public interface _ISierraSasAnalyzerEvents_Event
    {
    }

    public interface _ISasAnalyzerEvents_Event
    {
    }

    public interface _IGeneratorEvents_Event
    {
    }

    public interface _ISTATSSettingEvents_Event
    {
    }

    public interface _ISASATSSettingEvents_Event
    {
    }
}
