/*
 * Shows a page that offers opening the platform app store or logging out through the injected
 * navigation service. A shared pressed flag drops repeat taps, and the back button is swallowed so
 * the page cannot be dismissed that way.
 */
using System;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages
{
    [XamlFilePath("Pages\\AppNeedsAppStoreUpdatePage.xaml")]
    public partial class AppNeedsAppStoreUpdatePage : MelvidexContentPage
    {
        private readonly INavigationService _navigationService;

        private bool _buttonPressed;

        protected override AbsoluteLayout RootLayout => null;

        public AppNeedsAppStoreUpdatePage(INavigationService navigationService)
        {
            _navigationService = navigationService;
            InitializeComponent();
            // OnPlatform takes iOS, Android and Windows Phone values in that order, so iOS alone
            // gets the taller bar and the 30-unit top padding.
            _topBar.HeightRequest = Device.OnPlatform(80, 50, 50);
            _titleContentView.Padding = new Thickness(0, Device.OnPlatform(30, 0, 0), 0, 0);
        }

        private void OnAppStoreButtonClicked(object sender, EventArgs e)
        {
            if (_buttonPressed)
            {
                return;
            }
            _buttonPressed = true;
            DependencyService.Get<IPlatformService>().OpenAppStore();
            _buttonPressed = false;
        }

        private void OnLogoutButtonClicked(object sender, EventArgs e)
        {
            if (_buttonPressed)
            {
                return;
            }
            _buttonPressed = true;
            // The flag stays set here, so any later tap on either button is ignored.
            _navigationService.LogOut();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, keeping this page shown.
            return true;
        }
    }
}
