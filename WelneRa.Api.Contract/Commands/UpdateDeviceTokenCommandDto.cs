/*
 * Request data for one user's device: its id, a name and a token.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class UpdateDeviceTokenCommandDto : BaseCommandDto
    {
        public Guid UserId { get; set; }
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string DeviceToken { get; set; }
    }
}
