/*
 * Read receipt: a User with the time of receipt and optional preformatted timestamp text.
 */
using System;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Models.Messages
{
    public class UserMessageReceived : User.User
    {
        public DateTime ReceivedTimestamp { get; set; }
        public string TimeStampString { get; set; }
    }
}
