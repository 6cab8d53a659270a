/*
 * Runs the message entry bar of a conversation page: members get a text editor, a camera button,
 * four priority choices and a three-part reply row, and everyone else gets a join bar.
 * LayoutChildren places every child by hand from fixed pixel constants and picks which block to
 * show from the view model's AmIConvoMember flag. The editor's line count switches between a
 * one-line and a two-line height and triggers a relayout only when that state flips. SetViewModel
 * binds the view model and subscribes to its send events, and Init supplies the page whose
 * DialogService shows errors, so both must be called before use. On Android the keyboard is shown
 * or hidden through a dependency service, and on iOS through focus methods on the custom editor.
 */
using System;
using Xamarin.Forms;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Views.CustomRenderers;
using System.Threading.Tasks;
using Melvidex.Mobile.Pages;
using Melvidex.Mobile.ViewModels;

namespace Melvidex.Mobile.Views.MessageSender
{
    public partial class PatientMessageSenderView : MelvidexContentView
    {
        /// <summary>
        /// Null until SetViewModel assigns BindingContext; layout and every handler below read it
        /// directly, so SetViewModel must run first.
        /// </summary>
        private PatientMessageSenderViewModel ViewModel => BindingContext as PatientMessageSenderViewModel;

        /// <summary>
        /// Set by Init and used only for its DialogService, to show join and camera errors.
        /// </summary>
        private PatientConversationPage _parent;

        /// <summary>
        /// Blocks overlapping joins: a second click while JoinConversation is still awaited returns
        /// at once.
        /// </summary>
        private bool _joinConvoClicked;

        /// <summary>
        /// Magic Padding constants for positioning things
        /// </summary>
        private const int TopBottomMargin = 5;

        /// <summary>
        /// Left inset of the editor and priority row; with a 360 wide view the editor gets 360 - 44
        /// - 45 = 271.
        /// </summary>
        private const int LeftColumnWidth = 44;

        private const int PriorityHeight = 43;

        private const int RightColumnWidth = 45;

        private const int MessageBoxHeightOneLine = 37;

        /// <summary>
        /// Used once the editor reports two or more lines; the root height then grows from 37 + 10
        /// + 39 = 86 to 55 + 10 + 39 = 104.
        /// </summary>
        private const int MessageBoxHeightTwoLine = 55;

        private const int ReplyOnItDeclineButtonHeight = 39;

        public PatientMessageSenderView()
        {
            InitializeComponent();
            // These editor and button handlers are wired once for the view's lifetime; view model
            // events are wired later in SetViewModel.
            _sendMessageEditor.Focused += HandleFocused;
            _sendMessageEditor.LineCountChanged += HandleLineCountChanged;
            _joinConvoButton.Clicked += _joinConvoButton_Clicked;
        }

        /// <summary>
        ///  Context needed for passing messages back to the conversation page
        /// </summary>
        /// <param name="parent"></param>
        public void Init(PatientConversationPage parent)
        {
            _parent = parent;
        }

        private void _joinConvoButton_Clicked(object sender, EventArgs e)
        {
            // The task is not awaited, so the click handler returns at the first await inside
            // AsyncJoinConvo.
            AsyncJoinConvo();
        }

        private async Task AsyncJoinConvo()
        {
            if (_joinConvoClicked)
                return;

            _joinConvoClicked = true;
            var result = await ViewModel.JoinConversation();
            // Reruns LayoutChildren so the updated membership state swaps the join bar for the
            // sender controls.
            ForceLayout();

            _joinConvoClicked = false;
            // Only an Error result shows a dialog; any other result ends silently.
            if (result == ConversationDataResponse.Error)
            {
                await _parent.DialogService.ShowMessage(null, "Failed to open message. Contact support.");
            }
        }

        public void SetViewModel(PatientMessageSenderViewModel vm, Guid conversationId)
        {
            // The id is set on vm before it becomes the binding context.
            vm.ConversationId = conversationId;
            BindingContext = vm;
            ViewModel.OnSendPressed += ViewModel_OnSendPressed;
            ViewModel.OnOnItOrDeclinePressed += ViewModel_OnOnItOrDeclinePressed;
        }

        private void HandleLineCountChanged(object sender, MelvidexEditor.LineCountChangedEventArgs e)
        {
            HandleLineCountChange(e.LineCount);
        }

        private bool _isOneLine = true;

