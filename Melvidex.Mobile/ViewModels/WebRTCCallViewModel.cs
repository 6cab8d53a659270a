/*
 * Drives the screen for one audio or video call, from setup to teardown. Init starts the call and,
 * for outgoing calls, places it through the WebRTC service. After that, subscriber events
 * (accepted, declined, ended, incoming, participant changes) and user actions (accept, mute,
 * speaker, hang up) update bindable flags and forward commands to the WebRTC and platform
 * services. Once a call starts, a 200 ms self-rescheduling loop refreshes the elapsed time, and a
 * 3-second timer hides the in-call controls, which a tap shows again. Dispose stops the ringtone,
 * the hide timer and the subscriptions, ends the time loop and clears the call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.Services.SignalR;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class WebRTCCallViewModel : MelvidexBaseViewModel
    {
        private IEventSubscriber _eventSubscriber;
        private IWebRTCService _webRTCService;
        private IWebRTCPlatformService _webRTCPlatformService;
        private ICurrentUser _currentUser;
        private IAudioService _audioService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Video container handed to the service when the other side accepts an outgoing call;
        /// stays null unless SetWebRTCView is called.
        /// </summary>
        private AbsoluteLayout _container;
        private readonly IUrlService _urlService;
        private string _theirName;
        private Guid _theirId;

        public const string CallersAvatarLargePropertyName = "CallersAvatarLarge";
        public const string CallersAvatarSmallPropertyName = "CallersAvatarSmall";

        private bool _isIncoming;
        private bool _isOutgoing;
        public const string IsCallPropertyName = "IsCall";
        private bool _isCalling;
        public const string IsCallingPropertyName = "IsCalling";
        private bool _isAudioMuted;
        private const string IsAudioNotMutedPropertyName = "IsAudioNotMuted";
        private bool _remoteMutedAudio;
        private bool _remoteMutedVideo;
        private bool _isRemoteVideoMuteIconToBeShown;
        private bool _isVideoMuted;
        private const string IsVideoNotMutedPropertyName = "IsVideoNotMuted";
        private bool _isVoiceOnlyCall;
        private const string IsNotVoiceOnlyCallPropertyName = "IsNotVoiceOnlyCall";
        private string VoiceOnlyCallColumnWidthPropertyName = "VoiceOnlyCallColumnWidth";
        private bool _isCallUIVisible;
        private bool _isSpeakerPhone;
        private const string IsNotSpeakerPhonePropertyName = "IsNotSpeakerPhone";
        private bool _isOtherSpeaker;
        private const string IsNotOtherSpeakerPropertyName = "IsNotOtherSpeaker";

        private DateTime _callStartTime;
        /// <summary>
        /// How long, in milliseconds, the in-call controls stay visible after they were last shown.
        /// </summary>
        private const int UITimeMillisecond = 3000;
        /// <summary>
        /// Shown until the call timer first ticks.
        /// </summary>
        private string _timeInCall = "00:00";
        /// <summary>
        /// Set by Dispose; the call timer loop and the pending hide of the controls check it so
        /// they stop acting once the screen is gone.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Sets the container that we pass to the service for the video container.
        /// </summary>
        /// <param name="container"></param>
        public void SetWebRTCView(AbsoluteLayout container)
        {
            // HandleCallAcceptedEvent passes this container to the service, so it must be set
            // before the other side accepts an outgoing call.
            _container = container;
        }

        /// <summary>
        /// Set by Init only for incoming calls; AcceptCall and DeclineCall pass it to the service.
        /// </summary>
        public UserInCall UserInCall { get; private set; }

        public string TheirName
        {
            get { return _theirName; }
            set
            {
                _theirName = value;
                RaisePropertyChanged("TheirName");
            }
        }

        public Guid TheirId
        {
            get { return _theirId; }
            set
            {
                _theirId = value;
                RaisePropertyChanged("TheirId");
                // Both avatar URLs are computed from TheirId, so bindings must be told they
                // changed too.
                RaisePropertyChanged(CallersAvatarLargePropertyName);
                RaisePropertyChanged(CallersAvatarSmallPropertyName);
            }
        }

        public string CallersAvatarLarge => UrlService.GetUserAvatar(TheirId, 105);
        public string CallersAvatarSmall => UrlService.GetUserAvatar(TheirId, 60);

        public string MyAvatar => UrlService.GetUserAvatar(_currentUser.UserId, 225);

        /// <summary>
        /// If this is an incoming call.
        /// </summary>
        public bool IsIncoming
        {
            get { return _isIncoming; }
            set
            {
                _isIncoming = value;
                RaisePropertyChanged("IsIncoming");
                RaisePropertyChanged(IsCallPropertyName);
            }
        }

        /// <summary>
        /// If this is an outgoing call.
        /// </summary>
        public bool IsOutgoing
        {
            get { return _isOutgoing; }
            set
            {
                _isOutgoing = value;
                RaisePropertyChanged("IsOutgoing");
                RaisePropertyChanged(IsCallPropertyName);
            }
        }

        /// <summary>
        /// Iff not incoming or outgoing.
        /// </summary>
        public bool IsCall => !_isIncoming && !_isOutgoing;


        /// <summary>
        /// If this is a call
        /// </summary>
        public bool IsCalling
        {
            get { return _isCalling; }
            set
            {
                _isCalling = value;
            }
        }

        public bool IsAudioMuted
        {
            get { return _isAudioMuted; }
            set
            {
                _isAudioMuted = value;
                RaisePropertyChanged("IsAudioMuted");
                RaisePropertyChanged(IsAudioNotMutedPropertyName);
            }
        }

        public bool IsAudioNotMuted => !_isAudioMuted;

        public bool RemoteMutedAudio
        {
            get { return _remoteMutedAudio; }
            set
            {
                _remoteMutedAudio = value;
                RaisePropertyChanged("RemoteMutedAudio");
            }
        }

        public bool RemoteMutedVideo
        {
            get { return _remoteMutedVideo; }
            set
            {
                _remoteMutedVideo = value;
                // Mirrors the remote video mute into the icon flag; for voice-only calls that
                // setter drops the value.
                IsRemoteVideoMuteIconToBeShown = RemoteMutedVideo;
                RaisePropertyChanged("RemoteMutedVideo");
            }
        }
        public bool IsRemoteVideoMuteIconToBeShown
        {
            get { return _isRemoteVideoMuteIconToBeShown; }
            set
            {
                // For voice-only calls the value is dropped with no notification, so the flag
                // keeps what it held before, false by default.
                if (!IsVoiceOnlyCall)
                {
                    _isRemoteVideoMuteIconToBeShown = value;
                    RaisePropertyChanged("IsRemoteVideoMuteIconToBeShown");
                }
            }
        }
        public bool IsVideoMuted
        {
            get { return _isVideoMuted; }
            set
            {
                _isVideoMuted = value;
                RaisePropertyChanged("IsVideoMuted");
                RaisePropertyChanged(IsVideoNotMutedPropertyName);
            }
        }

        public bool IsVideoNotMuted => !_isVideoMuted;

        public bool IsVoiceOnlyCall
        {
            get { return _isVoiceOnlyCall; }
            set
            {
                _isVoiceOnlyCall = value;
                RaisePropertyChanged("IsVoiceOnlyCall");
                RaisePropertyChanged(IsNotVoiceOnlyCallPropertyName);
                // The column width is derived from this flag, so bindings must re-read it as well.
                RaisePropertyChanged(VoiceOnlyCallColumnWidthPropertyName);
            }
        }

        public bool IsNotVoiceOnlyCall => !_isVoiceOnlyCall;

        public GridLength VoiceOnlyCallColumnWidth
        {
            get
            {
                // Video calls collapse the column to zero width; voice-only calls give it a star
                // size so it takes the free space.
                if (!IsVoiceOnlyCall)
                {
                    return new GridLength(0);
                }
                return new GridLength(1, GridUnitType.Star);
            }
        }

        public string TimeInCall
        {
            get { return _timeInCall; }
            set
            {
                _timeInCall = value;
                RaisePropertyChanged("TimeInCall");
            }
        }

        public bool IsCallAccepted { get; set; }

        public bool IsCallUIVisible
        {
            get { return _isCallUIVisible; }
            set
            {
                _isCallUIVisible = value;
                RaisePropertyChanged("IsCallUIVisible");
            }
        }

        public bool IsSpeakerPhone
        {
            get { return _isSpeakerPhone; }
            set
            {
                _isSpeakerPhone = value;
                RaisePropertyChanged("IsSpeakerPhone");
                RaisePropertyChanged(IsNotSpeakerPhonePropertyName);
            }
        }

        public bool IsNotSpeakerPhone => !_isSpeakerPhone;

        public bool IsOtherSpeaker
        {
            get { return _isOtherSpeaker; }
            set
            {
                _isOtherSpeaker = value;
                RaisePropertyChanged("IsOtherSpeaker");
                RaisePropertyChanged(IsNotOtherSpeakerPropertyName);
            }
        }

        public bool IsNotOtherSpeaker => !_isOtherSpeaker;

        public WebRTCCallViewModel(
            IEventSubscriber eventSubscriber,
            IWebRTCService webRTCService,
            IWebRTCPlatformService webRTCPlatformService,
            ICurrentUser currentUser,
            INavigationService navigationService,
            IAudioService audioService,
            IUrlService urlService
        )
        {
            _urlService = urlService;
            _eventSubscriber = eventSubscriber;
            _webRTCService = webRTCService;
            _webRTCPlatformService = webRTCPlatformService;
            _currentUser = currentUser;
            _audioService = audioService;
            _navigationService = navigationService;

            // Subscribes during construction so call events are handled from the start; Dispose
            // undoes this with Unsubscribe(this).
            Subscribe();

            _webRTCPlatformService.SpeakerStateUpdated += _webRTCPlatformService_SpeakerStateUpdated;
        }

        private void _webRTCPlatformService_SpeakerStateUpdated(object sender, Contracts.SpeakerStateEventArgs e)
        {
            // Speaker sets only the speakerphone flag, Outside clears both flags, and any other
            // reported state sets IsOtherSpeaker instead.
            if (e.State == Contracts.SpeakerState.Speaker)
            {
                IsSpeakerPhone = true;
                IsOtherSpeaker = false;
            }
            else if (e.State == Contracts.SpeakerState.Outside)
            {
                IsSpeakerPhone = false;
                IsOtherSpeaker = false;
            }
            else
            {
                IsSpeakerPhone = false;
                IsOtherSpeaker = true;
            }
        }

        public void Init(bool isIncoming, UserInCall userInCall, Guid theirUserId, string theirName, bool voiceOnlyCall)
        {
            IsCalling = true;
            IsIncoming = isIncoming;
            IsOutgoing = !isIncoming;
            IsVoiceOnlyCall = voiceOnlyCall;
            // Video calls start with the speakerphone flag on and voice-only calls with it off;
            // this sets only the flag and does not call TurnOnSpeakerPhone.
            IsSpeakerPhone = !voiceOnlyCall;
            // Incoming calls take the caller from userInCall, which must not be null here, and
            // ignore theirUserId and theirName. Outgoing calls use those parameters and leave
            // UserInCall unset.
            if (isIncoming)
            {
                UserInCall = userInCall;
                TheirName = UserInCall.Name;
                TheirId = UserInCall.Id;
            }
            else
            {
                TheirName = theirName;
                TheirId = theirUserId;
                if (voiceOnlyCall)
                {
                    // Muting before CallUser means the mute has already gone to the WebRTC and
                    // platform services when the call is placed.
                    MuteVideo();
                }

                _webRTCService.CallUser(TheirId, voiceOnlyCall);
            }
        }

        public void OnAppearing()
        {
            // Equals IsIncoming || !IsVoiceOnlyCall. Incoming calls and outgoing video calls loop
            // the ringtone; only an outgoing voice-only call plays it once.
            var isLoop = (!IsIncoming && !IsVoiceOnlyCall) || IsIncoming;
            _audioService.PlayRingtone(isLoop);
        }

        private void Subscribe()
        {
            _eventSubscriber.SubscribesTo<CallEndedEvent, CallEndedEventInfo>(this, HandleCallEndedEvent);
            _eventSubscriber.SubscribesTo<CallDeclinedEvent, CallDeclinedEventInfo>(this, HandleCallDeclinedEvent);
            _eventSubscriber.SubscribesTo<IncomingCallEvent, UserInCall>(this, HandleIncomingCallEvent);
            _eventSubscriber.SubscribesTo<CallAcceptedEvent, UserInCall>(this, HandleCallAcceptedEvent);
            _eventSubscriber.SubscribesTo<ParticipantConfigurationChangedEvent, UserInCall>(this, HandleParticipantConfigurationChangedEvent);
        }

        private void HandleCallDeclinedEvent(CallDeclinedEventInfo info)
        {
            // DeclineCall also stops the ringtone before the reason is shown.
            DeclineCall();
            ShowToastOnBasisOfReason(info);
        }

        private void ShowToastOnBasisOfReason(CallDeclinedEventInfo info)
        {
            var toastMessage = string.Empty;
            var smallFontText = string.Empty;
            // The server text is split on periods: the part before the first period becomes the
            // toast, the next part its small text, and later parts are dropped. For example, "User
            // is busy. Try later" gives "User is busy" and " Try later". Hungup and unknown
            // reasons get the fixed message.
            switch (info.Reason)
            {
                case CallDeclineReason.InCall:
                case CallDeclineReason.Decline:
                case CallDeclineReason.Offline:
                case CallDeclineReason.UserIsWebOnly:
                    toastMessage = info.ReasonText.Split('.')[0];
                    if (info.ReasonText.Split('.').Length > 1)
                    {
                        smallFontText = info.ReasonText.Split('.')[1];
                    }

                    break;
                case CallDeclineReason.Hungup:
                default:
                    toastMessage = "Call failed due to unkown reason. Please try again. ";
                    break;
            }

            // Skipped only when the reason text is empty or starts with a period.
            // BeginInvokeOnMainThread runs the toast on the UI thread whichever thread raised the
            // event.
            if (!string.IsNullOrEmpty(toastMessage))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    _navigationService.ShowToast(toastMessage, "", smallFontText);
                });
            }
        }

        private void ShowToastOnBasisOfReason(CallEndedEventInfo info)
        {
            var toastMessage = string.Empty;
            var smallFontText = string.Empty;
            // Unlike the declined variant, Hungup here shows the server's text rather than the
            // fixed message.
            switch (info.Reason)
            {
                case CallDeclineReason.InCall:
                case CallDeclineReason.Decline:
                case CallDeclineReason.Offline:
                case CallDeclineReason.UserIsWebOnly:
                case CallDeclineReason.Hungup:
                    toastMessage = info.ReasonText.Split('.')[0];
                    if (info.ReasonText.Split('.').Length > 1)
                    {
                        smallFontText = info.ReasonText.Split('.')[1];
                    }

                    break;
                default:
                    toastMessage = "Call failed due to unkown reason. Please try again. ";
                    break;
            }

            if (!string.IsNullOrEmpty(toastMessage))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    _navigationService.ShowToast(toastMessage, "", smallFontText);
                });
            }
        }

        private void HandleCallEndedEvent(CallEndedEventInfo info)
        {
            // This handler only shows the reason; it neither stops the ringtone nor clears the
            // call, which Dispose does.
            ShowToastOnBasisOfReason(info);
        }

        private void HandleCallAcceptedEvent(UserInCall userInCall)
        {
            // Raised when the other side accepts; the container from SetWebRTCView and the local
            // video mute go to the service.
            _webRTCService.OnCallAccepted(userInCall, _container, IsVideoMuted);
            RemoteMutedAudio = !userInCall.AudioEnabled;
            RemoteMutedVideo = IsVideoMuted;
            // This overwrites the icon value set through RemoteMutedVideo just above, so the icon
            // follows the remote user's VideoEnabled rather than the local mute.
            IsRemoteVideoMuteIconToBeShown = !userInCall.VideoEnabled;
            // StartingCall clears the incoming and outgoing flags, starts both timers and stops
            // the ringtone.
            StartingCall();
        }

        private void HandleIncomingCallEvent(UserInCall userInCall)
        {
            // Sets the remote mute flags from the caller's state before the call is accepted.
            RemoteMutedAudio = !userInCall.AudioEnabled;
            RemoteMutedVideo = !userInCall.VideoEnabled;
            IsRemoteVideoMuteIconToBeShown = !userInCall.VideoEnabled;
        }

        private void HandleParticipantConfigurationChangedEvent(UserInCall userInCall)
        {
            RemoteMutedAudio = !userInCall.AudioEnabled;
            RemoteMutedVideo = !userInCall.VideoEnabled;
            // Same mapping as for incoming calls, applied each time this event arrives.
            IsRemoteVideoMuteIconToBeShown = !userInCall.VideoEnabled;
        }

        public void Hangup()
        {
            _webRTCService.HangUp();
            _audioService.StopRingtone();
        }

        private void UpdateConfiguration()
        {
            // Sends both mute flags together, so every mute change re-sends the full state.
            _webRTCService.SetConfiguration(IsAudioMuted, IsVideoMuted);
        }

        private void UpdateVideo(bool isVideoMuted)
        {
            _webRTCPlatformService.SetVideoMuted(isVideoMuted);
        }

        public void MuteAudio()
        {
            IsAudioMuted = true;
            UpdateConfiguration();
        }

        public void UnMuteAudio()
        {
            IsAudioMuted = false;
            UpdateConfiguration();
        }

        public void MuteVideo()
        {
            IsVideoMuted = true;
            UpdateConfiguration();
            // Video mutes also go to the platform service, on top of the configuration sent
            // through UpdateConfiguration.
            UpdateVideo(IsVideoMuted);
        }

        public void UnMuteVideo()
        {
            IsVideoMuted = false;
            UpdateConfiguration();
            UpdateVideo(IsVideoMuted);
        }

        public void SpeakerOn()
        {
            IsSpeakerPhone = true;
            // If the platform then raises SpeakerStateUpdated, the handler sets the flags again
            // from the reported state.
            _webRTCPlatformService.TurnOnSpeakerPhone(true);
        }

        public void SpeakerOff()
        {
            IsSpeakerPhone = false;
            _webRTCPlatformService.TurnOnSpeakerPhone(false);
        }

        public void AcceptCall(AbsoluteLayout webRTCView, bool muteVideo)
        {
            // IsCallUIVisible is set by StartingCall and cleared by the 3-second timer, so a
            // repeated accept is ignored only while the controls are shown.
            if (IsCallUIVisible) return;

            StartingCall();
            // if voice only then mute video
            IsVideoMuted = muteVideo;
            // UserInCall comes from Init for incoming calls; UpdateConfiguration then sends the
            // current audio and video mute state.
            _webRTCService.AcceptCall(UserInCall, webRTCView, muteVideo);
            UpdateConfiguration();
        }

        public void DeclineCall()
        {
            // Passes UserInCall, which Init sets only for incoming calls.
            _webRTCService.DeclineCall(UserInCall);
            _audioService.StopRingtone();
        }

        public void SwapCamera()
        {
            _webRTCService.SwapCamera();
        }

        private void StartingCall()
        {
            IsCallAccepted = true;
            // Clearing both flags makes IsCall true.
            IsIncoming = false;
            IsOutgoing = false;
            StartCallTimer();
            OnShowInCallUI();
            _audioService.StopRingtone();
        }

        public static bool IsCallIncomingStillInProgress { get; set; }

        public static DateTime IncomingCallStartTime { get; set; }

        public static DateTime IncomingPushNotificationCallStartTime { get; set; }

        private void StartCallTimer()
        {
            // The start time is captured once, and each tick measures against it.
            _callStartTime = DateTime.Now;
            InnerCallTimer();
        }

        private void InnerCallTimer()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The callback returns false, so each StartTimer fires once. The loop continues by
                // calling InnerCallTimer again from inside it, about every 200 ms, until Dispose
                // sets _isDisposed; the tick already scheduled still runs once.
                Device.StartTimer(TimeSpan.FromMilliseconds(200), () =>
                {
                    // The colon must be escaped in custom TimeSpan formats. Only the minutes and
                    // seconds components are shown, so a span of 1:05:30 displays as 05:30.
                    TimeInCall = (_callStartTime - DateTime.Now).ToString("mm\\:ss");
                    if (!_isDisposed)
                    {
                        InnerCallTimer();
                    }
                    return false;
                });
            });
        }

        public void OnTappedCallScreen()
        {
            OnShowInCallUI();
        }

        private void OnShowInCallUI()
        {
            // Each show restarts the 3-second hide timer, so tapping keeps the controls up.
            IsCallUIVisible = true;
            _webRTCService.ChangeUIVisible(true);
            StartUITimer();
        }

        private void OnHideInCallUI()
        {
            IsCallUIVisible = false;
            _webRTCService.ChangeUIVisible(false);
        }

        private CancellationTokenSource cancelTokenSource;
        private async Task StartUITimer()
        {
            // cancel the current token
            if (cancelTokenSource != null)
            {
                // Cancelling the previous source makes its pending delay skip the hide, so only
                // the latest show hides the controls: shown at 0 s and tapped at 2 s, they hide at
                // 5 s, not 3 s.
                cancelTokenSource.Cancel();
                cancelTokenSource = null;
            }
            // create a new token
            cancelTokenSource = new CancellationTokenSource();
            var token = cancelTokenSource.Token;
            // ConfigureAwait(false) lets the continuation run off the UI thread, so the hide is
            // posted back to the main thread below.
            await Task.Delay(UITimeMillisecond).ConfigureAwait(false);
            if (!token.IsCancellationRequested && !_isDisposed)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Checked again on the main thread because Dispose may run between the end of
                    // the delay and this callback.
                    if (!_isDisposed)
                    {
                        OnHideInCallUI();
                    }
                });
            }
        }

        public override void Dispose()
        {
            _audioService.StopRingtone();

            if (cancelTokenSource != null)
            {
                // Cancelling stops a pending hide of the controls.
                cancelTokenSource.Cancel();
                cancelTokenSource = null;
            }

            IsCalling = false;
            // The call timer loop sees this on its next tick and stops rescheduling.
            _isDisposed = true;
            _webRTCService.ClearCall();
            // Subscribe registered every handler under this instance, so unsubscribing it stops
            // call events from reaching the disposed view model.
            _eventSubscriber?.Unsubscribe(this);
        }
    }
}
