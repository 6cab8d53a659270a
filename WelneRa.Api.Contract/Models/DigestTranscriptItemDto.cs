/*
 * Extends a transcript item with its conversation's subject and the time of the conversation's
 * last message.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    public class DigestTranscriptItem : TranscriptItemDto
    {
        public DateTime LastConversationMessage { get; set; }
        public string ConversationSubject { get; set; }

    }
}
