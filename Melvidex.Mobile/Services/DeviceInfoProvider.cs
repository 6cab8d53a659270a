/*
 * Describes the device using the DeviceInfo plugin: its device ID, and a name that joins the model
 * and the OS version with a space.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.User;
using Plugin.DeviceInfo;

namespace Melvidex.Mobile.Services
{
    public class DeviceInfoProvider : IDeviceInfoProvider
    {
        public DeviceInfo GetDeviceInfo()
        {
            return new DeviceInfo
            {
                Id = CrossDeviceInfo.Current.Id,
                Name = $"{CrossDeviceInfo.Current.Model} {CrossDeviceInfo.Current.Version}"
            };
        }
    }
}
