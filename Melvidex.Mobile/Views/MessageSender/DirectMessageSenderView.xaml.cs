/*
 * Code-behind for a message composer bar made of an editor and a send button, whose positions are
 * set by hand in LayoutChildren. When the editor reports a line count of two or more, a flag
 * switches the bar to a taller height and the layout is redone. Focusing the editor forces the
 * keyboard on, and back, disappearing or losing focus forces it off, with separate Android and iOS
 * paths. SetViewModel must run before the user sends or types, because the handlers read the view
 * model through BindingContext.
 */
using System;
using System.Collections.Generic;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Views.MessageSender
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectMessageSenderView : MelvidexContentView
    {
        /// <summary>
        /// Null when BindingContext is not this view model type, and the send and text-changed
        /// handlers dereference it without a check.
        /// </summary>
        DirectMessageSenderViewModel ViewModel => BindingContext as DirectMessageSenderViewModel;

        const int TopBottomMargin = 5;
        const int LeftColumnWidth = 44;
        const int PriorityHeight = 43;
        const int RightColumnWidth = 45;

        const int MessageBoxHeightOneLine = 37;
        const int MessageBoxHeightTwoLine = 55;

        /// <summary>
        /// Selects between the two message box heights; the bar starts at one-line height.
        /// </summary>
        bool _isOneLine = true;

        public DirectMessageSenderView()
        {
            InitializeComponent();
            _sendMessageEditor.Focused += HandleFocused;
            _sendMessageEditor.LineCountChanged += HandleLineCountChanged;
        }

        private void ShowKeyboardForcedOn()
        {
            // On Android the keyboard service is used except on small screens; on iOS the editor
            // is instead told to keep its focus.
            if(Device.OS == TargetPlatform.Android)
            {
                var keyboardService = DependencyService.Get<IKeyboardService>();
                if (keyboardService != null && !App.IsSmallScreen)
                {
                    keyboardService.ShowKeyboardForcedOn();
                }
            }else if (Device.OS == TargetPlatform.iOS)
            {
                _sendMessageEditor.DisableUnfocusAndMaintainFocus();
            }
        }

        private void ShowKeyboardForcedOff()
        {
            if (Device.OS == TargetPlatform.Android)
            {
                var keyboardService = DependencyService.Get<IKeyboardService>();
                if (keyboardService != null)
                {
                    keyboardService.HideKeyboard();
                }
            }
            else if (Device.OS == TargetPlatform.iOS)
            {
                _sendMessageEditor.EnableUnfocusAndUnfocusView();
            }
        }

        public void SetViewModel(DirectMessageSenderViewModel vm, Guid conversationId, List<ConversationMember> conversationMembers)
        {
            vm.ConversationId = conversationId;
            vm.ConversationMembers = conversationMembers;
            BindingContext = vm;
        }

        private void HandleLineCountChanged(object sender, MelvidexEditor.LineCountChangedEventArgs e)
        {
            HandleLineCountChange(e.LineCount);
        }

        private void HandleLineCountChange(int lineCount)
        {
            var oldIsOneLine = _isOneLine;
            // Line count 1 gives true; a count of 2 or more gives false.
            _isOneLine = lineCount < 2;

            // Layout is redone only when the flag flips, so growing from 3 to 4 lines causes no
            // relayout.
            if (oldIsOneLine != _isOneLine)
            {
                InvalidateLayout();
            }
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
            var messageBoxHeight = _isOneLine ? MessageBoxHeightOneLine : MessageBoxHeightTwoLine;

            AbsoluteLayout.SetLayoutFlags(_sendMessageEditor, AbsoluteLayoutFlags.None);
            // For width 360 the editor sits at x 44 and is 360 - 44 - 45 = 271 wide, and 37 or 55
            // high.
            AbsoluteLayout.SetLayoutBounds(_sendMessageEditor, new Rectangle(LeftColumnWidth, TopBottomMargin, width - LeftColumnWidth - RightColumnWidth, messageBoxHeight));

            AbsoluteLayout.SetLayoutFlags(_sendButton, AbsoluteLayoutFlags.None);
            // The button runs from the top down to the editor's bottom edge, giving a height of 5
            // + 37 = 42 or 5 + 55 = 60.
            AbsoluteLayout.SetLayoutBounds(_sendButton, new Rectangle(width - RightColumnWidth, 0, RightColumnWidth, TopBottomMargin + messageBoxHeight));

            // Gives 47 for one line or 65 for two, a margin above and below the editor.
            _rootLayout.HeightRequest = messageBoxHeight + (2 * TopBottomMargin);
        }

        private void OnPriorityButtonClicked(object sender, EventArgs e)
        {
        }

        private void OnSendMessageButtonClicked(object sender, EventArgs e)
        {
            // Focus is requested before the blank check, so the keyboard is forced on even when
            // nothing is sent.
            _sendMessageEditor.Focus();
            if (!string.IsNullOrWhiteSpace(ViewModel.MessageText))
            {
                ViewModel.SendMessage();
                _sendMessageEditor.Text = string.Empty;
                // Resets the bar to one-line height right away rather than waiting for the editor
                // to report a new line count.
                HandleLineCountChange(0);

                // On small screens the keyboard is dismissed after each send.
                if (App.IsSmallScreen)
                {
                    RequestLoseFocus();
                }
            }
        }

        public void RequestLoseFocus()
        {
            // The keyboard is hidden before unfocusing; on iOS this also re-enables unfocus so the
            // Unfocus call that follows can take effect.
            ShowKeyboardForcedOff();
            _sendMessageEditor.Unfocus();
        }

        void HandleFocused(object sender, FocusEventArgs e)
        {
            ShowKeyboardForcedOn();
        }

        public void OnBackButtonPressed()
        {
            ShowKeyboardForcedOff();
        }

        public void OnDisappearing()
        {
            ShowKeyboardForcedOff();
        }

        void EditMessageHandleTextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.MessageTextChanged();
        }
    }
}
