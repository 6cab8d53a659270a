/*
 * A Xamarin.Forms page that shows a searchable, pull-to-refresh list of conversation summaries
 * from a MessageSummaryListViewModel and opens the matching conversation page when a row is
 * tapped. The constructor builds the list in code, gives it a cell template and an infinite-scroll
 * behavior, inserts it into the XAML layout, starts the first load and subscribes to
 * new-conversation events, which Dispose unsubscribes. Typing in the search entry is debounced by
 * a timer before the view model fetches. Edit mode, toggled from the toolbar, swaps toolbar items,
 * hides the bottom menu and compose button, and reveals a delete button that LayoutChildren sizes
 * into the bottom of the page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Behavior;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Pages.Directory;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Views.EventArguments;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageListPage : MelvidexContentPage
    {
        private readonly INavigationService _navigationService;
        private readonly ILogService _logger;
        private readonly IEventSubscriber _eventSubscriber;
        private readonly ICurrentUser _currentUser;
        private readonly IEventPublisher _eventPublisher;
        /// <summary>
        /// Both toolbar items are created once in the constructor and swapped in and out of
        /// ToolbarItems by SetEditMode.
        /// </summary>
        private ToolbarItem _editToolbarItem;
        private ToolbarItem _doneToolbarItem;
        private IUrlService _urlService;
        /// <summary>
        /// Page title; on Android it gets two leading spaces, and SetEditMode restores it to the
        /// view model when edit mode ends.
        /// </summary>
        private string _title;

        /// <summary>
        /// The list is created in code rather than XAML and inserted into _mainLayout just before
        /// _deleteButton.
        /// </summary>
        private ListView messageListView;
        /// <summary>
        /// True while a bulk delete is running; it blocks a second delete and keeps the Done button
        /// from leaving edit mode until the delete ends.
        /// </summary>
        private bool _deleteClicked;

        /// <summary>
        /// Sizes in device-independent units used by LayoutChildren to place the search bar,
        /// filter, compose and delete controls.
        /// </summary>
        private const int SearchBarHeight = 55;
        private const int ComposeButtonWidthHeight = 65;
        private const int ComposeButtonPadding = 10;
        private const int FilterButtonWidth = 90;
        private const int SearchLRPadding = 8;
        private const int SearchTBPadding = 6;
        private const int DeleteButtonHeight = 44;

        /// <summary>
        /// Newest search text, compared by each debounce timer so that only the last keystroke in a
        /// burst fetches data.
        /// </summary>
        private string _latestSearch;
        /// <summary>
        /// Sort type recorded at each search; OnAppearing clears the search text when the view
        /// model's sort type no longer matches it.
        /// </summary>
        private MessageSummaryListViewModel.MessageSortType _previousSortType;

        private bool _isEditing;
        /// <summary>
        /// These two flags stop a conversation from opening while compose is being pushed, and the
        /// reverse.
        /// </summary>
        private bool _waitingToOpenMessage;
        private bool _composeClicked;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;
        /// <summary>
        /// Uses an as-cast, so it yields null when BindingContext is not a
        /// MessageSummaryListViewModel.
        /// </summary>
        private MessageSummaryListViewModel ViewModel => (BindingContext as MessageSummaryListViewModel);

        /// <summary>
        /// Builds the Message List object.
        /// </summary>
        /// <param name="messageSummaryListViewModel"></param>
        /// <param name="navigationService"></param>
        /// <param name="logger"></param>
        /// <param name="eventSubscriber"></param>
        /// <param name="currentUser"></param>
        /// <param name="eventPublisher"></param>
        /// <param name="urlService"></param>
        public MessageListPage(
            MessageSummaryListViewModel messageSummaryListViewModel, 
            INavigationService navigationService, 
            ILogService logger, 
            IEventSubscriber eventSubscriber,
            ICurrentUser currentUser,
            IEventPublisher eventPublisher,
            IUrlService urlService)
        {
            _title = "Messages";
            if (Device.OS == TargetPlatform.Android)
            {
                _title = "  " + _title;
            }
            messageListView = new ListView();
            BindingContext = messageSummaryListViewModel;
            _navigationService = navigationService;
            _logger = logger;
            _eventSubscriber = eventSubscriber;
            _currentUser = currentUser;
            _eventPublisher = eventPublisher;
            _urlService = urlService;
            // Starts the first load before InitializeComponent has created _searchEntry, so
            // RefreshMessageList skips the search reset and only fetches.
            GetData();

            // The page Title follows the view model's Title, so later changes there (including
            // UpdateTitle in edit mode) show in the navigation bar.
            SetBinding(TitleProperty, new Binding { Path = "Title" });
            ViewModel.Title = _title;
            _editToolbarItem = new ToolbarItem("Edit", null, EditMenuButtonCallback);
            _doneToolbarItem = new ToolbarItem("Done", null, DoneMenuButtonCallback);
            // Edit is offered only when the messaging API version is 4 or higher; SetEditMode
            // applies the same check when adding it back.
            if (_urlService.MessagingApiVersion >= 4)
            {
                ToolbarItems.Add(_editToolbarItem);
            }
            InitializeComponent();

            // The index is read after InitializeComponent so the list lands directly before the
            // delete button in the layout's child order.
            var deleteButtonIndex = _mainLayout.Children.IndexOf(_deleteButton);
            messageListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "MessageOverviews");
            messageListView.IsPullToRefreshEnabled = true;
            messageListView.Refreshing += MessageListView_Refreshing;
            messageListView.ItemTapped += MessageListView_ItemTapped;
            // Scrolling near the end of the list runs the view model's LoadMore command through
            // this behavior.
            InfiniteScroll bhvr = new InfiniteScroll();
            bhvr.SetBinding(InfiniteScroll.LoadMoreCommandProperty, "LoadMore");
            messageListView.Behaviors.Add(bhvr);
            messageListView.SeparatorColor = ColorResources.LighterGreyText;
            messageListView.BackgroundColor = ColorResources.White;
            _mainLayout.Children.Insert(deleteButtonIndex, messageListView);

            _searchEntry.TextChanged += HandleTextChanged;

            SetCustomCellBinding();
            // Bottom padding of 46 leaves room for the bottom menu; SetEditMode sets it to 0 while
            // that menu is hidden and restores it afterwards.
            Padding = new Thickness(0, 0, 0, 46);

            AddLoadingView();
            // The loading view starts below the 55-unit search bar so the search field stays
            // visible during loads.
            ViewModel.LoadingPadding = new Thickness(0,SearchBarHeight,0,0);

            // The subscription is removed in Dispose.
            _eventSubscriber.SubscribesTo<NewConversationCreatedEvent, Guid>(this, HandleNewConversationCreatedEvent);

            // Users holding neither messaging license cannot compose, so the compose button is
            // hidden.
            if (!_currentUser.HasLicense(LicenseType.DirectMessaging) && !_currentUser.HasLicense(LicenseType.PatientMessaging))
            {
                _composeButtonWrapper.IsVisible = false;
            }
        }

        private void MessageListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps with no item are ignored.
            if (e.Item == null)
            {
                return;
            }

            ListView lView = sender as ListView;
            if (lView != null)
            {
                // Clearing the selection stops the row from staying highlighted and lets the same
                // row fire ItemTapped again.
                lView.SelectedItem = null;
            }

            // In edit mode a tap toggles the row's selection for deletion and refreshes the title
            // instead of opening the conversation.
            if (ViewModel.InEditMode)
            {
                ((MessageSummary)e.Item).IsSelectedForEdit = !((MessageSummary)e.Item).IsSelectedForEdit;
                ViewModel.UpdateTitle();
            }
            else if(!(e.Item as MessageSummary).IsSelectedForEdit)
            {
                // Outside edit mode the conversation opens only if the row is not still flagged as
                // selected for edit.
                OnItemSelectedAsync((MessageSummary)e.Item);
            }   
        }

        private void MessageListView_Refreshing(object sender, EventArgs e)
        {
            PullToRefresh();
        }

        private void SetCustomCellBinding()
        {
            // Each cell the template creates gets its own ItemDeleted handler, so a swipe or
            // context delete on any row reaches ViewCell_DeleteOptionSelected.
            DataTemplate cell = new DataTemplate(() =>
            {
                var view = new MessageSummaryCell();
                view.ItemDeleted += ViewCell_DeleteOptionSelected;
                return view;
            });
            // Bindings set on the template apply to every cell it creates, each resolving against
            // its own MessageSummary.
            cell.SetBinding(MessageSummaryCell.ConversationIdStringProperty, new Binding("ConversationIdString"));
            cell.SetBinding(MessageSummaryCell.UnreadProperty, new Binding("Unread"));
            cell.SetBinding(MessageSummaryCell.IsEditModeProperty, new Binding("IsEditMode"));
            cell.SetBinding(MessageSummaryCell.IsSelectedForEditProperty, new Binding("IsSelectedForEdit"));
            messageListView.ItemTemplate = cell;
            // A fixed row height of 82 is used for every row.
            messageListView.RowHeight = 82;
        }

        private async void ViewCell_DeleteOptionSelected(object sender, ItemDeletedEventArgs e)
        {
            // The cell reports the conversation id as its item, so the cast to Guid throws if any
            // other type is passed.
            await ViewModel.DeleteConvo((Guid)e.Item);
        }

        private void DeleteButton_Clicked(object sender, EventArgs e)
        {
            // Ignores clicks while a previous delete is still running.
            if (_deleteClicked)
            {
                return;
            }

            DeleteButtonClickedAsync();
        }

        private async Task DeleteButtonClickedAsync()
        {
            _deleteClicked = true;
            try
            {
                await ViewModel.DeleteSelectedConvos();
                // Edit mode is left only when the delete succeeds; on failure the warning is
                // logged and the user stays in edit mode with the selection intact.
                SetEditMode(false);
            }
            catch (Exception ex)
            {
                _logger.LogWarning($"Deleting selected conversations failed: {ex}");
            }
            finally
            {
                // Reset in finally so a failed delete does not leave the delete and Done buttons
                // blocked.
                _deleteClicked = false;
            }
        }

        private async Task PullToRefresh()
        {
            try
            {
                // Reloads with the current search text and the same 0 and false arguments the
                // search debounce uses.
                await ViewModel.GetData(_searchEntry.Text, 0, false);
            }
            catch (Exception ex)
            {
                _logger.LogWarning($"Refreshing message list failed: {ex}");
            }
            finally
            {
                // Stops the pull-to-refresh spinner even when the fetch fails.
                messageListView.IsRefreshing = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            //Resets search text when switching from sorting by date and when switching from sorting by name
            if (_previousSortType != ViewModel.SortType)
            {
                // The handler is detached while the text is cleared so the reset does not schedule
                // a search or overwrite _previousSortType. Since only a new search records the
                // sort type, the text is cleared again on each later appearance until then.
                _searchEntry.TextChanged -= HandleTextChanged;
                _searchEntry.Text = null;
                _searchEntry.TextChanged += HandleTextChanged;
            }
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
            AbsoluteLayout.SetLayoutBounds(_mainLayout, new Rectangle(0, 0, width, height));
            AbsoluteLayout.SetLayoutFlags(_mainLayout, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds(_searchBar, new Rectangle(0, 0, width, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_searchBar, AbsoluteLayoutFlags.None);

            // Worked example for width 400: searchWidth = 400 - 90 - 8 = 302, the entry sits at
            // (8, 6) sized 302 by 43, and the filter button starts at 302 + 8 = 310 and spans 90,
            // ending at 400.
            var searchWidth = width - FilterButtonWidth - SearchLRPadding;
            int searchHeight = 43;
            AbsoluteLayout.SetLayoutBounds(_searchEntry, new Rectangle(SearchLRPadding, SearchTBPadding, searchWidth, searchHeight));
            AbsoluteLayout.SetLayoutFlags(_searchEntry, AbsoluteLayoutFlags.None);
            _searchEntry.HeightRequest = searchHeight;
            _searchEntry.WidthRequest = searchWidth;

            // The watermark copies the entry's bounds so it lies exactly over it as placeholder
            // text.
            AbsoluteLayout.SetLayoutBounds(_searchWatermark, AbsoluteLayout.GetLayoutBounds(_searchEntry));
            AbsoluteLayout.SetLayoutFlags(_searchWatermark, AbsoluteLayoutFlags.None);

            // The search button covers the whole bar left of the filter button and acts as a tap
            // target that focuses the entry.
            AbsoluteLayout.SetLayoutBounds(_searchButton, new Rectangle(0, 0, width - FilterButtonWidth, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_searchButton, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds(_filterButton, new Rectangle(searchWidth + SearchLRPadding, 0, FilterButtonWidth, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_filterButton, AbsoluteLayoutFlags.None);

            // The delete button takes 44 units only while the view model is in edit mode;
            // otherwise it collapses to zero height.
            var deleteButtonHeight = (ViewModel.InEditMode) ? DeleteButtonHeight : 0;

            AbsoluteLayout.SetLayoutBounds(_deleteButton, new Rectangle(0, height - deleteButtonHeight, width, deleteButtonHeight));
            AbsoluteLayout.SetLayoutFlags(_deleteButton, AbsoluteLayoutFlags.None);

            // For height 700 in edit mode the delete button sits at y 656, and the list runs from
            // y 55 with height 700 - 55 - 44 = 601.
            AbsoluteLayout.SetLayoutBounds(messageListView, new Rectangle(0,SearchBarHeight,width,height - SearchBarHeight - deleteButtonHeight));
            AbsoluteLayout.SetLayoutFlags(messageListView, AbsoluteLayoutFlags.None);

            // Compose is a 65-unit square placed 10 units from the right edge and 10 + 20 units
            // above the bottom, so for 400 by 700 it sits at (325, 605).
            AbsoluteLayout.SetLayoutBounds(_composeButtonWrapper, new Rectangle(width - ComposeButtonPadding - ComposeButtonWidthHeight, 
                height - ComposeButtonPadding - ComposeButtonWidthHeight - 20, ComposeButtonWidthHeight, ComposeButtonWidthHeight));
            AbsoluteLayout.SetLayoutFlags(_composeButtonWrapper, AbsoluteLayoutFlags.None);
            
            // When the user's DND preference is true, the loader is made 25 units shorter than in
            // the other branch; the list and other controls keep the full height.
            if (_currentUser.Preferences != null && _currentUser.Preferences.DND == true)
            {
                height = height - 25;
                AbsoluteLayout.SetLayoutBounds(verticalLoader, new Rectangle(0, SearchBarHeight, width, height - SearchBarHeight - deleteButtonHeight));
                AbsoluteLayout.SetLayoutFlags(verticalLoader, AbsoluteLayoutFlags.None);
            }
            else
            {
                AbsoluteLayout.SetLayoutBounds(verticalLoader, new Rectangle(0, SearchBarHeight, width, height - SearchBarHeight - deleteButtonHeight));
                AbsoluteLayout.SetLayoutFlags(verticalLoader, AbsoluteLayoutFlags.None);
            }
        }

        private void OnFilterClicked(object sender, EventArgs e)
        {
            // The filter page receives this same view model, so filters and sort changes made
            // there act on this list.
            _navigationService.PushFilterMessagesPage(ViewModel);
        }

        /// <summary>
        /// Sets the place holder back to "Search" if the search field is empty. If it is not blank, the text is kept.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchEntryUnfocused(object sender, FocusEventArgs e)
        {
            // Bringing the search button back lets a later tap on the bar refocus the entry.
            _searchButton.IsVisible = true;
            _searchWatermark.IsVisible = string.IsNullOrEmpty(_searchEntry.Text);
        }

        /// <summary>
        /// Clears the "Search" place holder text when clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchEntryFocused(object sender, FocusEventArgs e)
        {
            _searchButton.IsVisible = false;
            _searchWatermark.IsVisible = false;
        }

        /// <summary>
        /// The search button overlays the entry, so taps on it are forwarded as focus to the entry.
        /// </summary>
        private void SearchButtonClicked(object sender, EventArgs e)
        {
            _searchEntry.Focus();
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // The change from null to an empty string carries no search and is ignored, so it
            // starts no fetch.
            if (e.OldTextValue == null && e.NewTextValue == "")
            {
                return;
            }
            // Each change records the newest text; a one-shot 250 ms timer then fetches only if no
            // newer text arrived. Typing "a" then "ab" quickly makes the first timer see "ab" and
            // skip, and the second fetch "ab".
            _latestSearch = e.NewTextValue;
            _previousSortType = ViewModel.SortType;
            ViewModel.SearchText = e.NewTextValue;
            Device.StartTimer(TimeSpan.FromMilliseconds(250), () => {
                if (e.NewTextValue == _latestSearch)
                {
                    ViewModel.GetData(e.NewTextValue, 0, false);
                }
                // Returning false stops the timer after one run.
                return false;
            });
        }

        private async Task RefreshMessageList()
        {
            if (_searchEntry != null)
            {
                // Clearing the text raises TextChanged and unfocusing raises SearchEntryUnfocused,
                // which brings back the search button and watermark.
                _searchEntry.Text = null;
                _searchEntry.Unfocus();
            }
            // Fetches with no search text regardless of whether the entry existed.
            await ViewModel.GetData(null, 0, false);
        }


        private void EditMenuButtonCallback()
        {
            SetEditMode(true);
        }

        private void DoneMenuButtonCallback()
        {
            if (_deleteClicked)
            {
                // Done is ignored while a bulk delete runs, so edit mode is left only by
                // DeleteButtonClickedAsync or after the delete completes.
                return;
            }
            SetEditMode(false);
        }

        private void SetEditMode(bool editModeOn)
        {
            if (editModeOn == true)
            {
                ViewModel.UpdateTitle();
                _navigationService.ChangeNavigationBarBackgroundColor(ColorResources.TopBarGrey);
                if (_urlService.MessagingApiVersion >= 4)
                {
                    // The Edit item exists in the toolbar only for API version 4 or higher, so
                    // only then is there something to clear before adding Done.
                    ToolbarItems.Clear();
                }
                ToolbarItems.Add(_doneToolbarItem);
                _navigationService.HideBottomMenu();
                Padding = new Thickness(0, 0, 0, 0);
                _isEditing = true;
                // EditModeOn must run before UpdateChildrenLayout, because LayoutChildren reads
                // ViewModel.InEditMode to give the delete button its 44 units.
                ViewModel.EditModeOn();
                _deleteButton.IsVisible = true;
                _deleteButton.InputTransparent = false;
                _composeButton.IsVisible = false;
                _composeButton.InputTransparent = true;
                UpdateChildrenLayout();
            }
            else
            {
                ViewModel.Title = _title;
                _navigationService.ClearNavigationBarBackgroundColor();
                // Removes Done, then Edit is added back under the same API version rule used in
                // the constructor.
                ToolbarItems.Clear();
                if (_urlService.MessagingApiVersion >= 4)
                {
                    ToolbarItems.Add(_editToolbarItem);
                }
                _navigationService.ShowBottomMenu();
                Padding = new Thickness(0, 0, 0, 46);
                _isEditing = false;
                // EditModeOff runs before UpdateChildrenLayout so LayoutChildren collapses the
                // delete button back to zero height.
                ViewModel.EditModeOff();
                _deleteButton.IsVisible = false;
                _deleteButton.InputTransparent = true;
                _composeButton.IsVisible = true;
                _composeButton.InputTransparent = false; 
                UpdateChildrenLayout();
            }
        }

        private async Task GetData()
        {
            await RefreshMessageList();
        }

        private async void HandleNewConversationCreatedEvent(Guid conversationId)
        {
            // Event handlers cannot return a Task, so this one is async void and awaits the
            // navigation itself.
            await NavigateToConversation(conversationId);
        }

        private async Task NavigateToConversation(Guid conversationId)
        {
            // Looks the conversation up in the loaded list first; if it is not there, one refetch
            // with the current search text is tried before giving up silently.
            var msg = ViewModel.MessageOverviews.FirstOrDefault(s => s.ConversationId == conversationId);
            if (msg == null)
            {
                await ViewModel.GetData(_searchEntry.Text, 0, onlyDataToBeChecked: false); // refresh
                msg = ViewModel.MessageOverviews.FirstOrDefault(s => s.ConversationId == conversationId);
            }

            if (msg != null)
            {
                // The read event is published before any page is pushed, for every summary type
                // found here, alerts included.
                _eventPublisher.Publish<ConversationMessageReadEvent, Guid>(msg.ConversationId);

                if (msg is PatientMessageSummary)
                {
                    await _navigationService.PushPatientConversationPage(msg.ConversationId);
                }
                else if (msg is DirectMessageSummary && !PersonPage.EventHasSubscribers)
                {
                    await _navigationService.PushDirectMessageConversationPage(msg.ConversationId);
                }
                else if (msg is AlertMessageSummary)
                {
                    await _navigationService.PushAlertDetailPage(msg.ConversationId);
                }
                else if (msg is MessageAnyoneMessageSummary)
                {
                    await _navigationService.PushMessageAnyoneConversationPage(msg.ConversationId);
                }
                else
                {
                    // Summaries of any other type are only logged.
                    _logger.LogWarning($"Conversation is unknown. ConversationId {conversationId}");
                }
            }
        }

        private async Task OnItemSelectedAsync(MessageSummary e)
        {
            // Taps are ignored while compose is being pushed or another conversation is still
            // opening.
            if(_composeClicked)
            {
                return;
            }

            if (_waitingToOpenMessage)
            {
                return;
            }
            // Stays true until the pushed page has been awaited, so rapid taps open at most one
            // conversation.
            _waitingToOpenMessage = true;

            var patientMessage = e as PatientMessageSummary;
            if (patientMessage != null)
            {
                _eventPublisher.Publish<ConversationMessageReadEvent, Guid>(patientMessage.ConversationId);
                await _navigationService.PushPatientConversationPage(patientMessage.ConversationId);
            }
            else
            {
                var directMessage = e as DirectMessageSummary;
                if (directMessage != null)
                {
                    _eventPublisher.Publish<ConversationMessageReadEvent, Guid>(directMessage.ConversationId);
                    await _navigationService.PushDirectMessageConversationPage(directMessage.ConversationId);
                }
                else
                {
                    var alert = e as AlertMessageSummary;
                    if (alert != null)
                    {
                        // Alerts open without publishing a read event, unlike the other summary
                        // types in this method.
                        await _navigationService.PushAlertDetailPage(alert.ConversationId);
                    }
                    else
                    {
                        var messageAnyoneMessage = e as MessageAnyoneMessageSummary;
                        if(messageAnyoneMessage != null)
                        {
                            _eventPublisher.Publish<ConversationMessageReadEvent, Guid>(messageAnyoneMessage.ConversationId);
                            await _navigationService.PushMessageAnyoneConversationPage(messageAnyoneMessage.ConversationId);
                        }
                    }                    
                }
            }

            // Summary types with no branch above fall through and only clear the flag.
            _waitingToOpenMessage = false;
        }


        private void ComposeButtonClicked(object sender, EventArgs e)
        {
            PushComposeMessagePage();
        }

         private async Task PushComposeMessagePage()
        {
            // Compose is skipped while a conversation is opening or a previous compose push has
            // not finished.
            if (_waitingToOpenMessage)
            {
                return;
            }

            if (_composeClicked)
            {
                return;
            }
            _composeClicked = true;

            // Passes default(Guid) as the conversation id.
            await _navigationService.PushComposeMessagePage(default(Guid));

            _composeClicked = false;
        }

        public override void Dispose()
        {
            // Unsubscribing first stops the publisher from calling
            // HandleNewConversationCreatedEvent on this page after it is disposed.
            _eventSubscriber.Unsubscribe(this);
            base.Dispose();
        }
    }
}
