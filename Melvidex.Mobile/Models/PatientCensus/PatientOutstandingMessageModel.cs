/*
 * An outstanding conversation for a patient, with its subject, originator, status, priority and
 * recipients.
 */
#region Using

using System;
using System.Collections.Generic;
using Melvidex.Mobile.Models.Messages;

#endregion

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class PatientOutstandingMessageModel
	{
		public Guid ConversationId { get; set; }
		/// <summary>
		/// Both times are named as UTC; the dateline is the conversation's response deadline.
		/// </summary>
		public DateTime ConversationResponseDatelineUtc { get; set; }
		public DateTime ConversationTimestampUtc { get; set; }
		public string OriginatorName { get; set; }
		public Guid OriginatorUserId { get; set; }
		public string Status { get; set; }
		public string Subject { get; set; }
		public MessagePriority Priority { get; set; }
		public List<OutstandingMessageParticipantModel> AllRecipients { get; set; }
		/// <summary>
		/// RecipientText is a separate string beside AllRecipients, and nothing here derives one
		/// from the other.
		/// </summary>
		public string RecipientText { get; set; }
	}
}
