/*
 * Defines the fields shared by every transcript entry and two nested kinds. Message adds message
 * ID, sender ID, priority, a flag and device, and Event adds nothing.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public abstract class TranscriptItemDto
    {
        public string Recipients { get; set; }
        public DateTime Timestamp { get; set; }
        public string TimestampString { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Returns the runtime class name and has no setter. A Message reads "Message", an Event
        /// reads "Event" and a DigestTranscriptItem reads "DigestTranscriptItem".
        /// </summary>
        public string Type { get { return GetType().Name; } }
        public string Content { get; set; }
        public string SenderName { get; set; }
        public Guid ConversationId { get; set; }
        public string Subject { get; set; }

        public class Message : TranscriptItemDto
        {
            public Guid MessageId { get; set; }
            public Guid SenderId { get; set; }
            public string Priority { get; set; }
            public bool IsFlagged { get; set; }
            public string Device { get; set; }
        }

        public class Event : TranscriptItemDto
        { }
    }
}
