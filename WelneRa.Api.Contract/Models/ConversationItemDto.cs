/*
 * Models entries on a conversation timeline as an abstract base with two nested kinds, messages
 * and events, which share timestamps and a type label taken from the runtime class name.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;
    using System.Collections.Generic;

    using WelneRa.Api.Contract.Enums;

    public abstract class ConversationItemDto
    {
        public DateTime Timestamp { get; set; }
        public string TimestampString { get; set; }

        /// <summary>
        /// Timestamp and TimestampUTC are set on their own, and nothing here converts one into the
        /// other.
        /// </summary>
        public DateTime TimestampUTC { get; set; }

        public string Type
        {
            get
            {
                // Returns the runtime class name, so a Message reports "Message" and an Event
                // reports "Event"; renaming either nested class changes this value.
                return GetType().Name;
            }
        }

        public class Message : ConversationItemDto
        {
            public Guid ConversationId { get; set; }

            public Guid MessageId { get; set; }

            public Guid SenderId { get; set; }

            public string SenderName { get; set; }

            public string Priority { get; set; }

            public string Content { get; set; }

            public bool Viewed { get; set; }

            public Guid? FlaggedByUserId { get; set; }

            public string Url { get; set; }

            public string ContentType { get; set; }

            public string FileName { get; set; }

            public string Device { get; set; }

            public IEnumerable<UserMessageReceivedDto> ReceivedBy { get; set; }
        }

        public class Event : ConversationItemDto
        {
            public ConversationEventTypeDto ConversationEventType { get; set; }
            public string Content { get; set; }
            /// <summary>
            /// Holds any payload as object, and nothing here constrains its shape.
            /// </summary>
            public object EventData { get; set; }
            public Guid? UserId { get; set; }
            public bool DND { get; set; }
            public DateTime? DNDEndDate { get; set; }
        }
    }
}
