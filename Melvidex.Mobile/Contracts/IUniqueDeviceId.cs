/*
 * Declares one read-only string identifying the device.
 */
namespace Melvidex.Mobile.Contracts
{
    public interface IUniqueDeviceId
    {
        string UniqueDeviceId { get; }
    }
}
