/*
 * A conversation row for a patient digest, with its type, patient name and subject. It has two
 * timestamps: the conversation's own and that of its latest message.
 */
using System;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class ConversationListItem
	{
		public Guid ConversationId { get; set; }
		public ConversationType ConversationType { get; set; }
		public string PatientName { get; set; }
		public string Subject { get; set; }
		public DateTime Timestamp { get; set; }
		public DateTime LastConversationMessageTimestamp { get; set; }
	}
}
