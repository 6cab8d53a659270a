/*
 * Loads one MessageAnyone conversation by id, exposes its subject, patient details, participants
 * and messages as bindable properties, and keeps the message list current. GetData fetches the
 * whole conversation and fills the header and member list first. It then builds the message list
 * from the service's messages in reverse order, joins the hub for that conversation and publishes
 * a read event. GetMoreData pages in older messages from a timestamp cursor that both loads
 * maintain, and puts them ahead of the existing ones. New messages arrive through the subscription
 * made in the constructor until Dispose leaves the hub and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using WelneRa.Api.Contract.Models.MessageAnyone;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Commands;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Resources;

using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class MessageAnyoneConversationViewModel : MelvidexBaseViewModel
    {
        private readonly IConversationService _conversationService;
        private readonly ICurrentUser _currentUser;
        private readonly IConversationHub _hub;
        private readonly IEventSubscriber _eventSubscriber;
        private readonly IEventPublisher _eventPublisher;
        private readonly ILogService _logger;

        private Guid _conversationId;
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
        private bool _hasData = false;
        /// <summary>
        /// Set while GetData runs: a second GetData returns Skipped and GetMoreData returns at once
        /// until it is cleared.
        /// </summary>
        private bool _gettingData;
        private bool _gettingMoreData;
        private ObservableCollection<MessageBase> _messages = new ObservableCollection<MessageBase>();

        public MessageAnyoneConversationViewModel(IConversationService conversationService, ICurrentUser currentUser, IConversationHub hub, IEventSubscriber eventSubscriber, IEventPublisher eventPublisher, ILogService logger)
        {
            _hub = hub;
            _currentUser = currentUser;
            _conversationService = conversationService;
            _eventSubscriber = eventSubscriber;
            _eventPublisher = eventPublisher;
            _logger = logger;
            // Subscribing in the constructor means messages can arrive before GetData has loaded
            // members; HandlerNewMessage filters them by conversation id.
            Subscribe();
        }

        public Guid ConversationId {
            get { return _conversationId; }

            set {
                _conversationId = value;
                RaisePropertyChanged(nameof(ConversationId));
            }
        }

        /// <summary>
        /// A new FormattedString is built on every read, so the PatientName setter raises a change
        /// for this property as well to make the view read it again.
        /// </summary>
        public FormattedString PatientMessageHeader => new FormattedString
        {
            Spans =
            {
                new Span
                {
                    Text = PatientName,
                    FontSize = FontResources.PatientConvoHeaderName.FontSize,
                    FontFamily = FontResources.PatientConvoHeaderName.FontFamily,
                    ForegroundColor = ColorResources.PatientHeaderTextColor
                }
            }
        };

        public string PatientName {
            get { return _patientName; }

            set {
                _patientName = value;
                RaisePropertyChanged(nameof(PatientName));
                RaisePropertyChanged(nameof(PatientMessageHeader));
            }
        }

        public string PatientDOB {
            get { return _patientDOB; }

            set {
                _patientDOB = value;
                RaisePropertyChanged(nameof(PatientDOB));
            }
        }


        public string PatientDiagnoses {
            get { return _patientDiagnoses; }

            set {
                _patientDiagnoses = value;
                RaisePropertyChanged(nameof(PatientDiagnoses));
            }
        }


        public string PatientLocation {
            get { return _patientLocation; }

            set {
                _patientLocation = value;
                RaisePropertyChanged(nameof(PatientLocation));
            }
        }


        public string Subject {
            get { return _subject; }

            set {
                _subject = value;
                RaisePropertyChanged(nameof(Subject));
            }
        }

        public string MessageText {
            get { return _messageText; }

            set {
                _messageText = value;
                // Null, empty or whitespace-only text disables sending, and any other text enables
                // it.
                CanSendMessage = !string.IsNullOrWhiteSpace(_messageText);
                RaisePropertyChanged(nameof(MessageText));
            }
        }

        public bool CanSendMessage {
            get { return _canSendMessage; }
            set {
                _canSendMessage = value;
                RaisePropertyChanged(nameof(CanSendMessage));
            }
        }

        public MessagePriority SelectedPriority {
            get { return _selectedPriority; }

            set {
                _selectedPriority = value;
                RaisePropertyChanged(nameof(SelectedPriority));
            }
        }

        public Sex PatientSex { get; set; }

        public List<ConversationMember> ConversationMembers { get; private set; }

        public ObservableCollection<MessageBase> Messages {
            get { return _messages; }
            set {
                _messages = value;
                RaisePropertyChanged(nameof(Messages));
            }
        }

        public bool ScrollOnReload {
            get { return _scrollOnReload; }

            set {
                // Equal values return early, so the view only gets a notification when the flag
                // actually flips.
                if(_scrollOnReload == value)
                {
                    return;
                }
                _scrollOnReload = value;
                RaisePropertyChanged(ScrollOnReloadPropertyName);
            }
        }


        public async Task<ConversationDataResponse> GetData()
        {
            // Returns Skipped while a load is running, Error when the service returns null (after
            // clearing both loading flags), and otherwise Success once all state is replaced.
            if (_gettingData)
            {
                return ConversationDataResponse.Skipped;
            }

            _gettingData = true;
            IsLoading = true;
            _hasData = false;

            // A full reload asks the view to scroll, while GetMoreData sets this false so that
            // adding older messages at the top does not move the view.
            ScrollOnReload = true;

            var result = await _conversationService.GetMessageAnyoneConversation(ConversationId);

            if (result == null)
            {
                _logger.LogFatal($"GetmessageAnyoneMessage returns null for conversation id {this.ConversationId}");
                IsLoading = false;
                _gettingData = false;
                return ConversationDataResponse.Error;
            }

            Subject = result.Subject;
            PatientName = result.Patient.Name;
            PatientLocation = result.Patient.Location;
            // Formatted as two-digit month, two-digit day and four-digit year.
            PatientDOB = result.Patient.DateOfBirth.ToString("MM/dd/yyyy");
            PatientDiagnoses = result.Patient.Diagnoses;
            PatientSex = result.Patient.Sex;
            UserWhoSeenMessage = result.ReceivedBy.ToList();
            // Members must be set before PopulateMessageList runs, because it looks up each
            // message's sender among them.
            EnsureConversationMembers(result);

            // The list is built separately and swapped in through the Messages setter, so the view
            // gets one property change rather than one per message.
            var newMessageList = new ObservableCollection<MessageBase>();
            foreach (var message in result.Messages.Reverse())
            {
                PopulateMessageList(message, newMessageList);
            }

            Messages = newMessageList;
            // Passes the count of messages kept, so messages dropped for an unknown sender lower
            // it and can mark the history as complete.
            UpdateOldestTimestamp(Messages.Count);
            UpdateReadStateCells();
            // Joining happens only after a successful load, and Dispose leaves the same
            // conversation.
            _hub.JoinConversation(ConversationId);
            _eventPublisher.Publish<ConversationMessageReadEvent, Guid>(ConversationId);
            IsLoading = false;
            _gettingData = false;
            _hasData = true;


            return ConversationDataResponse.Success;
        }

        /// <summary>
        /// Paging cursor: MaxValue before any load, MinValue once no older messages are expected
        /// (which stops GetMoreData), and otherwise the earliest timestamp loaded so far.
        /// </summary>
        private DateTime _oldestTimestamp = DateTime.MaxValue;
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

            // A page of fewer than 20 is taken as the last one. For example, GetData keeping 12
            // messages sets MinValue, so GetMoreData never pages.
            if(resultCount < 20)
            {
                _oldestTimestamp = DateTime.MinValue;
                return;
            }

            // With 20 or more, the earliest timestamp in the whole current list is taken. The
            // cursor keeps the smaller of that and its previous value, so it never moves later.
            var oldest = Messages.Min(a => a.Timestamp);

            _oldestTimestamp = (_oldestTimestamp < oldest) ? _oldestTimestamp : oldest;
        }

        public async Task GetMoreData()
        {
            // Paging is skipped during a full load, during another page load, and after the last
            // page has been reached.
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
                _messages.Insert(0, null); // This will add a loading tile to the top of teh list

                // The current cursor is passed to the service as the point to page from.
                var result = await _conversationService.GetMessageAnyoneMessages(this._conversationId, this._oldestTimestamp);

                if (result != null)
                {
                    var newMessageList = new ObservableCollection<MessageBase>();
                    var tracker = 0;
                    // Counts every returned message, including ones PopulateMessageList drops, so
                    // a full page of 20 keeps paging enabled.
                    foreach (var message in result.Reverse())
                    {
                        PopulateMessageList(message, newMessageList);
                        tracker++;
                    }

                    // Existing messages follow the older ones. The null loading tile is left out
                    // because only non-null items are copied.
                    foreach (var message in _messages)
                    {
                        if (message != null)
                        {
                            newMessageList.Add(message);
                        }
                    }

                    Messages = newMessageList;
                    UpdateOldestTimestamp(tracker);
                    UpdateReadStateCells();
                }
            }
            catch(Exception ex)
            {
                _logger.LogFatal($"MessageAnyone GetMoreData() failed", ex);
                // On failure, the loading tile is removed from the current list and the cursor
                // stays unchanged, so a later call can retry.
                _messages.Remove(null);
            }
            finally
            {
                // Cleared in finally so that a failed page does not block further paging.
                _gettingMoreData = false;
            }
        }

        private void EnsureConversationMembers(MessageAnyoneConversation messageAnyoneConversation)
        {
            ConversationMembers = messageAnyoneConversation.Participants.ToList();
        }
        private List<UserMessageReceived> UserWhoSeenMessage { get; set; }

        /// <summary>
        /// MessageAnyoneMessage items are added only when their sender is a known member, after the
        /// member's name, title and role are copied onto them and IsYou is set for the current
        /// user. Other MessageBase items, such as events, are added unchanged.
        /// </summary>
        private void PopulateMessageList(MessageBase message, ObservableCollection<MessageBase> newMessageList)
        {
            var messageAnyoneMessage = message as MessageAnyoneMessage;
            if (messageAnyoneMessage != null)
            {
                // With no members loaded yet, the lookup yields null and the message is dropped.
                var member = ConversationMembers?.FirstOrDefault(p => p.Id == messageAnyoneMessage.SenderId);
                if (member != null)
                {
                    messageAnyoneMessage.SenderName = member.Name;
                    messageAnyoneMessage.SenderTitle = member.Title;
                    messageAnyoneMessage.SenderRole = member.RoleName;
                    messageAnyoneMessage.IsYou = _currentUser.UserId == member.Id;

                    newMessageList.Add(message);
                }
            }
            else
            {
                newMessageList.Add(message);
            }
              
        }

        private void HandlerNewMessage(MessageAnyoneMessage message)
        {
            // Ignores messages for other conversations and any whose MessageId is already listed,
            // for example one already fetched by GetData.
            if(message.ConversationId != ConversationId)
            {
                return;
            }

            if(Messages.OfType<MessageAnyoneMessage>().Any(m => m.MessageId == message.MessageId))
            {
                return;
            }

            // Adds to the live collection, so the view sees a single insert rather than a replaced
            // list.
            this.PopulateMessageList(message, this.Messages);

            UpdateReadStateCells();

        }

        private void HandleNewEvent(ConversationEvent conversationEvent)
        {
            this.Messages.Add(conversationEvent);

            UpdateReadStateCells();
        }

        private void Subscribe()
        {
            _eventSubscriber.SubscribesTo<ReceivedMessageAnyoneConversationMessageEvent, MessageAnyoneMessage>(this, HandlerNewMessage);
        }

        private void HandleConversationMessageReceived(MessageAnyoneConversationItemDto messageReceived)
        {
        }
        
        private void UpdateReadStateCells()
        {
        }
        /// <summary>
        /// Undoes GetData's hub join and the constructor's subscription, both of which are keyed to
        /// this view model and its ConversationId.
        /// </summary>
        public override void Dispose()
        {
            _hub.QuitConversation(ConversationId);
            _eventSubscriber.Unsubscribe(this);
        }
    }
}
