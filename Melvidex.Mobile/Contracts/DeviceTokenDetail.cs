/*
 * Pairs a device token string with a unique device identifier string, both as plain settable
 * properties.
 */
using Melvidex.Mobile.Models.Commands;

namespace Melvidex.Mobile.Contracts
{
    public class DeviceTokenDetail
    {
        public string DeviceToken { get; set; }
        public string UniqueDeviceId { get; set; }
    }
}
