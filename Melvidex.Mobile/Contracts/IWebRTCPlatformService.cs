/*
 * Declares the platform-side WebRTC call contract. Startup places the call in a given
 * AbsoluteLayout and StartCall begins it. Outgoing signaling is raised through the OnSendOffer and
 * OnSendCandidate events, and incoming signaling arrives through the Recieve methods.
 */
using System;
using Melvidex.Mobile.Services.SignalR;
using Xamarin.Forms;

namespace Melvidex.Mobile.Contracts
{
	public enum SpeakerState
	{
		Receiver, Speaker, Other,
		/// <summary>
		/// IsSpeaker equals Speaker (1), while NotSpeaker and Outside both equal Receiver (0).
		/// Because of this, a switch cannot list Receiver and Outside as separate cases.
		/// </summary>
		IsSpeaker = Speaker, NotSpeaker = Receiver, Outside = Receiver
	}

    public interface IWebRTCPlatformService
    {
        bool HasTriggeredAudioCall { get; set; }
        void Startup(AbsoluteLayout local,
				     string peerId,
				     bool voiceOnlyCall,
					 string channelId,
				     bool isIncommingCall,
				     bool isRemoteVideoEnabled);
        void StartCall(bool isCaller, bool muteAudio, bool muteVideo);
        void Dispose();
        void RecieveWebRTCSignal(string sdpJSON, bool isOffer, string peerId);
        void RecieveWebRTCCandidate(string sdpCandidateAttribute, int? sdpMediaIndex, string peerId);

        event EventHandler<SendSDPEventArgs> OnSendOffer;
        event EventHandler<SendCandidateEventArgs> OnSendCandidate;

        bool IsAudioMuted { get; }
        bool IsVideoMuted { get; }

        void SetConfiguration(bool muteAudio, bool muteVideo);
        void SwapCamera();
        void ChangeUIVisible(bool isVisible);
        void SetRemoteVideoMuted(bool remoteVideoMuted);
        void UpdateSpeakerPhoneState();
        void TurnOnSpeakerPhone(bool speakerphoneOn);

        event EventHandler<SpeakerStateEventArgs> SpeakerStateUpdated;
        void SetVideoMuted(bool videoMuted);
    }
}
