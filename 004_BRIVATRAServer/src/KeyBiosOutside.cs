/*
 * Declares two license enums: lock kinds whose values are distinct bits, and license types
 * numbered 0 to 6.
 */
using System.Net.NetworkInformation;

namespace BRIVATRA.Server
{
    public enum LicenseLock { SYSTEM = 1, USB = 2, INST = 4, VOLATILE = 8 };

    public enum LicenseType { DEMO = 0, EVAL = 1, PERM = 2, EXPIRED = 3, DEMO_DEVELOPER = 4, PERM_DEVELOPER = 5, SUBSCRIPTION = 6 };

}
