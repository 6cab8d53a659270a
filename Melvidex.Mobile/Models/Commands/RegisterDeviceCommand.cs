/*
 * Carries a device token, device name and device identifier, plus the inherited UserId.
 */
namespace Melvidex.Mobile.Models.Commands
{
    public class RegisterDeviceCommand : CommandBase
    {
        public string DeviceToken { get; set; }
        public string DeviceName { get; set; }
        public string DeviceId { get; set; }
    }
}
