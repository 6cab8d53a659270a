/*
 * Shows a tappable banner for one incoming message summary inside a page. The constructor picks
 * the background, icon and label text by the summary's runtime type. LayoutChildren places every
 * child once, using the fixed unit constants. A tap on the banner removes it from its ancestor
 * page and then opens the screen for that summary type; a tap on close only removes it. Both
 * handlers share the notificationTapped flag, so only the first tap takes effect. PlayTone plays
 * the summary's tone through the platform audio service.
 */
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Extensions;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.Notifications
{
    public partial class InAppNotificationView : ContentView
    {
        /// <summary>
        /// Sizes in device-independent units, fed straight into the absolute bounds set in
        /// LayoutChildren.
        /// </summary>
        public const int NotificationHeight = 117;
        public const int IconWidth = 63;
        const int TextHeight = 22;
        const int TopBottomTextMargin = 4;
        const int LeftRightTextMargin = 5;
        const int TopBorderMargin = 5;
        const int RightBorderMargin = 5;
        const int OuterPadding = 9;
        const int BackgroundPaddingLeft = 3;
        const int BackgroundPaddingTop = 6;
        const int BackgroundPaddingRight = 3;
        const int BackgroundPaddingBottom = 0;
        const int CloseButtonWidthHeight = 12;
        const int CloseButtonWidthWPadding = 32;
        const int CloseButtonHeightWPadding = 30;

        readonly string _tone;
        readonly INavigationService _navigationService;
        readonly MessageSummary _summary;
        readonly ILogService _logger;
        /// <summary>
        /// Keeps bounds computed only on the first layout pass, so a later size change does not
        /// reposition the children.
        /// </summary>
        bool _setup = false;
        /// <summary>
        /// Shared by the banner and close handlers, so whichever fires first wins and every later
        /// tap returns at once.
        /// </summary>
        bool notificationTapped;

        public InAppNotificationView(INavigationService navigationService, ILogService logger, MessageSummary summary, string tone)
        {
            _logger = logger;
            _navigationService = navigationService;
            _summary = summary;
            _tone = tone;

            // InitializeComponent must run first because it creates the named controls that the
            // next calls and the branches below configure.
            InitializeComponent();
            SetInitialLabelSettings();

            // The first matching type sets the visuals. Labels a branch does not set keep their
            // XAML values; for example, the patient branch fills subject and sender but leaves
            // _summaryLabel alone. A summary matching no branch leaves every label and image at
            // its XAML default.
            if (summary is PatientMessageSummary patientMessage)
            {
                _background.ImageSource = ImageSource.FromFile("new_pat_msg_bg");
                _background.HoverImageSource = ImageSource.FromFile("new_pat_msg_pressed_bg");
                _icon.Source = SetIconBasedOnPriority(patientMessage.MessagePriority);
                _titleLabel.Text = patientMessage.Title;
                _subjectLabel.Text = patientMessage.Subject;
                _lastSenderLabel.Text = patientMessage.LastSender;
                _lastSenderMessageLabel.Text = patientMessage.LastSenderMessageSummary;
                _timeLabel.Text = "Now";
            }
            else if (summary is DirectMessageSummary directMessage)
            {
                _background.ImageSource = ImageSource.FromFile("new_direct_msg_bg");
                _background.HoverImageSource = ImageSource.FromFile("new_direct_msg_pressed_bg");
                // Normal gets the normal direct icon; every other priority gets the priority icon.
                _icon.Source = ImageSource.FromFile(directMessage.Priority == DirectMessagePriority.Normal ? "msg_list_direct_normal.png" : "msg_list_direct_priority.png");
                _titleLabel.Text = directMessage.Title;
                _summaryLabel.Text = directMessage.Summary;
                _timeLabel.Text = "Now";
            }
            else if (summary is AlertMessageSummary alertMessage)
            {
                _background.ImageSource = ImageSource.FromFile("new_mass_alert_bg");
                _background.HoverImageSource = ImageSource.FromFile("new_mass_alert_pressed_bg");
                // Default maps to "default", and any other value uses its enum name lower-cased,
                // so a value named Red would load msg_list_alert_red.png.
                string colorText = alertMessage.AlertType == Models.Enum.AlertType.Default ? "default" : alertMessage.AlertType.ToString().ToLower();
                string colorIcon = $"msg_list_alert_{colorText}.png";
                _icon.Source = ImageSource.FromFile(colorIcon);
                _titleLabel.Text = alertMessage.Title;
                _summaryLabel.Text = alertMessage.Summary;
                _timeLabel.Text = "Now";
            }
            else if (summary is MessageAnyoneMessageSummary messageAnyonMessage)
            {
                _background.ImageSource = ImageSource.FromFile("new_pat_msg_bg");
                _background.HoverImageSource = ImageSource.FromFile("new_pat_msg_pressed_bg");
                _icon.Source = ImageSource.FromFile("patient_icon_lg.png");
                _titleLabel.Text = messageAnyonMessage.Title;
                _subjectLabel.Text = messageAnyonMessage.Subject;
                _lastSenderLabel.Text = messageAnyonMessage.LastSender;
                _lastSenderMessageLabel.Text = messageAnyonMessage.LastSenderMessageSummary;
                _timeLabel.Text = "Now";
            }
            else if (summary is UpdateAppMessageSummary updateAppMessage)
            {
                _background.ImageSource = ImageSource.FromFile("new_mass_alert_bg");
                _background.HoverImageSource = ImageSource.FromFile("new_mass_alert_pressed_bg");
                _icon.Source = ImageSource.FromFile("msg_list_alert_red.png");
                _titleLabel.Text = updateAppMessage.Title;
                _summaryLabel.Text = updateAppMessage.Summary;
                _timeLabel.Text = "Now";
            }
            else if (summary is AddUserMessageSummary addUserMessage)
            {
                _background.ImageSource = ImageSource.FromFile("new_direct_msg_bg");
                _background.HoverImageSource = ImageSource.FromFile("new_direct_msg_pressed_bg");
                _icon.Source = SetIconBasedOnPriority(addUserMessage.MessagePriority);
                _titleLabel.Text = addUserMessage.Title;
                _summaryLabel.Text = addUserMessage.Summary;
                _timeLabel.Text = "Now";
            }
            else if (summary is CustomMessageSummary customMessage)
            {
                _background.ImageSource = ImageSource.FromFile("new_direct_msg_bg");
                _background.HoverImageSource = ImageSource.FromFile("new_direct_msg_pressed_bg");
                _icon.Source = SetIconBasedOnPriority(customMessage.MessagePriority);
                _titleLabel.Text = customMessage.Title;
                _summaryLabel.Text = customMessage.Summary;
                _timeLabel.Text = "Now";
            }
        }
        /// <summary>
        /// Maps each known priority to its list icon. Decline and any value not listed fall through
        /// to the red decline icon.
        /// </summary>
        ImageSource SetIconBasedOnPriority(MessagePriority messagePriority)
        {
            switch (messagePriority)
            {
                case MessagePriority.STAT:
                    return ImageSource.FromFile("msg_list_stat.png");
                case MessagePriority.ASAP:
                    return ImageSource.FromFile("msg_list_asap.png");
                case MessagePriority.AYC:
                    return ImageSource.FromFile("msg_list_ayc.png");
                case MessagePriority.FYI:
                    return ImageSource.FromFile("msg_list_fyi.png");
                case MessagePriority.OnIt:
                    return ImageSource.FromFile("msg_list_onit_green.png");
                case MessagePriority.Decline:
                default:
                    return ImageSource.FromFile("msg_detail_decline_red.png");
            }
        }
        /// <summary>
        /// Long text is truncated with a trailing ellipsis. Only the summary label wraps, to two
        /// lines, which matches the double-row height it gets in LayoutChildren.
        /// </summary>
        void SetInitialLabelSettings()
        {
            _titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
            _subjectLabel.LineBreakMode = LineBreakMode.TailTruncation;
            _lastSenderLabel.LineBreakMode = LineBreakMode.TailTruncation;
            _lastSenderMessageLabel.LineBreakMode = LineBreakMode.TailTruncation;
            _summaryLabel.Lines = 2;
            _summaryLabel.LineBreakMode = LineBreakMode.TailTruncation;
        }

        internal void PlayTone()
        {
            // A null, blank or "default.caf" tone, in any casing, passes an empty name to the
            // audio service instead of the tone value.
            if (string.IsNullOrWhiteSpace(_tone) || _tone.ToLower() == "default.caf")
            {
                DependencyService.Get<IAudioPlatformService>().PlaySound(_logger, "", true);
            }
            else
            {
                DependencyService.Get<IAudioPlatformService>().PlaySound(_logger, _tone, true);
            }
        }
        
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            // The base layout runs first on every pass; only the first pass positions the
            // children.
            base.LayoutChildren(x, y, width, height);
            if (!_setup)
            {
                _setup = true;

                // Insets the background by 3 on the left and right, 6 at the top and 0 at the
                // bottom; at width 375 it is 369 wide.
                AbsoluteLayout.SetLayoutBounds(_background, new Rectangle(BackgroundPaddingLeft, BackgroundPaddingTop, width - BackgroundPaddingLeft - BackgroundPaddingRight, height - BackgroundPaddingTop - BackgroundPaddingBottom));
                AbsoluteLayout.SetLayoutFlags(_background, AbsoluteLayoutFlags.None);

                // Aligns the close button's padded box to the right edge: width - 3 - 5 - 32, so
                // width 375 gives x 335 at y 5 + 4 = 9.
                var closeButtonX = width - BackgroundPaddingRight - RightBorderMargin - CloseButtonWidthWPadding;
                AbsoluteLayout.SetLayoutBounds(_closeButton, new Rectangle(closeButtonX, TopBorderMargin + TopBottomTextMargin, CloseButtonWidthWPadding, CloseButtonHeightWPadding));
                AbsoluteLayout.SetLayoutFlags(_closeButton, AbsoluteLayoutFlags.None);

                // An invisible target 10 units left of and 1 above the visible button, 42 by 50,
                // so it covers more area than the visible button.
                AbsoluteLayout.SetLayoutBounds(_transparentCloseButton, new Rectangle(closeButtonX - 10, TopBorderMargin - 1, 42, 50));
                AbsoluteLayout.SetLayoutFlags(_transparentCloseButton, AbsoluteLayoutFlags.None);

                // Insets the inner layout by 9 on every side; the positions below are relative to
                // it.
                AbsoluteLayout.SetLayoutBounds(_absoluteLayout, new Rectangle(OuterPadding, OuterPadding, width - OuterPadding * 2, height - OuterPadding * 2));
                AbsoluteLayout.SetLayoutFlags(_absoluteLayout, AbsoluteLayoutFlags.None);

                // The icon is 63 wide and 63 + 22 + 4 + 5 * 2 = 99 tall.
                AbsoluteLayout.SetLayoutBounds(_icon, new Rectangle(0, 0, IconWidth, IconWidth + TextHeight + TopBottomTextMargin + LeftRightTextMargin * 2));
                AbsoluteLayout.SetLayoutFlags(_icon, AbsoluteLayoutFlags.None);

                // Uses the time label's width as measured at this first pass. With closeButtonX
                // 335 and a label width of 30, timeX = 335 - 9 - 5 - 30 = 291. Because this runs
                // once, a later change to the time text does not move the label.
                var timeX = closeButtonX - OuterPadding - LeftRightTextMargin - _timeLabel.Width;
                AbsoluteLayout.SetLayoutBounds(_timeLabel, new Rectangle(timeX, LeftRightTextMargin, _timeLabel.Width, TextHeight));
                AbsoluteLayout.SetLayoutFlags(_timeLabel, AbsoluteLayoutFlags.None);

                var leftTextX = IconWidth + LeftRightTextMargin;
                // The title starts at 63 + 5 = 68 and stops 5 short of the time label; with timeX
                // 291 it is 218 wide.
                AbsoluteLayout.SetLayoutBounds(_titleLabel, new Rectangle(leftTextX, LeftRightTextMargin, timeX - leftTextX - LeftRightTextMargin, TextHeight));
                AbsoluteLayout.SetLayoutFlags(_titleLabel, AbsoluteLayoutFlags.None);

                // The second row starts at 22 + 5 + 6 = 33. Text width is width - 68 - 10 - 9,
                // which is 288 at width 375.
                var verticalTextBase = TextHeight + LeftRightTextMargin + BackgroundPaddingTop;
                var textWidth = width - leftTextX - LeftRightTextMargin * 2 - OuterPadding;
                AbsoluteLayout.SetLayoutBounds(_subjectLabel, new Rectangle(leftTextX, verticalTextBase, textWidth, TextHeight));
                AbsoluteLayout.SetLayoutFlags(_subjectLabel, AbsoluteLayoutFlags.None);

                // The sender sits one row lower, at 33 + 22 + 4 = 59, keeping its own measured
                // size.
                AbsoluteLayout.SetLayoutBounds(_lastSenderLabel, new Rectangle(leftTextX, verticalTextBase + TextHeight + TopBottomTextMargin, _lastSenderLabel.Width, _lastSenderLabel.Height));
                AbsoluteLayout.SetLayoutFlags(_lastSenderLabel, AbsoluteLayoutFlags.None);

                // The sender's message starts 5 after the sender label ends and fills the
                // remaining text width.
                AbsoluteLayout.SetLayoutBounds(_lastSenderMessageLabel, new Rectangle(leftTextX + LeftRightTextMargin + _lastSenderLabel.Width, verticalTextBase + TextHeight + TopBottomTextMargin, textWidth - _lastSenderLabel.Width - LeftRightTextMargin, _lastSenderLabel.Height));
                AbsoluteLayout.SetLayoutFlags(_lastSenderMessageLabel, AbsoluteLayoutFlags.None);

                // The summary covers the subject and sender rows together, 22 + 22 + 4 = 48 tall.
                // Each branch in the constructor fills either that pair or the summary, never
                // both.
                AbsoluteLayout.SetLayoutBounds(_summaryLabel, new Rectangle(leftTextX, verticalTextBase, textWidth, TextHeight + TextHeight + TopBottomTextMargin));
                AbsoluteLayout.SetLayoutFlags(_summaryLabel, AbsoluteLayoutFlags.None);

                // The tap-to-view strip sits below both rows, at 33 + 44 + 4 = 81, and spans the
                // inner layout's full width (width - 18).
                AbsoluteLayout.SetLayoutBounds(_tapToview, new Rectangle(0, verticalTextBase + TextHeight + TextHeight + TopBottomTextMargin, width - OuterPadding * 2, _tapToview.Height));
                AbsoluteLayout.SetLayoutFlags(_tapToview, AbsoluteLayoutFlags.None);
            }
        }
        /// <summary>
        /// The event handler delegates to the Task-returning method so the tap logic can be
        /// awaited.
        /// </summary>
        async void OnNotificationTapped(object sender, System.EventArgs arg)
        {
            await OnNotificationTappedAsync();
        }
        async Task OnNotificationTappedAsync()
        {
            // The flag is set before any await, so a second tap made while navigation is still
            // running returns here.
            if (notificationTapped)
            {
                return;
            }
            notificationTapped = true;
            // Expects the view to be hosted inside a MelvidexContentPage, because the result is
            // used without a null check.
            var page = this.GetAncestorPage() as MelvidexContentPage;
            // The banner is removed before navigation starts, so it is already gone when the
            // target screen opens.
            page.RemoveNotification();

            if (_summary is PatientMessageSummary)
            {
                await _navigationService.OpenPatientMessageFromNotification(_summary.ConversationId);
            }
            else if (_summary is CustomMessageSummary)
            {
                // Custom summaries open the same patient message screen as patient summaries,
                // using the conversation id.
                await _navigationService.OpenPatientMessageFromNotification(_summary.ConversationId);
            }
            else if (_summary is DirectMessageSummary)
            {
                await _navigationService.OpenDirectMessageFromNotification(_summary.ConversationId);
            }
            else if (_summary is AlertMessageSummary)
            {
                await _navigationService.OpenAlertFromNotification(_summary.ConversationId);
            }
            else if (_summary is MessageAnyoneMessageSummary)
            {
                await _navigationService.OpenMessageAnyoneMessageFromNotification(_summary.ConversationId);
            }
            else if (_summary is UpdateAppMessageSummary)
            {
                // Update-app summaries open the platform app store instead of navigating, and
                // their conversation id is not used.
                DependencyService.Get<IPlatformService>().OpenAppStore();
            }
            // This check stands apart from the else-if chain above; add-user summaries also open
            // the patient message screen.
            if (_summary is AddUserMessageSummary)
            {
                await _navigationService.OpenPatientMessageFromNotification(_summary.ConversationId);
            }
        }
        /// <summary>
        /// Removes the banner without navigating. Because the flag is shared, a later banner tap is
        /// ignored after this, and this is ignored after a banner tap.
        /// </summary>
        void OnCloseTapped(object sender, System.EventArgs arg)
        {
            if (notificationTapped)
            {
                return;
            }
            notificationTapped = true;
            var page = this.GetAncestorPage() as MelvidexContentPage;
            page.RemoveNotification();
        }
    }
}
