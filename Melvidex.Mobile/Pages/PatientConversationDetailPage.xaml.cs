/*
 * Shows a patient conversation's participant list and lets the user open a participant, remove
 * one, or open the patient's profile. The constructor binds the supplied view model, hooks its
 * property changes, subscribes to participant-added events that are forwarded to the view model,
 * and then starts the data load. The list cannot scroll itself, so its height is recomputed from
 * the participant count whenever Participants changes. Flags keep repeated taps from starting the
 * same navigation or removal twice. Dispose ends the event subscription.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.Events;

namespace Melvidex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientConversationDetailPage : Views.CustomRenderers.MelvidexContentPage
    {
        private readonly ICurrentUser _currentUser;
        private readonly IEventPublisher _eventPublisher;
        private readonly IEventSubscriber _eventSubscriber;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Row height used to size the list; for example, 4 participants give a height of 220.
        /// </summary>
        private const int rowHeight = 55;
        /// <summary>
        /// _pushed blocks a second person-page push until the page reappears; _removePressed and
        /// _clicked block re-entry while their awaited calls run.
        /// </summary>
        bool _pushed = false, _removePressed, _clicked = false;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;
        public PatientConversationDetailViewModel ViewModel => BindingContext as PatientConversationDetailViewModel;

        public PatientConversationDetailPage(Guid conversationId,
            ICurrentUser currentUser,
            IEventPublisher eventPublisher,
            IEventSubscriber eventSubscriber,
            INavigationService navigationService,
            PatientConversationDetailViewModel viewModel)
        {
            BindingContext = viewModel;
            _currentUser = currentUser;
            _eventSubscriber = eventSubscriber;
            _eventPublisher = eventPublisher;
            _navigationService = navigationService;

            // ViewModel is read from BindingContext, so the view model must be assigned above
            // before this line.
            ViewModel.ConversationId = conversationId;
            BindingContext = ViewModel;

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            InitializeComponent();

            // The effect turns off the list's own scrolling, which is why ResizeListView sizes it
            // to fit every row.
            _participantList.Effects.Add(Effect.Resolve("Melvidex.NotScrollableListViewEffect"));
            ResizeListView();

            AddLoadingView();

            // Each added participant is passed to the view model; Dispose removes this
            // subscription.
            _eventSubscriber.SubscribesTo<ParticipantAddedEvent, RecipientForPatientConversation>(
                this, participant => ViewModel.AddParticipant(participant));

            ViewModel.GetData();
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PatientConversationDetailViewModel.Participants))
            {
                ResizeListView();
            }
        }

        void ResizeListView()
        {
            // A null list gives a height of zero.
            _participantList.HeightRequest = (ViewModel.Participants == null ? 0 : ViewModel.Participants.Count) * rowHeight;
        }

        protected override void OnAppearing()
        {
            // Resets the guard so taps work again after returning from a pushed person page.
            _pushed = false;
            base.OnAppearing();
        }

        void HandleParticipantItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clears the selection so the tapped row is not left highlighted.
            _participantList.SelectedItem = null;

            var participantTapped = ((ConversationMember)e.Item);

            // Tapping the current user's own entry does nothing.
            if (!_pushed && participantTapped.Id != _currentUser.UserId){
                _pushed = true;
                _navigationService.PushPersonPage(participantTapped.Id);
            }
        }

        public void RemoveParticipantButtonClicked(object sender, EventArgs e)
        {
            RemoveParticipantButtonClickedAsync(sender);
        }

        async Task RemoveParticipantButtonClickedAsync(object sender)
        {
            if (_removePressed)
                return;
            _removePressed = true;
            
            var menuItem = (MenuItem)sender;

            var participant = (ConversationMember)menuItem.CommandParameter;
            // If the menu item carries no participant, nothing is removed, but the flag is still
            // cleared below.
            if (participant != null)
            {
                // If the removed member is the current user, they have left the conversation, so
                // the page stack is popped to root; otherwise only the local entry is removed.
                await ViewModel.RemoveParticipant(participant.StaffId);
                if (participant.Id == _currentUser.UserId)
                {
                    await _navigationService.PopToRootAsync();
                }
                else
                {
                    ViewModel.RemoveParticipant(participant);
                }
            }
            _removePressed = false;
        }

        private void OnNameButtonClicked(object sender, EventArgs e)
        {
            OnNameButtonClickedAsync();
        }
        private async Task OnNameButtonClickedAsync()
        {
            if (_clicked)
                return;
            _clicked = true;
            // _clicked is reset only after the push has completed.
            await _navigationService.PushPatientProfilePage(ViewModel.Patient.Id);
            _clicked = false;
        }

        public override void Dispose()
        {
            _eventSubscriber.Unsubscribe(this);
            base.Dispose();
        }
    }
}
