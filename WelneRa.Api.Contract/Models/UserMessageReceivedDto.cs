/*
 * Adds to user information the time a message was received, both as a DateTime and as text.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserMessageReceivedDto : UserInfoReadModelDto
    {
        public DateTime ReceivedTimestamp { get; set; }

        public string ReceivedTimestampString { get; set; }
    }
}
