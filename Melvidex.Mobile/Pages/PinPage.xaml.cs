/*
 * A PIN keypad page that runs three modes: creating a PIN, re-entering it to confirm, and entering
 * an existing PIN to unlock. Each key tap or delete edits a string of entered digits, redraws the
 * dots, and then calls CheckPin. CheckPin chooses by mode whether to wait, move on to re-entry,
 * save and navigate, log in and navigate, or reject. A rejection runs a shake animation that
 * blocks the keypad until the state is reset, and on a failed unlock the view model decides
 * whether another try is allowed. The page also listens for a user-disable event and either logs
 * out at once or records the flag, depending on the current page.
 */
using System;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Views.Pin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinPage : MelvidexContentPage
    {
        /// <summary>
        /// Dot views in the order of _pinDotLayout's children; UpdatePinDots fills dot i when i is
        /// less than the number of digits entered.
        /// </summary>
        private readonly System.Collections.Generic.List<PinDotView> _pinDotViews =
            new System.Collections.Generic.List<PinDotView>();

        /// <summary>
        /// Selects which branch CheckPin runs and is kept in step with the title and button text by
        /// SetPinPageMode.
        /// </summary>
        private PinPageMode _pinPageMode;

        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IEventSubscriber _eventSubscriber;
        private readonly ICurrentUser _currentUser;
        protected override AbsoluteLayout RootLayout => null;
        private PinViewModel ViewModel => (PinViewModel) BindingContext;
        /// <summary>
        /// True while AnimateDotIncorrect runs, so taps and deletes are ignored until the entered
        /// digits and the dots have been reset.
        /// </summary>
        private bool _disablePinPad;
        /// <summary>
        /// Digits typed so far; only the first four are compared, and it is cleared after each
        /// completed attempt or rejection.
        /// </summary>
        private string _currentEnteredPin = "";
        /// <summary>
        /// The PIN from creation mode, held until the re-entry matches it or is cleared when the
        /// two differ.
        /// </summary>
        private string _newPin = "";

        public PinPage(PinViewModel pinViewModel, INavigationService navigationService, IEventSubscriber eventSubscriber,
           ICurrentUser currentUser, IDialogService dialogService, PinPageMode pinPageMode)
        {
            _eventSubscriber = eventSubscriber;
            _dialogService = dialogService;
            _navigationService = navigationService;
            // ViewModel reads BindingContext, so it must be set before the row heights and
            // SetPinPageMode use ViewModel below.
            BindingContext = pinViewModel;
            _currentUser = currentUser;
            InitializeComponent();
            _eventSubscriber.SubscribesTo<UserDisableEvent, string>(this, UserDisableEventReceived);
            HeaderRow.Height = ViewModel.HeaderRowHeight;
            KeyPadRow.Height = ViewModel.NumPadRowHeight;


            // Each child is cast to PinDotView, so any other kind of child in the layout throws
            // InvalidCastException here.
            foreach (var t in _pinDotLayout.Children)
            {
                _pinDotViews.Add((PinDotView) t);
            }


            // Runs after InitializeComponent because it writes the text of _logoutCancelButton.
            SetPinPageMode(pinPageMode);

            var service = DependencyService.Get<IKeyboardService>();
            service?.HideKeyboard();
        }

        /// <summary>
        /// If the user is inside the app, logs out and deregisters on the main thread; otherwise it
        /// only marks the current user as disabled.
        /// </summary>
        private void UserDisableEventReceived(string obj)
        {
            if (IsAppOpen())
            {
                Device.BeginInvokeOnMainThread(() => { _navigationService.LogOutAndDeRegister(); });
            }
            else
            {
                _currentUser.SetIsUserDisabled(true);
            }
        }

        /// <summary>
        /// True only when a navigation service exists and the current page is none of the five
        /// listed page types.
        /// </summary>
        private bool IsAppOpen()
        {
            var isAppOpen = false;
            if (_navigationService != null && !_navigationService.IsCurrentPage<BlankPage>() &&
                !_navigationService.IsCurrentPage<LoginPage>() && !_navigationService.IsCurrentPage<OrgPage>() &&
                !_navigationService.IsCurrentPage<PinPage>() && !_navigationService.IsCurrentPage<MelvidexContentPage>())
            {
                isAppOpen = true;
            }

            return isAppOpen;
        }

        public void SetPinPageMode(PinPageMode pinPageMode)
        {
            _pinPageMode = pinPageMode;
            // A mode with no case here still becomes the current mode but leaves the title and
            // button text as they were.
            switch (pinPageMode)
            {
                case PinPageMode.PinCreation:
                    ViewModel.PageTitle = "Create PIN";
                    _logoutCancelButton.Text = "Cancel";
                    break;
                case PinPageMode.PinPinCreationReentry:
                    ViewModel.PageTitle = "Re-Enter PIN";
                    _logoutCancelButton.Text = "Cancel";
                    break;
                case PinPageMode.PinEntry:
                    ViewModel.PageTitle = "Enter PIN";
                    _logoutCancelButton.Text = "Logout";
                    break;
            }
        }

        private void NumericKeyPadPressedHandler(object sender, NumericKeyTappedEventArgs args)
        {
            if (_disablePinPad) return;
            // Appends the tapped digit, so "12" followed by 3 gives "123"; CheckPin acts once
            // there are four digits.
            _currentEnteredPin += args.NumericalValue.ToString();
            UpdatePinDots();
            CheckPin();
        }


        private void DeleteButtonClicked(object sender, EventArgs e)
        {
            if (_disablePinPad) return;
            // Deleting from an empty entry does nothing, which avoids Substring with a length of
            // -1.
            if (_currentEnteredPin.Length > 0)
            {
                _currentEnteredPin = _currentEnteredPin.Substring(0, _currentEnteredPin.Length - 1);
                UpdatePinDots();
                CheckPin();
            }
        }

        private void UpdatePinDots()
        {
            for (var i = 0; i < _pinDotViews.Count; i++)
            {
                if (i < _currentEnteredPin.Length)
                {
                    _pinDotViews[i].PinState = PinState.Full;
                }
                else
                {
                    _pinDotViews[i].PinState = PinState.Empty;
                }
            }
        }

        /// <summary>
        /// Nothing happens below four digits; at four, only the first four are used, checked
        /// against _newPin or the stored user PIN depending on the mode.
        /// </summary>
        private void CheckPin()
        {
            //Check if we are currently setting a new user pin
            if (_pinPageMode == PinPageMode.PinCreation)
            {
                if (_currentEnteredPin.Length >= 4)
                {
                    //Create New Pin
                    _newPin = _currentEnteredPin.Substring(0, 4);
                    // Cleared so the confirmation starts from empty dots.
                    _currentEnteredPin = "";
                    UpdatePinDots();
                    SetPinPageMode(PinPageMode.PinPinCreationReentry);
                }
            }
            else if (_pinPageMode == PinPageMode.PinPinCreationReentry)
            {
                if (_currentEnteredPin.Length >= 4)
                {
                    //Create New Pin
                    if (_currentEnteredPin.Substring(0, 4) == _newPin)
                    {
                        // Save New Pin
                        ViewModel.SaveUserPin(_newPin);
                        // On Android the keypad is swapped for the activity indicator, and
                        // navigation happens on the main thread after a 100 ms delay on a
                        // background task.
                        if (Device.OS == TargetPlatform.Android)
                        {
                            HideKeyPad();
                            Task.Run(async () =>
                            {
                                await Task.Delay(100);
                                Device.BeginInvokeOnMainThread(() => { _navigationService.NavigateFrom(MelvidexPages.PinSetupPage); });
                            });
                        }
                        else
                        {
                            _navigationService.NavigateFrom(MelvidexPages.PinSetupPage);
                        }
                    }
                    else
                    {
                        // Passing true makes the animation restart creation mode rather than count
                        // a failed unlock.
                        AnimateDotIncorrect(true);
                    }
                }
            }
            else
            {
                if (_currentEnteredPin.Length >= 4)
                {
                    if (_currentEnteredPin.Substring(0, 4) == ViewModel.UserPin.Value)
                    {
                        //Correct Pin Logic
                        ViewModel.OnLogin();
                        if (Device.OS == TargetPlatform.Android)
                        {
                            HideKeyPad();
                            Task.Run(async () =>
                            {
                                await Task.Delay(100);
                                Device.BeginInvokeOnMainThread(() => { _navigationService.NavigateFrom(MelvidexPages.PinPage); });
                            });
                        }
                        else
                        {
                            _navigationService.NavigateFrom(MelvidexPages.PinPage);
                        }
                    }
                    else
                    {
                        AnimateDotIncorrect(false);
                    }

                    // Cleared after both a correct and a wrong PIN, so the next tap starts a new
                    // attempt.
                    _currentEnteredPin = "";
                }
            }
        }

        /// <summary>
        /// Hides every input control and shows the spinner, so no more digits can be entered while
        /// navigation is pending.
        /// </summary>
        private void HideKeyPad()
        {
            _numericKeyPad.IsVisible = false;
            _logoutCancelButton.IsVisible = false;
            _logoutCancelButton.IsVisible = false;
            _deleteButton.IsVisible = false;
            _activityIndicator.IsVisible = true;
        }

        /// <summary>
        /// Each LayoutTo moves the dots relative to their current bounds: -10, +20, -15, +10 and -5
        /// add up to 0, so the layout ends where it started after five 60 ms steps.
        /// </summary>
        private async Task AnimateDotIncorrect(bool pinCreation)
        {
            _disablePinPad = true;
            var layout = _pinDotLayout;
            await layout.LayoutTo(layout.Bounds.Offset(new Point(-10, 0)), 60);
            await layout.LayoutTo(layout.Bounds.Offset(new Point(20, 0)), 60);
            await layout.LayoutTo(layout.Bounds.Offset(new Point(-15, 0)), 60);
            await layout.LayoutTo(layout.Bounds.Offset(new Point(10, 0)), 60);
            await layout.LayoutTo(layout.Bounds.Offset(new Point(-5, 0)), 60);
            if (pinCreation)
            {
                // SetPinPageMode sets the "Create PIN" title first, and the next line replaces it
                // with the mismatch message.
                SetPinPageMode(PinPageMode.PinCreation);
                ViewModel.PageTitle = "PINs did not match. Create PIN";
                _newPin = "";
                _currentEnteredPin = "";
            }
            else
            {
                // When the view model allows no more retries, the user is logged out and the
                // method returns before the dots are redrawn.
                if (!ViewModel.CanRetryAfterFailure())
                {
                    ViewModel.Logout();
                    _navigationService.LogOut();
                    return;
                }
                else
                {
                    ViewModel.PageTitle = "Incorrect PIN. Retry PIN";
                    _currentEnteredPin = "";
                }
            }

            UpdatePinDots();
            _disablePinPad = false;
        }

        private void LogOutCancelButtonClicked(object sender, EventArgs e)
        {
            // The callback receives true when "Logout" is chosen; in that case the blank page is
            // shown with a deregistering message before the logout and deregistration are started.
            _dialogService.ShowMessage("Logout?", "Logging out will stop notifications for the current user.",
                "Logout", "Cancel", ok =>
                {
                    if (ok)
                    {
                        ViewModel.Logout();
                        _navigationService.ShowBlankPage();
                        _navigationService.UpdateBlankPageLoadingMessage("Deregistering Device");
                        _navigationService.LogOutAndDeRegister();
                    }
                });
        }
    }
}
