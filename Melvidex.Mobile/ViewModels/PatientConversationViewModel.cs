/*
 * Drives a patient conversation screen. GetData loads the conversation once, fills the patient
 * header fields and the member list, and builds Messages. GetMoreData prepends older pages until a
 * short page shows nothing older is left. Events subscribed in the constructor keep the view
 * current: new messages, conversation events, read receipts and typing notices. Most of these
 * handlers end in UpdateReadStateCells, which rebuilds Messages with a receipt row after the
 * newest message each other user has read. ConversationId must be set before GetData, and
 * ConversationMembers, filled by GetData, is read by the sender, DND and typing-name lookups;
 * Dispose leaves the hub conversation and drops the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    /// <summary>
    /// Conversation state here is shared between the loading methods and the event handlers, which
    /// read and replace the same Messages and ConversationMembers.
    /// </summary>
    public class PatientConversationViewModel : MelvidexBaseViewModel
    {
        private bool isDNDUserPresent;
        /// <summary>
        /// Set by SetDNDAlertVisibility from the members' DND flags or from an incoming DND event;
        /// raises a change on every set, even an unchanged value.
        /// </summary>
        public bool IsDNDUserPresent
        {
            get
            {
                return isDNDUserPresent;
            }
            set
            {
                isDNDUserPresent = value;
                RaisePropertyChanged(nameof(IsDNDUserPresent));
            }
        }

        #region Fields

        private readonly IConversationService _conversationService;
        private readonly ICurrentUser _currentUser;
        private readonly IConversationHub _hub;
        private readonly IEventSubscriber _eventSubscriber;
        private readonly IEventPublisher _eventPublisher;
        private readonly ILogService _logger;
        private bool isTyping;
        /// <summary>
        /// Ids of users currently typing, kept in arrival order with the latest typer at the end;
        /// created lazily on the first typing event.
        /// </summary>
        private List<string> typingUserIdList;
        private IUserDirectoryService _userDirectoryService;

        private Guid _conversationId;
        private ObservableCollection<MessageBase> _messages = new ObservableCollection<MessageBase>();
        private FormattedString typingIndicatorString;
        /// <summary>
        /// Incremented on each SetTypingIndicatorString call so that only the most recent call
        /// publishes its result.
        /// </summary>
        private int typingIndicatorVersion;

        private const string IsTypingIndicatorProperty = "IsTypingIndicator";
        private const string IsTypingText = " typing...";

        private string _patientName;
        private string _patientDOB;
        private string _patientDiagnoses;
        private string _patientLocation;

        private string _subject;
        private string _messageText;
        private bool _canSendMessage;
        private MessagePriority _selectedPriority;

        private const string ScrollOnReloadPropertyName = "ScrollOnReload";
        private bool _scrollOnReload;

        private bool _hasData;
        private bool _gettingData;

        /// <summary>
        /// Cursor for paging: starts at MaxValue before any load, is lowered by
        /// UpdateOldestTimestamp, and becomes MinValue once no older messages remain.
        /// </summary>
        private DateTime _oldestTimestamp = DateTime.MaxValue;
        private bool _gettingMoreData;

        #endregion Fields

        #region Constructor

        public PatientConversationViewModel
        (
            IConversationService conversationService, ICurrentUser currentUser, IConversationHub hub,
            IEventSubscriber eventSubscriber, IEventPublisher eventPublisher, ILogService logger, IUserDirectoryService userDirectoryService)
        {
            _hub = hub;
            _currentUser = currentUser;
            _conversationService = conversationService;
            _eventSubscriber = eventSubscriber;
            _eventPublisher = eventPublisher;
            _logger = logger;
            _userDirectoryService = userDirectoryService;
            Subscribe();
        }

        #endregion Constructor

        #region Public Properties
        public Guid ConversationId
        {
            get
            {
                return _conversationId;
            }
            set
            {
                _conversationId = value;
                RaisePropertyChanged(nameof(ConversationId));
            }
        }

        /// <summary>
        /// Looks in ConversationMembers first and falls back to the user directory service; returns
        /// an empty string if neither knows the id. Guid.Parse throws FormatException for an id
        /// that is not a GUID.
        /// </summary>
        private async Task<string> GetNameFromUserId(string userId)
        {
            string userName = string.Empty;
            var conversationMember = ConversationMembers.FirstOrDefault(user => user.Id.Equals(Guid.Parse(userId)));
            if (conversationMember != null)
                userName = conversationMember.Name;
            else
            {
                UserDirectoryInfo profileInfo = await _userDirectoryService.GetUserProfile(Guid.Parse(userId));
                if (profileInfo != null)
                    userName = profileInfo.Name;
            }
            return userName;
        }

        /// <summary>
        /// Refetches the whole conversation only to replace the member list; Messages and the
        /// patient fields are left unchanged.
        /// </summary>
        private async Task UpdateConversationMembers()
        {
            PatientConversation patientConversation = await _conversationService.GetPatientConversation(ConversationId);
            EnsureConversationMembers(patientConversation);
        }

        // Patient conversation header Typing indicator.. shows X user typing ..
        public FormattedString IsTypingIndicator
        {
            get
            {
                // Returns an empty string object until the first indicator has been built.
                return typingIndicatorString ?? new FormattedString();
            }
        }

        /// <summary>
        /// async void, so errors cannot reach a caller and are logged here instead. Example: a
        /// typing event starts call 1 (version 1), which awaits a directory lookup. A second event
        /// starts call 2 (version 2), which completes first. When call 1 resumes, 1 != 2, so its
        /// stale text is discarded.
        /// </summary>
        private async void SetTypingIndicatorString()
        {
            int version = ++typingIndicatorVersion;
            try
            {
                var indicator = new FormattedString();
                string typingUserNameText = string.Empty;
                // When nobody is typing the indicator stays without spans, which clears the header
                // line.
                if (isTyping == true)
                {
                    if (typingUserIdList != null)
                        typingUserNameText = await GetTypingUserText();
                    indicator.Spans.Add(new Span
                    {
                        Text = typingUserNameText + IsTypingText,
                        FontSize = FontResources.PatientConvoHeaderLocation.FontSize,
                        FontFamily = FontResources.PatientConvoHeaderLocation.FontFamily,
                        ForegroundColor = ColorResources.LighterGreyText,
                    });
                }
                if (version != typingIndicatorVersion)
                    return;
                typingIndicatorString = indicator;
                RaisePropertyChanged(IsTypingIndicatorProperty);
            }
            catch (Exception e)
            {
                _logger.LogFatal("Patient SetTypingIndicatorString() failed", e);
            }
        }

        /// <summary>
        /// Works on a copy of the list so that typing events arriving during the awaits cannot
        /// shift the indexes. Example ids [a, b] give "A and B are"; four or more ids give "A and
        /// others are"; the caller appends " typing...".
        /// </summary>
        private async Task<string> GetTypingUserText()
        {
            var typingUserIdList = this.typingUserIdList.ToList();
            int listCount = typingUserIdList.Count;

            string firstTypingUserName = string.Empty;
            string typingUserText = string.Empty;

            firstTypingUserName = await GetNameFromUserId(typingUserIdList[0]);
            switch (listCount)
            {
                case 0:
                    break;
                case 1:
                    typingUserText = firstTypingUserName + " is";
                    break;
                case 2:
                    string secondTypingUserText = await GetNameFromUserId(typingUserIdList[1]);
                    typingUserText = firstTypingUserName + " and " + secondTypingUserText + " are";
                    break;
                case 3:
                    string secondTypingUserName = await GetNameFromUserId(typingUserIdList[1]);
                    string thirdTypingUserName = await GetNameFromUserId(typingUserIdList[2]);
                    typingUserText = firstTypingUserName + ", " + secondTypingUserName + " and " + thirdTypingUserName + " are";
                    break;
                default:
                    typingUserText = firstTypingUserName + " and others are";
                    break;
            }
            return typingUserText;
        }

        #region For Adding Participants
        /// <summary>
        /// Adds the staff member to the local member list only, ignoring an id that is already
        /// present, and then recomputes the DND banner. GetData replaces this list wholesale, so
        /// such additions last only until the next full load.
        /// </summary>
        internal void AddParticipant(RecipientForPatientConversation staff)
        {
            if (ConversationMembers.Any(p => p.Id == staff.Id))
                return; //Don't add them, they're already a participant

            _logger.Track("Added Participants To Conversation");

            ConversationMember newParticipant = UserProfile.Map(staff);

            ConversationMembers.Add(newParticipant);
            SetDNDAlertVisibility();
        }
        #endregion

        /// <summary>
        /// Builds a new object on every get: the patient name, then a space and the location in a
        /// smaller grey style. The PatientName and PatientLocation setters raise its change so the
        /// header redraws.
        /// </summary>
        public FormattedString PatientMessageHeader
        {
            get
            {
                return new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = PatientName,
                            FontSize = FontResources.PatientConvoHeaderName.FontSize,
                            FontFamily = FontResources.PatientConvoHeaderName.FontFamily,
                            ForegroundColor = ColorResources.PatientHeaderTextColor,
                        },
                        new Span
                        {
                            Text = " " + PatientLocation,
                            FontSize = FontResources.PatientConvoHeaderLocation.FontSize,
                            FontFamily = FontResources.PatientConvoHeaderLocation.FontFamily,
                            ForegroundColor = ColorResources.LighterGreyText,
                        }
                    }
                };
            }
        }

        public string PatientName
        {
            get
            {
                return _patientName;
            }
            set
            {
                _patientName = value;
                RaisePropertyChanged(nameof(PatientName));
                RaisePropertyChanged(nameof(PatientMessageHeader));
            }
        }

        public string PatientDOB
        {
            get
            {
                return _patientDOB;
            }
            set
            {
                _patientDOB = value;
                RaisePropertyChanged(nameof(PatientDOB));
            }
        }

        public string PatientDiagnoses
        {
            get
            {
                return _patientDiagnoses;
            }
            set
            {
                _patientDiagnoses = value;
                RaisePropertyChanged(nameof(PatientDiagnoses));
            }
        }

        public string PatientLocation
        {
            get
            {
                return _patientLocation;
            }
            set
            {
                _patientLocation = value;
                RaisePropertyChanged(nameof(PatientLocation));
                RaisePropertyChanged(nameof(PatientMessageHeader));
            }
        }

        public string Subject
        {
            get
            {
                return _subject;
            }
            set
            {
                _subject = value;
                RaisePropertyChanged(nameof(Subject));
            }
        }

        public string MessageText
        {
            get
            {
                return _messageText;
            }
            set
            {
                _messageText = value;
                // A null, empty or whitespace-only text disables sending.
                CanSendMessage = !string.IsNullOrWhiteSpace(_messageText);
                RaisePropertyChanged(nameof(MessageText));
            }
        }

        public bool CanSendMessage
        {
            get
            {
                return _canSendMessage;
            }
            set
            {
                _canSendMessage = value;
                RaisePropertyChanged(nameof(CanSendMessage));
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
                _selectedPriority = value;
                RaisePropertyChanged(nameof(SelectedPriority));
            }
        }

        public Sex PatientSex { get; set; }

        public List<ConversationMember> ConversationMembers { get; private set; }

        public ObservableCollection<MessageBase> Messages
        {
            get
            {
                return _messages;
            }
            set
            {
                _messages = value;
                RaisePropertyChanged(nameof(Messages));
            }
        }

        public bool ScrollOnReload
        {
            get
            {
                return _scrollOnReload;
            }
            set
            {
                // Raises a change only when the value actually flips.
                if (_scrollOnReload == value)
                {
                    return;
                }
                _scrollOnReload = value;
                RaisePropertyChanged(ScrollOnReloadPropertyName);
            }
        }

        /// <summary>
        /// Filled in GetData from the conversation's ReceivedBy list.
        /// </summary>
        private List<UserMessageReceived> UserWhoSeenMessage { get; set; }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Returns Skipped while another full load is running. Returns Error, after resetting the
        /// loading flags, when the fetch throws or yields null. Otherwise it fills the header,
        /// members and messages, rebuilds the receipt rows, joins the hub conversation and
        /// publishes a read event for ConversationId.
        /// </summary>
        public async Task<ConversationDataResponse> GetData()
        {
            if (_gettingData)
            {
                return ConversationDataResponse.Skipped;
            }
            _gettingData = true;
            IsLoading = true;
            _hasData = false;
            // A full reload asks the view to scroll; GetMoreData turns this off so that prepending
            // older messages does not move the view.
            ScrollOnReload = true;

            PatientConversation patientConversation;
            try
            {
                patientConversation = await _conversationService.GetPatientConversation(ConversationId);
            }
            catch (Exception e)
            {
                _logger.LogFatal($"GetPatientConversation failed for conversation id {ConversationId}", e);
                patientConversation = null;
            }

            if (patientConversation == null)
            {
                _logger.LogFatal($"GetPatientMessage returns null for conversation id {ConversationId}", null);
                IsLoading = false;
                _gettingData = false;
                return ConversationDataResponse.Error;
            }

            Subject = patientConversation.Subject;
            PatientName = patientConversation.Patient.Name;
            PatientLocation = patientConversation.Patient.Location;
            // The '/' in a .NET custom format is the current culture's date separator, so the
            // output is month, day, year joined by that separator.
            PatientDOB = patientConversation.Patient.DateOfBirth.ToString("MM/dd/yyyy");
            PatientDiagnoses = patientConversation.Patient.Diagnoses;
            PatientSex = patientConversation.Patient.Sex;
            UserWhoSeenMessage = patientConversation.ReceivedBy.ToList();
            // Members must be set before PopulateMessageList runs, because each message's sender
            // details are looked up in this list.
            EnsureConversationMembers(patientConversation);

            var newMessageList = new ObservableCollection<MessageBase>();

            // The service's order is reversed, so Messages holds the messages in the opposite
            // order from the service.
            foreach (MessageBase message in patientConversation.Messages.Reverse())
            {
                PopulateMessageList(message, newMessageList);
            }

            Messages = newMessageList;
            // Called before the receipt rows exist, so the count covers only the messages from the
            // service.
            UpdateOldestTimestamp(Messages.Count);
            UpdateReadStateCells();
            SetDNDAlertVisibility();
            _hub.JoinConversation(ConversationId);
            _eventPublisher.Publish<ConversationMessageReadEvent, Guid>(ConversationId);
            IsLoading = false;
            _gettingData = false;
            _hasData = true;

            return ConversationDataResponse.Success;
        }

        /// <summary>
        /// A page of fewer than 20 results, including none, marks the history as complete by
        /// setting MinValue. Otherwise the cursor moves to the oldest timestamp in the list.
        /// Example: start at MaxValue; 25 messages with the oldest at 10:00 give 10:00; a next page
        /// of 20 reaching 09:00 gives 09:00; a page of 7 gives MinValue.
        /// </summary>
        private void UpdateOldestTimestamp(int resultCount)
        {
            if (Messages == null)
            {
                return;
            }
            if (resultCount == 0)
            {
                _oldestTimestamp = DateTime.MinValue;
                return;
            }
            if (resultCount < 20)
            {
                _oldestTimestamp = DateTime.MinValue;
                // server has all data from this point
                return;
            }
            // Receipt rows are built locally in UpdateReadStateCells, so only the other items
            // count toward the cursor.
            var minTimestamp = Messages.Where(x => x.GetType() != typeof(ReadStateMessage)).Min(a => a.TimestampUTC);
            _oldestTimestamp = _oldestTimestamp < minTimestamp ? _oldestTimestamp : minTimestamp;
        }

        /// <summary>
        /// Does nothing during a full load, while another page is loading, or once the cursor is
        /// MinValue.
        /// </summary>
        public async Task GetMoreData()
        {
            if (_gettingData)
            {
                return;
            }
            if (_gettingMoreData)
            {
                return;
            }
            if (_oldestTimestamp == DateTime.MinValue)
            {
                // all posts have already been received;
                return;
            }
            _gettingMoreData = true;
            ScrollOnReload = false;

            try
            {
                // A null item at the top stands for a pending row while the page loads. It is
                // skipped when the list is rebuilt below, or removed in the catch.
                _messages.Insert(0, null);
                var message = await _conversationService.GetPatientMessages(_conversationId, _oldestTimestamp);

                if (message != null)
                {
                    var newMessagesAddedAfterStartup = new ObservableCollection<MessageBase>();

                    int resultCount = 0;

                    // The older page is reversed and added first, then the existing non-null items
                    // are appended, so older messages come before the ones already shown.
                    foreach (var visibleMessage in message.Reverse())
                    {
                        PopulateMessageList(visibleMessage, newMessagesAddedAfterStartup);
                        resultCount++;
                    }

                    foreach (var i in _messages)
                    {
                        if (i != null)
                        {
                            newMessagesAddedAfterStartup.Add(i);
                        }
                    }
                    Messages = newMessagesAddedAfterStartup;
                    // Only this page's count decides whether more history remains, but the minimum
                    // timestamp is taken over the whole combined list.
                    UpdateOldestTimestamp(resultCount);
                    // The rebuild drops the old receipt rows, since it copies only patient
                    // messages and conversation events, and places new ones for the merged list.
                    UpdateReadStateCells();
                }
            }
            catch (Exception e)
            {
                _logger.LogFatal("Patient GetMoreData() failed", e);
                _messages.Remove(null);
            }
            finally
            {
                _gettingMoreData = false;
            }
        }
        #endregion Public Methods
        /// <summary>
        /// Replaces the list wholesale, so participants added locally through AddParticipant are
        /// discarded.
        /// </summary>
        private void EnsureConversationMembers(PatientConversation patientConversation)
        {
            ConversationMembers = patientConversation.Participants.ToList();
        }

        /// <summary>
        /// Enriches a patient message before appending it. For a media message whose extension is
        /// outside the listed set, the link is cleared and the content replaced with a prompt
        /// naming the file. Path.GetExtension keeps the dot, and the value is lower-cased, so
        /// "scan.PDF" yields ".pdf".
        /// </summary>
        private void PopulateMessageList(MessageBase message, ObservableCollection<MessageBase> newMessageList)
        {
            var newMessage = message as PatientMessage;

            if (newMessage != null)
            {
                if (newMessage.IsMedia)
                {
                    string fileExt = Path.GetExtension(newMessage.FileName).ToLower().Trim();

                    if (!fileExt.Equals(".txt") && !fileExt.Equals(".png") && !fileExt.Equals(".jpg") && !fileExt.Equals(".gif")
                        && !fileExt.Equals(".bmp") && !fileExt.Equals(".tiff") && !fileExt.Equals(".tiff2") && !fileExt.Equals(".jpeg") && !fileExt.Equals(".jpeg2"))
                    {
                        if (Device.RuntimePlatform == "Android" && fileExt.Equals(".zip"))
                        {
                            newMessage.MediaUrl = "";
                            var fileSegmenets = newMessage.FileName.Split('.');
                            if (fileSegmenets.Count() > 0)
                            {
                                // Example: "report.zip" splits to ["report", "zip"]; "zip" becomes
                                // ". zip", so the shown name is "report. zip".
                                string secondSegments = newMessage.FileName.Trim().Split('.')[1].ToLower().Replace("zip", ". zip");
                                string fileName = newMessage.FileName.Trim().Split('.')[0] + secondSegments;
                                newMessage.MessageContent = "Open Melvidex web app to view attachment - " + fileName;
                            }
                            else
                            {
                                newMessage.MessageContent = "Open Melvidex web app to view attachment - " + newMessage.FileName.Trim();
                            }
                        }
                        else
                        {
                            newMessage.MediaUrl = "";
                            newMessage.MessageContent = "Open Melvidex web app to view attachment - " + newMessage.FileName.Trim();
                        }
                    }
                }

                // A sender missing from ConversationMembers leaves the name, role and DND fields
                // as they came from the service.
                var sender = ConversationMembers.FirstOrDefault(p => p.Id == newMessage.SenderId);
                if (sender != null)
                {
                    newMessage.SenderName = sender.Name;
                    newMessage.SenderTitle = sender.Title;
                    newMessage.SenderRole = sender.RoleName;
                    // IsYou marks messages sent by the signed-in user.
                    newMessage.IsYou = _currentUser.UserId == sender.Id;
                    newMessage.IsSenderDNDEnabled = sender.DND;
                    newMessage.IsSelfDNDEnabled = _currentUser.Preferences.DND;
                }
            }
            // Every message, including non-patient items, is appended whether or not it was
            // enriched.
            newMessageList.Add(message);
        }
        /// <summary>
        /// Handles live messages: ignores other conversations and any MessageId already present,
        /// appends to the current list, and rebuilds the receipt rows.
        /// </summary>
        private void HandlerNewMessage(PatientMessage message)
        {
            if (message.ConversationId != ConversationId)
            {
                return;
            }

            //Prevents a message from being added twice
            if (_messages.OfType<PatientMessage>().Any(m => m.MessageId == message.MessageId))
            {
                return;
            }
            PopulateMessageList(message, _messages);
            UpdateReadStateCells();
        }

        /// <summary>
        /// For DND and participant-added events, copies the event's DND flag onto the matching
        /// member if one exists; an unknown user is not added to the members. Every event, of any
        /// type, is appended to the list.
        /// </summary>
        private void HandleNewEvent(ConversationEvent conversationEvent)
        {
            if (conversationEvent.ConversationEventType == ConversationEventType.UserDND || conversationEvent.ConversationEventType == ConversationEventType.ParticipantAddedByDelegation
                || conversationEvent.ConversationEventType == ConversationEventType.ParticipantAddedByUser)
            {
                var selectedUser = ConversationMembers.Where(x => x.Id.Equals(conversationEvent.UserId)).FirstOrDefault();
                if (selectedUser != null)
                {
                    ConversationMembers.Where(x => x.Id.Equals(conversationEvent.UserId)).FirstOrDefault().DND = conversationEvent.DND;
                }
                SetDNDAlertVisibility(conversationEvent.DND);
            }
            _messages.Add(conversationEvent);
            UpdateReadStateCells();
        }

        /// <summary>
        /// True forces the banner on even when the user is not in the members; false recomputes it
        /// from all members, because another member may still have DND on.
        /// </summary>
        private void SetDNDAlertVisibility(bool isDNDEnabled)
        {
            if (isDNDEnabled == true)
                IsDNDUserPresent = true;
            else
                SetDNDAlertVisibility();

        }

        /// <summary>
        /// Before GetData sets the members, the flag is left unchanged.
        /// </summary>
        private void SetDNDAlertVisibility()
        {
            if (ConversationMembers != null)
            {
                if (ConversationMembers.Any(item => item.DND == true))
                    IsDNDUserPresent = true;
                else
                    IsDNDUserPresent = false;
            }
        }

        /// <summary>
        /// Handlers are registered with this instance as the key, which Dispose passes to
        /// Unsubscribe to remove them all.
        /// </summary>
        private void Subscribe()
        {
            _eventSubscriber.SubscribesTo<ReceivedNewConversationMessageEvent, PatientMessage>(this, HandlerNewMessage);
            _eventSubscriber.SubscribesTo<ReceivedNewConversationEventEvent, ConversationEvent>(this, HandleNewEvent);
            _eventSubscriber.SubscribesTo<ConversationMessageReceivedEvent, ConversationMessageReceived>(this, HandleConversationMessageReceived);
            _eventSubscriber.SubscribesTo<UserTypingEvent, string>(this, UserTypingEventReceived);
            _eventSubscriber.SubscribesTo<UserStoppedTypingEvent, string>(this, UserStoppedTypingEventReceived);
        }

        /// <summary>
        /// Removing the last typer clears isTyping, so the refreshed indicator is empty. The
        /// indicator is refreshed even when no typing event has been seen.
        /// </summary>
        private void UserStoppedTypingEventReceived(string userId)
        {
            if (typingUserIdList != null)
            {
                typingUserIdList.Remove(userId);
                if (typingUserIdList.Count == 0)
                    isTyping = false;
            }
            SetTypingIndicatorString();
        }

        /// <summary>
        /// Remove-then-add prevents duplicates and moves a repeat typer to the end. Example: [a, b]
        /// and a types again, giving [b, a], so b is named first.
        /// </summary>
        private void UserTypingEventReceived(string userId)
        {
            isTyping = true;
            if (typingUserIdList == null)
                typingUserIdList = new List<string>();

            typingUserIdList.Remove(userId);
            typingUserIdList.Add(userId);
            SetTypingIndicatorString();
        }

        /// <summary>
        /// A receipt is applied only to the newest patient message, adding the user once;
        /// UpdateReadStateCells then moves that user's receipt row down to it.
        /// </summary>
        private void HandleConversationMessageReceived(ConversationMessageReceived messageReceived)
        {
            var message = Messages.LastOrDefault(a => a is PatientMessage) as PatientMessage;
            if (message != null && message.ReceivedBy.All(a => a.Id != messageReceived.UserId))
            {
                message.ReceivedBy.Add(new UserMessageReceived { Id = messageReceived.UserId });
            }
            UpdateReadStateCells();
        }

        /// <summary>
        /// Scans from newest to oldest and assigns each user, other than the current one, to the
        /// first message on which they appear as receiver or sender. The list is then rebuilt with
        /// a receipt row after each such message. Example: current user Z; m1 from X received by Y;
        /// m2 from Y. m2 gets row [Y] and m1 gets row [X], so the list becomes m1, [X], m2, [Y].
        /// </summary>
        private void UpdateReadStateCells()
        {
            var usersRead = new List<Guid>();
            // find the most recent message that has been read by each user
            var messagesWithReceipts = new Dictionary<MessageBase, Models.Messages.ReadStateMessage>();
            for (int i = 0; i < Messages.Count; i++)
            {
                Models.Messages.ReadStateMessage receiptMessage = null;
                if (Messages[Messages.Count - 1 - i] is PatientMessage messageToTest)
                {
                    // order does not matter
                    foreach (var receivedUser in messageToTest.ReceivedBy.Select(a => a.Id).Concat(Enumerable.Repeat(messageToTest.SenderId, 1)))
                    {
                        // The sender counts as having read their own message; the current user
                        // never gets a receipt.
                        if (!usersRead.Contains(receivedUser) && receivedUser != _currentUser.UserId) // exclude self
                        {
                            if (receiptMessage == null)
                            {
                                receiptMessage = new Models.Messages.ReadStateMessage();
                                messagesWithReceipts.Add(messageToTest, receiptMessage);
                            }
                            receiptMessage.UsersRead.Add(receivedUser);
                            usersRead.Add(receivedUser);
                        }
                    }
                }

                // Stops scanning once as many users are placed as there are members.
                if (usersRead.Count == ConversationMembers.Count)
                {
                    //exit when all users mapped
                    break;
                }
            }

            var finalMessages = new ObservableCollection<MessageBase>();
            // reorder messages into the new collection, inserting readstate views as nessecary
            foreach (var message in Messages)
            {
                {
                    // Only patient messages and conversation events are copied, so old receipt
                    // rows and any null placeholder are dropped.
                    if (message is PatientMessage patMessage)
                    {
                        finalMessages.Add(patMessage);
                        if (messagesWithReceipts.ContainsKey(patMessage))
                        {
                            finalMessages.Add(messagesWithReceipts[patMessage]);
                        }
                    }
                    else if (message is ConversationEvent conEvent)
                    { finalMessages.Add(conEvent); }

                }
            }
            // Replacing the collection raises a single Messages change instead of per-item
            // notifications.
            Messages = finalMessages;
        }

        /// <summary>
        /// Leaves the hub conversation for the current ConversationId and removes every event
        /// handler registered in Subscribe.
        /// </summary>
        public override void Dispose()
        {
            _hub.QuitConversation(ConversationId);
            _eventSubscriber.Unsubscribe(this);
        }
    }
}
