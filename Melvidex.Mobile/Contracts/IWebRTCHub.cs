/*
 * Declares the hub calls for a call session: placing, answering, hanging up, muting, and relaying
 * WebRTC signals by connection id. It also inherits the IHubStatus connection state.
 */
using System;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Contracts
{
	public interface IWebRTCHub : IHubStatus
	{
		Task CallUser(Guid userId, bool isVoiceOnly);
		Task AnswerCall(bool accept, Guid userId);
		Task HangUp();
		Task SetConfiguration(bool audioMuted, bool videoMuted);
		Task SendWebRTCSignal(string signal, string connectionId);
	}
}