        private void HandleLineCountChange(int lineCount)
        {
            var oldIsOneLine = _isOneLine;
            // Zero or one line counts as one-line, so typing within a line or from 2 to 3 lines
            // causes no relayout.
            _isOneLine = lineCount < 2;
            if(oldIsOneLine != _isOneLine)
                this.InvalidateLayout();
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
            if (ViewModel.AmIConvoMember)
            {
                _messageSenderLayout.IsVisible = true;
                _joinConversationLayout.IsVisible = false;

                var sendMessageHeight = _isOneLine ? MessageBoxHeightOneLine : MessageBoxHeightTwoLine;

                //Message Text Box
                AbsoluteLayout.SetLayoutFlags(_sendMessageEditor, AbsoluteLayoutFlags.None);
                // Editor sits between the left and right columns, 5 below the top, at the height
                // chosen above.
                AbsoluteLayout.SetLayoutBounds(_sendMessageEditor, new Rectangle(LeftColumnWidth, TopBottomMargin, width - LeftColumnWidth - RightColumnWidth, sendMessageHeight));

                //Message Camera Button
                AbsoluteLayout.SetLayoutFlags(_messageCameraLayout, AbsoluteLayoutFlags.None);
                // The camera column spans the full upper block, editor height plus both margins:
                // 37 + 10 = 47 in one-line mode.
                AbsoluteLayout.SetLayoutBounds(_messageCameraLayout, new Rectangle(width - RightColumnWidth, 0, RightColumnWidth, sendMessageHeight + TopBottomMargin * 2));

                var setPriorityWidth = width - LeftColumnWidth;
                // The priority row is split into four truncated equal widths, e.g. (360 - 44) / 4
                // = 79, giving items at 0, 79, 158 and 237 inside the selection layout.
                var setPriorityItemWidth = (int)(setPriorityWidth / 4);

                //Message Priority Selection Layout
                AbsoluteLayout.SetLayoutFlags(_prioritySelectionLayout, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(_prioritySelectionLayout, new Rectangle(LeftColumnWidth, 0, setPriorityWidth, PriorityHeight));

                AbsoluteLayout.SetLayoutFlags(_priorityStat, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(_priorityStat, new Rectangle(0, 0, setPriorityItemWidth, PriorityHeight));

                AbsoluteLayout.SetLayoutFlags(_priorityAsap, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(_priorityAsap, new Rectangle(setPriorityItemWidth, 0, setPriorityItemWidth, PriorityHeight));

                AbsoluteLayout.SetLayoutFlags(_priorityAyc, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(_priorityAyc, new Rectangle(setPriorityItemWidth * 2, 0, setPriorityItemWidth, PriorityHeight));

                AbsoluteLayout.SetLayoutFlags(_priorityFyi, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(_priorityFyi, new Rectangle(setPriorityItemWidth * 3, 0, setPriorityItemWidth, PriorityHeight));

                //On It / Decline layout
                AbsoluteLayout.SetLayoutFlags(_replyOnItDeclineLayout, AbsoluteLayoutFlags.None);
                // The reply row starts right below the editor block, at y = 47 in one-line mode,
                // and spans the full width.
                AbsoluteLayout.SetLayoutBounds(_replyOnItDeclineLayout, new Rectangle(0, sendMessageHeight + TopBottomMargin *2, width, ReplyOnItDeclineButtonHeight));

                // Three truncated equal parts, e.g. 360 / 3 = 120, placed at 0, 120 and 240.
                var sectionWidth = (int)(width / 3);
                AbsoluteLayout.SetLayoutFlags(_onitSection, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(_onitSection, new Rectangle(0, 0, sectionWidth, ReplyOnItDeclineButtonHeight));

                AbsoluteLayout.SetLayoutFlags(_declineSection, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(_declineSection, new Rectangle(sectionWidth, 0, sectionWidth, ReplyOnItDeclineButtonHeight));

                AbsoluteLayout.SetLayoutFlags(_replySection, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(_replySection, new Rectangle(sectionWidth * 2, 0, sectionWidth, ReplyOnItDeclineButtonHeight));

                // The requested height is the upper block plus the reply row, so it tracks the
                // one-line or two-line state.
                _rootLayout.HeightRequest = sendMessageHeight + TopBottomMargin*2 + ReplyOnItDeclineButtonHeight;
            }
            else
            {
                _messageSenderLayout.IsVisible = false;
                _joinConversationLayout.IsVisible = true;
                // Fixed height for the join bar alone.
                _rootLayout.HeightRequest = 47;
            }
        }
        
        /// <summary>
        /// Called when the contents of the Send Message View Model have changed
        /// </summary>
        public void ViewModelUpdated()
        {
            // Reruns LayoutChildren so changes to membership or to the line state show.
            ForceLayout();
        }

        public ILogService Logger { get; set; }

        /// <summary>
        /// Opens a camera that allows the user to take a picture
        /// </summary>
        private void OnSendAttachmentButtonClicked(object sender, EventArgs e)
        {
            if(Logger != null)
                Logger.Track("Launched Camera");
            // A true result ends this click after the permission request, so the camera opens only
            // on a later tap.
            if (ViewModel.RequestPermissionIfNeeded())
                return;
            if (!ViewModel.HasCameraPermission())
            {
                // Reached when the permission request was not needed but access is still denied.
                _parent.DialogService.ShowMessage(null, "This feature is unavailable because MELVIDEX does not have access to your camera. To enable this feature, go to your iOS Settings, open the Privacy tab, and then select Camera. Find MELVIDEX in the list of Apps requesting Camera access and toggle permissions on.");
                return;
            }
            if (!ViewModel.CanTakePicture())
            {
                _parent.DialogService.ShowMessage(null, "Cannot access camera.");
                return;
            }
            ViewModel.TakePicture();
        }

        private void ViewModel_OnSendPressed(object sender, EventArgs e)
        {
            // Focus returns to the editor even when the text is blank; blank or whitespace text
            // returns before anything is cleared.
            _sendMessageEditor.Focus();
            if (string.IsNullOrWhiteSpace(ViewModel.MessageText))
                return;

            // Clearing the text and passing a line count of 0 restores the one-line height without
            // waiting for the editor's LineCountChanged event.
            _sendMessageEditor.Text = String.Empty;
            HandleLineCountChange(0);
            // On small screens the keyboard is dismissed after each send.
            if (App.IsSmallScreen)
                RequestLoseFocus();
        }

        private void ViewModel_OnOnItOrDeclinePressed(object sender, EventArgs e)
        {
            // Same reset as after a send, but with no check on the message text.
            _sendMessageEditor.Text = String.Empty;
            HandleLineCountChange(0);
            if (App.IsSmallScreen)
                RequestLoseFocus();
        }

        public void RequestLoseFocus()
        {
            // Hides the keyboard before unfocusing; on iOS this also re-enables unfocusing that
            // HandleFocused turned off.
            ShowKeyboardForcedOff();
            _sendMessageEditor.Unfocus();
        }

        /// <summary>
        /// When the edit box is highlighted, this function is called
        /// </summary>
        private void HandleFocused(object sender, FocusEventArgs e)
        {
            // Runs on every focus of the editor.
            ShowKeyboardForcedOn();
        }

        //When the user presses the back button on Android, close the keyboard
        public void OnBackButtonPressed()
        {
            ShowKeyboardForcedOff();
        }

        //when we are directed to a new page, dismiss the keyboard
        public void OnDisappearing()
        {
            ShowKeyboardForcedOff();
        }

        private void ShowKeyboardForcedOn()
        {
            if (Device.OS == TargetPlatform.Android)
            {

                // Resolved on each call; when it returns null nothing happens, and on small
                // screens the keyboard is not forced open.
                var keyboardService = DependencyService.Get<IKeyboardService>();
                //8/15/2017 - Removing forced keyboard for small screens as the behavior is buggy and over time will work with the rest of the application
                if (keyboardService != null && !App.IsSmallScreen)
                    keyboardService.ShowKeyboardForcedOn();
            } 
            else if (Device.OS == TargetPlatform.iOS)
            {
                // Keeps the editor focused by turning off unfocus until ShowKeyboardForcedOff
                // turns it back on.
                _sendMessageEditor.DisableUnfocusAndMaintainFocus();
            }
        }

        private void ShowKeyboardForcedOff()
        {
            if (Device.OS == TargetPlatform.Android)
            {
                // A null service leaves the keyboard as it is.
                var keyboardService = DependencyService.Get<IKeyboardService>();
                if(keyboardService != null)
                    keyboardService.HideKeyboard();
            } 
            else if (Device.OS == TargetPlatform.iOS)
            {
                _sendMessageEditor.EnableUnfocusAndUnfocusView();
            }
        }

        private void EditMessageHandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every text change and calls the view model with no arguments.
            ViewModel.MessageTextChanged();
        }
    }
}
