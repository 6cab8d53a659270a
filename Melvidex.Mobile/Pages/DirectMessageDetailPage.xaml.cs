/*
 * Displays one direct-message conversation: the constructor binds the view model, gives it the
 * conversation id, builds the XAML, adds a loading view and requests data. Tapping a participant
 * opens that person's page unless it is the current user.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectMessageDetailPage
    {
        private readonly ICurrentUser _currentUser;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Set when a person page is pushed and cleared in OnAppearing, so repeated taps push only
        /// one page until this page shows again.
        /// </summary>
        private bool _pushed;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

        public DirectMessageDetailViewModel ViewModel => BindingContext as DirectMessageDetailViewModel;

        public DirectMessageDetailPage(ICurrentUser currentUser, INavigationService navigationService, DirectMessageDetailViewModel viewModel, System.Guid conversationId)
        {
            _currentUser = currentUser;
            _navigationService = navigationService;
            BindingContext = viewModel;
            // Assigned before GetData so the request uses this conversation.
            ViewModel.ConversationId = conversationId;
            InitializeComponent();
            AddLoadingView();
            ViewModel.GetData();
        }

        protected override void OnAppearing()
        {
            _pushed = false;
            base.OnAppearing();
        }

        private void HandleParticipantItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection lets the same participant be tapped again later.
            _participantList.SelectedItem = null;
            var member = (Models.Messages.ConversationMember) e.Item;
            if (!_pushed && member.Id != _currentUser.UserId)
            {
                _pushed = true;
                _navigationService.PushPersonPage(member.Id);
            }
        }
    }
}
