/*
 * Lets the user search for a recipient and add them to a patient conversation. The constructor
 * sets up the view model and starts a web fetch with an empty query. Each text change clears the
 * list and asks the view model for cached suggestions for the current filter; if none are ready,
 * it requests them from the web and checks again every 200 ms while that filter is still the
 * latest. Tapping a recipient adds them through the view model, publishes ParticipantAddedEvent
 * and pops the page. A flag blocks a second selection while one is running, and a disposed flag
 * stops late timer callbacks from touching the list.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddParticipantPage : MelvidexContentPage
    {
        /// <summary>
        /// Holds the newest filter text, so a pending timer refreshes only if its own filter still
        /// matches.
        /// </summary>
        private string _latestSearch = string.Empty;
        private readonly IEventPublisher _eventPublisher;
        private readonly INavigationService _navigationService;
        private readonly Guid _patientId;
        private readonly PatientConversationDetailViewModel _parentViewModel;

        public AddParticipantPage(
            AddParticipantViewModel viewModel,
            Guid conversationId,
            List<Guid> existingParticipants,
            IEventPublisher eventPublisher,
            INavigationService navigationService,
            Guid patientId,
            PatientConversationDetailViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;
            _patientId = patientId;

            BindingContext = viewModel;
            ViewModel.ConversationId = conversationId;
            ViewModel.ExistingParticipants = existingParticipants;
            ViewModel.PatientId = _patientId;
            // The empty query loads suggestions before the user types anything.
            ViewModel.GetRecipientSuggestionsFromWeb("");
            _eventPublisher = eventPublisher;
            _navigationService = navigationService;
            InitializeComponent();
            // RootLayout returns _rootAbsoluteLayout, so this call stays after
            // InitializeComponent.
            AddLoadingView();
            viewModel.LoadingPadding = new Thickness(0, 48, 0, 0);
        }

        protected override AbsoluteLayout RootLayout { get { return _rootAbsoluteLayout; } }

        public AddParticipantViewModel ViewModel => BindingContext as AddParticipantViewModel;

        private IContainer MelvidexContainer
        {
            get { return DependencyService.Get<IContainer>(); }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // A null Parent means the page is detached, so the list is filled only once it is
            // attached.
            if (Parent != null)
            {
                UpdateItemSourceOrStartTimer();
            }
        }

        protected override void OnAppearing()
        {
            _participantFilterEntry.Focus();
            base.OnAppearing();
        }

        // Captures the select recipient event dispatched from Xamarin
        public void OnRecipientSelected(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is RecipientForPatientConversation recipient)
            {
                // This call is not awaited; OnRecipientSelectedAsync catches its own exceptions.
                OnRecipientSelectedAsync(recipient);
            }
        }

        private bool recipientSelected;

        private async Task OnRecipientSelectedAsync(RecipientForPatientConversation selectedRecipient)
        {
            // Ignores repeated taps while an add or pop is still in progress.
            if (recipientSelected) return;
            recipientSelected = true;

            try
            {
                await ViewModel.AddParticipantToConversation(selectedRecipient);
                _eventPublisher.Publish<ParticipantAddedEvent, RecipientForPatientConversation>(selectedRecipient);
                // Pop to the Conversation Page
                await _navigationService.PopPageAsync(true);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                // Resetting in finally lets the user pick again after a failed add.
                recipientSelected = false;
            }
        }

        // Capture the search text changed event dispatched from Xamarin
        public void OnRecipientSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips the first change from null to empty text, which is not a real search.
            if (e.OldTextValue == null && e.NewTextValue == "")
            {
                return;
            }

            _listView.ItemsSource = null;

            // False means no cached suggestions yet, so a web request starts and the timer picks
            // up its results.
            if (!UpdateItemSourceOrStartTimer())
            {
                ViewModel.GetRecipientSuggestionsFromWeb(e.NewTextValue);
            }
        }

        private bool UpdateItemSourceOrStartTimer()
        {
            var filter = _participantFilterEntry.Text ?? string.Empty;

            _latestSearch = filter;

            return UpdateRecipientItemSource(filter);
        }

        // Update the ListView with the newly fetched data
        private bool UpdateRecipientItemSource(string filter)
        {
            // Returns true so the caller starts no web request once the page is detached or
            // disposed.
            if (Parent == null || _disposed || ViewModel == null)
            {
                return true;
            }

            var hasPossibleSuggestions = ViewModel.TryGetRecipientSuggestions(filter, out var recipients);

            if (hasPossibleSuggestions && _listView != null)
            {
                _listView.ItemsSource = recipients;
                return true;
            }

            TryTimer(filter);

            return false;
        }

        private void TryTimer(string filter)
        {
            // The callback returns false, so each timer fires once. If "a" is typed and then "ab"
            // within 200 ms, the timer for "a" sees _latestSearch is "ab" and does nothing. A
            // refresh that still finds nothing starts a new timer, so checking repeats every 200
            // ms until suggestions arrive or the filter changes.
            Device.StartTimer(TimeSpan.FromMilliseconds(200), () =>
            {
                if (_latestSearch == filter)
                {
                    // Timer callbacks may run off the UI thread, so the list is updated on the
                    // main thread.
                    Device.BeginInvokeOnMainThread(() => { UpdateRecipientItemSource(filter); });
                }

                return false;
            });
        }

        bool _disposed;

        public override void Dispose()
        {
            // UpdateRecipientItemSource checks this flag, so timers still pending after dispose do
            // nothing.
            _disposed = true;
            base.Dispose();
        }
    }
}
