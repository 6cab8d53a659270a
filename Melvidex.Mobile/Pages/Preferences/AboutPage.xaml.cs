/*
 * Shows an about screen bound to an AboutViewModel and opens two legal web pages through the
 * injected navigation service. Both tap handlers share one flag, so taps on either button are
 * ignored while either page push is being awaited.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using System;
using System.Threading.Tasks;
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.Preferences
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : MelvidexContentPage
    {
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Set before a page push is awaited and cleared after it finishes. A tap that arrives in
        /// between sees true and returns at once.
        /// </summary>
        private bool _buttonPressed;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

        /// <summary>
        /// Null when the binding context is not an AboutViewModel.
        /// </summary>
        public AboutViewModel ViewModel => BindingContext as AboutViewModel;

        public AboutPage(AboutViewModel vm, INavigationService navigationService)
        {
            Title = "About MELVIDEX";
            BindingContext = vm;

            _navigationService = navigationService;

            InitializeComponent();
        }

        private void HandlePatentsAndLegalClicked(object sender, EventArgs e)
        {
            // The event handler returns void, so this task is started but not awaited; the handler
            // returns at once.
            HandlePatentsAndLegalClickedAsync();
        }

        private async Task HandlePatentsAndLegalClickedAsync()
        {
            if (_buttonPressed) return;
            _buttonPressed = true;

            await _navigationService.PushWebViewPage("Patents and Legal",
                "https://vendor.example/patent-legal/");

            // Cleared only after the web page push completes, which lets both buttons respond
            // again.
            _buttonPressed = false;
        }

        private void HandleTermsOfUseClicked(object sender, EventArgs e)
        {
            HandleTermsOfUseClickedAsync();
        }

        private async Task HandleTermsOfUseClickedAsync()
        {
            if (_buttonPressed) return;
            _buttonPressed = true;

            await _navigationService.PushWebViewPage("Terms of Use",
                "https://vendor.example/melvidex-terms-use/");

            _buttonPressed = false;
        }
    }
}
