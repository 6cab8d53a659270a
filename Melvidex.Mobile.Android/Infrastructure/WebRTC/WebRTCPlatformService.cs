/*
 * Runs a one-to-one WebRTC call on Android. It loads native codec libraries, starts local camera
 * and microphone media through the connection manager, opens a connection to one peer, and trades
 * offers, answers and ICE candidates with the signalling layer through the OnSendOffer and
 * OnSendCandidate events and the RecieveWebRTC methods. Startup must run before StartCall, because
 * StartCall builds the connection for the peer id that Startup stored. The call settings are kept
 * in fields so that a failed link can rerun Startup and StartCall with the same arguments.
 * Speakerphone, stream volume and audio mode are set on the hosting MainActivity's AudioManager,
 * and Dispose puts them back.
 */
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using VALMEBEX.IceLink;
using VALMEBEX.IceLink.Sdp.Ice;
using Java.Lang;
using Melvidex.Infrastructure.WebRTC.Contracts;
using Melvidex.Mobile.Android;
using Melvidex.Mobile.Android.Services;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.Diagnostics;

namespace Melvidex.Infrastructure.WebRTC
{
    /// <summary>
    /// Platform side of IWebRTCPlatformService. It holds at most one live connection at a time, in
    /// _connection, plus the settings needed to rebuild it.
    /// </summary>
    public class WebRTCPlatformService : IWebRTCPlatformService
    {
        private ILogService _logger;
        /// <summary>
        /// Passed to License.SetKey at the start of every Startup call, before any media is
        /// started.
        /// </summary>
        private string IceLinkKey = "YOUR_ICELINK_LICENSE_KEY";

        /// <summary>
        /// Layout that local media renders into. It is kept so that EnableVideo and the reconnect
        /// path can restart media into the same layout.
        /// </summary>
        private AbsoluteLayout local;

        /// <summary>
        /// Resolved from DependencyService on every access. Nothing is cached, so each read looks
        /// up the current container.
        /// </summary>
        private IContainer MelvidexContainer
        {
            get
            {
                return DependencyService.Get<IContainer>();
            }
        }

        /// <summary>
        /// Resolved from the container on each access. It is used by the reconnect timeout to check
        /// whether the call screen is still up and to close it.
        /// </summary>
        private INavigationService _navigationService
        {
            get
            {
                return MelvidexContainer.Resolve<INavigationService>();
            }
        }

        // manages Connections.
        private ConnectionCollection Connections = new ConnectionCollection();
        /// <summary>
        /// The active peer connection. It is created by StartCall and closed and set to null by
        /// DisposeCall. RecieveWebRTCSignal ignores signals while it is null.
        /// </summary>
        private Connection _connection = null;
        private IConnectionManager _connectionManager;

        /// <summary>
        /// Index into the camera's list of video inputs, toggled between 0 and 1 by SwapCamera. It
        /// starts at 1, so the first swap picks input 0.
        /// </summary>
        int cameraInput = 1;
        private string _currentPeerId = null;
        private bool _inCall = false;
        private bool _audioOnlyCall = false;
        /// <summary>
        /// Static, so it is shared by every instance. ConnectionOnStateChange sets it and the
        /// 45-second reconnect timer reads it.
        /// </summary>
        public static bool IsConnected = false;

        private string _channelId;
        private bool _isIncommingCall;
        private bool _isRemoteVideoEnabled;
        private bool _isCaller;
        private bool _muteAudio;
        private bool _muteVideo;
        /// <summary>
        /// Set once a failed link has triggered a restart. On the next Connected state it makes the
        /// saved mute choices get applied again to the new local media.
        /// </summary>
        private bool isReconnecting;
        /// <summary>
        /// Reset to DateTime.MinValue by StartCall at the start of each call.
        /// </summary>
        private DateTime _packetInStartTime;
        private DateTime _packetOutStartTime;

        /// <summary>
        /// Cleared by both Dispose and DisposeCall. Nothing in this class sets it to true.
        /// </summary>
        public bool HasTriggeredAudioCall { get; set; } = false;

