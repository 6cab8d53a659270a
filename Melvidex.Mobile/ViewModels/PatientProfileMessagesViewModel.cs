/*
 * Loads one patient's messages from the census service and wraps each one as a
 * PatientProfileMessageSummary. It exposes a sorted copy only when the current user holds the
 * patient-messaging license. The constructor starts GetData without awaiting it, so it returns
 * before the list is filled, and the view learns of the result from the MessageOverviews change
 * notice. Dispose detaches this instance from the event subscriber it was registered with.
 */
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.PatientCensus;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Melvidex.Mobile.ViewModels
{
    public class PatientProfileMessagesViewModel : MelvidexBaseViewModel, IViewModelGetData
    {
        public const string MessageOverviewsPropertyName = "MessageOverviews";

        /// <summary>
        /// This field holds the full unfiltered list. The filtered field below is what bindings
        /// see; it is replaced as a whole on each update and never edited in place.
        /// </summary>
        private ObservableCollection<MessageSummary> _messageOverviews = new ObservableCollection<MessageSummary>();
        private ObservableCollection<MessageSummary> _filteredMessageOverviews = new ObservableCollection<MessageSummary>();

        private readonly IPatientCensusService _patientCensusService;
        private readonly Contracts.ICurrentUser _currentUser;
        private readonly Contracts.ILogService _logger;
        private readonly Contracts.IEventSubscriber _eventSubscriber;
        private readonly Contracts.INavigationService _navigationService;
        private readonly Guid _patientId;

        public ObservableCollection<MessageSummary> MessageOverviews
        {
            get
            {
                // UpdateFilteredList swaps in a new collection instance, so bound views refresh
                // from the property-changed notice rather than from collection-changed events.
                return _filteredMessageOverviews;
            }
        }

        public bool HasPatientMessagingLicense
        {
            // A null current user counts as unlicensed, so the filtered list comes out empty.
            get { return _currentUser != null && _currentUser.HasLicense(Models.Enum.LicenseType.PatientMessaging); }
        }

        public PatientProfileMessagesViewModel(IPatientCensusService patientCensusService,
            Contracts.ICurrentUser currentUser,
            Contracts.ILogService logger,
            Contracts.IEventSubscriber eventSubscriber,
            Contracts.INavigationService navigationService,
            Guid patientId)
        {
            _patientCensusService = patientCensusService;
            _currentUser = currentUser;
            _logger = logger;
            _eventSubscriber = eventSubscriber;
            _navigationService = navigationService;
            _patientId = patientId;

            // The returned task is not awaited, so loading continues after construction ends.
            GetData();
        }

        public async Task GetData()
        {
            IsLoading = true;

            var messages = await _patientCensusService.GetPatientMessages(_patientId);

            var overviews = new ObservableCollection<MessageSummary>();
            foreach (var msgOverview in messages)
            {
                overviews.Add(PatientProfileMessageSummary.Create(msgOverview));
            }

            // The stored list is replaced only after every summary has been built, so a partial
            // list is never filtered.
            _messageOverviews = overviews;

            UpdateFilteredList();

            IsLoading = false;
        }

        void UpdateFilteredList()
        {
            List<MessageSummary> sortedList;
            if (HasPatientMessagingLicense)
            {
                // Messages sort by ascending PriorityRank, with the newest first among equal
                // ranks. For example, rank 1 at 10:00, rank 2 at 09:00 and rank 1 at 11:00 become
                // 1@11:00, 1@10:00, 2@09:00.
                sortedList = _messageOverviews.OrderBy(a => a.PriorityRank).ThenByDescending(a => a.Timestamp).ToList();
            }
            else
            {
                //No patient messaging, so we can't see/create any of these things
                sortedList = new List<MessageSummary>();
            }

            _filteredMessageOverviews = new ObservableCollection<MessageSummary>(sortedList);

            // The notice is raised after the swap so that readers get the new instance.
            RaisePropertyChanged(MessageOverviewsPropertyName);
        }

        /// <summary>
        /// Registers the handler with this instance as the subscriber key, which is the same key
        /// Dispose passes to Unsubscribe.
        /// </summary>
        private void SubscribesTo<TEvent, TResult>(System.Action<TResult> action) where TEvent : Models.Events.MelvidexInternalEvent, new()
        {
            _eventSubscriber.SubscribesTo<TEvent, TResult>(this, action);
        }

        public override void Dispose()
        {
            if (_eventSubscriber != null)
            {
                _eventSubscriber.Unsubscribe(this);
            }
        }
    }
}
