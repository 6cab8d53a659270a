/*
 * Shows one alert: the constructor puts the alert id on the given view model, binds it, builds the
 * view and starts loading. Loading is not awaited, so the constructor returns before the data
 * arrives. If loading reports failure, a message is shown, and dismissing it pops this page.
 */
using System;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;

namespace Melvidex.Mobile.Pages {
    public partial class AlertDetailPage : MelvidexContentPage {
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;

        protected override AbsoluteLayout RootLayout {
            get { return _rootAbsoluteLayout; }
        }

        public AlertDetailViewModel ViewModel {
            // Yields null when BindingContext is not an AlertDetailViewModel.
            get { return BindingContext as AlertDetailViewModel; }
        }

        public AlertDetailPage(Guid alertId, AlertDetailViewModel viewModel, INavigationService navigationService, IDialogService dialogService) {
            _navigationService = navigationService;
            _dialogService = dialogService;
            viewModel.AlertId = alertId;           
            BindingContext = viewModel;
            InitializeComponent();
            // Must follow the BindingContext assignment, because GetData reaches the view model
            // through ViewModel.
            GetData();
            Title = "ALERT";
            AddLoadingView();
        }

        private async Task GetData() {
            if (!await ViewModel.GetData())
                _dialogService.ShowMessage(null, "Failed to open Alert. Contact support.", "Ok", () => _navigationService.PopPageAsync(true));
        }
    }
}
