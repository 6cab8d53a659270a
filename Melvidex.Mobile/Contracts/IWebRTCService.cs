/*
 * Declares call control over WebRTC: placing and hanging up calls, accepting or declining a
 * UserInCall, muting, swapping the camera, and relaying signals by peer id. Accepting takes an
 * AbsoluteLayout for the video view. Subscribe and UnSubscribeEvents pair up to manage its events.
 */
using System;
using System.Threading.Tasks;
using Melvidex.Mobile.Services.SignalR;
using Xamarin.Forms;

namespace Melvidex.Mobile.Contracts
{
    public interface IWebRTCService
	{
		Task SendWebRTCSignal(string data, string peerId);
		Task CallUser(Guid userId, bool isVoiceOnly);
		Task HangUp();
		void ClearCall();
        Task SetConfiguration(bool muteAudio, bool muteVideo);
		Task AcceptCall(UserInCall userInCall, AbsoluteLayout webRTCView, bool muteVideo);
		Task DeclineCall(UserInCall userInCall);
        Task SwapCamera();
        void ChangeUIVisible(bool isVisible);
        Task OnCallAccepted(UserInCall userInCall, AbsoluteLayout webRTCView, bool muteVideo);
        void UnSubscribeEvents();
        void Subscribe();
    }
}
