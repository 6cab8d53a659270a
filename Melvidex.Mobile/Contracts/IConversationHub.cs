/*
 * Real-time conversation hub contract, extending IHubStatus: start, stop and reconnect, join or
 * leave a conversation by Guid, and send typing status, which takes the id as a string.
 */
using System;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Contracts
{
	public interface IConversationHub : IHubStatus
	{
		Task Start();
		Task Stop();
		Task Reconnect();
		Task JoinConversation(Guid conversationId);
		Task QuitConversation(Guid conversationId);
		Task UserTyping(string conversationId);
		Task UserStoppedTyping(string conversationId);
	}
}
