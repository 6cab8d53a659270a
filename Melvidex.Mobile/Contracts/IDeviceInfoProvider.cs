/*
 * Declares a synchronous source of the DeviceInfo model for the current device.
 */
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Contracts
{
    public interface IDeviceInfoProvider
    {
		DeviceInfo GetDeviceInfo();
    }
}
