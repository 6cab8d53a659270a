using Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Constants;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Commands;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.Patient;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services.Helpers;
using Melvidex.Mobile.Views.CustomRenderers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    /// <summary>
    /// Most state lives in private fields behind notifying properties; derived properties such as
    /// MessageType, the labels and the priority image are computed on each read and only refresh in
    /// the UI when a setter or helper raises their names.
    /// </summary>
    public class ComposeMessageViewModel : MelvidexBaseViewModel
    {
        #region Property Changed Changes

        /// <summary>
        /// These constants are the names handed to RaisePropertyChanged so bound views re-read the
        /// matching property; RecipientsPropertyName is also shown as the empty-state text of
        /// RecipientViewLabelStart.
        /// </summary>
        public const string MessageTypePropertyName = "MessageType";

        public const string IsPatientMessagePropertyName = "IsPatientMessage";

        public const string PatientSelectedPropertyName = "PatientSelected";
        /// <summary>
        /// Set true once a patient is chosen; MessageType then returns Patient for users with the
        /// licence and permissions.
        /// </summary>
        bool _patientSelected = false;

        public const string PatientInfoPropertyName = "PatientInfo";
        PatientInfo _patientInfo = null;

        /// <summary>
        /// Starts as an empty collection set in the constructor and is only replaced through the
        /// private setter.
        /// </summary>
        ObservableCollection<PatientInfo> _patientInfos;

        public const string IssueTextPropertyName = "IssueText";
        /// <summary>
        /// Free-typed issue text; it is cleared whenever a non-null SelectedIssue is set, so at
        /// most one of the two normally drives IssueViewLabel.
        /// </summary>
        string _issueText = null;

        public const string SelectedIssuePropertyName = "SelectedIssue";
        /// <summary>
        /// The chosen issue; its DefaultMessage and DefaultPriority feed MessageText and
        /// SelectedPriority, and its IssueId selects the mandatory responders.
        /// </summary>
        Issue _selectedIssue = null;

        public const string HasIssuesPropertyName = "HasIssues";

        public const string PatientViewLabelPropertyName = "PatientViewLabel";

        public const string IssueViewLabelPropertyName = "IssueViewLabel";
        /// <summary>
        /// _allPatientIssues holds the full name-sorted issue list of the current patient and
        /// HasIssues reads it; _patientIssues is the possibly filtered copy that UpdateIssues
        /// publishes.
        /// </summary>
        List<Issue> _allPatientIssues = new List<Issue>();
        ObservableCollection<Issue> _patientIssues = new ObservableCollection<Issue>();

        public const string RecipientsPropertyName = "Recipients";

        public const string RecipientTokensPropertyName = "RecipientTokens";

        public const string RecipientViewLabelStartPropertyName = "RecipientViewLabelStart";
        public const string IsRecipientPatientMessageAnyonePropertyName = "IsRecipientPatientMessageAnyone";
        public const string PatientMessageAnyoneColumnWidthPropertyName = "PatientMessageAnyoneColumnWidth";
        public const string RecipientViewLabelEndPropertyName = "RecipientViewLabelEnd";

        public const string IsEditingMessagePropertyName = "IsEditingMessage";
        bool _isEditingMessage;

        public const string ShowPrioritySelectionPropertyName = "ShowPrioritySelection";
        bool _showPrioritySelection;
        /// <summary>
        /// Separate picker flag used for direct messages; it shares ShowMessageEntry with
        /// _showPrioritySelection.
        /// </summary>
        bool _showDirectMessagePrioritySelection;
        
        public const string MessageTextPropertyName = "MessageText";
        string _messageText;

        public const string SelectedPriorityPropertyName = "SelectedPriority";
        /// <summary>
        /// Private names for values derived from the selected priority and the picker state; they
        /// are raised by hand from the setters that change those inputs.
        /// </summary>
        private const string SelectedPriorityImagePropertyName = "SelectedPriorityImage";
        MessagePriority _selectedPriority;

        public const string DirectSelectedPriorityPropertyName = "DirectSelectedPriority";
        DirectMessagePriority _directSelectedPriority;

        private const string SelectedPriorityImageOpacityPropertyName = "SelectedPriorityImageOpacity";
        private const string ClosePriorityImageOpacityPropertyName = "ClosePriorityImageOpacity";
        /// <summary>
        /// Image name for the send button, set only from outside through SendMessageImage.
        /// </summary>
        string _sendMessageImage;
        #endregion

        #region Services
        readonly IPatientManager _patientManager;
        private readonly IUserService _userService;
        private readonly ILogService _logger;
        private readonly IConversationService _conversationService;
        private readonly ICurrentUser _currentUser;
        private readonly IUrlService _urlService;
        #endregion

        #region Stored Data
        /// <summary>
        /// Patient search cache keyed by lowercased filter text; GetInitialPatients stores the
        /// first 25 results for the empty key.
        /// </summary>
        Dictionary<string, List<PatientInfo>> _patientFilterResults = new Dictionary<string, List<PatientInfo>>();
        /// <summary>
        /// Patient-mode suggestions keyed by the patient id string followed by the lowercased
        /// filter text; the initial load for a patient uses the id alone, which is also the key an
        /// empty filter produces.
        /// </summary>
        public Dictionary<string, List<RecipientForConversation>> PatientRecipientSuggestionsFilterResults = new Dictionary<string, List<RecipientForConversation>>();
        /// <summary>
        /// Suggestions for every other message kind, keyed by lowercased filter text alone; the
        /// empty key holds the initial unfiltered load.
        /// </summary>
        public Dictionary<string, List<RecipientForConversation>> DirectRecipientSuggestionsFilterResults = new Dictionary<string, List<RecipientForConversation>>();
        /// <summary>
        /// For each suggestion key, the suggestions taken out of the list because they are current
        /// recipients, with their positions, so AddRecipientSuggestion can put them back.
        /// </summary>
        public Dictionary<string, List<PatientRecipientSuggestion>> DirectRecipientSuggestionsRemovedResults = new Dictionary<string, List<PatientRecipientSuggestion>>();
        public Dictionary<string, List<PatientRecipientSuggestion>> PatientRecipientSuggestionsRemovedResults = new Dictionary<string, List<PatientRecipientSuggestion>>();
        #endregion

        #region Properties
        /// <summary>
        /// Recipient tokens in display order; patient tokens are inserted at the front and all
        /// others appended.
        /// </summary>
        ObservableCollection<RecipientToken> _recipients = new ObservableCollection<RecipientToken>();
        /// <summary>
        /// Flattened staff ids of every recipient, duplicates included; filled only by
        /// IsParticipantLimitReached and sent as the recipient list of patient conversations.
        /// </summary>
        private List<string> AllRecipients;
        #endregion

        #region Errors
        /// <summary>
        /// Divider colours stay transparent until Validate marks a field with the error colour;
        /// filling the field resets its colour from the relevant setter or add method.
        /// </summary>
        Color _patientDividerColor = Color.Transparent;
        Color _issueDividerColor = Color.Transparent;
        Color _recipientDividerColor = Color.Transparent;
        Color _messageDividerColor = Color.Transparent;
        private readonly IUserDirectoryService _userDirectoryService;
        #endregion

        #region Commands
        /// <summary>
        /// Commands are created once in the constructor and exposed through read-only properties
        /// near the end of the class.
        /// </summary>
        private readonly ICommand _tapPriorityCommand;
        private readonly ICommand _prioritySelectedCommand;
        private readonly ICommand _editMessageClickedCommand;
        #endregion

        public ComposeMessageViewModel(IPatientManager patientManager, IUserService userService, IConversationService conversationService,
            ILogService logger, ICurrentUser currentUser, IUrlService urlService, IUserDirectoryService userDirectoryService)
        {
            _urlService = urlService;
            _conversationService = conversationService;
            _patientManager = patientManager;
            PatientInfos = new ObservableCollection<PatientInfo>();
            _userService = userService;
            _logger = logger;
            _currentUser = currentUser;
            _userDirectoryService = userDirectoryService;

            // Each command wraps a handler below; TapPriority and EditMessageClicked act on the
            // current MessageType at the moment of the tap.
            _tapPriorityCommand = new Command(OnPriorityTapped);
            _prioritySelectedCommand = new Command(OnPrioritySelected);
            _editMessageClickedCommand = new Command(OnEditMessageClicked);

            // Starts with the user's default priority, turning NoPriority into FYI; going through
            // OnPrioritySelected also closes the picker, which sets ShowMessageEntry true.
            var priority = PatientMessagePriorityHelper.ConvertPriority(_currentUser.DefaultMessagePriority);
            priority = priority == MessagePriority.NoPriority ? MessagePriority.FYI : priority;
            OnPrioritySelected(priority);

            // Keeps the issue tied to a patient token: when a change removes a patient token and
            // adds no other patient token in its place, SelectedIssue is reset. Recipients and
            // RecipientTokens are raised after every change because their getters build fresh
            // wrappers.
            _recipients.CollectionChanged += (sender, e) =>
            {
                // ObservableCollection.Clear raises a Reset with no OldItems, so ClearRecipients
                // does not pass through the issue reset here.
                if (e.OldItems != null)
                {
                    var oldItems = e.OldItems.Cast<RecipientToken>().ToList();

                    if (oldItems.Any(a => a.Recipient.StaffType == StaffType.Patient))
                    {
                        // A plain removal has no NewItems, so dropping a patient token always
                        // clears the issue.
                        if (e.NewItems == null)
                        {
                            this.SelectedIssue = null;
                        }

                        else
                        {

                            // A replacement keeps the issue only if one of the incoming tokens is
                            // also a patient.
                            var newItems = e.NewItems.Cast<RecipientToken>().ToList();

                            if (!newItems.Any(a => a.Recipient.StaffType == StaffType.Patient))
                            {
                                this.SelectedIssue = null;
                            }
                        }
                    }
                }

                this.RaisePropertyChanged(RecipientsPropertyName);
                this.RaisePropertyChanged(RecipientTokensPropertyName);
            };

            // Started without awaiting, so the constructor returns before the caches are filled;
            // until then, or after a failed load, the empty keys are missing and TryGet methods
            // report a miss.
            InitializeAsync();
        }

        /// <summary>
        /// Loads the unfiltered direct suggestions first, then the first page of patients, one
        /// after the other.
        /// </summary>
        private async Task InitializeAsync()
        {
            await GetInitialRecipientSuggestions();
            await GetInitialPatients();
        }

        #region Public Properties

        /// <summary>
        /// Worked out on every read, so anything it depends on must raise MessageTypePropertyName
        /// when it changes. Example: a licensed user with no patient selected and tokens for a
        /// doctor and a patient gets MessageAnyone; with only the doctor, Direct; with no tokens,
        /// None.
        /// </summary>
        public MessageType MessageType
        {
            get
            {

                // Messaging API versions below 2 grant the right outright; otherwise the user
                // needs a Preferences permission whose lowercased name is one of the four listed
                // and that carries one of the three viewing levels.
                var userHasPermissionsToCreateListFollowup = _urlService.MessagingApiVersion < 2 ||
                    _currentUser.Permissions.Any(a => a.Category == PermissionCategory.Preferences &&
                        ((a.Name.ToLower() == "patients" || a.Name.ToLower() == "psych patients" || a.Name.ToLower() == "patientsincareteam" || a.Name.ToLower() == "vip patients") &&
                        (a.Levels.Any(b => b == PermissionLevel.CanViewOnUnit || b == PermissionLevel.CanViewOnCareTeam || b == PermissionLevel.CanViewAll))));

                // Without the patient messaging licence or that permission, every message is
                // Direct, even with a patient selected or patient tokens present.
                if (!_currentUser.HasLicense(LicenseType.PatientMessaging) || !userHasPermissionsToCreateListFollowup)
                {
                    return MessageType.Direct;
                }

                // A selected patient outranks the recipient list, so patient tokens only give
                // MessageAnyone when no patient is selected.
                if (this.PatientSelected)
                {
                    return MessageType.Patient;
                }

                if (Recipients.Count > 0)
                {
                    if (Recipients.Any(a => a.Recipient.StaffType == StaffType.Patient))
                    {
                        return MessageType.MessageAnyone;
                    }
                    return MessageType.Direct;
                }

                return MessageType.None;
            }
        }

        public bool IsPatientMessage
        {
            get
            {
                return this.MessageType == MessageType.Patient;
            }
        }

        public bool PatientSelected
        {
            get
            {
                return _patientSelected;
            }
            set
            {
                // There is no equality check, so every assignment re-raises the labels,
                // MessageType, IsPatientMessage and the priority image that depend on the
                // selection.
                _patientSelected = value;

                this.RaisePropertyChanged(PatientSelectedPropertyName);
                this.RaisePropertyChanged(PatientViewLabelPropertyName);
                this.RaisePropertyChanged(IssueViewLabelPropertyName);
                this.RaisePropertyChanged(MessageTypePropertyName);
                this.RaisePropertyChanged(IsPatientMessagePropertyName);
                this.RaisePropertyChanged(SelectedPriorityImagePropertyName);
            }
        }

        public PatientInfo PatientInfo
        {
            get { return this._patientInfo; }
            private set
            {
                // Switching from one patient to a different one drops the issue, all recipients
                // and the selection before storing the new patient; setting null or the same
                // patient id keeps them.
                if (value != null && _patientInfo != null && value.Id != _patientInfo.Id)
                {
                    this.SelectedIssue = null;
                    this.ClearRecipients();
                    this.PatientSelected = false;
                }
                this._patientInfo = value;
                // Selection follows the stored value, so assigning null deselects and a patient
                // selects; this runs after the reset above, so the final state is the new
                // patient's.
                PatientSelected = value != null;
                this.RaisePropertyChanged(PatientInfoPropertyName);
                if (_patientInfo != null)
                {
                    PatientDividerColor = Color.Transparent;
                }

                if (_patientInfo != null)
                {
                    // Fires the suggestion load without awaiting; it does nothing if suggestions
                    // for this patient id are already cached.
                    GetInitialRecipientSuggestionsForPatient(_patientInfo.Id);
                }
            }
        }

        /// <summary>
        /// Shows a loading message while the patient's issues are fetched; passing null clears the
        /// selection and skips the fetch.
        /// </summary>
        public async Task SetPatientInfoAndUpdate(PatientInfo patientInfo)
        {
            IsLoading = true;
            LoadingText = "Loading Patient Issues";
            this.PatientInfo = patientInfo;
            if (patientInfo != null)
            {
                await UpdateBasedOnPatient();
            }

            IsLoading = false;
            LoadingText = null;
        }

        /// <summary>
        /// Restores a saved patient straight into the field, bypassing the setter, so recipients,
        /// issue and cached suggestions stay as they are. The patient must not be null because
        /// UpdateBasedOnPatient reads its Id.
        /// </summary>
        public async Task SetPatientInfoAndUpdateForUserSession(PatientInfo patientInfo)
        {
            _patientInfo = patientInfo;
            PatientSelected = true;
            RaisePropertyChanged(nameof(SetPatientInfoAndUpdateForUserSession));

            if (_patientInfo != null)
            {
                PatientDividerColor = Color.Transparent;
            }

            await UpdateBasedOnPatient();
        }

        /// <summary>
        /// Reads PatientInfo, so the patient has to be set before this runs.
        /// </summary>
        private async Task UpdateBasedOnPatient()
        {
            await SetPatientIssues(this.PatientInfo.Id);
        }

        public ObservableCollection<PatientInfo> PatientInfos
        {
            get
            {
                return _patientInfos;
            }
            private set
            {
                _patientInfos = value;
                this.RaisePropertyChanged("PatientInfos");
            }
        }

        /// <summary>
        /// Cache-only lookup: returns true with a copy of the stored list when the lowercased text
        /// is cached, otherwise false with an empty collection so the caller can run
        /// GetPatientsFromWeb. Example: "Ann" and "ANN" both hit the key "ann". After a miss
        /// IsLoading is left set.
        /// </summary>
        public bool TryGetPatientInfos(string filterText, out ObservableCollection<PatientInfo> filterResult)
        {
            filterText = filterText ?? "";
            IsLoading = true;
            LoadingText = "Finding patients...";
            bool hasCache;
            if (_patientFilterResults.ContainsKey(filterText.ToLower()))
            {
                filterResult = new ObservableCollection<PatientInfo>(
                    _patientFilterResults[filterText.ToLower()]);
                hasCache = true;
                IsLoading = false;

            }
            else
            {
                filterResult = new ObservableCollection<PatientInfo>();
                hasCache = false;

            }
            return hasCache;
        }

        public string IssueText
        {
            get
            {
                return _issueText;
            }
            // Also raises IssueViewLabel because that label shows the typed text when no issue is
            // selected.
            set
            {
                _issueText = value;
                this.RaisePropertyChanged(IssueTextPropertyName);
                this.RaisePropertyChanged(IssueViewLabelPropertyName);
            }
        }

        public Issue SelectedIssue
        {
            get
            {
                return _selectedIssue;
            }
            set
            {

                // Choosing an issue clears any typed issue text; setting null leaves the typed
                // text alone.
                if (value != null)
                {
                    this.IssueText = null;
                }

                // Text that still equals the previous issue's default message is cleared, so a
                // default is not carried to another issue; text the user changed is kept here.
                if (_selectedIssue != null && !string.IsNullOrWhiteSpace(_selectedIssue.DefaultMessage) && MessageText == _selectedIssue.DefaultMessage)
                {
                    MessageText = null;
                }

                _selectedIssue = value;
                this.RaisePropertyChanged(SelectedIssuePropertyName);
                this.RaisePropertyChanged(IssueViewLabelPropertyName);

                // A new issue with a default message replaces the text outright. Example: with the
                // previous default still in the box, switching to an issue with no default empties
                // the box; switching to one with a default fills it with that default, whatever
                // was typed.
                if (_selectedIssue != null && !string.IsNullOrWhiteSpace(_selectedIssue.DefaultMessage))
                {
                    MessageText = _selectedIssue.DefaultMessage;
                }

                // For patient messages the priority becomes the issue's default, or the user's
                // default (NoPriority read as FYI) when the issue is cleared.
                // SetMandatoryRecipient runs without being awaited, so responders arrive after the
                // setter returns.
                if (this.MessageType == MessageType.Patient)
                {
                    var priority = PatientMessagePriorityHelper.ConvertPriority(_currentUser.DefaultMessagePriority);
                    priority = priority == MessagePriority.NoPriority ? MessagePriority.FYI : priority;
                    SelectedPriority = value == null ? priority : value.DefaultPriority;
                    this.SetMandatoryRecipient();
                }
            }
        }

        /// <summary>
        /// Restores a saved issue into the field without changing message text, priority or
        /// recipients, unlike the SelectedIssue setter.
        /// </summary>
        public void SetSelectedIssueForSavedUserSession(Issue issue)
        {
            _selectedIssue = issue;
            RaisePropertyChanged(nameof(SetSelectedIssueForSavedUserSession));
            this.RaisePropertyChanged(IssueViewLabelPropertyName);

        }

        public bool HasIssues
        {
            get
            {

                // Based on the full issue list, so a filter that matches nothing in UpdateIssues
                // still reports issues.
                return _allPatientIssues != null && _allPatientIssues.Count != 0;
            }
        }

        public ObservableCollection<Issue> PatientIssues
        {
            get
            {
                return _patientIssues;
            }
            // Replaced with a new collection rather than edited, so views rebind to the whole list
            // on each filter.
            private set
            {

                _patientIssues = value;

                this.RaisePropertyChanged("PatientIssues");
                this.RaisePropertyChanged(IssueViewLabelPropertyName);

            }
        }

        /// <summary>
        /// Built on each read; empty when no patient is set, otherwise a light "Patient " prefix
        /// followed by the name in dark text.
        /// </summary>
        public FormattedString PatientViewLabel
        {
            get
            {
                var label = new FormattedString();
                if (PatientInfo != null)
                {
                    label.Spans.Add(MakeLightGreySpan("Patient "));
                    label.Spans.Add(MakeDarkGreySpan(PatientInfo.Name));
                }
                return label;
            }
        }

        /// <summary>
        /// Without an issue or typed text, message-anyone shows the bare "Issue" placeholder and
        /// other kinds show the optional prompt; otherwise the selected issue name wins over the
        /// typed text.
        /// </summary>
        public FormattedString IssueViewLabel
        {
            get
            {
                var label = new FormattedString();
                if (SelectedIssue == null && string.IsNullOrEmpty(IssueText))
                {
                    if (this.MessageType == MessageType.MessageAnyone)
                    {
                        label.Spans.Add(MakeLightGreySpan("Issue"));
                    }
                    else
                    {
                        label.Spans.Add(MakeLightGreySpan("Select Issue (optional)..."));
                    }
                }
                else
                {
                    label.Spans.Add(MakeLightGreySpan("Issue "));
                    if (SelectedIssue != null)
                    {
                        label.Spans.Add(MakeDarkGreySpan(SelectedIssue.Name));
                    }
                    else
                    {
                        label.Spans.Add(MakeDarkGreySpan(IssueText));
                    }
                }
                return label;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Sorts issues by name and publishes the full list. A null result publishes an empty
        /// visible list but leaves _allPatientIssues, and so HasIssues, as they were.
        /// </summary>
        public async Task SetPatientIssues(Guid patientId)
        {
            var issues = await _patientManager.GetIssuesByPatientId(patientId);
            if (issues != null)
            {
                _allPatientIssues = issues.OrderBy(o => o.Name).ToList();
                RaisePropertyChanged(HasIssuesPropertyName);
                PatientIssues = new ObservableCollection<Issue>(_allPatientIssues);
            }
            else
            {
                PatientIssues = new ObservableCollection<Issue>();
            }
        }

        /// <summary>
        /// Adds a non-required recipient through the overload that also removes it from the cached
        /// suggestions.
        /// </summary>
        public void AddRecipient(RecipientForConversation recipient)
        {
            AddRecipient(recipient, false);
        }

        /// <summary>
        /// Adds a ready-made token without touching the suggestion caches; a token whose recipient
        /// id is already present is ignored.
        /// </summary>
        public void AddRecipient(RecipientToken recipient)
        {
            if (_recipients.Any(a => a.Recipient.Id == recipient.Recipient.Id))
            {
                return;
            }

            if (recipient.Recipient.StaffType == StaffType.Patient)
            {
                _recipients.Insert(0, recipient);
            }

            else
            {
                _recipients.Add(recipient);
            }

            RecipientDividerColor = Color.Transparent;
            RaisePropertyChangesForRecipientChanges();
        }

        /// <summary>
        /// Public entry for views that change recipients in some other way and need the dependent
        /// labels refreshed.
        /// </summary>
        public void RaisePropertyChangeEventsForRecipientChanges()
        {
            RaisePropertyChangesForRecipientChanges();
        }

        /// <summary>
        /// Removes the recipient from the suggestion lists first, even when it is already a
        /// recipient, then adds it once. isRequired marks responders from SetMandatoryRecipient,
        /// which the public RemoveRecipient overloads refuse to remove.
        /// </summary>
        protected void AddRecipient(RecipientForConversation recipient, bool isRequired)
        {
            RemoveRecipientSuggestion(recipient);

            if (_recipients.Any(a => a.Recipient.Id == recipient.Id))
            {
                return;
            }

            if (recipient.StaffType == StaffType.Patient)
            {
                _recipients.Insert(0, new RecipientToken(recipient, isRequired));
            }
            else
            {
                _recipients.Add(new RecipientToken(recipient, isRequired));
            }

            RecipientDividerColor = Color.Transparent;
            RaisePropertyChanged(nameof(AddRecipient));
            RaisePropertyChangesForRecipientChanges();
        }

        /// <summary>
        /// Pulls the recipient out of every cached list for the current message kind and records
        /// its InitialIndex (position now) and NewIndex (first slot at or after it not claimed by
        /// an earlier removal). Example: list A,B,C,D; taking B records 1,1 and leaves A,C,D;
        /// taking C then finds it at 1, sees 1 claimed and records 1,2.
        /// </summary>
        private void RemoveRecipientSuggestion(RecipientForConversation recipient)
        {
            if (this.MessageType == MessageType.Patient)
            {
                foreach (var token in PatientRecipientSuggestionsFilterResults)
                {
                    var key = token.Key;

                    // A removal list is created for each key, even when the recipient isn't in
                    // that key's suggestions.
                    if (!PatientRecipientSuggestionsRemovedResults.ContainsKey(key))
                    {
                        List<PatientRecipientSuggestion> LocalListPatientRecipientSuggestion = new List<PatientRecipientSuggestion>();
                        PatientRecipientSuggestionsRemovedResults.Add(key, LocalListPatientRecipientSuggestion);
                    }

                    if (PatientRecipientSuggestionsFilterResults.ContainsKey(key))
                    {
                        if (PatientRecipientSuggestionsFilterResults[key].FirstOrDefault(x => x.Id.Equals(recipient.Id)) != null)
                        {
                            var recipientToBeAdded = PatientRecipientSuggestionsFilterResults[key].FirstOrDefault(x => x.Id.Equals(recipient.Id));
                            int initialIndex = PatientRecipientSuggestionsFilterResults[key].IndexOf(recipientToBeAdded);

                            int index = initialIndex;

                            // Steps past slots already claimed by earlier removals under the same
                            // key, so two removals from one position keep distinct NewIndex
                            // values.
                            while (PatientRecipientSuggestionsRemovedResults[key].Any(x => x.NewIndex.Equals(index)))
                            {
                                index++;
                            }

                            // The lambda returns true, so All visits every matching entry and
                            // marks each Disabled; the stored entry is the same object and keeps
                            // that text until restored.
                            PatientRecipientSuggestionsFilterResults[key].Where(x => x.Id.Equals(recipientToBeAdded.Id)).All(y => { y.EnabledText = "Disabled"; return true; });

                            PatientRecipientSuggestionsRemovedResults[key].Add(new PatientRecipientSuggestion
                            {
                                InitialIndex = initialIndex,
                                NewIndex = index,
                                Recipient = recipientToBeAdded
                            });
                            // Removes only the first entry with this id.
                            PatientRecipientSuggestionsFilterResults[key].Remove(PatientRecipientSuggestionsFilterResults[key].FirstOrDefault(x => x.Id.Equals(recipient.Id)));
                        }
                    }
                }
            }
            else
            {
                // Direct, message-anyone and none all use the direct caches, so the cache used
                // depends on MessageType at the moment of the call.
                foreach (var token in DirectRecipientSuggestionsFilterResults)
                {
                    var key = token.Key;

                    if (!DirectRecipientSuggestionsRemovedResults.ContainsKey(key))
                    {
                        List<PatientRecipientSuggestion> LocalListPatientRecipientSuggestion = new List<PatientRecipientSuggestion>();
                        DirectRecipientSuggestionsRemovedResults.Add(key, LocalListPatientRecipientSuggestion);
                    }

                    if (DirectRecipientSuggestionsFilterResults.ContainsKey(key))
                    {
                        if (DirectRecipientSuggestionsFilterResults[key].FirstOrDefault(x => x.Id.Equals(recipient.Id)) != null)
                        {
                            var recipientToBeAdded = DirectRecipientSuggestionsFilterResults[key].FirstOrDefault(x => x.Id.Equals(recipient.Id));
                            int initialIndex = DirectRecipientSuggestionsFilterResults[key].IndexOf(recipientToBeAdded);

                            int index = initialIndex;

                            while (DirectRecipientSuggestionsRemovedResults[key].Any(x => x.NewIndex.Equals(index)))
                            {
                                index++;
                            }

                            DirectRecipientSuggestionsFilterResults[key].Where(x => x.Id.Equals(recipientToBeAdded.Id)).All(y => { y.EnabledText = "Disabled"; return true; });

                            DirectRecipientSuggestionsRemovedResults[key].Add(new PatientRecipientSuggestion
                            {
                                InitialIndex = initialIndex,
                                NewIndex = index,
                                Recipient = recipientToBeAdded
                            });
                            DirectRecipientSuggestionsFilterResults[key].Remove(DirectRecipientSuggestionsFilterResults[key].FirstOrDefault(x => x.Id.Equals(recipient.Id)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops every token, required ones included, without putting any back into the suggestion
        /// lists.
        /// </summary>
        public void ClearRecipients()
        {
            _recipients.Clear();
            RaisePropertyChangesForRecipientChanges();
        }

        /// <summary>
        /// Refreshes the labels and kind that depend on the recipient list; Recipients and
        /// RecipientTokens are raised by the collection handler instead.
        /// </summary>
        private void RaisePropertyChangesForRecipientChanges()
        {
            this.RaisePropertyChanged(RecipientViewLabelStartPropertyName);
            this.RaisePropertyChanged(IsRecipientPatientMessageAnyonePropertyName);
            this.RaisePropertyChanged(PatientMessageAnyoneColumnWidthPropertyName);
            this.RaisePropertyChanged(RecipientViewLabelEndPropertyName);

            this.RaisePropertyChanged(MessageTypePropertyName);
            this.RaisePropertyChanged(IsPatientMessagePropertyName);
            this.RaisePropertyChanged(IssueViewLabelPropertyName);
        }

        /// <summary>
        /// Does nothing when no token has this recipient id.
        /// </summary>
        public void RemoveRecipient(Guid id)
        {
            var recipient = _recipients.FirstOrDefault(a => a.Recipient.Id == id);
            if (recipient != null)
            {
                RemoveRecipient(recipient);
            }
        }

        public void RemoveRecipient(RecipientToken recipient)
        {
            RemoveRecipient(recipient, false);
        }

        /// <summary>
        /// The token must be in the list; otherwise IndexOf gives -1 and the index lookup below
        /// throws.
        /// </summary>
        private void RemoveRecipient(RecipientToken recipient, bool canDeleteRequired)
        {
            int index = _recipients.IndexOf(recipient);
            RemoveRecipient(index, canDeleteRequired);
        }

        public void RemoveRecipient(int index)
        {
            RemoveRecipient(index, false);
        }

        /// <summary>
        /// A required token is removed only when canDeleteRequired is true. The suggestion is
        /// restored before RemoveAt because AddRecipientSuggestion reads the token at this index.
        /// </summary>
        private void RemoveRecipient(int index, bool canDeleteRequired)
        {
            if ((_recipients[index].IsRequired == false) | canDeleteRequired)
            {
                AddRecipientSuggestion(index);
                _recipients.RemoveAt(index);
            }

            else
            {
                // A refused removal still raises the lists so token views redraw the token the
                // user tried to delete.
                this.RaisePropertyChanged(RecipientsPropertyName);
                this.RaisePropertyChanged(RecipientTokensPropertyName);
            }

            this.RaisePropertyChanged(RecipientViewLabelStartPropertyName);
            this.RaisePropertyChanged(IsRecipientPatientMessageAnyonePropertyName);
            this.RaisePropertyChanged(PatientMessageAnyoneColumnWidthPropertyName);
            this.RaisePropertyChanged(RecipientViewLabelEndPropertyName);

            this.RaisePropertyChanged(MessageTypePropertyName);
            this.RaisePropertyChanged(IsPatientMessagePropertyName);
        }

        /// <summary>
        /// Puts a removed recipient back into each cached list that recorded its removal, matched
        /// by the token's Id: at the end when NewIndex is past the list, at NewIndex when it is the
        /// only record for its InitialIndex, else at InitialIndex. Example: A,D with records B(1,1)
        /// and C(1,2); restoring B shares index 1 with C, so B goes to 1, giving A,B,D.
        /// </summary>
        private void AddRecipientSuggestion(int index)
        {
            if (this.MessageType == MessageType.Patient)
            {
                foreach (var token in PatientRecipientSuggestionsFilterResults)
                {
                    var key = token.Key;
                    if (PatientRecipientSuggestionsRemovedResults.ContainsKey(key))
                    {

                        var suggestion = PatientRecipientSuggestionsRemovedResults[key].FirstOrDefault(x => x.Recipient.Id.Equals(_recipients[index].Id));

                        if (suggestion != null)
                        {
                            if (suggestion.NewIndex >= PatientRecipientSuggestionsFilterResults[key].Count)
                            {
                                PatientRecipientSuggestionsFilterResults[key].Add(suggestion.Recipient);
                            }
                            else if (PatientRecipientSuggestionsRemovedResults[key].Where(x => x.InitialIndex.Equals(suggestion.InitialIndex)).ToList().Count == 1)
                            {
                                PatientRecipientSuggestionsFilterResults[key].Insert(suggestion.NewIndex, suggestion.Recipient);
                            }
                            else
                            {
                                PatientRecipientSuggestionsFilterResults[key].Insert(suggestion.InitialIndex, suggestion.Recipient);
                            }

                            // Marks the restored entry Enabled again and deletes its record, so a
                            // later removal records fresh positions.
                            PatientRecipientSuggestionsFilterResults[key].Where(x => x.Id.Equals(suggestion.Recipient.Id)).All(y => { y.EnabledText = "Enabled"; return true; });
                            PatientRecipientSuggestionsRemovedResults[key].Remove(suggestion);

                        }

                    }
                }
            }
            else
            {
                // Uses the direct caches for every kind but Patient, matching
                // RemoveRecipientSuggestion, which assumes MessageType is the same as when the
                // recipient was added.
                foreach (var token in DirectRecipientSuggestionsFilterResults)
                {
                    var key = token.Key;
                    if (DirectRecipientSuggestionsRemovedResults.ContainsKey(key))
                    {

                        var suggestion = DirectRecipientSuggestionsRemovedResults[key].FirstOrDefault(x => x.Recipient.Id.Equals(_recipients[index].Id));

                        if (suggestion != null)
                        {
                            if (suggestion.NewIndex >= DirectRecipientSuggestionsFilterResults[key].Count)
                            {
                                DirectRecipientSuggestionsFilterResults[key].Add(suggestion.Recipient);
                            }
                            else if (DirectRecipientSuggestionsRemovedResults[key].Where(x => x.InitialIndex.Equals(suggestion.InitialIndex)).ToList().Count == 1)
                            {
                                DirectRecipientSuggestionsFilterResults[key].Insert(suggestion.NewIndex, suggestion.Recipient);
                            }
                            else
                            {
                                DirectRecipientSuggestionsFilterResults[key].Insert(suggestion.InitialIndex, suggestion.Recipient);
                            }

                            DirectRecipientSuggestionsFilterResults[key].Where(x => x.Id.Equals(suggestion.Recipient.Id)).All(y => { y.EnabledText = "Enabled"; return true; });
                            DirectRecipientSuggestionsRemovedResults[key].Remove(suggestion);

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Each read wraps the live list in a new read-only view, so changes show through but the
        /// wrapper identity changes on every get.
        /// </summary>
        public ReadOnlyObservableCollection<RecipientToken> Recipients
        {
            get
            {
                return new ReadOnlyObservableCollection<RecipientToken>(_recipients);
            }
        }

        /// <summary>
        /// Each read copies the tokens into a new collection, a snapshot that needs RecipientTokens
        /// raised after every change.
        /// </summary>
        public ObservableCollection<TokenFieldToken> RecipientTokens
        {
            get
            {
                return new ObservableCollection<TokenFieldToken>(_recipients);
            }
        }

        /// <summary>
        /// The three span factories share the compose-message font and differ only in text colour.
        /// </summary>
        public static Span MakePurpleSpan(string text)
        {
            return new Span
            {
                Text = text,
                ForegroundColor = ColorResources.Purple,
                FontSize = FontResources.ComposeMessageFont.FontSize,
                FontFamily = FontResources.ComposeMessageFont.FontFamily,
                FontAttributes = FontResources.ComposeMessageFont.FontAttributes

            };
        }

        public static Span MakeLightGreySpan(string text)
        {
            return new Span
            {
                Text = text,
                ForegroundColor = ColorResources.LighterGreyText,
                FontSize = FontResources.ComposeMessageFont.FontSize,
                FontFamily = FontResources.ComposeMessageFont.FontFamily,
                FontAttributes = FontResources.ComposeMessageFont.FontAttributes
            };
        }

        public static Span MakeDarkGreySpan(string text)
        {
            return new Span
            {
                Text = text,
                ForegroundColor = ColorResources.DarkText,
                FontSize = FontResources.ComposeMessageFont.FontSize,
                FontFamily = FontResources.ComposeMessageFont.FontFamily,
                FontAttributes = FontResources.ComposeMessageFont.FontAttributes
            };
        }

        /// <summary>
        /// Shows the RecipientsPropertyName text as a placeholder when no tokens exist, and "To "
        /// once any token is present.
        /// </summary>
        public FormattedString RecipientViewLabelStart
        {
            get
            {
                var label = new FormattedString();
                if (_recipients == null || !_recipients.Any())
                {
                    label.Spans.Add(MakeLightGreySpan(RecipientsPropertyName));
                }
                else
                {
                    label.Spans.Add(MakeLightGreySpan("To "));
                }

                return label;
            }
        }

        /// <summary>
        /// True when any token is a patient; its views are refreshed by
        /// RaisePropertyChangesForRecipientChanges and RemoveRecipient.
        /// </summary>
        public bool IsRecipientPatientMessageAnyone
        {
            get
            {
                if (this._recipients != null)
                {
                    return this._recipients.Any(a => a.Recipient.StaffType == StaffType.Patient);
                }
                return false;
            }
        }

        /// <summary>
        /// The column is 17 wide when any token is a patient and 0, collapsed, otherwise.
        /// </summary>
        public GridLength PatientMessageAnyoneColumnWidth
        {
            get
            {
                if (this._recipients != null)
                {
                    if (this._recipients.Any(a => a.Recipient.StaffType == StaffType.Patient))
                    {
                        return new GridLength(17);
                    }
                }
                return new GridLength(0);
            }
        }

        /// <summary>
        /// Aggregate without a seed throws on an empty sequence, which is why it only runs when a
        /// token exists. Example: tokens named A, B, C give "A, B, C".
        /// </summary>
        public FormattedString RecipientViewLabelEnd
        {
            get
            {
                var label = new FormattedString();
                if (this._recipients != null && this._recipients.Any())
                {
                    var recipients = this._recipients.Select(a => a.Recipient.Name).Aggregate((current, next) => $"{current}, {next}");

                    label.Spans.Add(MakeDarkGreySpan(recipients));
                }
                return label;
            }
        }

        /// <summary>
        /// Fetches the user's profile, maps it into a recipient and adds it as a non-required
        /// token; LoadingText is left as set here.
        /// </summary>
        public async Task SetRecipient(Guid recipientUserId)
        {
            IsLoading = true;
            LoadingText = "Loading New Message...";

            var result = UserProfile.MapUserInfoForRecipient(await _userDirectoryService.GetUserProfile(recipientUserId));
            AddRecipient(result);
            IsLoading = false;
        }

        /// <summary>
        /// Needs both a patient and an issue. Required tokens from an earlier issue are removed,
        /// then the issue's responders are added as required tokens.
        /// </summary>
        public async Task SetMandatoryRecipient()
        {
            if (this.PatientInfo == null || this.SelectedIssue == null)
            {
                return;
            }

            // Works on a copy because RemoveRecipient changes the live list during the loop.
            var recipientsList = Recipients.ToList();

            foreach (var recipient in recipientsList)
            {
                if (recipient.IsRequired)
                {
                    RemoveRecipient(recipient, true);
                }
            }

            var responders = await _patientManager.GetIssueResponders(this.PatientInfo.Id, this.SelectedIssue.IssueId);
            foreach (var responder in responders)
            {
                AddRecipient(responder, true);
            }
        }

        /// <summary>
        /// Cache-only lookup for the current message kind, returning false with an empty collection
        /// on a miss. Example: patient mode with text "Sm" uses the patient id followed by "sm";
        /// with no patient the key is empty.
        /// </summary>
        public bool TryGetRecipientSuggestions(string filterText, out ObservableCollection<RecipientForConversation> filterResult)
        {
            filterText = filterText ?? "";
            IsLoading = true;
            LoadingText = "Loading Recipients...";
            bool hasCache;

            if (this.MessageType == MessageType.Patient)
            {
                string key = this.PatientInfo == null ? "" : this.PatientInfo.Id.ToString() + filterText.ToLower();

                if (PatientRecipientSuggestionsFilterResults.ContainsKey(key))
                {
                    filterResult =
                        new ObservableCollection<RecipientForConversation>(
                            PatientRecipientSuggestionsFilterResults[key]);
                    hasCache = true;
                    IsLoading = false;
                }
                else
                {
                    filterResult = new ObservableCollection<RecipientForConversation>();
                    hasCache = false;
                }
            }
            else
            {
                if (DirectRecipientSuggestionsFilterResults.ContainsKey(filterText.ToLower()))
                {
                    filterResult =
                        new ObservableCollection<RecipientForConversation>(
                            DirectRecipientSuggestionsFilterResults[filterText.ToLower()]);
                    hasCache = true;
                    IsLoading = false;
                }
                else
                {
                    filterResult = new ObservableCollection<RecipientForConversation>();
                    hasCache = false;
                }
            }
            return hasCache;
        }

        /// <summary>
        /// Cached under the bare patient id, the key an empty filter gives in
        /// TryGetRecipientSuggestions. Current recipients are taken out, but no removal record is
        /// stored, so removing them later does not put them back in this list.
        /// </summary>
        private async Task GetInitialRecipientSuggestionsForPatient(Guid patientId)
        {
            var key = patientId.ToString();
            if (!PatientRecipientSuggestionsFilterResults.ContainsKey(key))
            {
                try
                {
                    var suggestions = await UpdateRecipientSuggestionsCorePatient(null, patientId);
                    foreach (var token in _recipients)
                    {
                        // List.Remove with null returns false, so recipients absent from the
                        // suggestions are skipped; the next line only marks further duplicates
                        // with the same id.
                        suggestions.Remove(suggestions.FirstOrDefault(x => x.Id.Equals(token.Id)));
                        suggestions.Where(x => x.Id.Equals(token.Id)).All(y => { y.EnabledText = "Disabled"; return true; });
                    }
                    PatientRecipientSuggestionsFilterResults.Add(key, suggestions);
                }
                catch
                {
                    // Ignore Error. Recipient information will already be loaded from last Recipient Filter lookup.
                }
            }
        }

        /// <summary>
        /// Fills the empty-filter direct cache; a failure, or a key already present, is swallowed
        /// and leaves the cache as it was.
        /// </summary>
        private async Task GetInitialRecipientSuggestions()
        {
            try
            {
                var suggestions = await UpdateRecipientSuggestionsCoreDirect(null);
                DirectRecipientSuggestionsFilterResults.Add("", suggestions);
            }
            catch
            {
                // Ignore Error. Recipient information will already be loaded from last Recipient Filter lookup.
            }
        }

        /// <summary>
        /// Fetches patient-scoped recipients for the text, null meaning no filter, and fills their
        /// RolesText before returning.
        /// </summary>
        private async Task<List<RecipientForConversation>> UpdateRecipientSuggestionsCorePatient(
         string enteredText, Guid patientId)
        {
            var recipients = (await _userService.GetRecipientsForPatientConversation(enteredText, patientId)).ToList<RecipientForConversation>();
            SetRolesText(recipients);
            return recipients;
        }

        /// <summary>
        /// Same as the patient fetch but without a patient scope; callers cache the list.
        /// </summary>
        private async Task<List<RecipientForConversation>> UpdateRecipientSuggestionsCoreDirect(string enteredText)
        {
            var recipients = (await _userService.GetRecipientsForDirectMessagesConversation(enteredText)).ToList<RecipientForConversation>();
            SetRolesText(recipients);
            return recipients;
        }

        /// <summary>
        /// Changes the passed recipients in place rather than building new ones.
        /// </summary>
        public void SetRolesText(List<RecipientForConversation> list)
        {
            foreach (var recipient in list)
            {
                recipient.RolesText = RecipientResolver.Resolve(recipient);
            }
        }

        /// <summary>
        /// Fetches and caches suggestions for text not yet cached; a null text is treated as empty.
        /// Fetch errors reach the caller, because the fetch sits outside the try that only guards
        /// building and storing the result.
        /// </summary>
        public async Task GetRecipientSuggestionsFromWeb(string enteredText)
        {
            if (enteredText == null)
            {
                enteredText = "";
            }

            string key;
            if (this.MessageType == MessageType.Patient)
            {
                // Patient mode needs _patientInfo set, since its id is both part of the key and
                // the fetch scope.
                var patientId = _patientInfo.Id;
                key =  patientId.ToString() + enteredText.ToLower();
                if (!PatientRecipientSuggestionsFilterResults.ContainsKey(key))
                {
                    IsLoading = true;
                    LoadingText = "Loading Recipients...";
                    _logger.LogDebug("UpdateRecipientSuggestionsCore() MessageType: " + this.MessageType + " Text: " + enteredText);
                    var recipients = await UpdateRecipientSuggestionsCorePatient(enteredText, _patientInfo.Id);
                    // Current recipients are pulled out of the fresh results and recorded with
                    // equal InitialIndex and NewIndex at the point they were removed. Example:
                    // results A,B,C with B and C chosen: B is recorded at 1, leaving A,C, then C
                    // is recorded at 1.
                    try
                    {
                        List<PatientRecipientSuggestion> LocalListPatientRecipientSuggestion = new List<PatientRecipientSuggestion>();
                        foreach (var token in _recipients)
                        {
                            var tempRecipient = recipients.FirstOrDefault(x => x.Id.Equals(token.Id));
                            if (tempRecipient != null)
                            {
                                recipients.Where(x => x.Id.Equals(token.Id)).All(y => { y.EnabledText = "Disabled"; return true; });

                                int position = recipients.IndexOf(tempRecipient);
                                LocalListPatientRecipientSuggestion.Add(new PatientRecipientSuggestion
                                {
                                    InitialIndex = position,
                                    NewIndex = position,
                                    Recipient = tempRecipient
                                });
                                recipients.RemoveAt(position);
                            }
                        }

                        // Dictionary.Add throws if the key appeared during the await; the catch
                        // then leaves the earlier entries in place.
                        PatientRecipientSuggestionsRemovedResults.Add(key, LocalListPatientRecipientSuggestion);
                        PatientRecipientSuggestionsFilterResults.Add(key, recipients);

                    }
                    catch
                    {
                        // Ignore Error. Recipient information will already be loaded from last Recipient Filter lookup.
                    }
                }
            }
            else
            {
                // Other message kinds key the direct cache by lowercased text alone.
                key = enteredText.ToLower();
                if (!DirectRecipientSuggestionsFilterResults.ContainsKey(key))
                {
                    IsLoading = true;
                    LoadingText = "Loading Recipients...";
                    _logger.LogDebug("UpdateRecipientSuggestionsCore() MessageType: " + this.MessageType + " Text: " + enteredText);

                    var recipients = await UpdateRecipientSuggestionsCoreDirect(enteredText);
                    try
                    {
                        List<PatientRecipientSuggestion> LocalListPatientRecipientSuggestion = new List<PatientRecipientSuggestion>();
                        foreach (var token in _recipients)
                        {
                            var tempRecipient = recipients.FirstOrDefault(x => x.Id.Equals(token.Id));
                            if (tempRecipient != null)
                            {
                                recipients.Where(x => x.Id.Equals(token.Id)).All(y => { y.EnabledText = "Disabled"; return true; });

                                int position = recipients.IndexOf(tempRecipient);
                                LocalListPatientRecipientSuggestion.Add(new PatientRecipientSuggestion
                                {
                                    InitialIndex = position,
                                    NewIndex = position,
                                    Recipient = tempRecipient
                                });
                                recipients.RemoveAt(position);
                            }
                        }
                        DirectRecipientSuggestionsRemovedResults.Add(key, LocalListPatientRecipientSuggestion);
                        DirectRecipientSuggestionsFilterResults.Add(key, recipients);

                    }
                    catch
                    {
                        // Ignore Error. Recipient information will already be loaded from last Recipient Filter lookup.
                    }
                }
            }
        }

        /// <summary>
        /// Loads up to 25 patients for the empty filter; a failure leaves the key absent.
        /// </summary>
        private async Task GetInitialPatients()
        {
            try
            {
                var patientResults = await _patientManager.GetPatientList("", 25);
                _patientFilterResults.Add("", patientResults.ToList());
            }
            catch
            {
                // Ignore Error. Patient information will already be loaded from last Patient Filter lookup.
            }
        }

        /// <summary>
        /// Fetches up to 25 patients for text not yet cached; the lowercased text is both the cache
        /// key and the search sent, and a null text becomes empty.
        /// </summary>
        public async Task GetPatientsFromWeb(string enteredText)
        {
            if (enteredText == null)
            {
                enteredText = "";
            }

            var key = enteredText.ToLower();
            if (!_patientFilterResults.ContainsKey(key))
            {
                IsLoading = true;
                LoadingText = "Finding patients...";
                _logger.LogDebug("GetPatientList() for " + key);
                // Errors from the fetch reach the caller; only storing the result is guarded.
                var filterResults = await _patientManager.GetPatientList(key, 25);
                try
                {
                    _patientFilterResults.Add(key, filterResults.ToList());
                }
                catch
                {
                    // Ignore Error. Patient information will already be loaded from last Patient Filter lookup.
                }
            }
        }

        /// <summary>
        /// Filters the full issue list by case-insensitive substring of the trimmed text; empty
        /// text restores every issue. Example: " care " matches an issue named "Wound Care".
        /// </summary>
        public void UpdateIssues(string enteredText)
        {
            List<Issue> filterResults;
            if (string.IsNullOrEmpty(enteredText))
            {
                filterResults = _allPatientIssues.ToList();
                PatientIssues = new ObservableCollection<Issue>(filterResults);
            }
            else
            {
                filterResults = _allPatientIssues.ToList().Where(i => i.Name.ToUpper().Contains(enteredText.Trim().ToUpper())).ToList();
                PatientIssues = new ObservableCollection<Issue>(filterResults);
            }
        }

        /// <summary>
        /// Sends by message kind and returns the new conversation id; kind None throws. Validate
        /// should pass first, since the direct and message-anyone branches call Trim on
        /// MessageText.
        /// </summary>
        public async Task<Guid> CreateConversation()
        {

            if (this.MessageType == MessageType.Patient)
            {
                IsLoading = true;
                LoadingText = ApplicationConstants.SendingMessage;
                // Subject defaults to "General"; a selected issue overrides it with its name and
                // also supplies its id and team ids, otherwise non-empty typed issue text is used.
                var createConversationCommand = new CreatePatientConversationCommand()
                {
                    PatientId = this.PatientInfo.Id,
                    Subject = "General",
                    Recipients = this.AllRecipients,
                };

                if (this.SelectedIssue != null)
                {
                    createConversationCommand.IssueId = this.SelectedIssue.IssueId;
                    createConversationCommand.Subject = this.SelectedIssue.Name;
                    createConversationCommand.TeamIds = this.SelectedIssue.Teams.Select(t => t.Id).ToList();
                }
                else if (!string.IsNullOrEmpty(IssueText))
                {
                    createConversationCommand.Subject = IssueText;
                }

                // Patient conversations are created first and the text is then sent as a separate
                // message carrying SelectedPriority, untrimmed.
                var newConversation = await _conversationService.CreatePatientConversation(createConversationCommand);

                await _conversationService.SendConversationMessage(new SendConversationMessageCommand()
                {
                    Content = MessageText,
                    ConversationId = newConversation.Data,
                    Priority = SelectedPriority
                });

                _logger.Track("Started Patient Conversation");
                IsLoading = false;
                LoadingText = "";
                return newConversation.Data;
            }

            if (this.MessageType == MessageType.Direct)
            {
                IsLoading = true;
                LoadingText = ApplicationConstants.SendingMessage;

                // Direct messages send the token recipient ids, the direct priority and the
                // trimmed text in one call.
                var createConversationCommand = new CreateDirectMessageConversationCommand()
                {
                    Recipients = Recipients.Select(r => r.Recipient.Id).ToList(),
                    Priority = DirectSelectedPriority,
                    Content = MessageText.Trim()
                };

                var newConversationDirect = await _conversationService.CreateDirectMessageConversation(createConversationCommand);
                IsLoading = false;
                LoadingText = "";
                return newConversationDirect.Data;
            }

            if (this.MessageType == MessageType.MessageAnyone)
            {
                IsLoading = true;
                LoadingText = ApplicationConstants.SendingMessage;

                // Each token becomes a participant typed as Patient or User by its staff type; the
                // subject is the typed issue text when it isn't blank, otherwise "General".
                var createConversationCommand = new CreateMessageAnyoneConversationCommand()
                {
                    Subject = "General",
                    Participants = this.Recipients.Select(r => new MessageAnyoneParticipant
                    {
                        ParticipantId = r.Recipient.Id,
                        ParticipantType = r.Recipient.StaffType == StaffType.Patient ? ParticipantType.Patient : ParticipantType.User
                    }).ToList(),
                    Content = MessageText.Trim()
                };

                if (!string.IsNullOrWhiteSpace(IssueText))
                {
                    createConversationCommand.Subject = IssueText;
                }

                var newConversationAnyone = await _conversationService.CreateMessageAnyoneConversation(createConversationCommand);
                IsLoading = false;
                LoadingText = "";

                return newConversationAnyone.Data;
            }

            throw new NotSupportedException("CreateConversation() should be a patient or direct message.");
        }

        /// <summary>
        /// Expands each token by its Type string into staff ids: a single recipient adds its own,
        /// Tag, Team and SubTeam add their users; any other type adds nothing. Duplicates are kept.
        /// </summary>
        private List<string> GetAllRecipientsAsList()
        {
            List<string> allRecipients = new List<string>();

            foreach (var item in this.Recipients)
            {
                switch (item.Recipient.Type)
                {
                    case "Recipient":
                        allRecipients.Add(item.Recipient.StaffId);
                        break;
                    case "Tag":
                        allRecipients.AddRange(item.Recipient.DirectoryFilteredUsers.Select(x => x.StaffId).ToList());
                        break;
                    case "Team":
                        allRecipients.AddRange(item.Recipient.Members.Select(x => x.StaffId).ToList());
                        break;
                    case "SubTeam":
                        allRecipients.AddRange(item.Recipient.SubTeamMembers.Select(x => x.StaffId).ToList());
                        break;
                }
            }
            return allRecipients;
        }
        #endregion

        #region Validation
        /// <summary>
        /// The divider setters have no equality check, so each assignment notifies.
        /// </summary>
        public Color PatientDividerColor
        {
            get
            {
                return this._patientDividerColor;
            }
            set
            {
                this._patientDividerColor = value;
                RaisePropertyChanged("PatientDividerColor");
            }
        }

        public Color IssueDividerColor
        {
            get
            {
                return this._issueDividerColor;
            }
            set
            {
                this._issueDividerColor = value;
                RaisePropertyChanged("IssueDividerColor");
            }
        }

        public Color RecipientDividerColor
        {
            get
            {
                return this._recipientDividerColor;
            }
            set
            {
                this._recipientDividerColor = value;
                RaisePropertyChanged("RecipientDividerColor");
            }
        }

        public Color MessageDividerColor
        {
            get
            {
                return this._messageDividerColor;
            }
            set
            {
                this._messageDividerColor = value;
                RaisePropertyChanged("MessageDividerColor");
            }
        }
        #endregion

        /// <summary>
        /// Counts distinct recipient staff ids plus the current user's id, which is added after
        /// Distinct and so counted once more even if already listed. Example: a team of s1,s2,s3
        /// plus s2 alone gives 3 distinct, 4 with the user; with a maximum of 4 the limit is not
        /// reached (4 &gt; 4 is false). Also stores the undeduplicated list in AllRecipients.
        /// </summary>
        public (bool IsParticipantLimitReached, int totalRecipientCount) IsParticipantLimitReached()
        {
            AllRecipients = GetAllRecipientsAsList();
            var totalRecipientCount = new List<string>(AllRecipients.Distinct()) { _currentUser.StaffId }.Count();
            return (totalRecipientCount > _currentUser.MaxAllowedRecipient, totalRecipientCount);
        }

        /// <summary>
        /// Returns whether the current kind can be sent; with changeColors true it also marks or
        /// clears the matching dividers.
        /// </summary>
        public bool Validate(bool changeColors)
        {
            if (this.MessageType == MessageType.Patient)
            {
                if (changeColors)
                {
                    // Without a patient only the patient divider is marked, and the recipient and
                    // message dividers are cleared. The issue is optional for patient messages.
                    PatientDividerColor = this.PatientInfo != null ? Color.Transparent : ColorResources.DefaultLoginBorderColorOnError;
                    if (this.PatientInfo != null)
                    {
                        RecipientDividerColor = this.Recipients.Count > 0
                            ? Color.Transparent
                            : ColorResources.DefaultLoginBorderColorOnError;
                        MessageDividerColor = !string.IsNullOrWhiteSpace(this.MessageText) ? Color.Transparent : ColorResources.DefaultLoginBorderColorOnError;
                    }
                    else
                    {
                        RecipientDividerColor = Color.Transparent;
                        MessageDividerColor = Color.Transparent;
                    }
                }

                return this.PatientInfo != null && this.Recipients.Count > 0 && !string.IsNullOrWhiteSpace(this.MessageText);

            }

            if (this.MessageType == MessageType.Direct)
            {
                if (changeColors)
                {
                    RecipientDividerColor = changeColors
                        ? (this.Recipients.Count > 0
                            ? Color.Transparent
                            : ColorResources.DefaultLoginBorderColorOnError)
                        : Color.Transparent;
                    MessageDividerColor = !string.IsNullOrWhiteSpace(MessageText) ? Color.Transparent : ColorResources.DefaultLoginBorderColorOnError;
                }

                return this.Recipients.Count > 0 && !string.IsNullOrWhiteSpace(MessageText);
            }

            if (this.MessageType == MessageType.MessageAnyone)
            {
                if (changeColors)
                {
                    // Message-anyone requires typed issue text; a SelectedIssue alone does not
                    // satisfy it.
                    IssueDividerColor = !string.IsNullOrEmpty(IssueText) ? Color.Transparent : ColorResources.DefaultLoginBorderColorOnError;
                    RecipientDividerColor = Recipients.Count > 0
                        ? Color.Transparent
                        : ColorResources.DefaultLoginBorderColorOnError;

                    MessageDividerColor = !string.IsNullOrWhiteSpace(MessageText) ? Color.Transparent : ColorResources.DefaultLoginBorderColorOnError;
                }

                return Recipients.Count > 0 && !string.IsNullOrEmpty(IssueText) && !string.IsNullOrWhiteSpace(MessageText);
            }

            // Kind None can't be sent, so every divider is marked and false returned.
            if (changeColors)
            {
                IssueDividerColor = ColorResources.DefaultLoginBorderColorOnError;
                PatientDividerColor = ColorResources.DefaultLoginBorderColorOnError;
                RecipientDividerColor = ColorResources.DefaultLoginBorderColorOnError;
                MessageDividerColor = ColorResources.DefaultLoginBorderColorOnError;
            }

            return false;
        }

        #region Commands
        public ICommand TapPriorityCommand => _tapPriorityCommand;

        public ICommand PrioritySelectedCommand => _prioritySelectedCommand;

        public ICommand EditMessageClickedCommand => _editMessageClickedCommand;
        #endregion

        #region Images

        public string StatImage
        {
            get { return "msg_box_stat"; }
        }

        public string AsapImage
        {
            get { return "msg_box_asap"; }
        }

        public string AycImage
        {
            get { return "msg_box_ayc"; }
        }

        public string FyiImage
        {
            get { return "msg_box_fyi"; }
        }

        public string CloseImage
        {
            get { return "msg_box_priority_close"; }
        }

        public string DirectNormalImage
        {
            get { return "direct_msg_box_normal"; }
        }

        public string DirectPriorityImage
        {
            get { return "direct_msg_box_priority"; }
        }

        public string OnItPriorityImage
        {
            get { return "msg_box_onit_green"; }
        }

        public string DeclinePriorityImage
        {
            get { return "msg_box_decline_red"; }
        }

        public string SendAttachmentImage
        {
            get { return "msg_box_camera"; }
        }
        #endregion

        #region Command Functions

        /// <summary>
        /// In patient mode a tap opens or closes the priority picker; otherwise it flips the direct
        /// priority, any value but Normal becoming Normal.
        /// </summary>
        private void OnPriorityTapped(object s)
        {
            if (this.MessageType == MessageType.Patient)
            {
                ShowPrioritySelection = !ShowPrioritySelection;
            }

            else
            {
                DirectSelectedPriority = DirectSelectedPriority == DirectMessagePriority.Normal
                    ? DirectMessagePriority.Priority
                    : DirectMessagePriority.Normal;
            }
        }

        /// <summary>
        /// The command parameter must be non-null since its string form is parsed; a failed parse
        /// leaves the default enum value. Outside patient mode the selection is ignored.
        /// </summary>
        private void OnPrioritySelected(object s)
        {
            if (this.MessageType == MessageType.Patient)
            {
                Enum.TryParse(s.ToString(), out MessagePriority priority);
                OnPrioritySelected(priority);
            }
        }

        /// <summary>
        /// Closes the picker before setting the priority, which also shows the message entry again.
        /// </summary>
        private void OnPrioritySelected(MessagePriority priority)
        {
            ShowPrioritySelection = false;
            SelectedPriority = priority;
        }

        private void OnEditMessageClicked()
        {
            IsEditingMessage = true;
        }

        private void OnDoneEditingMessage()
        {
            IsEditingMessage = false;
        }

        #endregion

        public bool IsEditingMessage
        {
            get { return _isEditingMessage; }
            set
            {
                // Raises only on a real change, unlike most setters here.
                if (_isEditingMessage == value)
                {
                    return;
                }

                _isEditingMessage = value;
                RaisePropertyChanged(IsEditingMessagePropertyName);
            }
        }

        /// <summary>
        /// Patient mode maps the four patient priorities to images, other kinds use the direct
        /// priority; unknown values give an empty name. It depends on MessageType, so selection
        /// changes raise it too.
        /// </summary>
        public string SelectedPriorityImage
        {
            get
            {
                if (this.MessageType == MessageType.Patient)
                {
                    switch (SelectedPriority)
                    {
                        case MessagePriority.ASAP:
                            return AsapImage;

                        case MessagePriority.AYC:
                            return AycImage;

                        case MessagePriority.STAT:
                            return StatImage;

                        case MessagePriority.FYI:
                            return FyiImage;
                        default:
                            return "";
                    }
                }
                else
                {
                    switch (DirectSelectedPriority)
                    {
                        case DirectMessagePriority.Normal:
                            return DirectNormalImage;

                        case DirectMessagePriority.Priority:
                            return DirectPriorityImage;

                        default:
                            return "";
                    }
                }
            }
        }

        /// <summary>
        /// The selected-priority image hides while the picker is open and the close image shows,
        /// and the reverse when closed.
        /// </summary>
        public double SelectedPriorityImageOpacity
        {
            get
            {
                return ShowPrioritySelection ? 0 : 1;
            }
        }

        public double ClosePriorityImageOpacity
        {
            get
            {
                return !ShowPrioritySelection ? 0 : 1;
            }
        }

        public string SendMessageImage
        {
            get { return _sendMessageImage; }
            set
            {
                _sendMessageImage = value;
                RaisePropertyChanged(nameof(SendMessageImage));
            }
        }

        /// <summary>
        /// The message entry is visible exactly when the picker is hidden; the direct picker sets
        /// the same flag, so whichever is set last decides.
        /// </summary>
        public bool ShowPrioritySelection
        {
            get { return _showPrioritySelection; }
            set
            {
                _showPrioritySelection = value;
                ShowMessageEntry = !value;
                RaisePropertyChanged(ShowPrioritySelectionPropertyName);
                RaisePropertyChanged(SelectedPriorityImageOpacityPropertyName);
                RaisePropertyChanged(ClosePriorityImageOpacityPropertyName);
            }
        }

        public bool ShowDirectMessagePrioritySelection
        {
            get { return _showDirectMessagePrioritySelection; }
            set
            {
                _showDirectMessagePrioritySelection = value;
                ShowMessageEntry = !value;
                RaisePropertyChanged(nameof(ShowDirectMessagePrioritySelection));
                RaisePropertyChanged(SelectedPriorityImageOpacityPropertyName);
                RaisePropertyChanged(ClosePriorityImageOpacityPropertyName);
            }
        }

        private bool _showMessageEntry;

        public bool ShowMessageEntry
        {
            get { return _showMessageEntry; }
            set
            {
                _showMessageEntry = value;
                RaisePropertyChanged(nameof(ShowMessageEntry));
            }
        }

        public string MessageText
        {
            get { return _messageText; }
            set
            {
                _messageText = value;
                RaisePropertyChanged(MessageTextPropertyName);

                // Only non-blank text clears the divider; blank text leaves an error colour to
                // Validate.
                if (!string.IsNullOrWhiteSpace(_messageText))
                {
                    MessageDividerColor = Color.Transparent;
                }
            }
        }

        public MessagePriority SelectedPriority
        {
            get
            {
                return _selectedPriority;
            }
            set
            {
                // Also raises the priority image, which is derived from this value in patient
                // mode.
                _selectedPriority = value;
                RaisePropertyChanged(SelectedPriorityPropertyName);
                RaisePropertyChanged(SelectedPriorityImagePropertyName);
            }
        }

        public DirectMessagePriority DirectSelectedPriority
        {
            get
            {
                return _directSelectedPriority;
            }
            set
            {
                // Also raises the priority image, derived from this value outside patient mode.
                _directSelectedPriority = value;
                RaisePropertyChanged(DirectSelectedPriorityPropertyName);
                RaisePropertyChanged(SelectedPriorityImagePropertyName);
            }
        }

        /// <summary>
        /// Nothing is released; the only subscription shown is on the object's own recipient list.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
