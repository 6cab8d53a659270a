/*
 * Builds the call screen in code. A WebRTCView whose content is the video layout fills the page,
 * and the name, call time and a column of buttons are laid over it. Every label text and button
 * visibility is bound to the view model, and each button click calls one view-model method. The
 * constructor sets the binding context first, hands the video layout to the view model, then calls
 * Init with the call details.
 */
using System;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services.SignalR;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;

namespace Melvidex.Mobile.Pages.WebRTC
{
    /// <summary>
    /// The call screen pushed modally by NavigationService for an incoming or outgoing WebRTC call:
    /// the video container (WebRTCView) and the call buttons of WebRTCCallViewModel.
    /// </summary>
    public class WebRTCCallPage : MelvidexModalContentPage
    {
        private readonly AbsoluteLayout _videoLayout;

        /// <summary>
        /// Null if BindingContext is later replaced with something else; the button actions and
        /// OnAppearing would then throw.
        /// </summary>
        WebRTCCallViewModel ViewModel => BindingContext as WebRTCCallViewModel;

        public WebRTCCallPage(WebRTCCallViewModel viewModel, bool isIncoming, UserInCall userInCall, Guid theirUserId, string theirName, bool isVoiceOnly)
        {
            // Set before any SetBinding so that the paths below resolve against this view model.
            BindingContext = viewModel;
            BackgroundColor = ColorResources.DarkBlue;

            _videoLayout = new AbsoluteLayout();
            var webRTCView = new WebRTCView { Content = _videoLayout };

            var nameLabel = new Label { TextColor = ColorResources.WhiteText, HorizontalTextAlignment = TextAlignment.Center };
            nameLabel.SetBinding(Label.TextProperty, nameof(WebRTCCallViewModel.TheirName));
            var timeLabel = new Label { TextColor = ColorResources.WhiteText, HorizontalTextAlignment = TextAlignment.Center };
            timeLabel.SetBinding(Label.TextProperty, nameof(WebRTCCallViewModel.TimeInCall));
            timeLabel.SetBinding(IsVisibleProperty, nameof(WebRTCCallViewModel.IsCall));

            // Mute/Unmute, Video off/on and Speaker on/off are bound to paired flags, so the view
            // model's flags decide which button of each pair shows. Accept reads IsVoiceOnlyCall
            // at click time rather than the constructor's isVoiceOnly.
            var buttons = new StackLayout
            {
                Children =
                {
                    CallButton("Accept", nameof(WebRTCCallViewModel.IsIncoming), () => ViewModel.AcceptCall(_videoLayout, ViewModel.IsVoiceOnlyCall)),
                    CallButton("Decline", nameof(WebRTCCallViewModel.IsIncoming), () => ViewModel.DeclineCall()),
                    CallButton("Hang up", nameof(WebRTCCallViewModel.IsOutgoing), () => ViewModel.Hangup()),
                    CallButton("End call", nameof(WebRTCCallViewModel.IsCall), () => ViewModel.Hangup()),
                    CallButton("Mute", nameof(WebRTCCallViewModel.IsAudioNotMuted), () => ViewModel.MuteAudio()),
                    CallButton("Unmute", nameof(WebRTCCallViewModel.IsAudioMuted), () => ViewModel.UnMuteAudio()),
                    CallButton("Video off", nameof(WebRTCCallViewModel.IsVideoNotMuted), () => ViewModel.MuteVideo()),
                    CallButton("Video on", nameof(WebRTCCallViewModel.IsVideoMuted), () => ViewModel.UnMuteVideo()),
                    CallButton("Speaker on", nameof(WebRTCCallViewModel.IsNotSpeakerPhone), () => ViewModel.SpeakerOn()),
                    CallButton("Speaker off", nameof(WebRTCCallViewModel.IsSpeakerPhone), () => ViewModel.SpeakerOff()),
                    CallButton("Switch camera", nameof(WebRTCCallViewModel.IsNotVoiceOnlyCall), () => ViewModel.SwapCamera())
                }
            };

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(webRTCView, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            // Both children fill the whole page (proportional rectangle 0,0,1,1 with all flags);
            // the second is added later and so is drawn over the video.
            rootLayout.Children.Add(new StackLayout { Padding = new Thickness(20), Children = { nameLabel, timeLabel, buttons } },
                new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            Content = rootLayout;

            // The video layout reaches the view model before Init, and Accept passes the same
            // layout again.
            viewModel.SetWebRTCView(_videoLayout);
            viewModel.Init(isIncoming, userInCall, theirUserId, theirName, isVoiceOnly);
        }

        private static Button CallButton(string text, string isVisiblePropertyName, Action action)
        {
            var button = new Button { Text = text, TextColor = ColorResources.WhiteText };
            // The path is a plain string; if it names no view-model property, the binding fails
            // quietly and the button stays visible.
            button.SetBinding(IsVisibleProperty, isVisiblePropertyName);
            button.Clicked += (sender, e) => action();
            return button;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.OnAppearing();
        }
    }
}