        /// <summary>
        /// Loads the native codec libraries before anything else uses them, then generates the
        /// connection certificate. A failed library load is logged and the constructor carries on.
        /// </summary>
        public WebRTCPlatformService(ILogService logger, IConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
            _logger = logger;
            try
            {
                Java.Lang.JavaSystem.LoadLibrary("opus");
                Java.Lang.JavaSystem.LoadLibrary("opusJNI");
                Java.Lang.JavaSystem.LoadLibrary("vpx");
                Java.Lang.JavaSystem.LoadLibrary("vpxJNI");
                // The audio processing libraries are loaded only when the device's primary ABI
                // string, in lower case, contains armeabi-v7a. Other ABIs skip them.
                if (Android.OS.Build.CpuAbi.ToLower().Contains("armeabi-v7a"))
                {
                    Java.Lang.JavaSystem.LoadLibrary("audioprocessing");
                    Java.Lang.JavaSystem.LoadLibrary("audioprocessingJNI");
                }
            }
            catch (System.Exception ex)
            {
                // Uses a logger that needs no container. After this the constructor still goes on
                // to certificate generation.
                new Mobile.Android.Services.RegistrationIntentService.NoContainerLogger().LogError("failled to LoadLibrary(): " + ex?.ToString());

            }



            // Runs once for each service instance, so every call started through this instance
            // uses the same certificate.
            GenerateCertificate();
        }

        private void GenerateCertificate()
        {
            ConnectionManager.GenerateCertificate();
        }


        #region IWebRTCPlatformService Support

        /// <summary>
        /// Saves every argument in fields so that ConnectionOnStateChange can replay this call
        /// after a failure. It then configures the connection manager and starts local media
        /// without waiting for it to finish.
        /// </summary>
        public void Startup(AbsoluteLayout local, string peerId, bool muteVideo, string channelId,bool isIncommingCall,bool isRemoteVideoEnabled)
        {
            try
            {
                _channelId = channelId;
                _isIncommingCall = isIncommingCall;
                _isRemoteVideoEnabled = isRemoteVideoEnabled;
                this.local = local;
                License.SetKey(IceLinkKey);

                _logger.LogInfo($"WebRTCPlatformService.Startup() peerId={peerId}");

                // A peer id that is still set means an earlier session was not torn down. Dispose
                // closes its connection and resets audio before the new peer is stored.
                if (_currentPeerId != null)
                {
                    Dispose();
                }

                _currentPeerId = peerId;

                _connectionManager.SessionId = _currentPeerId;
                _connectionManager.Name = "";
                _connectionManager.EnableAudioReceive = true;
                _connectionManager.EnableAudioSend = true;
                // Muting video at startup turns off video send and receive completely, not just
                // the camera image.
                _connectionManager.EnableVideoReceive = !muteVideo;
                _connectionManager.EnableVideoSend = !muteVideo;
                _connectionManager.IsRemoteVideoEnabled = isRemoteVideoEnabled;
                _connectionManager.IsVideoToBeMutedDuringInit = muteVideo;
                // Asynchronous. The continuation runs after local media has started, and only then
                // can the camera media be muted and its view hidden. The window flags below are
                // set right away and do not wait for it.
                _connectionManager.StartLocalMedia(Forms.Context, local)
                    .Then(o =>
                    {
                        if (_connectionManager.IsRemoteVideoEnabled)
                        {
                            _connectionManager.LocalCameraMedia.VideoMuted = muteVideo;
                            if (_connectionManager.LocalCameraMedia.View != null)
                            {
                                _connectionManager.LocalCameraMedia.View.Visibility = muteVideo ? ViewStates.Invisible : ViewStates.Visible;
                            }
                        }

                        // Returns a new promise so the chain can continue. Failures are only
                        // logged through the library's logger.
                        return new Promise<object>();
                    }, ex =>
                    {
                        VALMEBEX.IceLink.Log.Error("Could not start local media.", ex);
                    }).Fail(ex =>
                    {
                        VALMEBEX.IceLink.Log.Error("Could not join conference.", ex);
                    });

                ((MainActivity)Forms.Context).Window.AddFlags(WindowManagerFlags.Fullscreen | WindowManagerFlags.KeepScreenOn);
            }
            catch (System.Exception ex)
            {
                // Any exception thrown while setting up is logged and swallowed, so the caller
                // gets no error back.
                string msg = ex.Message;
                _logger.LogError("Error in Startup - " + ex.Message);
            }
        }

