/*
 * Keeps the conversation list behind a message inbox screen: it loads summaries from the
 * conversation service, pages in older ones, and publishes a sorted, type-filtered copy through
 * MessageOverviews. The full list lives in _messageOverviews, and every change (load, page, event,
 * delete, undo) edits that list and then calls UpdateFilteredList to rebuild the bound copy.
 * Paging uses a cursor: a timestamp for time order or a rank for priority order, reset by GetData
 * and advanced after each page. A single CancellationTokenSource field lets a newer full load mark
 * an older load's result as stale. Events from the subscriber insert, replace, remove or mark
 * summaries, and Dispose ends those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.User;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class MessageSummaryListViewModel : MelvidexBaseViewModel
    {
        private readonly IConversationService _conversationService;
        private readonly ICurrentUser _currentUser;
        private readonly ILogService _logger;
        private readonly IEventSubscriber _eventSubscriber;
        private readonly INavigationService _navigationService;
        private readonly IStorageService _storageService;
        private readonly IArchiveService _archiveService;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Copy of the full list taken by the most recent delete; CheckAllUndoItems reads it to put
        /// restored items back at their old indexes.
        /// </summary>
        private List<MessageSummary> messageSummaryList;
        /// <summary>
        /// Storage key whose value is "True" for time order and "False" for priority order, written
        /// by the SortType setter and read in the constructor.
        /// </summary>
        private const string MessageSummaryListViewModelSortTypeKey = "MessageSummaryListViewModelSortTypeKey";
        private const string MessageOverviewsPropertyName = "MessageOverviews";
        /// <summary>
        /// The bound collection is replaced, not edited, on every refresh, so views must react to
        /// the MessageOverviews change notification rather than to collection events.
        /// </summary>
        public ObservableCollection<MessageSummary> MessageOverviews
        {
            get { return _filteredMessageOverviews; }
        }

        /// <summary>
        /// Unfiltered, unsorted master list that every loader and event handler edits.
        /// </summary>
        private ObservableCollection<MessageSummary> _messageOverviews = new ObservableCollection<MessageSummary>();
        private ObservableCollection<MessageSummary> _filteredMessageOverviews = new ObservableCollection<MessageSummary>();

        public const string TitlePropertyName = "Title";
        private string _title = "Messages";

        public string Title 
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(TitlePropertyName);
            }
        }

        public const string InEditModePropertyName = "InEditMode";
        private bool _inEditMode;

        public bool InEditMode
        {
            get { return _inEditMode;}
            private set
            {
                _inEditMode = value;
                RaisePropertyChanged(InEditModePropertyName);
            }
        }

        public void EditModeOn()
        {
            InEditMode = true;
            foreach (MessageSummary message in _messageOverviews)
            {
                message.IsEditMode = InEditMode;
                message.IsSelectedForEdit = false;
            }
        }

        public void EditModeOff()
        {
            InEditMode = false;
            foreach (MessageSummary message in _messageOverviews)
            {
                message.IsEditMode = InEditMode;
                message.IsSelectedForEdit = false;
            }
        }

        private const string ScrollOnReloadPropertyName = "ScrollOnReload";
        private bool _scrollOnReload = false;
        /// <summary>
        /// GetData sets this to true and GetMoreData sets it to false, so a full reload can be told
        /// apart from an appended page.
        /// </summary>
        public bool ScrollOnReload
        {
            get { return _scrollOnReload; }
            set
            {
                if (_scrollOnReload == value)
                    return;

                _scrollOnReload = value;
                RaisePropertyChanged(ScrollOnReloadPropertyName);
            }
        }

        /// <summary>
        /// Paging cursor. MaxValue with rank -1 means "start from the newest"; MinValue with
        /// int.MaxValue means no further page exists, which GetMoreData checks before loading.
        /// </summary>
        private DateTime _oldestTimestamp = DateTime.MaxValue;
        private int _latestRank = -1;
        /// <summary>
        /// Search text of the last full load, reused when an undo reloads the list.
        /// </summary>
        private string _latestSearchText = "";

        public MessageSummaryListViewModel(IConversationService conversationService, 
            ICurrentUser currentUser, 
            ILogService logger, 
            IEventSubscriber eventSubscriber,
            INavigationService navigationService, 
            IStorageService storageService, 
            IArchiveService archiveService,
            IDialogService dialogService)
        {
            _conversationService = conversationService;
            _currentUser = currentUser;
            _logger = logger;
            _eventSubscriber = eventSubscriber;
            _navigationService = navigationService;
            _storageService = storageService;
            _archiveService = archiveService;
            _dialogService = dialogService;

            string strTimeSorted;
            bool timeSorted;
            // Restores the saved sort order. The default is Time, so a stored "False" runs the
            // SortType setter, which saves the value again and starts a reload from inside the
            // constructor.
            if (_storageService.TryGet(MessageSummaryListViewModelSortTypeKey, out strTimeSorted) 
                    && bool.TryParse(strTimeSorted, out timeSorted))
            {
                SortType = timeSorted ? MessageSortType.Time : MessageSortType.Priority;
            }

            TimeSortedCommand = new Command(TimeSortedCommandExecute);
            PrioritySortedCommand = new Command(PrioritySortedCommandExecute);

            PatientMessageFilterCommand = new Command(PatientMessageFilterCommandExecute);
            DirectMessageFilterCommand = new Command(DirectMessageFilterCommandExecute);
            MassNotificationFilterCommand = new Command(MassNotificationFilterCommandExecute);
            MessageAnyoneFilterCommand = new Command(MessageAnyoneFilterCommandExecute);
            // Every command runs synchronously on its executing thread; LoadMore and the sort
            // commands start async work that is not awaited.
            LoadMore = new Command(LoadMoreData);

            Subscribe();
        }
        /// <summary>
        /// Rebuilds the bound list from _messageOverviews. Time order is newest first; priority
        /// order sorts by ascending PriorityRank, newest first within a rank. The filter keeps only
        /// the four summary types whose Show flag is on, so any other subclass is never shown. It
        /// also refreshes the edit-mode title.
        /// </summary>
        private void UpdateFilteredList()
        {
            IEnumerable<MessageSummary> filtered;

            if (SortType == MessageSortType.Time)
            {
                filtered = _messageOverviews
                .OrderByDescending(a => a.Timestamp)
                .Where(a => (a is PatientMessageSummary && ShowPatientMessages)
                         || (a is DirectMessageSummary && ShowDirectMessages)
                         || (a is AlertMessageSummary && ShowMassNotifications)
                         || (a is MessageAnyoneMessageSummary && ShowMessageAnyoneMessages));
            }
            else
            {
                filtered = _messageOverviews
                .OrderBy(a => a.PriorityRank)
                .ThenByDescending(a => a.Timestamp)
                .Where(a => (a is PatientMessageSummary && ShowPatientMessages)
                         || (a is DirectMessageSummary && ShowDirectMessages)
                         || (a is AlertMessageSummary && ShowMassNotifications)
                         || (a is MessageAnyoneMessageSummary && ShowMessageAnyoneMessages));
            }


            // A new instance is assigned, so the property change raised below is what tells the
            // view to rebind.
            _filteredMessageOverviews = new ObservableCollection<MessageSummary>(filtered);

            UpdateTitle();

            RaisePropertyChanged(MessageOverviewsPropertyName);
        }
        public enum MessageSortType { Time, Priority }
        private MessageSortType _sortType;

        public MessageSortType SortType
        {
            get { return _sortType; }
            set
            {
                // Returning on an unchanged value avoids a needless save and a server reload.
                if (_sortType == value)
                    return;

                _sortType = value;

                RaisePropertyChanged("SortType");
                RaisePropertyChanged(IsTimeSortedPropertyName);
                RaisePropertyChanged(IsPrioritySortedPropertyName);

                _storageService.Save(MessageSummaryListViewModelSortTypeKey, (_sortType == MessageSortType.Time).ToString());

                // A sort change reloads from the first page with empty search text; the task is
                // not awaited, so the setter returns before data arrives.
                GetData("");
            }
        }
        private const string IsTimeSortedPropertyName = "IsTimeSorted";
        public bool IsTimeSorted
        {
            get { return SortType == MessageSortType.Time; }
            
        }

        private const string IsPrioritySortedPropertyName = "IsPrioritySorted";
        public bool IsPrioritySorted
        {
            get { return SortType == MessageSortType.Priority; }
        }

        public ICommand LoadMore { get; set; }

        public ICommand TimeSortedCommand { get; protected set; }

        public ICommand PrioritySortedCommand { get; protected set; }

        private void TimeSortedCommandExecute()
        {
            SortType = MessageSortType.Time;
        }

        private void PrioritySortedCommandExecute()
        {
            SortType = MessageSortType.Priority;
        }

        #region Filters

        public const string ShowingMoreThanOnePropertyName = "ShowingMoreThanOne";
        private bool _showPatientMessages = true;
        public bool ShowPatientMessages
        {
            get
            {
                // An unlicensed category always reads as hidden, which also keeps it out of the
                // ShowingMoreThanOne count.
                if (!HasPatientMessagingLicense)
                    return false;

                return _showPatientMessages;
            }
            set
            {
                if (!HasPatientMessagingLicense)
                    return;

                // At least one category must stay visible. Example: with only patient and direct
                // shown, hiding patient is accepted (two shown), but a later attempt to hide
                // direct is ignored because only one remains.
                if (!value && !ShowingMoreThanOne)
                    return;

                // Setting the same value is not short-circuited, so it still raises notifications
                // and rebuilds the list.
                _showPatientMessages = value;

                RaisePropertyChanged("ShowPatientMessages");
                RaisePropertyChanged(ShowingMoreThanOnePropertyName);

                UpdateFilteredList();
            }
        }
        
        private bool _showDirectMessages = true;
        public bool ShowDirectMessages
        {
            get
            {
                if (!HasDirectMessagingLicense)
                    return false;

                return _showDirectMessages;
            }
            set
            {
                // Same license gate and last-visible-category rule as ShowPatientMessages.
                if (!HasDirectMessagingLicense)
                    return;

                if (!value && !ShowingMoreThanOne)
                    return;

                _showDirectMessages = value;

                RaisePropertyChanged("ShowDirectMessages");
                RaisePropertyChanged(ShowingMoreThanOnePropertyName);

                UpdateFilteredList();
            }
        }

        private bool _showMassNotifications = true;
        public bool ShowMassNotifications
        {
            get
            {
                if (!HasMassNotificationLicense)
                    return false;

                return _showMassNotifications;
            }
            set
            {
                // Same license gate and last-visible-category rule as ShowPatientMessages.
                if (!HasMassNotificationLicense)
                    return;

                if (!value && !ShowingMoreThanOne)
                    return;

                _showMassNotifications = value;

                RaisePropertyChanged("ShowMassNotifications");
                RaisePropertyChanged(ShowingMoreThanOnePropertyName);

                UpdateFilteredList();
            }
        }

        private bool _showMessageAnyoneMessages = true;
        public bool ShowMessageAnyoneMessages
        {
            get
            {
                if (!HasMessageAnyoneLicense)
                    return false;

                return _showMessageAnyoneMessages;
            }
            set
            {
                // Same gate as the other filters, but based on a permission rather than a license
                // type.
                if (!HasMessageAnyoneLicense)
                    return;

                if (!value && !ShowingMoreThanOne)
                    return;

                _showMessageAnyoneMessages = value;

                RaisePropertyChanged("ShowMessageAnyoneMessages");
                RaisePropertyChanged(ShowingMoreThanOnePropertyName);

                UpdateFilteredList();
            }
        }

        /// <summary>
        /// Counts the visible categories through their getters, so a category without a license
        /// counts as hidden even if its field is true.
        /// </summary>
        public bool ShowingMoreThanOne
        {
            get
            {
                var shownCount = (ShowPatientMessages ? 1 : 0)
                    + (ShowDirectMessages ? 1 : 0)
                    + (ShowMassNotifications ? 1 : 0)
                    + (ShowMessageAnyoneMessages ? 1 : 0);

                return shownCount > 1;
            }
        }

        /// <summary>
        /// True when the user holds at least two of the four entitlements; the count uses the same
        /// four checks as the filters.
        /// </summary>
        public bool HasMoreThanOneLicense
        {
            get
            {
                var licenseCount = (HasPatientMessagingLicense ? 1 : 0)
                    + (HasDirectMessagingLicense ? 1 : 0)
                    + (HasMassNotificationLicense ? 1 : 0)
                    + (HasMessageAnyoneLicense ? 1 : 0);

                return licenseCount > 1;
            }
        }

        public bool HasPatientMessagingLicense => _currentUser != null && _currentUser.HasLicense(LicenseType.PatientMessaging);

        public bool HasDirectMessagingLicense => _currentUser != null && _currentUser.HasLicense(LicenseType.DirectMessaging);

        public bool HasMassNotificationLicense => _currentUser != null && _currentUser.HasLicense(LicenseType.MassNotification);

        public bool HasMessageAnyoneLicense
        {
            get
            {
                // Requires a User-category permission whose name is "message anyone" in any letter
                // case and whose levels include Yes.
                var hasMessageAnyonePermission = _currentUser.Permissions.Any(a =>
                    a.Category == PermissionCategory.User &&
                    a.Name.ToLower() == "message anyone" && a.Levels.Any(b => b == PermissionLevel.Yes));

                return _currentUser != null 
                    & hasMessageAnyonePermission;
            }
        }

        public bool GettingMoreData
        {
            get { return _gettingMoreData; }
            set
            {
                _gettingMoreData = value;
                RaisePropertyChanged("GettingMoreData");
            }
        }

        public ICommand PatientMessageFilterCommand { get; protected set; }
        public ICommand DirectMessageFilterCommand { get; protected set; }
        public ICommand MassNotificationFilterCommand { get; protected set; }
        public ICommand MessageAnyoneFilterCommand { get; protected set; }

        /// <summary>
        /// Each filter command toggles its flag; the setter may ignore the change when it would
        /// hide the last visible category or when the license is missing.
        /// </summary>
        private void PatientMessageFilterCommandExecute()
        {
            ShowPatientMessages = !ShowPatientMessages;
        }

        private void DirectMessageFilterCommandExecute()
        {
            ShowDirectMessages = !ShowDirectMessages;
        }

        private void MassNotificationFilterCommandExecute()
        {
            ShowMassNotifications = !ShowMassNotifications;
        }

        private void MessageAnyoneFilterCommandExecute()
        {
            ShowMessageAnyoneMessages = !ShowMessageAnyoneMessages;
        }

        #endregion

        /// <summary>
        /// Pages with the bound SearchText, which is separate from the text stored by GetData.
        /// </summary>
        private void LoadMoreData()
        {
            GetMoreData(SearchText);
        }

        public string SearchText { get; set; }

        /// <summary>
        /// _gettingData and GettingMoreData keep a page load from starting while a full load is
        /// running, and keep two page loads from overlapping.
        /// </summary>
        private bool _gettingMoreData = false;
        private bool _gettingData = false;

        /// <summary>
        /// The token of the load currently in flight. GetData cancels it to supersede that load,
        /// and GetMoreData refuses to start while it is set. The token is never passed to the
        /// service; it only marks a finished call's result as stale.
        /// </summary>
        private CancellationTokenSource _currentCancelToken;

        /// <summary>
        /// Loads the first page and replaces the master list. A null result triggers another
        /// attempt with tryAgain raised by one, so calls with 0, 1 and 2 reach the service and a
        /// call with 3 stops. When onlyDataToBeChecked is true the loading indicator is left on for
        /// the caller to clear.
        /// </summary>
        public async Task GetData(string searchText, int tryAgain = 0, bool onlyDataToBeChecked = false) //tryAgain limits the number of times the retrieve data function is called (in case of connectivity issues)
        {
            _latestSearchText = searchText;
            CancellationTokenSource cancelToken = null;
            try
            {
                if (tryAgain >= 3)
                {
                    IsLoading = false;
                    return;
                }

                // Resets the paging cursor so later pages continue from this fresh first page.
                _oldestTimestamp = DateTime.MaxValue;
                _latestRank = -1;

                _gettingData = true;

                // Marks any earlier load as stale, so its result is dropped when it returns.
                if (_currentCancelToken != null)
                    _currentCancelToken.Cancel();

                cancelToken = new CancellationTokenSource();

                _currentCancelToken = cancelToken;

                LoadingText = "Loading Messages...";
                IsLoading = true;
                ScrollOnReload = true;

                // A null timestamp and rank -1 ask for the first page in the chosen order.
                var result = await _conversationService.GetMessageSummaryList(searchText, SortType == MessageSortType.Time, null, -1);

                // A newer GetData cancelled this one while it awaited, so its result is discarded
                // and the newer call owns the loading state.
                if (cancelToken.IsCancellationRequested)
                {
                    return;
                }

                // Clearing ownership lets GetMoreData run once this load is done.
                if (_currentCancelToken == cancelToken)
                    _currentCancelToken = null;

                if (result != null)
                {
                    _messageOverviews = new ObservableCollection<MessageSummary>(result);

                    // New summaries take the current edit-mode state so the view shows selection
                    // controls consistently.
                    foreach (var item in _messageOverviews)
                    {
                        item.IsEditMode = InEditMode;
                    }

                    // Sets the cursor from this first page, or marks the end of the list if the
                    // page is short.
                    UpdateOldestTimestampAndRanking(_messageOverviews.Count);

                    UpdateFilteredList();

                    if (onlyDataToBeChecked == false)
                    {
                        LoadingText = "";
                        IsLoading = false;
                    }
                }
                else
                {
                    // The retry is not awaited, so this call returns before the retry finishes.
                    GetData(searchText, ++tryAgain);
                }
            }
            catch (Exception e)
            {
                _logger.LogFatal("Failed to update the message list GetData()", e);
                // Only the call that still owns the token clears the loading state, so a failing
                // stale call cannot hide a newer load's indicator.
                if (_currentCancelToken == cancelToken)
                {
                    _currentCancelToken = null;
                    LoadingText = "";
                    IsLoading = false;
                }
            }
            finally
            {
                _gettingData = false;
            }
        }

        /// <summary>
        /// Moves the paging cursor after a page of resultCount items. A page with fewer than 16
        /// items, zero included, is treated as the last one and sets the end markers. Otherwise
        /// time order keeps the oldest timestamp seen across the whole master list and clears the
        /// rank, while priority order keeps the highest rank seen. Example: with ranks 1 to 5
        /// loaded and 20 results, _latestRank becomes 5.
        /// </summary>
        private void UpdateOldestTimestampAndRanking(int resultCount)
        {
            if (_messageOverviews == null)
                return;

            if (resultCount == 0)
            {
                _oldestTimestamp = DateTime.MinValue;
                _latestRank = int.MaxValue;
                return;
            }

            if (resultCount < 16)
            {
                _oldestTimestamp = DateTime.MinValue;
                _latestRank = int.MaxValue;
                return;
            }

            if (SortType == MessageSortType.Time)
            {
                var oldestOnThisPage = _messageOverviews.Min(a => a.Timestamp);
                // Taking the smaller of the old cursor and the list minimum means the cursor only
                // moves back in time.
                _oldestTimestamp = _oldestTimestamp < oldestOnThisPage ? _oldestTimestamp : oldestOnThisPage;
                _latestRank = -1;
            }
            else
            {
                // In priority order the timestamp is held at MaxValue, so GetMoreData's end check
                // is triggered only by the short-page marker.
                _oldestTimestamp = DateTime.MaxValue;
                var latestOnThisPage = _messageOverviews.Max(a => a.PriorityRank);
                _latestRank = Math.Max(_latestRank, latestOnThisPage);
            }
        }

        /// <summary>
        /// Appends the next page at the current cursor. It does nothing during a full load, during
        /// another page load, after the last page, or while any load owns the token.
        /// </summary>
        public async Task GetMoreData(string searchText)
        {
            if (_gettingData)
                return;

            if (GettingMoreData)
                return;

            if (_oldestTimestamp == DateTime.MinValue)
                return;

            if (_currentCancelToken != null)
                return;

            // Turning off ScrollOnReload signals that items were appended rather than reloaded.
            GettingMoreData = true;
            ScrollOnReload = false;

            CancellationTokenSource cancelToken = null;
            try
            {
                cancelToken = new CancellationTokenSource();
                _currentCancelToken = cancelToken;
                // The cursor arguments ask the service for items after the last loaded timestamp
                // or rank, depending on the sort order.
                var result = await _conversationService.GetMessageSummaryList(searchText, SortType == MessageSortType.Time, _oldestTimestamp, _latestRank);

                // A GetData that started during this await has reset the list and cursor, so this
                // page would be out of place and is dropped.
                if (cancelToken.IsCancellationRequested)
                {
                    return;
                }

                if (result != null)
                {
                    // Items are appended in arrival order; UpdateFilteredList sorts them
                    // afterwards, and count feeds the short-page end check.
                    var count = 0;
                    foreach (var item in result)
                    {
                        item.IsEditMode = InEditMode;
                        _messageOverviews.Add(item);
                        count++;
                    }

                    UpdateOldestTimestampAndRanking(count);
                }

                // The list is rebuilt even when the result is null, so the view still gets a
                // refresh.
                UpdateFilteredList();

                if (_currentCancelToken == cancelToken)
                    _currentCancelToken = null;
            }
            finally
            {
                // Releases the token only if it still belongs to this call, leaving a newer
                // GetData's token in place.
                if (cancelToken != null && _currentCancelToken == cancelToken)
                    _currentCancelToken = null;
                GettingMoreData = false;
            }
        }

        /// <summary>
        /// Wires each internal event to a handler. The four new-message events share
        /// HandleNewMessage, and the Guid-based read events share MarkAsRead.
        /// </summary>
        private void Subscribe()
        {
            SubscribesTo<ReceivedNewPatientConversationEvent, PatientMessageSummary>(HandleNewMessage);
            SubscribesTo<ReceivedNewDirectMessageEvent, DirectMessageSummary>(HandleNewMessage);
            SubscribesTo<ReceivedNewAlertEvent, AlertMessageSummary>(HandleNewMessage);
            SubscribesTo<ReceivedNewMessageAnyoneMessageEvent, MessageAnyoneMessageSummary>(HandleNewMessage);
            SubscribesTo<ConversationRemovedEvent, Guid>(HandleMessageRemoved);
            SubscribesTo<ConversationEscalationChangedEvent, MessageEscalationChanged>(HandleMessageEscalationChanged);
            SubscribesTo<ConversationUpdatedEvent, MessageSummary>(HandleMessageUpdated);
            SubscribesTo<AlertReceivedEvent, Guid>(HandleAlertReceived);
            SubscribesTo<ConversationMessageReadEvent, Guid>(HandleConversationMessageReadEvent);
            SubscribesTo<ConversationDeleteEvent, Guid>(HandleConversationDeleteEvent);
        }

        private void HandleConversationDeleteEvent(Guid conversationId)
        {
            DeleteConvo(conversationId);
        }

        /// <summary>
        /// Registers with this instance as the subscriber so that Dispose can remove every
        /// subscription with one call.
        /// </summary>
        private void SubscribesTo<TEvent, TResult>(Action<TResult> action) where TEvent : MelvidexInternalEvent, new()
        {
            _eventSubscriber.SubscribesTo<TEvent, TResult>(this, action);
        }

        /// <summary>
        /// Searches the unfiltered list, so items hidden by a filter are still found.
        /// </summary>
        private MessageSummary Find(Guid conversationId)
        {
            return _messageOverviews.FirstOrDefault(m => m.ConversationId == conversationId);
        }

        /// <summary>
        /// Returns the index in the unfiltered master list, or -1 when the conversation is not
        /// loaded.
        /// </summary>
        private int FindPosition(Guid converationId)
        {
            int position = 0;
            foreach (var message in _messageOverviews)
            {
                if (message.ConversationId == converationId)
                    return position;

                position++;
            }

            return -1;
        }

        private void HandleAlertReceived(Guid alertId)
        {
            MarkAsRead(alertId);
        }

        private void HandleConversationMessageReadEvent(Guid conversationId)
        {
            MarkAsRead(conversationId);
        }

        /// <summary>
        /// Clears the unread flag on the loaded summary; events for conversations that are not
        /// loaded are ignored.
        /// </summary>
        private void MarkAsRead(Guid conversationId)
        {
            var conversationListItem = Find(conversationId);

            if (conversationListItem != null)
            {
                conversationListItem.Unread = false;
                UpdateFilteredList();
            }
        }

        /// <summary>
        /// New messages always go to the front of the master list; their display position comes
        /// from the sort in UpdateFilteredList.
        /// </summary>
        private void HandleNewMessage(MessageSummary message)
        {
            _logger.LogInfo($"Received a new message. ConversationId: {message.ConversationId}");
            InsertMessage(message);
            UpdateFilteredList();
        }

        private void InsertMessage(MessageSummary message)
        {
            // Inserts at index 0 only if no summary with the same ConversationId exists; a
            // duplicate is logged and the list is left unchanged.
            if (Find(message.ConversationId) == null) { _messageOverviews.Insert(0, message); } else { _logger.LogDebug("Duplicate MessageSummary insert attempted. ConvoID: " + message.ConversationId + " Title:" + message.Title); _logger.LogInfo("Duplicate MessageSummary insert attempted. ConvoID: " + message.ConversationId); }
        }

        /// <summary>
        /// Outside edit mode the title is left as it was. Example: three items selected gives "3
        /// Selected", or "  3 Selected" with two leading spaces on Android.
        /// </summary>
        public void UpdateTitle()
        {
            if (InEditMode)
            {
                var count = 0;
                foreach (var item in _messageOverviews)
                {
                    if (item.IsSelectedForEdit)
                        count++;
                }

                Title = (Device.OS == TargetPlatform.Android ? "  " : "") + count + " Selected";
            }
        }

        public async Task DeleteConvo(MessageSummary summary)
        {
            await DeleteConvo(new List<Guid> { summary.ConversationId }, false);
        }

        public async Task DeleteConvo(Guid guid)
        {
            await DeleteConvo(new List<Guid> { guid }, false);
        }


        /// <summary>
        /// The selection query is deferred, but Any and ToList both run before any item is removed,
        /// so the IDs are captured while the selection is intact.
        /// </summary>
        public async Task DeleteSelectedConvos()
        {
            var selected = _messageOverviews.Where(a => a.IsSelectedForEdit);

            if (selected.Any())
            {
                await DeleteConvo(selected.Select(a => a.ConversationId).ToList(), true);
            }
        }

        /// <summary>
        /// Sends the bulk delete first, then removes the IDs from the master list and offers an
        /// undo toast when the server answers Accepted. groupDelete is passed on to the toast only.
        /// </summary>
        public async Task DeleteConvo(List<Guid> guidsToArchive, bool groupDelete)
        {
            LoadingText = "Deleting";
            IsLoading = true;

            ApiResult post = await _archiveService.BulkDelete(guidsToArchive);

            // Snapshot taken before local removal; the undo callback holds onto it through the
            // local variable, so a later delete cannot change which snapshot this undo uses.
            messageSummaryList = _messageOverviews.ToList();
            var snapshot = messageSummaryList;

            // The local list is pruned before the status code is checked; IDs not in the loaded
            // list are logged and skipped.
            foreach (Guid guid in guidsToArchive)
            {
                int position = FindPosition(guid);
                if (position >= 0)
                {
                    _messageOverviews.RemoveAt(position);
                }
                else
                {
                    _logger.LogInfo("Failed to find deleted summary for removal. ConvoID: " + guid);
                }
            }

            UpdateFilteredList();
            IsLoading = false;
            LoadingText = "";

            //If deletion failed, let the user know
            if (post.StatusCode != HttpStatusCode.Accepted)
            {
                // Only an Accepted status counts as success; any other status shows this error and
                // offers no undo.
                _dialogService.ShowError("Error", "Failed to delete message. Contact support.", "Ok", () => { });
            }
            else
            {
                // If the item is deleted. allow you to undo.
                _navigationService.ShowUndoDeleteMessageToast(guidsToArchive, groupDelete, async () =>
                {
                    // Puts this delete's snapshot back in the shared field, because
                    // CheckAllUndoItems reads the field rather than a parameter.
                    messageSummaryList = snapshot;
                    await UndoDeleteAsync(guidsToArchive);
                });
            }
        }

        /// <summary>
        /// Asks the server to restore the conversations, reloads with the last search text, then
        /// restores the positions of restored items that the reload did not return.
        /// </summary>
        private async Task UndoDeleteAsync(List<Guid> myGuids)
        {
            LoadingText = "Undoing";
            IsLoading = true;

            //Revert on the server
            ApiResult post = await _archiveService.BulkUndoDelete(myGuids);
            // onlyDataToBeChecked keeps the loading indicator on during the reload; this method
            // turns it off at the end.
            await GetData(_latestSearchText, 0, true);
            CheckAllUndoItems(myGuids);
            UpdateFilteredList();
            IsLoading = false;
            LoadingText = "";
        }

        /// <summary>
        /// For each restored ID missing from the reloaded list, the item is taken from the
        /// pre-delete snapshot and placed at its old index. The last item is removed first, so the
        /// list length stays the same. Example: if the snapshot had B at index 1 and the reload
        /// lacks B, the last entry is removed and B is inserted at 1.
        /// </summary>
        private void CheckAllUndoItems(List<Guid> myGuids)
        {
            foreach (Guid myGuid in myGuids)
            {
                if (!_messageOverviews.Any(item => item.ConversationId.Equals(myGuid)))
                {
                    // match the index of the original entry
                    int pos = messageSummaryList.FindIndex(item => item.ConversationId.Equals(myGuid));

                    // An old index at or beyond the current count is skipped, so an item that sat
                    // near the end of a longer list is not restored locally.
                    if (pos >= 0 && pos < _messageOverviews.Count)
                    {
                        _messageOverviews.RemoveAt(_messageOverviews.Count - 1);
                        _messageOverviews.Insert(pos, messageSummaryList.FirstOrDefault(item => item.ConversationId.Equals(myGuid)));
                    }
                }
            }

            IsLoading = false;
            LoadingText = "";
        }

        /// <summary>
        /// Only patient summaries carry an escalation state; for other types, or when the
        /// conversation is not loaded, the event is only logged.
        /// </summary>
        private void HandleMessageEscalationChanged(MessageEscalationChanged message)
        {
            _logger.LogInfo($"Conversation {message.ConversationId} escalation is {message.IsEscalated}");

            var conversationListItem = Find(message.ConversationId);

            if (conversationListItem != null)
            {
                var patient = conversationListItem as PatientMessageSummary;

                if (patient != null)
                {
                    // The position is taken before removal so the summary goes back into the same
                    // slot.
                    var position = FindPosition(message.ConversationId);

                    patient.MessageState = message.IsEscalated ? PatientMessageState.Escalated : PatientMessageState.None;
                    // Remove followed by Insert raises collection-change events for this summary
                    // even though its index does not change.
                    _messageOverviews.Remove(patient);
                    _messageOverviews.Insert(position, patient);
                    UpdateFilteredList();
                }
            }
        }

        /// <summary>
        /// Removes the summary without a server call; the filtered list is rebuilt so the item
        /// disappears from view.
        /// </summary>
        private void HandleMessageRemoved(Guid conversationId)
        {
            _logger.LogInfo($"Conversation {conversationId} has been removed.");
            var conversationListItem = Find(conversationId);

            if (conversationListItem != null)
            {
                _messageOverviews.Remove(conversationListItem);
                //We don't need to resort the list.
                UpdateFilteredList();
            }
        }

        /// <summary>
        /// Replaces any loaded summary for the same conversation with the incoming one and moves it
        /// to the front of the master list. It is marked unread unless that conversation is the one
        /// open in the current patient, direct or message-anyone conversation screen.
        /// </summary>
        private void HandleMessageUpdated(MessageSummary message)
        {
            _logger.LogInfo($"Conversation {message.ConversationId} has been updated.");
            message.Unread = true;
            //if we are currently here ignore updating
            var patientVM = _navigationService.CurrentNavigationViewModel as PatientConversationViewModel;
            var directVM = _navigationService.CurrentNavigationViewModel as DirectMessageConversationViewModel;
            var anyoneVM = _navigationService.CurrentNavigationViewModel as MessageAnyoneConversationViewModel;

            if ((patientVM != null && patientVM.ConversationId == message.ConversationId) || (directVM != null && directVM.ConversationId == message.ConversationId) || (anyoneVM != null && anyoneVM.ConversationId == message.ConversationId))
            {
                message.Unread = false;
            }

            var oldMessage = Find(message.ConversationId);
            if (oldMessage != null)
            {
                _messageOverviews.Remove(oldMessage);
            }

            // The old entry was removed just above, so this insert never hits the duplicate branch
            // unless another copy exists.
            InsertMessage(message);

            UpdateFilteredList();
        }

        #region IMelvidex3ViewModelBase

        /// <summary>
        /// Removing the subscriptions stops event handlers from running against this instance after
        /// it is disposed.
        /// </summary>
        public override void Dispose()
        {
            if (_eventSubscriber != null)
                _eventSubscriber.Unsubscribe(this);
        }

        #endregion
    }
}
