/*
 * Shared enums for marker kinds, marker slots and licence states, and a callback type that reports
 * whether initialization succeeded.
 */
using System.Management;
using System.Security.AccessControl;

namespace AppFrameWork
{
    public enum MarkerType { NONE, FREQUENCY, TIME, VOLTAGE, CURSOR };
    public enum MarkerPair { F1, F2, T1, T2, V1, V2, C1, C2, NONE, INVALID };
    /// <summary>
    /// The order of this declaration sets each value's integer, which GetSystemID writes out as
    /// LT:, so reordering changes those numbers.
    /// </summary>
    public enum LicenseType { EXPIRED, EVAL, DEMO_DEVELOPER, DEMO, PERM_DEVELOPER, PERM, SUBSCRIPTION };

    public delegate void AppInitializationDelegate(bool InitializationStatus);
}
