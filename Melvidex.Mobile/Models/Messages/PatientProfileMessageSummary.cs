/*
 * Summary row for a patient's outstanding conversation, built from a
 * PatientOutstandingMessageModel. Create derives the due-time text and its color through
 * TimeHelper. It marks the row Expired when the response deadline is already past in UTC.
 */
using System;
using Melvidex.Mobile.Helpers;
using Melvidex.Mobile.Models.PatientCensus;
using Xamarin.Forms;

namespace Melvidex.Mobile.Models.Messages
{
    public class PatientProfileMessageSummary : MessageSummary
    {

        /// <summary>
        /// The DTO's Subject becomes Title, its originator name goes into Subject, and Originator
        /// stays unset. The state compares the deadline once with DateTime.UtcNow and never updates
        /// later, e.g. a deadline one minute ago gives Expired, while one equal to now or later
        /// gives OnTime.
        /// </summary>
        public static PatientProfileMessageSummary Create(PatientOutstandingMessageModel dto)
        {
            var convo = new PatientProfileMessageSummary()
            {
                Title = dto.Subject, 
                Subject = dto.OriginatorName, 
                ConversationId = dto.ConversationId, 
                MessagePriority= dto.Priority,             
                ResponseDue = TimeHelper.TimeFromNow(dto.ConversationResponseDatelineUtc),
                ResponseDueColor = TimeHelper.HasExpiredTextColor(dto.ConversationResponseDatelineUtc),
                MessageState = dto.ConversationResponseDatelineUtc < DateTime.UtcNow ? PatientMessageState.Expired : PatientMessageState.OnTime,
                Timestamp = dto.ConversationTimestampUtc
            };

            return convo;
        }

        public string Subject { get; set; }
        public string Originator { get; set; }
        public PatientMessageState MessageState { get; set; }
        public MessagePriority MessagePriority { get; set; }
        public Color ResponseDueColor { get; set; }
        public string ResponseDue { get; set; }

    }
}
