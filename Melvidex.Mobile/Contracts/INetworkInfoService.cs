/*
 * Declares one call that returns network information as a string.
 */
namespace Melvidex.Mobile.Contracts
{
    public interface INetworkInfoService
    {
        string GetInfo();
    }
}
