/*
 * Drives a screen for composing a new conversation, where the user picks a patient, issue,
 * recipients and priority depending on the message type, then sends. The constructor stores its
 * services and calls Initialize, which builds the toolbar items, listens to view model changes,
 * registers cell templates, presets a recipient if one was given and restores any saved draft.
 * Each view model change that affects the draft schedules a save. A five-second timer guarded by
 * _timerLock batches these saves, and each change also refreshes whether Send is enabled. The
 * current ComposeSection decides what the close button, typing in the search entry and list
 * selection do, and ShowView moves between sections. Sending checks the participant limit and
 * validation, stops pending saves, creates the conversation, clears the draft, closes the page and
 * publishes the new conversation id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Patient;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melvidex.Mobile.Extensions;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Views.MessageSender;

namespace Melvidex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComposeMessagePage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon, ISavePageState<ComposeMessagePage.ComposeMessageSaveData>
    {
        /// <summary>
        /// Tags every saved draft; GetUserSessionAsync reloads a stored session only when its Key
        /// equals this value.
        /// </summary>
        private const string UserSessionKey = "composefc934345-43ec-4a07-9aa2-3ac6ce506ce2";
        /// <summary>
        /// True while a saved draft is being restored, so the property changes raised by the
        /// restore do not schedule another save.
        /// </summary>
        private bool _disableSaveState = false;

        /// <summary>
        /// SetToolbarItem swaps these three so that at most one of them is on the toolbar at a
        /// time.
        /// </summary>
        private ToolbarItem _toolbarItemSend;
        private ToolbarItem _toolbarItemCheck;
        private ToolbarItem _toolbarItemSendDisabled;

        private readonly IEventPublisher _eventPublisher;
        private readonly INavigationService _navigationService;
        private readonly ILogService _logger;
        private readonly IDialogService _dialogService;
        private readonly ICurrentUser _currentUser;
        /// <summary>
        /// Recipient passed to the constructor; Guid.Empty means no recipient is preset.
        /// </summary>
        private Guid _recipientUserId = Guid.Empty;
        /// <summary>
        /// True while a delayed save is pending. It is also set on backgrounding and sending, and
        /// while it stays true SaveUserSession returns without scheduling a save.
        /// </summary>
        private bool _inTimer = false;
        /// <summary>
        /// Set on backgrounding and sending so that a timer callback that is already scheduled
        /// skips its save.
        /// </summary>
        private bool _cancelTimer = false;
        /// <summary>
        /// Keeps a repeated close tap from popping the page a second time.
        /// </summary>
        private bool _closing = false;
        /// <summary>
        /// Keeps a repeated Send tap from creating a second conversation.
        /// </summary>
        private bool _sending = false;

        public BackButtonType BackButtonType => BackButtonType.Close;

        /// <summary>
        /// Chooses what closing, typing in the search entry and selecting a list row do.
        /// </summary>
        private ComposeSection _currentSection = ComposeSection.None;

        private const int EntryLeftRightMargin = 5;
        private const int EntryTopBottomMargin = 4;
        private const int CommonRowHeight = 45;

        /// <summary>
        /// List used for search results; the handlers that fill it return early while it is null.
        /// </summary>
        private ListView _listView;

        private string _latestSearch;
        private bool _disposed = false;
        
        public bool StartsWithOverride => true;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;
        /// <summary>
        /// Builds the draft snapshot from the view model's current values, with a different set of
        /// fields for each message type. For example, a Direct draft stores DirectSelectedPriority
        /// and the direct suggestion caches but no patient or issue, while a MessageAnyone draft
        /// stores the issue but no priority.
        /// </summary>
        public PageSaveState<ComposeMessageSaveData> PageSaveState
        {
            get
            {
                // A patient draft keeps everything, including the patient, the issue and the
                // patient suggestion caches.
                if (ViewModel.MessageType == MessageType.Patient)
                {
                    return new PageSaveState<ComposeMessageSaveData>(UserSessionKey, new ComposeMessageSaveData(
                        ViewModel.MessageText,
                        ViewModel.MessageType,
                        ViewModel.SelectedPriority,
                        ViewModel.Recipients,
                        ViewModel.PatientInfo,
                        ViewModel.SelectedIssue,
                        ViewModel.IssueText,
                        ViewModel.PatientRecipientSuggestionsFilterResults,
                        ViewModel.PatientRecipientSuggestionsRemovedResults
                    ));
                }

                if (ViewModel.MessageType == MessageType.Direct)
                {
                    return new PageSaveState<ComposeMessageSaveData>(UserSessionKey, new ComposeMessageSaveData(
                        ViewModel.MessageText,
                        ViewModel.MessageType,
                        ViewModel.DirectSelectedPriority,
                        ViewModel.Recipients,
                        ViewModel.DirectRecipientSuggestionsFilterResults,
                        ViewModel.DirectRecipientSuggestionsRemovedResults));
                }

                // MessageAnyone keeps the text, the recipients and the issue only.
                if (ViewModel.MessageType == MessageType.MessageAnyone)
                {
                    return new PageSaveState<ComposeMessageSaveData>(UserSessionKey, new ComposeMessageSaveData(
                        ViewModel.MessageText,
                        ViewModel.MessageType,
                        ViewModel.Recipients,
                        ViewModel.SelectedIssue,
                        ViewModel.IssueText));
                }

                // Any other message type saves the key with null data; ReloadPageState skips null
                // data, so nothing is restored for it.
                return new PageSaveState<ComposeMessageSaveData>(UserSessionKey, null);
            }
        }

        /// <summary>
        /// Restores a snapshot made by PageSaveState. It sets the text first, then the fields
        /// specific to the type, and adds the recipients last. The final else handles Direct
        /// drafts, because every other type that is not Patient or MessageAnyone saves null data.
        /// </summary>
        private async Task ReloadPageState(PageSaveState<ComposeMessageSaveData> state)
        {
            if (state != null)
            {
                var data = state.State;

                if (data != null)
                {
                    ViewModel.MessageText = data.SavedMessage;

                    if (data.MessageType == MessageType.Patient)
                    {
                        ViewModel.SelectedPriority = data.SavedPriority;
                        // Awaited so the patient is in place before the issue and the suggestion
                        // caches are restored.
                        await ViewModel.SetPatientInfoAndUpdateForUserSession(data.PatientInfo);
                        ViewModel.SetSelectedIssueForSavedUserSession(data.Issue);
                        ViewModel.PatientRecipientSuggestionsFilterResults = data.PatientRecipientSuggestionsFilterResults;
                        ViewModel.PatientRecipientSuggestionsRemovedResults = data.PatientRecipientSuggestionsRemovedResults;

                        // we need to filter roles removed for UI for saved user session
                        foreach (KeyValuePair<string, List<RecipientForConversation>> item in ViewModel.PatientRecipientSuggestionsFilterResults)
                        {
                            // Reapplies the roles text to each cached suggestion list.
                            ViewModel.SetRolesText(item.Value);
                        }
                    }
                    else if (data.MessageType == MessageType.MessageAnyone)
                    {
                        ViewModel.SetSelectedIssueForSavedUserSession(data.Issue);
                    }
                    else
                    {
                        ViewModel.DirectRecipientSuggestionsFilterResults = data.DirectRecipientSuggestionsFilterResults;
                        ViewModel.DirectRecipientSuggestionsRemovedResults = data.DirectRecipientSuggestionsRemovedResults;
                        ViewModel.DirectSelectedPriority = data.SavedDirectPriority;

                        // we need to filter roles removed for UI for saved user session
                        foreach (KeyValuePair<string, List<RecipientForConversation>> item in ViewModel.DirectRecipientSuggestionsFilterResults)
                        {
                            ViewModel.SetRolesText(item.Value);
                        }
                    }

                    // Each recipient goes through AddRecipient instead of being assigned as a
                    // list, so the view model's add logic runs for every one of them.
                    foreach (var recipient in data.Recipients)
                    {
                        ViewModel.AddRecipient(recipient);
                    }
                }
            }
        }

        /// <summary>
        /// Prevent unnecessary gets of the user session
        /// if one doesn't exist, assume that OnAppearing will
        /// not reload the page (when coming back from 
        /// the select patient page, for example)
        /// </summary>
        private void GetUserSession()
        {
            // The async fetch runs only when the navigation service reports a saved session;
            // otherwise the base section is shown at once.
            if (_navigationService.HasUserSession(this))
            {
                // Not awaited, so Initialize goes on to its next steps while the restore runs with
                // IsLoading set.
                GetUserSessionAsync();
            }
            else
            {
                ShowView(ComposeSection.None);
            }
        }

        /// <summary>
        /// Retrieves the previously saved session state, if it exists.
        /// </summary>
        private async Task GetUserSessionAsync()
        {
            // Saving is turned off until the restore finishes, because restoring fires the same
            // property changes that trigger saves.
            _disableSaveState = true;
            ViewModel.IsLoading = true;
            
            var data = await _navigationService.GetUserSession<ComposeMessageSaveData>();

            // A session saved under a different key belongs to another page and is ignored.
            if (data != null && data.Key == UserSessionKey)
            {
                await ReloadPageState(data);
            }

            // Runs whether or not anything was restored, so the page always ends this method in
            // its base section with saving turned back on.
            ShowView(ComposeSection.None);
            ViewModel.IsLoading = false;
            _disableSaveState = false;
        }


        /// <summary>
        /// Null if BindingContext is not a ComposeMessageViewModel; the constructor sets it before
        /// any member reads it.
        /// </summary>
        public new ComposeMessageViewModel ViewModel => BindingContext as ComposeMessageViewModel;

        /// <summary>
        /// Guards _inTimer and _cancelTimer, which UI handlers, backgrounding and the timer
        /// callback all read and write.
        /// </summary>
        private readonly object _timerLock = new object();

        /// <summary>
        /// userId presets a recipient, and Guid.Empty means none. Initialize is called last so that
        /// every service field and the BindingContext are set before it uses them.
        /// </summary>
        public ComposeMessagePage(ComposeMessageViewModel viewModel,
            IEventPublisher eventPublisher,
            INavigationService navigationService,
            ILogService logger,
            IDialogService dialogService,
            Guid userId,
            ICurrentUser currentUser)
        {
            _logger = logger;
            _navigationService = navigationService;
            _eventPublisher = eventPublisher;
            _dialogService = dialogService;

            BindingContext = viewModel;
            _recipientUserId = userId;
            _currentUser = currentUser;
            Initialize();
        }

        /// <summary>
        /// The order matters here. The toolbar items must exist before SetToolbarItem runs, and the
        /// change handler is attached before the preset recipient and draft restore. As an async
        /// void method it returns to the constructor at its first incomplete await.
        /// </summary>
        private async void Initialize()
        {
            // Sets the title only on Android and the default platforms, because the iOS and
            // WinPhone actions are null.
            Device.OnPlatform(null, Android: () => { Title = "New Message"; }, WinPhone: null, Default: () => { Title = "New Message"; });
            _toolbarItemSend = new ToolbarItem("Send", "compose_header_send", SendMessage);
            _toolbarItemCheck = new ToolbarItem("Check", "add_people_header_check", CheckClicked);
            // The disabled Send item still calls SendMessage, so tapping it runs full validation
            // through Validate(true).
            _toolbarItemSendDisabled = new ToolbarItem("Send", "compose_header_send_disabled", SendMessage);
            SetToolbarItem(ComposeButtonBarType.Send);

            ViewModel.PropertyChanged += HandleViewModelPropertyChanged;

            InitializeComponent();
            // Cell templates are registered in Resources under the keys the lists use; only the
            // recipient template is set directly on a list here.
            Resources["patientListDataTemplate"] = new DataTemplate(() => new PatientCellTemplate { root = this }.LoadDataTemplate());
            Resources["issueListDataTemplate"] = new DataTemplate(CreateIssueCell);
            Resources["recipientAddListDataTemplate"] = new DataTemplate(CreateContactCell);
            Resources["recipientListDataTemplate"] = new DataTemplate(CreateRecipientCell);
            

            AddLoadingView();

            if (_recipientUserId != Guid.Empty)
            {
                // Awaited so the preset recipient is added before any saved draft is restored.
                await ViewModel.SetRecipient(_recipientUserId);
            }

            GetUserSession();
            // Raises the recipient-related change notifications after the recipients may have
            // changed above.
            ViewModel.RaisePropertyChangeEventsForRecipientChanges();

            _recipientEditTokenField.Click += _recipientEditTokenField_Click;
            recipientList.ItemTemplate = (DataTemplate)Resources["recipientListDataTemplate"];
            recipientList.ItemSelected += RecipientList_ItemSelected;
            _sendMessageEditor.Keyboard = Keyboard.Chat;
        }

        /// <summary>
        /// Clearing the selection keeps the row from staying highlighted and lets the same row be
        /// tapped again.
        /// </summary>
        private void RecipientList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Opens a popup that lists the members of a group token such as a tag, team or subteam.
        /// For example, the token "Night Team (4)" has '(' at index 11, so Substring(0, 10) gives
        /// the title "Night Team" and the space before the bracket is dropped.
        /// </summary>
        private void _recipientEditTokenField_Click(object sender, TokenClickEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Token))
            {
                // strip the parenthesized suffix from the recipient format
                var token = e.Token;

                if (e.Token.Contains('('))
                {
                    token = e.Token.Substring(0, e.Token.IndexOf('(') - 1);
                }

                recipientListTitle.Text = token;

                // The lookup uses the full token, not the shortened title.
                var recipient = FetchRecipientList(e.Token);
                var list = new List<RecipientDetail>();

                // Only group types open the popup; tapping an individual recipient does nothing.
                if (recipient != null && !recipient.Type.Equals("Recipient"))
                {
                    switch (recipient.Type)
                    {
                        case "Recipient":
                            break;
                        case "Tag":
                            // Tag and subteam members pass true as the second argument, while team
                            // members pass their own DND value.
                            list = recipient.DirectoryFilteredUsers.Select(x => new RecipientDetail(x.UserFullName, true, x.UserId)).ToList();
                            break;
                        case "Team":
                            list = recipient.Members.Select(x => new RecipientDetail(x.FirstName, x.DND, x.UserId)).ToList();
                            break;
                        case "SubTeam":
                            list = recipient.SubTeamMembers.Select(x => new RecipientDetail(x.UserFullName, true, x.UserId)).ToList();
                            break;
                    }

                    recipientList.ItemsSource = list;

                    // Android sets this focus to off so need to do it manually
                    if (Device.OS == TargetPlatform.Android)
                    {
                        DependencyService.Get<IKeyboardService>().HideKeyboard();
                    }

                    popupList.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Returns the underlying recipient of the first token whose display name starts with the
        /// tapped token. The check with a comma appended also matches a token such as "Ann Lee,"
        /// against the display name "Ann Lee". Returns null when nothing matches.
        /// </summary>
        private RecipientForConversation FetchRecipientList(string token)
        {
            var selectedRecipient = ViewModel.Recipients.FirstOrDefault(x => x.DisplayName.StartsWith(token) || (x.DisplayName + ",").StartsWith(token));
            RecipientForConversation recipient = null;

            if (selectedRecipient != null)
            {
                recipient = selectedRecipient.Recipient;
            }

            return recipient;
        }

        private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ComposeMessageViewModel.MessageType))
            {
                // The disable message is shown for any message type other than Patient, Direct and
                // MessageAnyone.
                _disableMessage.IsVisible = ViewModel.MessageType != MessageType.Patient && ViewModel.MessageType != MessageType.Direct && ViewModel.MessageType != MessageType.MessageAnyone;
            }
            else if (e.PropertyName == nameof(ComposeMessageViewModel.IsEditingMessage) && ViewModel.IsEditingMessage)
            {
                OnMessageButtonClicked();
            }

            // Skipped during a restore, so restored values neither reschedule a save nor touch the
            // toolbar.
            if (!_disableSaveState)
            {
                // Only properties stored in the draft schedule a save.
                if (e.PropertyName == nameof(ComposeMessageViewModel.MessageType) ||
                    e.PropertyName == nameof(ComposeMessageViewModel.MessageText) ||
                    e.PropertyName == nameof(ComposeMessageViewModel.SelectedPriority) ||
                    e.PropertyName == nameof(ComposeMessageViewModel.DirectSelectedPriority) ||
                    e.PropertyName == nameof(ComposeMessageViewModel.Recipients) ||
                    e.PropertyName == nameof(ComposeMessageViewModel.PatientInfo) ||
                    e.PropertyName == nameof(ComposeMessageViewModel.SelectedIssue) ||
                    e.PropertyName == nameof(ComposeMessageViewModel.IssueText)
                    )
                {
                    SaveUserSession();

                    // The Send state is refreshed only in the base and message sections; other
                    // sections keep the toolbar item they already have.
                    switch (_currentSection)
                    {
                        case ComposeSection.None:
                        case ComposeSection.Message:
                            SetToolbarItem(ComposeButtonBarType.Send);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Batches saves. The first change starts a five-second timer, and later changes during
        /// those five seconds return early. For example, edits at 0, 1 and 3 seconds produce one
        /// save at about 5 seconds, and it stores the values current at that moment because the
        /// PageSaveState getter reads them then.
        /// </summary>
        private void SaveUserSession()
        {
            lock (_timerLock)
            {
                if (_inTimer)
                {
                    return;
                }
                _inTimer = true;

                Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                {
                    lock (_timerLock)
                    {
                        // Skips the save if backgrounding or sending cancelled it after the timer
                        // was scheduled.
                        if (!_cancelTimer && _inTimer)
                        {
                            _navigationService.SaveUserSession(this);
                        }

                        _inTimer = false;
                    }
                    // Returning false stops Device.StartTimer, so each schedule fires only once.
                    return false;
                });
            }
        }

        /// <summary>
        /// Saves at once instead of waiting for the timer. The flags make any pending callback skip
        /// its save and stop new saves from being scheduled.
        /// </summary>
        public override void OnBackgroundingApp()
        {
            base.OnBackgroundingApp();

            lock (_timerLock)
            {
                _inTimer = true;
                _cancelTimer = true;
                _navigationService.SaveUserSession(this);
            }
        }

        /// <summary>
        /// Picks the toolbar item from the requested type and a quiet Validate(false) check. A
        /// valid Send request shows Send, an invalid one shows the disabled Send, Check shows
        /// Check, and anything else, such as None during sending, shows none. Items are removed
        /// only if present and added only if absent, so repeated calls are harmless.
        /// </summary>
        private void SetToolbarItem(ComposeButtonBarType type)
        {
            var toRemove = new List<ToolbarItem>();
            ToolbarItem toAdd = null;

            var validated = ViewModel.Validate(false);

            if (validated && type == ComposeButtonBarType.Send)
            {
                toRemove.Add(_toolbarItemCheck);
                toRemove.Add(_toolbarItemSendDisabled);
                toAdd = _toolbarItemSend;
            }
            else if (!validated && type == ComposeButtonBarType.Send)
            {
                toRemove.Add(_toolbarItemCheck);
                toRemove.Add(_toolbarItemSend);
                toAdd = _toolbarItemSendDisabled;
            }
            else if (type == ComposeButtonBarType.Check)
            {
                toRemove.Add(_toolbarItemSend);
                toRemove.Add(_toolbarItemSendDisabled);
                toAdd = _toolbarItemCheck;
            }
            else
            {
                toRemove.Add(_toolbarItemCheck);
                toRemove.Add(_toolbarItemSend);
                toRemove.Add(_toolbarItemSendDisabled);
            }

            foreach (var item in toRemove)
            {
                if (ToolbarItems.Contains(item))
                {
                    ToolbarItems.Remove(item);
                }
            }

            if (toAdd != null && !ToolbarItems.Contains(toAdd))
            {
                ToolbarItems.Add(toAdd);
            }
        }

        public void OnCloseButtonPressed()
        {
            // Not awaited; the work continues in OnCloseButtonPressedAsync.
            OnCloseButtonPressedAsync();
        }

        private async Task OnCloseButtonPressedAsync()
        {
            // In the base section close leaves the page, and in a sub-section it returns to the
            // base section.
            switch (_currentSection)
            {
                case ComposeSection.None:
                    if (_closing)
                    {
                        return;
                    }
                    _closing = true;
                    await _navigationService.PopPageAsync(true);
                    break;
                case ComposeSection.Issue:
                    // Leaving the issue search drops the typed issue text; an issue already picked
                    // from the list is not changed.
                    ViewModel.IssueText = null;
                    ViewModel.LoadingText = "";
                    ViewModel.IsLoading = false;
                    ShowView(ComposeSection.None);
                    break;
                case ComposeSection.RecipientsAdd:
                    popupList.IsVisible = false;
                    ViewModel.LoadingText = "";
                    ViewModel.IsLoading = false;
                    ShowView(ComposeSection.None);
                    break;
                default:
                    ShowView(ComposeSection.None);
                    ViewModel.IsLoading = false;
                    break;
            }
        }

        /// <summary>
        /// Async void wrapper so the toolbar action can run the awaited send.
        /// </summary>
        private async void SendMessage()
        {
            await SendMessageAsync();
        }

        private async Task SendMessageAsync()
        {
            // Checked before validation. For example, with MaxAllowedRecipient 20 and 23
            // participants, the dialog asks the user to remove 3 participants.
            var (isParticipantLimitReached, numParticipants) = ViewModel.IsParticipantLimitReached();

            if (isParticipantLimitReached)
            {
                await _dialogService.ShowMessage(null, $"Conversation cannot exceed {_currentUser.MaxAllowedRecipient} participants. "
                   + $"Remove {numParticipants - _currentUser.MaxAllowedRecipient} participant(s) in order to create this conversation.");
            }
            else if (ViewModel.Validate(true))
            {
                // Checked after validation, so a repeated tap while creating the conversation
                // still validates but then does nothing.
                if (_sending)
                {
                    return;
                }

                popupList.IsVisible = false;

                _sending = true;
                // Stops pending and future draft saves so the draft is not written back after
                // ClearUserSession.
                _inTimer = true;
                _cancelTimer = true;
                SetToolbarItem(ComposeButtonBarType.None);
                var newConversationId = await ViewModel.CreateConversation();

                // The draft is cleared only after the conversation is created, so a failure before
                // this point leaves the saved draft in place.
                _navigationService.ClearUserSession();
                await _navigationService.PopPageAsync(true);
                // Published after the page is popped, with the id returned by CreateConversation.
                _eventPublisher.Publish<NewConversationCreatedEvent, Guid>(newConversationId);
            }
        }

        /// <summary>
        /// Confirms a sub-section such as recipient adding and returns to the base section.
        /// </summary>
        private void CheckClicked()
        {
            popupList.IsVisible = false;
            ViewModel.IsLoading = false;
            ShowView(ComposeSection.None);
        }

        private void HandleOnRefreshSize(object sender, EventArgs e)
        {
            // Android only: after the token field changes size, it is remeasured and the layout is
            // forced.
            if (Device.OS == TargetPlatform.Android)
            {
                _recipientEditTokenField.Remeasure();
                UpdateChildrenLayout();
                _mainEditLayout.ForceLayout();
            }
        }

        private void CloseIcon_Clicked(object sender, EventArgs e)
        {
            popupList.IsVisible = false;
        }

        private void HandleDeleteAtIndex(object sender, DeleteTokenEventArgs e)
        {
            ViewModel.RemoveRecipient(e.IndexToDelete);
        }

        private void HandleDeleteWithId(object sender, DeleteTokenIdEventArgs e)
        {
            ViewModel.RemoveRecipient(e.IdToDelete);
        }

        /// <summary>
        /// The first check ignores the change from null to an empty string that comes before any
        /// real typing. The patient and recipient searches clear the list, then start a web fetch
        /// for the new text when UpdateItemSourceOrStartTimer returns false. The issue search
        /// filters locally.
        /// </summary>
        private void EditEntryHandleTextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.OldTextValue == null && e.NewTextValue == "")
            {
                return;
            }

            if (_listView == null)
            {
                return;
            }

            switch (_currentSection)
            {
                case ComposeSection.Patient:
                    _listView.ItemsSource = null;
                    if (!UpdateItemSourceOrStartTimer())
                    {
                        ViewModel.GetPatientsFromWeb(e.NewTextValue);
                    }
                    break;
                case ComposeSection.Issue:
                    UpdatePatientIssuesSource(e.NewTextValue);
                    break;
                case ComposeSection.RecipientsAdd:
                    _listView.ItemsSource = null;
                    if (!UpdateItemSourceOrStartTimer())
                    {
                        ViewModel.GetRecipientSuggestionsFromWeb(e.NewTextValue);
                    }
                    break;
            }
        }

        private void UpdatePatientIssuesSource(string text)
        {
            if (_listView == null)
            {
                return;
            }

            // IssueText is one of the properties that HandleViewModelPropertyChanged saves on, so
            // typing an issue also schedules a draft save.
            ViewModel.UpdateIssues(text);
            ViewModel.IssueText = text;
            _listView.ItemsSource = ViewModel.PatientIssues;
        }

        private void UpdateRecipientEditSource()
        {
            if (_listView == null)
            {
                return;
            }

            _listView.ItemsSource = ViewModel.Recipients;
        }

        /// <summary>
        /// Resets the loading padding, waits for the patient update, then returns to the base
        /// section. HandleItemSelected calls it without awaiting.
        /// </summary>
        private async Task SetPatientInto(PatientInfo patientInfo)
        {
            ViewModel.LoadingPadding = new Thickness(0, 0, 0, 0);
            await ViewModel.SetPatientInfoAndUpdate(patientInfo);
            ShowView(ComposeSection.None);
        }

        private void HandleItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem in the branches below raises this event again with null, and
            // this return ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }

            // Each section casts the selected row to its own item type, so the list's source must
            // match _currentSection.
            switch (_currentSection)
            {
                case ComposeSection.Patient:
                    var patientInfo = (PatientInfo)e.SelectedItem;
                    ((ListView)sender).SelectedItem = null;
                    SetPatientInto(patientInfo);
                    break;
                case ComposeSection.Issue:
                    var issue = (Issue)e.SelectedItem;
                    ((ListView)sender).SelectedItem = null;
                    ViewModel.SelectedIssue = issue;
                    ShowView(ComposeSection.None);
                    break;
                case ComposeSection.RecipientsAdd:
                    var recipient = (RecipientForConversation)e.SelectedItem;
                    ((ListView)sender).SelectedItem = null;

                    // Rows whose EnabledText is "Disabled" are not added, but focus still returns
                    // to the token field so the user can keep typing.
                    if (recipient.EnabledText == null || !recipient.EnabledText.Equals("Disabled"))
                    {
                        ViewModel.AddRecipient(recipient);
                        UpdateChildrenLayout();
                    }

                    _recipientEditTokenField.Focus();

                    // Android sets this focus to off so need to do it manually
                    if (Device.OS == TargetPlatform.Android)
                    {
                        DependencyService.Get<IKeyboardService>().ShowKeyboard();
                    }

                    break;
            }
        }

        private void RemoveRecipientButtonClicked(object sender, EventArgs e)
        {
            var incomingRecipient = (RecipientToken)((MenuItem)sender).CommandParameter;

            // Required recipients cannot be removed; the dialog is not awaited.
            if(incomingRecipient.IsRequired)
            {
                _dialogService.ShowMessage(null, "Responsible recipient.\n Cannot remove.");
                return;
            }

            ViewModel.RemoveRecipient(incomingRecipient);
        }

        private void EditPatientClicked(object sender, EventArgs e)
        {
            // Patient editing opens only for the Message and Patient types; other types ignore the
            // tap.
            if (ViewModel.MessageType == MessageType.Message || ViewModel.MessageType == MessageType.Patient)
            {
                ShowView(ComposeSection.Patient);
            }
        }

        private void EditIssueClicked(object sender, EventArgs e)
        {
            ShowView(ComposeSection.Issue);
        }

        private void EditRecipientsClicked(object sender, EventArgs e)
        {
            ShowView(ComposeSection.RecipientsAdd);
        }

        /// <summary>
        /// Runs when the view model sets IsEditingMessage to true, switching to the message section
        /// and focusing the editor.
        /// </summary>
        private void OnMessageButtonClicked()
        {
            ShowView(ComposeSection.Message);
            _sendMessageEditor.Focus();
        }
    }
}
