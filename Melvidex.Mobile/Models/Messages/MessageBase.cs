/*
 * Root of the message models: content text, local and UTC timestamps, and an optional preformatted
 * timestamp string that formatting properties prefer.
 */
using System;

namespace Melvidex.Mobile.Models.Messages
{
    public abstract class MessageBase
    {
        public string MessageContent { get; set; }

        public DateTime Timestamp { get; set; }
        public DateTime TimestampUTC { get; set; }
        public string TimeStampString { get; set; }
    }
}