        /// <summary>
        /// Clears the call flags and closes the connection through DisposeCall. It then returns the
        /// hardware volume keys to the ring stream and sets the audio mode back to Normal, which
        /// undoes the InCommunication mode set by TurnOnSpeakerPhone.
        /// </summary>
        public void Dispose()
        {
            _logger.LogInfo("WebRTCPlatformService.Dispose()");
            _currentPeerId = null;
            _inCall = false;
            HasTriggeredAudioCall = false;
            _audioOnlyCall = false;
            DisposeCall();
            var activity = (MainActivity)Forms.Context;
            activity.VolumeControlStream = Android.Media.Stream.Ring;
            var audioManager = (AudioManager)activity.GetSystemService(global::Android.Content.Context.AudioService);
            audioManager.Mode = Mode.Normal;
            activity.ShouldControlMediaVolume = false;
        }

        #endregion

        #region Support for WebRTC connection

        /// <summary>
        /// Data Sent will get here
        /// </summary>
        public void RecieveWebRTCSignal(string sdpJSON, bool isOffer, string peerId)
        {
            // Parses the SDP JSON and sets its type from isOffer, because the caller says which
            // kind it is. The sender's peer id is used as the tie-breaker. Unlike candidates, the
            // peer id is not compared with the current peer here.
            try
            {
                _logger.LogDebug($"WebRTCPlatformService.RecieveWebRTCSignal() peerId={peerId} isOffer={isOffer} sdp={sdpJSON} ");

                var sd = VALMEBEX.IceLink.SessionDescription.FromJson(sdpJSON);
                sd.Type = isOffer ? VALMEBEX.IceLink.SessionDescriptionType.Offer : VALMEBEX.IceLink.SessionDescriptionType.Answer;
                sd.TieBreaker = peerId;

                if (_connection != null)
                {
                    // For an offer, the steps run in order: set the remote description, create an
                    // answer, set it as local, then send it back. An answer only needs to be set
                    // as the remote description.
                    if (sd.IsOffer)
                    {
                        _connection
                            .SetRemoteDescription(sd)
                            .Then((VALMEBEX.IceLink.SessionDescription offer) =>
                            {
                                return _connection.CreateAnswer();
                            })
                            .Then((VALMEBEX.IceLink.SessionDescription answer) =>
                            {
                                return _connection.SetLocalDescription(answer);
                            })
                            .Then((VALMEBEX.IceLink.SessionDescription answer) =>
                            {
                                var sdpString = answer.SdpMessage.ToString();
                                _logger.LogDebug($"WebRTCPlatformService.RecieveWebRTCSignal()  peerId={_connection.ExternalId}, isOffer={answer.IsOffer}, sdp={sdpString}");
                                // The answer goes back to the peer that sent the offer.
                                // answer.IsOffer is false here, so receivers can tell it is a
                                // reply.
                                FireSendOfferEvent(sdpString, peerId, answer.IsOffer);
                            });
                    }
                    else
                    {
                        _connection.SetRemoteDescription(sd);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
                _logger.LogError("Error in RecieveWebRTCSignal- " + ex.Message);
            }
        }

        /// <summary>
        /// ICE Candidates will get here
        /// </summary>
        public void RecieveWebRTCCandidate(string sdpCandidateAttribute, int? sdpMediaIndex, string peerId)
        {
            try
            {
                _logger.LogDebug($"WebRTCPlatformService.RecieveWebRTCCandidate() peerId={peerId} sdpMediaIndex={sdpMediaIndex} sdpCandidateAttribute={sdpCandidateAttribute}");

                // Only candidates from the current peer are used. Candidates that arrive before
                // Startup, or that come from another peer, are dropped without logging.
                if (_currentPeerId != null && peerId == _currentPeerId)
                {
                    // Parses the candidate attribute text into the library's attribute object,
                    // which is then paired with its media line index.
                    var candidateAttribute = VALMEBEX.IceLink.Sdp.Ice.CandidateAttribute.FromAttributeValue(sdpCandidateAttribute);
                    var candidate = new VALMEBEX.IceLink.Candidate()
                    {
                        SdpMediaIndex = sdpMediaIndex ?? (int)sdpMediaIndex,
                        SdpCandidateAttribute = candidateAttribute
                    };

                    _connection.AddRemoteCandidate(candidate);
                }
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
                _logger.LogError("Error in RecieveWebRTCCandidate - " + ex.Message);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with each local offer or answer SDP that must be sent to the peer through
        /// signalling.
        /// </summary>
        public event EventHandler<SendSDPEventArgs> OnSendOffer;

        /// <summary>
        /// Raised for each local ICE candidate, with the peer's external id, so signalling can pass
        /// it on.
        /// </summary>
        public event EventHandler<SendCandidateEventArgs> OnSendCandidate;

        // creates event for the speaker state
        public event EventHandler<SpeakerStateEventArgs> SpeakerStateUpdated;

        /// <summary>
        /// Copies the delegate into a local before the null check, so an unsubscribe made between
        /// the check and the call cannot make the call fail.
        /// </summary>
        private void FireSendOfferEvent(string sdp, string peerId, bool isOffer)
        {
            EventHandler<SendSDPEventArgs> handler = OnSendOffer;
            if (handler != null)
            {
                handler(this, new SendSDPEventArgs(sdp, peerId, isOffer));
            }
        }

        private void FireOnSendCandidateEvent(string sdpCandidateAttribute, int? sdpMediaIndex, string peerId)
        {
            EventHandler <SendCandidateEventArgs> handler = OnSendCandidate;
            if (handler != null)
            {
                handler(this, new SendCandidateEventArgs(sdpCandidateAttribute, sdpMediaIndex, peerId));
            }
        }

        #endregion

        #region Call Support

        /// <summary>
        /// Saves the caller role and mute choices for reconnection, closes any call still in
        /// progress, then builds a new connection to the peer stored by Startup. Only the caller
        /// starts the offer and answer exchange.
        /// </summary>
        public void StartCall(bool isCaller, bool muteAudio, bool muteVideo)
        {
            try
            {
                //  No active calls/previous button press work around: ensure coe is not left connected. This would happen if multiple
                //  hang up button were pressed.
                _isCaller = isCaller;
                _muteAudio = muteAudio;
                _muteVideo = muteVideo;
                if (_inCall)
                {
                    DisposeCall();
                }

                // Both times are set to DateTime.MinValue at the start of each call.
                _packetInStartTime = new DateTime();
                _packetOutStartTime = new DateTime();
                _inCall = true;
                _audioOnlyCall = muteVideo;
                // The speakerphone follows whether remote video is on: the speaker for video
                // calls, the earpiece for audio only.
                if (!_connectionManager.IsRemoteVideoEnabled)
                {
                    TurnOnSpeakerPhone(false);
                }
                else
                {
                    TurnOnSpeakerPhone(true);
                }


                _connection = _connectionManager.CreateConnection(_currentPeerId);

                // The callee creates no offer. It answers when the peer's offer arrives in
                // RecieveWebRTCSignal.
                if (isCaller)
                {
                    _connection
                        .CreateOffer()
                        .Then((VALMEBEX.IceLink.SessionDescription offer) =>
                        {
                            return _connection.SetLocalDescription(offer);
                        })
                        .Then((VALMEBEX.IceLink.SessionDescription offer) =>
                        {
                            var sdp = offer.SdpMessage;
                            _logger.LogDebug($"WebRTCPlatformService.SendOfferAnswer() sdp={sdp} peerId={_currentPeerId}, isOffer={offer.IsOffer}");
                            // The connection's external id is sent as the peer id. The local
                            // description must be set before the SDP is sent.
                            FireSendOfferEvent(sdp.ToString(), _connection.ExternalId, offer.IsOffer);
                        });
                }

                // Every local ICE candidate the connection finds is sent on through
                // OnSendCandidate, tagged with the connection's external id.
                _connection.OnLocalCandidate += (c, candidate) =>
                {
                    _logger.LogDebug($"WebRTCPlatformService.SendCandidate() SdpCandidateAttribute={candidate.SdpCandidateAttribute.ToString()} SdpMediaIndex={candidate.SdpMediaIndex} peerId={c.ExternalId}");
                    FireOnSendCandidateEvent(candidate.SdpCandidateAttribute.ToString(), candidate.SdpMediaIndex, c.ExternalId);
                };

                _connection.OnStateChange += ConnectionOnStateChange;
                // Adds the connection to the shared collection. DisposeCall closes it but does not
                // remove it from the collection.
                Connections.Add(_connection);
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
                _logger.LogError("Error in StartCall - " + ex.Message);
            }
        }

        /// <summary>
        /// Only the Connected and Failed states are handled. Failed restarts the whole session on
        /// the main thread and starts a one-time 45-second check that ends the call if the link has
        /// not come back by then.
        /// </summary>
        private void ConnectionOnStateChange(Connection connection)
        {
            if (connection.State == ConnectionState.Connected)
            {
                IsConnected = true;
                if(isReconnecting){
                    isReconnecting = false;
                    // After a reconnect the new local media starts unmuted, so the saved audio and
                    // video mute choices are applied again here.
                    SetConfiguration(_muteAudio, _muteVideo);
                }
            }
            else if (connection.State == ConnectionState.Failed)
            {
                _logger.LogDebug($"Link to peer is failed.");
                IsConnected = false;

                // The arguments are read before Startup runs, so the saved peer id reaches it even
                // though Startup's Dispose clears _currentPeerId. That Dispose also closes the
                // failed connection before StartCall makes a new one.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Startup(this.local,this._currentPeerId,this._muteVideo,this._channelId,this._isIncommingCall,this._isRemoteVideoEnabled);
                    StartCall(this._isCaller,this._muteAudio,this._muteVideo);
                    isReconnecting = true;
                });
                // Returning false makes this timer fire only once. If IsConnected is still false
                // after 45 seconds while the navigation service reports a call, the call is ended.
                Device.StartTimer(TimeSpan.FromSeconds(45), ()=>
                {
                    if (!IsConnected && _navigationService.IsInCall)
                    {
                        // Asks the hub to hang up without waiting for it. It then disposes
                        // locally, hides the call screen on the main thread and shows a toast.
                        DependencyService.Get<IContainer>().Resolve<IWebRTCHub>().HangUp().ConfigureAwait(false);
                        Dispose();
                        Device.BeginInvokeOnMainThread(()=>{
                            _navigationService.HideWebRTCCallIfVisible();
                        });
                        _navigationService.ShowToast("Call failed due to unkown reason. Please try again.", "", "");
                    }
                    return false;
                });
            }
        }

        /// <summary>
        /// Copies the delegate into a local before checking it, like the other event raisers.
        /// </summary>
        private void InvokeSpeakerStateUpdated(SpeakerState speakerState)
        {
            EventHandler<SpeakerStateEventArgs> handler = SpeakerStateUpdated;
            if (handler != null)
            {
                handler(this, new SpeakerStateEventArgs(speakerState));
            }
        }

        /// <summary>
        /// Triggers the speaker state update which will check whether or not
        /// audio is allowed to work in speaker.
        /// </summary>
        public void UpdateSpeakerPhoneState()
        {
            try
            {
                // Reads the AudioManager's speakerphone flag and raises SpeakerStateUpdated with
                // the matching state.
                if (IsCurrentlySpeaker())
                {
                    InvokeSpeakerStateUpdated(SpeakerState.IsSpeaker);
                }
                else
                {
                    InvokeSpeakerStateUpdated(SpeakerState.NotSpeaker);
                }
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
                _logger.LogFatal("Error in Updatespeakerphonestate - " + ex.Message, ex);
            }
        }

        /// <summary>
        /// This is where the speaker switches on and off. It also
        /// triggers the check for whether the volume is muted.
        /// </summary>
        /// <param name="speakerphoneOn"></param>
        public void TurnOnSpeakerPhone(bool speakerphoneOn)
        {
            // Speakerphone on uses the Music stream and lets the activity control media volume.
            // Off uses the VoiceCall stream.
            try
            {
                var activity = (MainActivity)Forms.Context;
                activity.ShouldControlMediaVolume = speakerphoneOn;
                var stream = speakerphoneOn ? Android.Media.Stream.Music : Android.Media.Stream.VoiceCall;
                AudioManager audioMgr = (AudioManager)activity.GetSystemService(global::Android.Content.Context.AudioService);
                // A silent stream is raised to 70% of its maximum. For example, a maximum of 15
                // gives (int)10.5, which is 10. The flags value 0 means no volume UI is shown.
                if (audioMgr.GetStreamVolume(stream) == 0)
                {
                    int newVolume = (int)(0.7 * audioMgr.GetStreamMaxVolume(stream));
                    audioMgr.SetStreamVolume(stream, newVolume, 0);
                }
                // The mode is set to InCommunication before the speakerphone is switched.
                // Afterwards the speaker state event reports the result.
                audioMgr.Mode = Mode.InCommunication;
                audioMgr.SpeakerphoneOn = speakerphoneOn;
                UpdateSpeakerPhoneState();
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
                _logger.LogFatal("Error in TurnOnSpeakerPhone - " + ex.Message, ex);
            }
        }

		/// <summary>
		/// Check to see whether or not the speaker is toggled on.
		/// </summary>
		/// <returns></returns>
        private bool IsCurrentlySpeaker()
        {
            // Also sets the audio mode to InCommunication as a side effect on every check.
            var activity = (MainActivity)Forms.Context;
            AudioManager audioMgr = (AudioManager)activity.GetSystemService(global::Android.Content.Context.AudioService);
            audioMgr.Mode = Mode.InCommunication;
            return audioMgr.SpeakerphoneOn;
        }

        void _conference_OnUnhandledException(UnhandledExceptionArgs e)
        {
            // Logs unhandled exceptions from the WebRTC library at fatal level.
            _logger.LogFatal("WebRTC Conference UnhandledException", e.Exception);
        }

        private void DisposeCall()
        {
            // Clears the call state and any audio mute that was waiting to be applied during
            // startup. It then closes the connection and sets it to null. Unlike Dispose, it does
            // not change the AudioManager mode.
            _currentPeerId = null;
            _inCall = false;
            HasTriggeredAudioCall = false;
            _connectionManager.IsAudioToBeMutedDuringInit = false;
            if (_connection != null)
            {
                _connection.Close();
                _connection = null;
            }
            MainActivity mActivity = (MainActivity)Forms.Context;
            mActivity.VolumeControlStream = Android.Media.Stream.Ring;
            mActivity.ShouldControlMediaVolume = false;
        }

        #endregion

        public void SetRemoteVideoMuted(bool remoteVideoMuted)
        {
            // An action that is built and run at once, on the calling thread. It only turns remote
            // video on: when remoteVideoMuted is true, nothing changes.
            new Action(() =>
            {
                if (_connectionManager != null && _connectionManager.RemoteMedias != null && _connectionManager.RemoteMedias?.FirstOrDefault() != null)
				{
					foreach (var comp in _connectionManager.RemoteMedias.Values)
					{
						// Acts only on media whose video is muted while unmuting was asked for. It
						// shows the view, marks remote video as enabled and clears the mute flag.
						if (comp != null && comp.VideoMuted && !remoteVideoMuted)
                        {
                            if(comp is RemoteMedia && (comp as RemoteMedia).View != null)
                                (comp as RemoteMedia).View.Visibility = Android.Views.ViewStates.Visible;
                            _connectionManager.IsRemoteVideoEnabled = true;
						    comp.VideoMuted = remoteVideoMuted;
                        }
					}
                }
            })();
        }

        /// <summary>
        /// False when there is no local camera media yet.
        /// </summary>
        public bool IsAudioMuted
        {
            get
            {
                return
                    _connectionManager.LocalCameraMedia != null &&
                    _connectionManager.LocalCameraMedia.AudioMuted;
            }
        }

        /// <summary>
        /// False when there is no local camera media yet.
        /// </summary>
        public bool IsVideoMuted
        {
            get
            {
                return
                    _connectionManager.LocalCameraMedia != null &&
                    _connectionManager.LocalCameraMedia.VideoMuted;
            }
        }

        public void SetConfiguration(bool muteAudio, bool muteVideo)
        {
            // Runs on the main thread. If local media exists, both mute flags are applied now and
            // any pending audio mute is cleared. If not, only the audio choice is saved, for the
            // connection manager to apply during startup.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (_connectionManager.LocalCameraMedia != null)
                {
                    _connectionManager.LocalCameraMedia.AudioMuted = muteAudio;
                    _connectionManager.LocalCameraMedia.VideoMuted = muteVideo;
                    _connectionManager.IsAudioToBeMutedDuringInit = false;
                } else
                {
                    _connectionManager.IsAudioToBeMutedDuringInit = muteAudio;
                }
            });
        }

