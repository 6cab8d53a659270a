/*
 * Declares the asynchronous conversation calls for three kinds of thread: patient conversations,
 * direct messages and message-anyone conversations. Each kind has a fetch of the conversation by
 * Guid and a fetch of its messages that takes a timestamp. Reads return models directly, while
 * writes return an ApiResult. That result is generic over Guid where the call creates a
 * conversation or a message-anyone message. Most sends take a command object, and the two
 * multimedia sends pass the media bytes as a separate array beside the command.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Commands;
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.Contracts.Api
{
	/// <summary>
	/// Conversation Service for Patient Messages and Direct Messages
	/// </summary>
	public interface IConversationService
	{
		/// <summary>
		/// The summary list is the only read here with a nullable timestamp, so a caller may pass
		/// null for lastTimestamp; it also takes a search text, a sort flag and an integer rank.
		/// </summary>
		Task<IEnumerable<MessageSummary>> GetMessageSummaryList(string searchText, bool sortTime, DateTime? lastTimestamp, int latestRank);
		Task<MessageSummary> GetConversationForPushNotification(Guid conversationId);
		Task<MessageAnyoneMessageSummary> GetMessageAnyoneConversationForPushNotification(Guid conversationId);
		Task<PatientConversation> GetPatientConversation(Guid conversationId);
		Task<IEnumerable<MessageBase>> GetPatientMessages(Guid conversationId, DateTime latestTimestamp);
		Task<DirectMessageConversation> GetDirectMessageConversation(Guid conversationId);
		Task<IEnumerable<MessageBase>> GetDirectMessageMessages(Guid conversationId, DateTime latestTimestamp);

		Task<ApiResult> SendConversationMessage(SendConversationMessageCommand command);
		Task<ApiResult> SendOnIt(SendOnItCommand command);
		/// <summary>
		/// Unlike the other sends, decline takes the conversation Guid and the message text
		/// directly instead of a command object.
		/// </summary>
		Task<ApiResult> SendDecline(Guid conversationId, string message);
		Task<ApiResult<Guid>> CreatePatientConversation(CreatePatientConversationCommand command);
		Task<ApiResult> SendDirectMessage(SendDirectMessageCommand command);
		Task<ApiResult<Guid>> CreateDirectMessageConversation(CreateDirectMessageConversationCommand command);
		Task<ApiResult> RemoveParticipantFromConversation(Guid conversationId, string staffId);
		Task<ApiResult> AddParticipantToConversation(Guid conversationId, string staffId);
		Task<ApiResult> SendPatientMultimedia(SendPatientMultimediaCommand command, byte[] mediaContent);
		Task<ApiResult> SendDirectMessageMultimedia(SendDirectMessageMultimediaCommand command, byte[] mediaContent);
		Task<ApiResult<Guid>> CreateMessageAnyoneConversation(CreateMessageAnyoneConversationCommand command);
		Task<ApiResult<Guid>> SendMessageAnyoneMessage(SendMessageAnyoneMessageCommand command);
		Task<MessageAnyoneConversation> GetMessageAnyoneConversation(Guid conversationId);
		Task<IEnumerable<MessageBase>> GetMessageAnyoneMessages(Guid conversationId, DateTime latestTimestamp);
	}
}
