/*
 * Lets the user enter an organization code and connect with it, enabling the connect button only
 * while OrgService.VerifyShortCode accepts the view model's OrgCode. Text edits re-run that check.
 * A connect tap hides the keyboard, shows a loading indicator and awaits the view model's Connect
 * before navigating onward. A shared _buttonPressed flag lets only one connect or cancel action
 * run at a time, and only a failed connect clears it. Cancel is shown only when the org service
 * already has an org, and it opens the log-in page.
 */
using System;
using System.Threading.Tasks;
using Plugin.DeviceInfo;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrgPage : MelvidexContentPage
    {
        public const int OrgCodeLength = 6;

        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IOrgService _orgService;
        /// <summary>
        /// Set by the first cancel or connect tap and cleared only after a failed connect, so later
        /// taps on either button are ignored.
        /// </summary>
        private bool _buttonPressed;

        private OrgViewModel ViewModel { get; set; }
        protected override AbsoluteLayout RootLayout { get { return null; } }


        public OrgPage(OrgViewModel vm, INavigationService navigationService, IDialogService dialogService, IOrgService orgService)
        {
            ViewModel = vm;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _orgService = orgService;

            InitializeComponent();

            // The cancel wrapper stays hidden unless the org service reports an existing org.
            if (_orgService.HasOrg)
            {
                _cancelButtonWrapper.IsVisible = true;
            }

            BindingContext = ViewModel;

            // Note: If the persisted auth token is null and we do not initialize the org entry's keyboard, then the keyboard
            // will be set to flags 4160. When we attempt to type into the entry with the keyboard in this state, we are
            // unable to type since we are constantly triggering from textchanged event. This is a workaround since
            // it only happens on some devices.
            _orgEntry.Keyboard = Keyboard.Create(0);

            // Sets the initial enabled state from whatever OrgCode the view model already holds.
            UpdateConnectButton();
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // A change from null to empty text is skipped, so that transition leaves the button
            // state untouched.
            if (e.OldTextValue == null && e.NewTextValue == "")
            {
                return;
            }

            UpdateConnectButton();
        }

        private void UpdateConnectButton()
        {
            _orgButton.IsEnabled = OrgService.VerifyShortCode(ViewModel.OrgCode);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _orgButton.Focus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _orgEntry.Unfocus();
        }

        private void OnCancelButtonClicked(object sender, EventArgs e)
        {
            if (_buttonPressed)
            {
                return;
            }
            _buttonPressed = true;

            _navigationService.ShowLogInPage();
        }

        private void OnConnectButtonClicked(object sender, EventArgs e)
        {
            OnConnectOnButtonClickedAsync();
        }

        private async Task OnConnectOnButtonClickedAsync()
        {
            if (_buttonPressed)
            {
                return;
            }
            _buttonPressed = true;

            _orgButton.IsEnabled = false;

            _loadingIndicator.IsVisible = true;

            _orgEntry.Unfocus();

            var isSuccess = await ViewModel.Connect();

            // On failure the button returns to the state the current code allows, and the flag is
            // cleared so the user can try again.
            if (!isSuccess)
            {
                UpdateConnectButton();
                _loadingIndicator.IsVisible = false;
                _buttonPressed = false;
                return;
            }

            // On success _buttonPressed stays set, so no second connect or cancel can start from
            // this page.
            await _navigationService.NavigateFrom(MelvidexPages.CustomerOrgPage);
        }
    }
}
