/*
 * ToastData carries a toast's message, optional action label, small-font text, group-delete flag
 * and the callback to run. ToastView shows that data in a frame laid over a background. It lays
 * out both in LayoutChildren and offers its bottom margin to the hosting page. When the action is
 * tapped, it removes the toast from its ancestor page and then starts the callback, at most once.
 */
using System;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Extensions;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Views.Notifications
{
    public class ToastData
    {
        /// <summary>
        /// An empty or null actionText makes ToastView centre the message text.
        /// </summary>
        public ToastData(string messageText, string actionText, string smallFontText, bool groupDelete, Func<Task> toastAction)
        {
            MessageText = messageText;
            ActionText = actionText;
            SmallFontText = smallFontText;
            ToastAction = toastAction;
            GroupDelete = groupDelete;
        }

        public string MessageText { get; }
        public string ActionText { get; }
        public Func<Task> ToastAction { get; }
        /// <summary>
        /// BottomOuterMargin reads this flag on every access, so a change made after construction
        /// changes the margin.
        /// </summary>
        public bool GroupDelete { get; set; }
        public string SmallFontText { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToastView : ContentView
    {
        private readonly INavigationService _navigationService;
        private readonly ToastData _toastData;

        public ToastView(INavigationService navigationService, ToastData toastData)
        {
            _navigationService = navigationService;
            _toastData = toastData;
            InitializeComponent();

            _messageLabel.Text = toastData.MessageText;
            _actionLabel.Text = toastData.ActionText;
            // Both branches set the same opacity; only the message alignment differs.
            if (string.IsNullOrEmpty(toastData.ActionText))
            {
                _frame.Opacity = 1.0f;
                _messageLabel.HorizontalTextAlignment = TextAlignment.Center;
            }
            else
            {
                _frame.Opacity = 1.0f;
                _messageLabel.HorizontalTextAlignment = TextAlignment.Start;
            }
        }

        public const int LeftRightOuterMargin = 10;

        public static int OuterToastHeight
        {
            // The toast height plus 8 above and 8 below: 54 + 16 = 70.
            get { return ToastHeight + 2 * 8; }
        }

        public static int ToastHeight
        {
            get { return 54; }
        }

        public int BottomOuterMargin
        {
            get
            {
                var groupDelete = _toastData.GroupDelete;
                // Both platform values are 10. Group delete adds 46, so 10 + 46 = 56, and 10
                // without it.
                return (Device.RuntimePlatform == Device.Android ? 10 : LeftRightOuterMargin) + (groupDelete ? 46 : 0);
            }
        }
        private bool _setup;
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            // The frame is centred vertically and inset 10 on each side. With width 360 and height
            // 100, it gets x = 10, y = (100 - 54) / 2 = 23 and width 340.
            AbsoluteLayout.SetLayoutBounds(_frame,
                new Rectangle(LeftRightOuterMargin, (height - ToastHeight) / 2, width - 2 * LeftRightOuterMargin, AbsoluteLayout.AutoSize));
            // With no flags, the bounds above are device units, not proportions.
            AbsoluteLayout.SetLayoutFlags(_frame, AbsoluteLayoutFlags.None);

            // The BlockingBackground is set to fill the whole screen always.
            AbsoluteLayout.SetLayoutBounds(_blockingBackground,
                new Rectangle(0, 0, width, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_blockingBackground, AbsoluteLayoutFlags.None);
        }

      
        private bool notificationTapped;

        private void OnActionTapped(object sender, System.EventArgs arg)
        {
            // The task is not awaited, so the handler returns at once.
            OnActionTappedAsync();
        }

        private async Task OnActionTappedAsync()
        {
            // The flag is never reset, so repeated taps run the action only once for this view.
            if (notificationTapped)
                return;
            notificationTapped = true;

            var page = this.GetAncestorPage() as MelvidexContentPage;
            page.RemoveToast();

            // this will occur parallel
            _toastData.ToastAction();
        }
    }
}
