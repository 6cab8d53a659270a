/*
 * Backs the direct-message conversation screen: GetData loads participants and messages for
 * ConversationId, GetMoreData prepends older pages, and handlers registered in the constructor
 * apply live messages, conversation events, read receipts and typing notices. Every change to the
 * message list ends in UpdateReadStateCells, which rebuilds Messages with a read-state row after
 * the newest message each user has received. ConversationMembers is null until GetData succeeds,
 * and the new-message and event handlers return early until then. Dispose undoes the hub join made
 * by GetData and the subscriptions made by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.User;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class DirectMessageConversationViewModel : MelvidexBaseViewModel
    {
        private readonly IConversationService _conversationService;
        private readonly ICurrentUser _currentUser;
        private readonly IConversationHub _hub;
        private readonly IEventSubscriber _eventSubscriber;
        private readonly IEventPublisher _eventPublisher;
        private readonly ILogService _logger;

        // Tracks whether the DND alert needs to be displayed in the conversation
        private bool isDNDUserPresent;
        /// <summary>
        /// Raises change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool IsDNDUserPresent
        {
            get { return isDNDUserPresent; }
            set 
            {
                isDNDUserPresent = value;
                RaisePropertyChanged(nameof(IsDNDUserPresent));
            }
        }

        private string typingMemberUserId = "";
        /// <summary>
        /// Ids of users currently typing, in the order their latest typing notice arrived; created
        /// on the first notice and emptied by stop notices.
        /// </summary>
        private List<string> typingUserIdList;
        private IUserDirectoryService _userDirectoryService;
        private bool isTyping;

        /// <summary>
        /// Handlers that append or insert work on this field directly, while full rebuilds assign
        /// through Messages so bindings are notified of the new collection.
        /// </summary>
        private ObservableCollection<MessageBase> _messages = new ObservableCollection<MessageBase>();
        /// <summary>
        /// Cut-off for the next GetMoreData page; DateTime.MinValue marks that no older page will
        /// be requested.
        /// </summary>
        private DateTime _oldestTimestamp = DateTime.MaxValue;

        public DirectMessageConversationViewModel(
            IConversationService conversationService,
            ICurrentUser currentUser,
            IConversationHub hub,
            IEventSubscriber eventSubscriber,
            IEventPublisher eventPublisher,
            ILogService logger,
            IUserDirectoryService userDirectoryService)
        {
            _hub = hub;
            _currentUser = currentUser;
            _conversationService = conversationService;
            _eventSubscriber = eventSubscriber;
            _eventPublisher = eventPublisher;
            _logger = logger;
            _userDirectoryService = userDirectoryService;
            // Subscriptions start at construction, so events can arrive before GetData has set
            // ConversationMembers; HandlerNewMessage and HandleNewEvent check for that.
            Subscribe();
        }

        public Guid ConversationId { get; set; }

        /// <summary>
        /// Null until GetData succeeds; replaced wholesale on each reload, while HandleNewEvent
        /// changes members' DND flags in place.
        /// </summary>
        public List<ConversationMember> ConversationMembers { get; private set; }

        public ObservableCollection<MessageBase> Messages
        {
            get { return _messages; }
            set
            {
                _messages = value;
                RaisePropertyChanged(nameof(Messages));
            }
        }

        private const string ScrollOnReloadPropertyName = "ScrollOnReload";

        private bool _scrollOnReload;
        /// <summary>
        /// Set true by GetData and false by GetMoreData, so a bound view can tell a full reload
        /// from a prepended older page; setting the same value raises no notification.
        /// </summary>
        public bool ScrollOnReload
        {
            get { return _scrollOnReload; }
            set
            {
                if (_scrollOnReload == value)
                {
                    return;
                }

                _scrollOnReload = value;

                RaisePropertyChanged(ScrollOnReloadPropertyName);
            }
        }

        /// <summary>
        /// Shows the alert when any listed member has DND on, the current user included if listed.
        /// </summary>
        private void SetDNDAlertVisibility()
        {
            if (ConversationMembers.Any(item => item.DND))
            {
                IsDNDUserPresent = true;
            }
            else
            {
                IsDNDUserPresent = false;
            }

        }

        /// <summary>
        /// Joins the names of all members other than the current user with ", "; e.g. members Self,
        /// A and B give "A, B". Returns "" when members are not loaded or only the current user is
        /// listed. Bindings re-read it only when GetData raises its change notification.
        /// </summary>
        public string ConversationMembersString
        {
            get
            {

                if (ConversationMembers != null)
                {
                    var names = ConversationMembers.Where(a => a.Id != _currentUser.UserId)
                                                         .Select(a => a.Name);

                    if (names.Any())
                    {
                        return names.Aggregate((current, next) => current + ", " + next);
                    }
                }

                return "";
            }
        }

        // Formatted string to display "user typing..." with color and font applied
        private FormattedString typingIndicatorString;
        private const string IsTypingIndicatorPropertyName = "IsTypingIndicator";
        private const string IsTypingText = " typing...";
        /// <summary>
        /// Each read builds a new FormattedString and starts filling it asynchronously, so the span
        /// can be added after the getter has returned the still-empty object. Reads are triggered
        /// by the change notifications raised in the typing handlers.
        /// </summary>
        public FormattedString IsTypingIndicator
        {
            get
            {
                typingIndicatorString = new FormattedString();
                SetTypingIndicatorString();
                return typingIndicatorString;
            }
        }

        /// <summary>
        /// Looks the id up among loaded members first and falls back to the user directory; returns
        /// "" when neither knows it. Guid.Parse throws FormatException for a non-GUID id, which
        /// propagates to the catch in SetTypingIndicatorString.
        /// </summary>
        private async Task<string> GetNameFromUserId(string userId)
        {
            string userName = string.Empty;
            var typingUserProfile = ConversationMembers.FirstOrDefault(user => user.Id.Equals(Guid.Parse(userId)));

            if (typingUserProfile != null)
            {
                userName = typingUserProfile.Name;
            }
            else
            {
                var userProfile = await _userDirectoryService.GetUserProfile(Guid.Parse(userId));
                if (userProfile != null)
                {
                    userName = userProfile.Name;
                }
            }
            return userName;
        }

        /// <summary>
        /// Declared async void so the getter can start it without awaiting; any exception must
        /// therefore be caught and logged here, as none can reach the caller. When isTyping is
        /// false nothing is added and the indicator stays empty.
        /// </summary>
        private async void SetTypingIndicatorString()
        {
            // Keeps the instance this call was started for, since a later getter read replaces the
            // field before the awaits below finish.
            var targetString = typingIndicatorString;
            try
            {
                var typingIndicatorText = string.Empty;
                if (isTyping)
                {

                    if (typingUserIdList != null)
                    {
                        typingIndicatorText = await GetTypingUserText();
                    }


                    // Example: a single typing user A yields the text "A is typing...".
                    targetString.Spans.Add(new Span
                    {
                        Text = typingIndicatorText + IsTypingText,
                        FontSize = Resources.FontResources.PatientConvoHeaderLocation.FontSize,
                        FontFamily = Resources.FontResources.PatientConvoHeaderLocation.FontFamily,
                        ForegroundColor = Resources.ColorResources.LighterGreyText
                    });
                }
            }
            catch (Exception ex)
            {
                _logger.LogFatal("SetTypingIndicatorString() failed", ex);
            }
        }

        /// <summary>
        /// Works on a copy, so typing events arriving during the awaits cannot shift the indices
        /// read below. One user gives "A is", two give "A and B are", three give "A, B and C are",
        /// and four or more name only the first: "A and others are".
        /// </summary>
        private async Task<string> GetTypingUserText()
        {
            var typingUserIdList = this.typingUserIdList.ToList();
            var listCount = typingUserIdList.Count;
            var typingMemberName = string.Empty;
            var typingUserText = string.Empty;

            typingMemberName = await GetNameFromUserId(typingUserIdList[0]);

            switch (listCount)
            {
                case 1:
                    {
                        typingUserText = typingMemberName + " is";
                        break;
                    }
                case 2:
                    {
                        var secondTypingMemberName = await GetNameFromUserId(typingUserIdList[1]);
                        typingUserText = typingMemberName + " and " + secondTypingMemberName + " are";
                        break;
                    }
                case 3:
                    {
                        var secondTypingMemberName = await GetNameFromUserId(typingUserIdList[1]);
                        var thirdTypingMemberName = await GetNameFromUserId(typingUserIdList[2]);
                        typingUserText = typingMemberName + ", " + secondTypingMemberName + " and " + thirdTypingMemberName + " are";
                        break;
                    }
                default:
                    typingUserText = typingMemberName + " and others are";
                    break;
            }
            return typingUserText;
        }





        private List<UserMessageReceived> UserWhoSeenMessage { get; set; }


        private bool _gettingData;
        private bool _gettingMoreData;
        private bool _hasData;

        /// <summary>
        /// Returns Skipped while another full load is running. On a null service response it logs
        /// and returns Error, leaving earlier members and messages in place. On success the message
        /// list is replaced rather than merged, and the hub join and ConversationMessageReadEvent
        /// follow the list update.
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
			// Marks this as a full load; GetMoreData clears it before prepending a page.
			ScrollOnReload = true;

            var response = await _conversationService.GetDirectMessageConversation(ConversationId);

            if (response == null)
            {
                _logger.LogFatal($"GetDirectMessage returns null for conversation id {this.ConversationId}", null);

                IsLoading = false;
                _gettingData = false;
                return ConversationDataResponse.Error;
            }

			ConversationMembers = response.Participants.ToList();
		    UserWhoSeenMessage = response.ReceivedBy.ToList();

            RaisePropertyChanged("ConversationMembers");
			RaisePropertyChanged("ConversationMembersString");

			var newMessageList = new ObservableCollection<MessageBase>();

            // Reversed before adding, putting the list in the order the rest of the class assumes:
            // older pages are prepended and live messages appended at the end.
            foreach (var message in response.Messages.Reverse())
			{
				PopulateMessageList(message, newMessageList);
            }

            Messages = newMessageList;
            // Passes the size of the kept list, after PopulateMessageList has dropped direct
            // messages from unknown senders, so fewer than 20 kept here ends paging.
            UpdateOldestTimestamp(Messages.Count);
            UpdateReadStateCells();
            SetDNDAlertVisibility();

            // Paired with QuitConversation for the same id in Dispose.
            _hub.JoinConversation(ConversationId);
            _eventPublisher.Publish<ConversationMessageReadEvent, Guid>(ConversationId);

            IsLoading = false;
            _gettingData = false;
            _hasData = true;

            return ConversationDataResponse.Success;
        }

        /// <summary>
        /// A result shorter than messageRequestCount is treated as the last page, so the cut-off
        /// becomes MinValue and GetMoreData stops. For a full page the cut-off moves to the oldest
        /// timestamp among loaded messages other than ReadStateMessage rows, and never moves
        /// forward: e.g. 20 results whose oldest is 09:00 while the cut-off is 10:00 give 09:00.
        /// </summary>
        private void UpdateOldestTimestamp(int resultCount)
        {
            if (Messages == null)
            {
                return;
            }

            const int messageRequestCount = 20;

            if (resultCount == 0)
            {
                _oldestTimestamp = DateTime.MinValue;
                return;
            }

            if (resultCount < messageRequestCount)
            {
                _oldestTimestamp = DateTime.MinValue;
                return;
            }

            var minTimestamp = Messages.Where(x => x.GetType() != typeof(ReadStateMessage))
                .Min(a => a.TimestampUTC);

            _oldestTimestamp = _oldestTimestamp < minTimestamp ? _oldestTimestamp : minTimestamp;
        }

        /// <summary>
        /// Does nothing while a full load or another page is in flight, or once paging has ended.
        /// Fetches messages before _oldestTimestamp, puts them in front of the current list and
        /// resets the cut-off from the number returned.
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
                return;
            }

            _gettingMoreData = true;
            ScrollOnReload = false;

            try
            {
                // A null entry at the top stands for the page being loaded; it is removed in the
                // catch on failure, and on success by rebuilding the list without nulls.
                _messages.Insert(0, null);

				var moreMessages = await _conversationService.GetDirectMessageMessages(ConversationId, _oldestTimestamp);

			    if (moreMessages != null)
			    {
			        var newMessageList = new ObservableCollection<MessageBase>();
			        // Counts every message returned, including ones PopulateMessageList drops, so
			        // a full server page keeps paging enabled.
			        var count = 0;
			        
                    foreach (var message in moreMessages.Reverse())
                    {
                        PopulateMessageList(message, newMessageList);
                        count++;
                    }

			        // Current messages, read-state rows included, follow the older page;
			        // UpdateReadStateCells then rebuilds those rows.
			        foreach (var message in _messages)
			        {
			            if (message != null)
			            {
			                newMessageList.Add(message);
                        }
			        }

                    Messages = newMessageList;
			        UpdateOldestTimestamp(count);
			        UpdateReadStateCells();
			    }
            }
            catch (Exception ex)
            {
                _logger.LogFatal("Direct GetMoreData() failed", ex);

                Messages.Remove(null);
            }
            finally
            {
                _gettingMoreData = false;
            }
        }

		/// <summary>
		/// Fills a direct message with sender details from ConversationMembers and adds it only
		/// when the sender is a member, so a message from an unknown sender is dropped. Requires
		/// ConversationMembers to be loaded. IsYou is true when the sender is the current user.
		/// </summary>
		private void PopulateMessageList(MessageBase message, ObservableCollection<MessageBase> newMessageList)
		{
			if (message is DirectMessage directMessage)
			{
				 var participant = ConversationMembers.FirstOrDefault(p => p.Id == directMessage.SenderId);

                 if (participant != null)
				 {
					 directMessage.SenderName = participant.Name;
					 directMessage.SenderTitle = participant.Title;
					 directMessage.SenderRole = participant.RoleName;
					 directMessage.IsYou = _currentUser.UserId == participant.Id;
					 directMessage.IsSelfDNDEnabled = _currentUser.Preferences.DND;
                     directMessage.IsSenderDNDEnabled = participant.DND;
                    newMessageList.Add(message);
                 }
                    
            }
			else
			{
                // A conversation initializing message (or any other non-direct message) is added as it is,
                // without searching for the sender in the participants list,
                // so that the initial conversation message is displayed in the chat view.
                newMessageList.Add(message);
            }
		}

        /// <summary>
        /// Ignores messages for other conversations and those arriving before GetData has loaded
        /// members; a MessageId already in the list is skipped, so a repeated delivery shows once.
        /// </summary>
        private void HandlerNewMessage(DirectMessage message)
        {
            if (message.ConversationId != ConversationId || ConversationMembers == null)
            {
                return;
            }

            if (_messages.OfType<DirectMessage>().Any(m => m.MessageId == message.MessageId))
            {
                return;
            }

            PopulateMessageList(message, _messages);
            UpdateReadStateCells();
        }

        // When a conversation event notification occurs, the conversation list is refreshed with DND info
        private void HandleNewEvent(ConversationEvent conversationEvent)
        {
            // Events arriving before members are loaded are dropped, not queued.
            if (ConversationMembers == null)
            {
                return;
            }
            // Updates the member status when DND is changed by a user
            if (conversationEvent.ConversationEventType == ConversationEventType.UserDND
                || conversationEvent.ConversationEventType == ConversationEventType.ParticipantAddedByDelegation
                || conversationEvent.ConversationEventType == ConversationEventType.ParticipantAddedByUser)
            {
                // Updates the matching member's DND flag in place; a user not yet in the list is
                // not added, but the alert still follows the event's flag.
                var existingUser = ConversationMembers.Where(x => x.Id.Equals(conversationEvent.UserId)).FirstOrDefault();

                if (existingUser != null)
                {
                    ConversationMembers.Where(x => x.Id.Equals(conversationEvent.UserId)).FirstOrDefault().DND = conversationEvent.DND;
                }
                SetDNDAlertVisibility(conversationEvent.DND);
            }

            // Every event, DND-related or not, is appended as a row in the list.
            _messages.Add(conversationEvent);
            UpdateReadStateCells();
        }

        /// <summary>
        /// An enabling event shows the alert at once; a disabling one recomputes from all members,
        /// since others may still have DND on.
        /// </summary>
        private void SetDNDAlertVisibility(bool isDNDEnabled)
        {
            if (isDNDEnabled)
            {
                IsDNDUserPresent = true;
            }
            else
            {
                SetDNDAlertVisibility();
            }
        }

        /// <summary>
        /// Shows the alert when the text contains "enabled" and hides it otherwise.
        /// </summary>
        private void SetDNDAlertVisibility(string conversationEvent)
        {
            if (conversationEvent.Contains("enabled"))
            {
                IsDNDUserPresent = true;
            }
            else
            {
                IsDNDUserPresent = false;
            }
        }

        private void Subscribe()
        {
            // Handlers are registered with this instance as the key that Dispose passes to
            // Unsubscribe.
            _eventSubscriber.SubscribesTo<ReceivedNewConversationMessageEvent, DirectMessage>(this, HandlerNewMessage);
            // Receives conversation events raised by notifications, to refresh the conversation list
            _eventSubscriber.SubscribesTo<ReceivedNewConversationEventEvent, ConversationEvent>(this, HandleNewEvent);
            _eventSubscriber.SubscribesTo<ConversationMessageReceivedEvent, ConversationMessageReceived>(this, HandleConversationMessageReceived);

            // User typing and user stopped typing events
            _eventSubscriber.SubscribesTo<UserTypingEvent, string>(this, UserTypingEventReceived);
            _eventSubscriber.SubscribesTo<UserStoppedTypingEvent, string>(this, UserStoppedTypingEventReceived);

        }

        /// <summary>
        /// Removing an id that is not in the list changes nothing; isTyping clears only when no
        /// typer remains. The notification makes the view re-read IsTypingIndicator, which rebuilds
        /// the text.
        /// </summary>
        private void UserStoppedTypingEventReceived(string userId)
        {
            if (typingUserIdList != null)
            {
                typingUserIdList.Remove(userId);
                if (typingUserIdList.Count == 0)
                {
                    isTyping = false;
                }
            }
            RaisePropertyChanged(IsTypingIndicatorPropertyName);
        }

        /// <summary>
        /// Removing before adding keeps one entry per user and moves a repeat typer to the end of
        /// the list.
        /// </summary>
        private void UserTypingEventReceived(string userId)
        {
            isTyping = true;

            if (typingUserIdList == null)
            {
                typingUserIdList = new List<string>();
            }

            typingUserIdList.Remove(userId);
            typingUserIdList.Add(userId);
            RaisePropertyChanged(IsTypingIndicatorPropertyName);
        }

        /// <summary>
        /// Credits the receipt to the newest direct message in the list, adding the user at most
        /// once.
        /// </summary>
        private void HandleConversationMessageReceived(ConversationMessageReceived messageReceived)
        {
            var lastMessage = Messages.LastOrDefault(a => a is DirectMessage) as DirectMessage;

            if (lastMessage != null && lastMessage.ReceivedBy.All(a => a.Id != messageReceived.UserId))
            {
                lastMessage.ReceivedBy.Add(new UserMessageReceived { Id = messageReceived.UserId });
            }

			UpdateReadStateCells();
        }

        /// <summary>
        /// Walks messages newest first and gives each user other than the current user one
        /// read-state row after the newest direct message they sent or received. Example: m1
        /// received by X and m2 received by X and Y; walking from m2 places X and Y on m2, so m1
        /// gets no row. The scan stops once as many users are placed as there are members. The list
        /// is then rebuilt from DirectMessages and ConversationEvents only, with each row after its
        /// message; earlier ReadStateMessage rows and any other type are dropped, so the method can
        /// run again after each change.
        /// </summary>
        private void UpdateReadStateCells()
        {
            var usersWithReadState = new List<Guid>();
            var directMessage = new Dictionary<DirectMessage, ReadStateMessage>();

            for (var index = 0; index < Messages.Count; index++)
            {
                ReadStateMessage readStateMessage = null;

                // Indexing from the end makes the first hit for each user their newest message.
                if (Messages[Messages.Count - 1 - index] is DirectMessage message)
                {
                    var usersReceived = message.ReceivedBy.Select(a => a.Id).Concat(Enumerable.Repeat(message.SenderId, 1));

                    foreach (var userId in usersReceived)
                    {
                        if (usersWithReadState.Contains(userId) || userId == _currentUser.UserId)
                        {
                            continue;
                        }

                        if (readStateMessage == null)
                        {
                            readStateMessage = new ReadStateMessage();
                            directMessage.Add(message, readStateMessage);
                        }

                        readStateMessage.UsersRead.Add(userId);
                        usersWithReadState.Add(userId);
                    }
                }

                if (usersWithReadState.Count == ConversationMembers.Count)
                {
                    break;
                }
            }

            var newMessages = new ObservableCollection<MessageBase>();

            foreach (var message in Messages)
            {
                if (message is DirectMessage directMessageContent)
                {
                    newMessages.Add(message);

                    if (directMessage.ContainsKey(directMessageContent))
                    {
                        newMessages.Add(directMessage[directMessageContent]);
                    }
                }
                else if (message is ConversationEvent conversationEvent)
                {
                    newMessages.Add(message);
                }
            }
            Messages = newMessages;
        }

        /// <summary>
        /// Undoes the JoinConversation from GetData and the subscriptions from the constructor.
        /// </summary>
        public override void Dispose()
        {
            _hub.QuitConversation(ConversationId);
            _eventSubscriber.Unsubscribe(this);
        }
    }
}
