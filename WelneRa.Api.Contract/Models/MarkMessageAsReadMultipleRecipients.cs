/*
 * Wraps one message id, fixed by the constructor; the private setter keeps outside code from
 * changing it.
 */
using System;
namespace WelneRa.Api.Contract.Models
{
    public class MarkMessageAsReadMultipleRecipients
    {
        public MarkMessageAsReadMultipleRecipients(Guid messageId)
        {
            MessageId = messageId;
        }
        public Guid MessageId { get; private set; }
    }
}
