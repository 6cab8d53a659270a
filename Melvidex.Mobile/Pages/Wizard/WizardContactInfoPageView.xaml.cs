/*
 * Wizard step view that lists the user's contact methods, checks each edit when its entry loses
 * focus, and lays out a header, a content area and a bottom section by hand. The wizard view model
 * comes in as the binding context and is cached, so that accepted edits can ask it to refresh its
 * contact methods. The iOS keyboard callbacks set the root layout's bottom padding to the keyboard
 * height and lay the children out again. LayoutChildren subtracts that padding, so the bottom
 * section and the content area shrink to stay above the keyboard.
 */
#pragma warning disable CS0108
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Pages.Preferences;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Pages.Wizard
{
    public partial class WizardContactInfoPageView : MelvidexContentView
    {
        WizardViewModel _viewModel;
        bool _disposed;

        public WizardContactInfoPageView()
        {
            InitializeComponent();
            // Clearing the selection right after each pick stops any row from staying highlighted.
            _listview.ItemSelected += (sender, e) => { _listview.SelectedItem = null; };
            AddLoadingView();
        }

        public WizardViewModel ViewModel
        {
            get { return BindingContext as WizardViewModel; }
        }

        protected override void OnBindingContextChanged()
        {
            if (BindingContext != null)
            {
                // A null binding context leaves the previously cached view model in place, while
                // the ViewModel property reads the binding context live, so the two can differ.
                _viewModel = (WizardViewModel)BindingContext;
            }

            base.OnBindingContextChanged();
        }

        void BindingContextChangedFocus(object sender, EventArgs e)
        {
            var entry = (BaseEntry)sender;
            var contactMethod = entry.BindingContext as ContactMethod;

            // Only email entries get focus here, and only on platforms other than Android.
            if (contactMethod != null && contactMethod.Type == ContactMethod.ContactMethodType.Email && Device.OS != TargetPlatform.Android)
            {
                Task.Run(() =>
                {
                    // The focus request waits about 50 ms and then runs on the main thread; the
                    // Parent check skips an entry that has been taken out of the tree in the
                    // meantime.
                    Task.Delay(50).Wait();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (entry.Parent != null)
                        {
                            entry.Focus();
                        }
                    });
                });
            }
        }

        void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = (BaseEntry)sender;
            var contactMethod = (ContactMethod)entry.BindingContext;
            if (contactMethod != null)
            {
                // Valid text is stored in the form that ValidateText returns, and the view model
                // is told only when the stored value really changes; invalid text puts the last
                // stored value back into the entry.
                if (PreferenceDetailPage.ValidateText(contactMethod.Type, entry.Text, out string validatedValue))
                {
                    if (contactMethod.Value != validatedValue)
                    {
                        contactMethod.Value = validatedValue;
                        _viewModel.UpdateContactMethods();
                    }
                }
                else
                {
                    entry.Text = contactMethod.Value;
                }
            }
        }

        protected override AbsoluteLayout RootLayout
        {
            get { return this._rootAbsoluteLayout; }
        }

        public void OnKeyboardAppeared_iOS(KeyboardEventArgs args)
        {
            // The bottom padding equals the keyboard height, and UpdateChildrenLayout runs
            // LayoutChildren again, which subtracts this padding.
            _rootAbsoluteLayout.Padding = new Thickness(0, 0, 0, (double)args.Height);
            UpdateChildrenLayout();
        }

        public void OnKeyboardChangedFrame_iOS(KeyboardEventArgs args)
        {
            _rootAbsoluteLayout.Padding = new Thickness(0, 0, 0, (double)args.Height);
            UpdateChildrenLayout();
        }

        public void OnKeyboardDisappeared_iOS()
        {
            _rootAbsoluteLayout.Padding = new Thickness(0, 0, 0, 0);
            UpdateChildrenLayout();
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            // Set properties for desired layout for this example
            var statusBarHeight = 30;
            var headerHeight = 60;
            var titleLeftMargin = 15;

            // Configure each "row" of the layout
            AbsoluteLayout.SetLayoutFlags(this._titleHeader, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(this._titleHeader, new Rectangle(0, statusBarHeight, width, headerHeight));

            AbsoluteLayout.SetLayoutFlags(this._headerContent, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(this._headerContent, new Rectangle(titleLeftMargin, 0, width - titleLeftMargin, headerHeight));

            var bottomSecCustomHeight = 50;

            // With a height of 600, no padding gives y = 550; a 250-high keyboard gives y = 300.
            var yPositionOfBottomSection = height - this._rootAbsoluteLayout.Padding.Bottom - bottomSecCustomHeight;

            _bottomSection.HeightRequest = bottomSecCustomHeight;
            AbsoluteLayout.SetLayoutFlags(this._bottomSection, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(this._bottomSection, new Rectangle(0, yPositionOfBottomSection, width, bottomSecCustomHeight));

            // The content area fills the space between the header and the bottom section: 600 − 0
            // − 60 − 30 − 50 = 460, starting at y = 90.
            var contentHeight = Math.Ceiling(height - this._rootAbsoluteLayout.Padding.Bottom - headerHeight - statusBarHeight - bottomSecCustomHeight);
            _contentSection.HeightRequest = contentHeight;
            _contentSection.WidthRequest = width;

            AbsoluteLayout.SetLayoutFlags(this._contentSection, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(this._contentSection, new Rectangle(0, headerHeight + statusBarHeight, width, contentHeight));
        }

        public override void Dispose()
        {
            // Disposal only sets the _disposed flag; nothing else is released here.
            _disposed = true;
        }
    }
}
