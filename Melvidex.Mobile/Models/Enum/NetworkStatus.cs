/*
 * Reachability states. NotReachable is 0 and is the default.
 */
namespace Melvidex.Mobile.Models.Enum
{
    public enum NetworkStatus
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaWiFiNetwork
    }
}
