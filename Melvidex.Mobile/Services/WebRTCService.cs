/*
 * Connects a SignalR hub with a platform WebRTC layer for one-to-one calls. SDP offers and answers
 * and ICE candidates raised by the platform service are wrapped as JSON and sent through the hub
 * to a peer connection id. Incoming signals arrive as subscribed events and are parsed back into
 * calls on the platform service. Call lifecycle events drive teardown, remote video muting and the
 * incoming-call screen. Subscribe must run before any hub event reaches this class, and
 * UnSubscribeEvents reverses it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.DeviceInfo;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Services.SignalR;
using Xamarin.Forms;

namespace Melvidex.Mobile.Services
{
    public class WebRTCService : IWebRTCService
    {
        readonly IWebRTCHub _hub;
        readonly IEventSubscriber _eventSubscriber;
        readonly INavigationService _navigationService;
        IWebRTCPlatformService _webRTCPlatformService;
        private readonly ILogService _logger;
        /// <summary>
        /// Guards Subscribe and UnSubscribeEvents so repeated calls neither register handlers twice
        /// nor unsubscribe when nothing is registered.
        /// </summary>
        private bool _isEventsRegistered = false;
        
        public WebRTCService(
            IWebRTCHub hub, 
            IEventSubscriber eventSubscriber,
            INavigationService navigationService, 
            IWebRTCPlatformService webRTCPlatformService, ILogService logger)
        {
            _hub = hub;
            _eventSubscriber = eventSubscriber;
            _navigationService = navigationService;
            _webRTCPlatformService = webRTCPlatformService;
            _logger = logger;

            // These are wired in the constructor, so outgoing signals are relayed even before
            // Subscribe has been called.
            _webRTCPlatformService.OnSendOffer += _webRTCPlatformService_OnSendOffer;
            _webRTCPlatformService.OnSendCandidate += _webRTCPlatformService_OnSendCandidate;
            
            // Gives the navigation service a reference back to this instance.
            _navigationService.SetWebRTC(this);
        }

        public void Subscribe()
        {
            if (!_isEventsRegistered)
            {
                _eventSubscriber.SubscribesTo<WebRTCReceiveSignalEvent, WebRTCReceiveSignalEventInfo>(this, HandleWebRTCReceiveSignalEvent);
                _eventSubscriber.SubscribesTo<CallEndedEvent, CallEndedEventInfo>(this, HandleCallEndedEvent);
                _eventSubscriber.SubscribesTo<CallAcceptedEvent, UserInCall>(this, HandleCallAcceptedEvent);
                _eventSubscriber.SubscribesTo<CallDeclinedEvent, CallDeclinedEventInfo>(this, HandleCallDeclinedEvent);
                _eventSubscriber.SubscribesTo<ParticipantConfigurationChangedEvent, UserInCall>(this,
                    HandleParticipantConfigurationChangedEvent);
                _eventSubscriber.SubscribesTo<IncomingCallEvent, UserInCall>(this, HandleIncomingCallEvent);
                _isEventsRegistered = true;
            }
        }

        /// <summary>
        /// Sends the JSON payload {"sdp":{"type":&lt;type&gt;,"sdp":&lt;raw SDP&gt;}}, taking the
        /// type from a MelvidexSDPMessage built from the SDP and the IsOffer flag.
        /// </summary>
        private void _webRTCPlatformService_OnSendOffer(object sender, SendSDPEventArgs e)
        {
            var melvidexSdpMessage = new MelvidexSDPMessage(e.SDP, e.IsOffer);
            var sdp = JsonConvert.SerializeObject(melvidexSdpMessage.sdp);
            var sdpObject = new Dictionary<string, object>()
            {
                { "type", melvidexSdpMessage.sdp.type }, { "sdp", e.SDP }
            };
            var message = JsonConvert.SerializeObject(new Dictionary<string, object>() { { "sdp", sdpObject } });
            SendWebRTCSignal(message, e.PeerId);
        }

        private void _webRTCPlatformService_OnSendCandidate(object sender, SendCandidateEventArgs e)
        {
            string candidateMessage;
            // Strips a leading "a=" regardless of case, so "a=candidate:1 1 udp ..." becomes
            // "candidate:1 1 udp ..."; null, empty or whitespace values pass through unchanged.
            var sdpCandidateAttribute = !string.IsNullOrWhiteSpace(e.SdpCandidateAttribute) && e.SdpCandidateAttribute.StartsWith("a=", StringComparison.OrdinalIgnoreCase)
                ? e.SdpCandidateAttribute.Substring(2)
                : e.SdpCandidateAttribute;
            // With no media line index, the message type without a line index is serialized
            // instead.
            if (!e.SdpMediaIndex.HasValue)
            {
                candidateMessage = JsonConvert.SerializeObject(new MelvidexCandidateMessageNoLineIndex(sdpCandidateAttribute));
            }
            else
            {
                candidateMessage = JsonConvert.SerializeObject(new MelvidexCandidateMessage(sdpCandidateAttribute, e.SdpMediaIndex.Value));
            }

            SendWebRTCSignal(candidateMessage, e.PeerId);
        }

        public async Task SendWebRTCSignal(string signal, string connectionId)
        {
            await _hub.SendWebRTCSignal(signal, connectionId);
        }

        private void HandleWebRTCReceiveSignalEvent(WebRTCReceiveSignalEventInfo info)
        {
            _logger.LogDebug($"HandleWebRTCReceiveSignalEvent() info.CallingUser={info.CallingUser} info.Data={info.Data}");
            if (info.Data == null)
            {
                _logger.LogError("HandleWebRTCReceiveSignalEvent() info.Data == null");
                return;
            }

            // Expects a top-level object holding either an "sdp" or a "candidate" entry; only the
            // first match is handled, with "sdp" checked first.
            var o = JObject.Parse(info.Data).ToObject<Dictionary<string, object>>();

            if (o.ContainsKey("sdp"))
            {
                // Round-tripping through ToString and JObject.Parse accepts the nested value
                // whether it arrived as a JSON object or as a JSON string.
                var o2 = JObject.Parse(o["sdp"].ToString()).ToObject<Dictionary<string, object>>();
                // Only the exact, case-sensitive type "offer" counts as an offer; "answer" or any
                // other value is passed as false.
                var isOffer = o2["type"].ToString() == "offer";
                // Duplicates the raw SDP under "sdpMessage" while keeping "sdp", and the whole
                // dictionary is re-serialized for the platform service.
                o2["sdpMessage"] = o2["sdp"].ToString();
                var sdpMessage = JsonConvert.SerializeObject(o2, Formatting.Indented);
                _webRTCPlatformService.RecieveWebRTCSignal(sdpMessage, isOffer, info.CallingUser);
            }
            else if (o.ContainsKey("candidate"))
            {
                var candidateRaw = JObject.Parse(o["candidate"].ToString()).ToObject<Dictionary<string, object>>();
                // The line index is optional: "0" becomes 0, while a missing key or a non-numeric
                // value such as "x" leaves lineIndex null.
                var sdpMLineIndex = candidateRaw.ContainsKey("sdpMLineIndex") ? candidateRaw["sdpMLineIndex"].ToString() : null;
                int? lineIndex = null;
                if (!string.IsNullOrEmpty(sdpMLineIndex))
                {
                    int lineIndexTemp;
                    if (int.TryParse(sdpMLineIndex, out lineIndexTemp))
                    {
                        lineIndex = lineIndexTemp;
                    }
                }
                // A candidate object without a "candidate" key throws KeyNotFoundException here.
                _webRTCPlatformService.RecieveWebRTCCandidate(candidateRaw["candidate"].ToString(), lineIndex, info.CallingUser);
            }
            else
            {
                _logger.LogError($"HandleWebRTCReceiveSignalEvent() no tag sdp or candidate in JSON");
            }
        }

        /// <summary>
        /// Both a remote end and a decline tear the call down through the same path.
        /// </summary>
        private void HandleCallEndedEvent(CallEndedEventInfo info)
        {
            DisposeCall();
        }

        private void HandleCallAcceptedEvent(UserInCall userInCall)
        {
            // The remote video is shown muted whenever the peer joined with video disabled.
            _webRTCPlatformService.SetRemoteVideoMuted(!userInCall.VideoEnabled);
        }

        private void HandleParticipantConfigurationChangedEvent(UserInCall userInCall)
        {
            _webRTCPlatformService.SetRemoteVideoMuted(!userInCall.VideoEnabled);
        }
        
        private void HandleCallDeclinedEvent(CallDeclinedEventInfo info)
        {
            DisposeCall();
        }
        
        private void HandleIncomingCallEvent(UserInCall userInCall)
        {
            // The second argument is the voice-only flag, derived as the negation of VideoEnabled.
            _navigationService.ShowWebRTCCallIncoming(userInCall, !userInCall.VideoEnabled);
        }

        public async Task CallUser(Guid userId, bool isVoiceOnly)
        {
            if (isVoiceOnly)
            {
                // HasTriggeredAudioCall is only ever set, to true, here; OnCallAccepted later
                // reads it to decide whether video is enabled.
                _webRTCPlatformService.HasTriggeredAudioCall = true;
            }
            _hub.CallUser(userId, isVoiceOnly).ConfigureAwait(false);
        }

        public async Task HangUp()
        {
            _hub.HangUp().ConfigureAwait(false);
            DisposeCall();
        }

        public async Task SetConfiguration(bool muteAudio, bool muteVideo)
        {
            _hub.SetConfiguration(muteAudio, muteVideo).ConfigureAwait(false);
            _webRTCPlatformService.SetConfiguration(muteAudio, muteVideo);
        }
        
        /// <summary>
        /// Answering path: unlike OnCallAccepted, Startup receives true and StartCall receives
        /// false as their first arguments.
        /// </summary>
        public async Task AcceptCall(UserInCall userInCall, AbsoluteLayout webRTCView, bool muteVideo)
        {
            if (_hub != null)
            {
                // ChannelId is filled from Id before the platform service is started.
                userInCall.ChannelId = userInCall.Id.ToString();

                _logger.LogDebug("Call accepted and video was enabled? - " + userInCall.VideoEnabled);
                _webRTCPlatformService.Startup(webRTCView, userInCall.Connection, muteVideo, userInCall.Id.ToString(), true, userInCall.VideoEnabled);
                _webRTCPlatformService.StartCall(false, false, muteVideo);
                // The hub learns of the answer only after the platform service is started and the
                // call begun, so signals that follow the answer find it set up.
                await _hub.AnswerCall(true, userInCall.Id);
            }
        }
        
        /// <summary>
        /// Hangs up through the hub only, with no DisposeCall; local teardown is left to
        /// HandleCallEndedEvent or ClearCall.
        /// </summary>
        public async Task EndStartedCall()
        {
            _hub.HangUp();
        }

        public async Task DeclineCall(UserInCall userInCall)
        {
            // A null userInCall skips the hub answer, but the local call is still disposed.
            if (userInCall != null)
            {
                _hub.AnswerCall(false, userInCall.Id).ConfigureAwait(false);
            }
            DisposeCall();
        }
        
        public async Task SwapCamera()
        {
            _webRTCPlatformService.SwapCamera();
        }
        
        public void ChangeUIVisible(bool isVisible)
        {
            _webRTCPlatformService.ChangeUIVisible(isVisible);
        }

        public async Task OnCallAccepted(UserInCall userInCall, AbsoluteLayout webRTCView, bool muteVideo)
        { 
            // Marshalled to the main thread because Startup receives the AbsoluteLayout view.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Overwrites the caller's VideoEnabled: true unless CallUser marked this as an
                // audio call.
                userInCall.VideoEnabled = !_webRTCPlatformService.HasTriggeredAudioCall;
                _webRTCPlatformService.Startup(webRTCView, userInCall.Connection, muteVideo, userInCall.Id.ToString(), false, userInCall.VideoEnabled);
                _webRTCPlatformService.StartCall(true, false, muteVideo);
            });
        }

        private void DisposeCall()
        {
            // The platform service is disposed first, and hiding the call screen is queued
            // afterwards on the main thread.
            _webRTCPlatformService.Dispose();
            Device.BeginInvokeOnMainThread(() =>
            {
                _navigationService.HideWebRTCCallIfVisible();
            });
        }
        
        public void ClearCall()
        {
            DisposeCall();
        }

        public void UnSubscribeEvents()
        {
            if (_isEventsRegistered)
            {
                // Mirrors the six registrations in Subscribe, one Unsubscribe per event type.
                _eventSubscriber.Unsubscribe<WebRTCReceiveSignalEvent>(this);
                _eventSubscriber.Unsubscribe<CallEndedEvent>(this);
                _eventSubscriber.Unsubscribe<CallAcceptedEvent>(this);
                _eventSubscriber.Unsubscribe<CallDeclinedEvent>(this);
                _eventSubscriber.Unsubscribe<ParticipantConfigurationChangedEvent>(this);
                _eventSubscriber.Unsubscribe<IncomingCallEvent>(this);
                _isEventsRegistered = false;
            }
        }
    }
}