        public void SwapCamera()
        {
            // Does nothing before local media exists. The index is toggled before the inputs are
            // fetched, so it stays toggled even if fetching or switching fails.
            if (_connectionManager.LocalCameraMedia != null)
            {
                cameraInput = cameraInput == 0 ? 1 : 0;
                _connectionManager.LocalCameraMedia
                    .GetVideoSourceInputs()
                    .Then(inputs => {
                        Console.WriteLine("retrieved video inputs");
                        // Picks the input at the new index. For example, going from 1 to 0 selects
                        // inputs[0]. The result is only written to the console.
                        _connectionManager.LocalCameraMedia.ChangeVideoSourceInput(inputs[cameraInput])
                            .Then(result => {
                                Console.WriteLine("changed video input");
                            })
                            .Fail(ex => {
                                Console.WriteLine("failed to change video input");
                            });
                    })
                    .Fail(ex => {
                        Console.WriteLine("failed to retrieve video inputs");
                    });
            }
        }

        public void ChangeUIVisible(bool isVisible)
        {
            //Not used
        }

        public void SetVideoMuted(bool videoMuted)
        {
            // Runs on the main thread. It sets the camera's video mute flag, then hides or shows
            // the local view if there is one. Without a view it only logs.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (_connectionManager != null && _connectionManager.LocalCameraMedia != null )
                    {
                        _connectionManager.LocalCameraMedia.VideoMuted = videoMuted;

                        var view = _connectionManager.LocalCameraMedia.GetView();
                        if (view != null)
                        {
                            if (videoMuted)
                            {
                                _logger.LogDebug("Video on local has been muted.");
                                view.Visibility = ViewStates.Invisible;
                            }
                            else
                            {
                                _logger.LogDebug("Video on local has been unmuted.");
                                view.Visibility = ViewStates.Visible;
                            }
                        }
                        else
                        {
                            if (_connectionManager.LocalCameraMedia.VideoDisabled)
                            {
                                _logger.LogDebug("Video on local has been muted.");
                            }
                            else
                            {
                                if (_connectionManager.LocalCameraMedia.VideoDisabled)
                                {
                                    _logger.LogDebug("Video on local has been found disabled.");
                                    EnableVideo();
                                }
                                _logger.LogDebug("Unmuting local camera view.");
                            }
                        }
                    }
                }
                catch (System.ObjectDisposedException ex)
                {
                    // Only ObjectDisposedException is caught here, and it is logged at debug
                    // level. Any other exception is not handled inside this action.
                    VALMEBEX.IceLink.Log.Debug("Inside SetVideoMuted. Error: " + ex.Message);
                }
            });
        }

        public void EnableVideo()
        {
            // Acts only when local media exists and its video is disabled. It turns video send and
            // receive on and restarts local media into the saved layout.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (_connectionManager != null && _connectionManager.LocalCameraMedia != null && _connectionManager.LocalCameraMedia.VideoDisabled)
				{
					_connectionManager.EnableVideoReceive = true;
					_connectionManager.EnableVideoSend = true;
					_connectionManager.StartLocalMedia(Forms.Context, local)
						.Then(o =>
						{
							return new Promise<object>();
						}, ex =>
						{
							VALMEBEX.IceLink.Log.Error("Could not start local media.", ex);
						}).Fail(ex =>
						{
							VALMEBEX.IceLink.Log.Error("Could not join conference.", ex);
						});
				}
            });
        }
    }
}
