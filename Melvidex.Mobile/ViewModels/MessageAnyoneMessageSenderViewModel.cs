/*
 * Runs the message entry for a MessageAnyone conversation: it tracks the typed text, enables the
 * send control and picks its image, sends through the conversation service and reports typing to
 * the hub. It relies on ParentViewModel, set by its owner, both for membership checks and for
 * reloading after joining. ConversationId must be set before sending, joining or any typing notice
 * uses it. A tap sends non-blank text and then raises OnSendPressed whether or not anything was
 * sent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;

using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Commands;
using Melvidex.Mobile.Models.Messages;

using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class MessageAnyoneMessageSenderViewModel: MelvidexBaseViewModel
    {
        private readonly IConversationService _conversationService;
        private readonly ICurrentUser _currentUser;
        private readonly ILogService _logger;
        private readonly IConversationHub _hub;
        /// <summary>
        /// True once a typing notice has been sent and until the text becomes empty, so UserTyping
        /// is not repeated on every keystroke.
        /// </summary>
        private bool isTyping;
        public event EventHandler OnSendPressed;

        private void InvokeOnSendPressed()
        {
            if (OnSendPressed != null)
            {
                OnSendPressed(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// This constructor leaves the service, current user and logger unset. SendMessage,
        /// JoinConversation and AmIConvoMember need the four-argument constructor, which chains
        /// here.
        /// </summary>
        public MessageAnyoneMessageSenderViewModel(IConversationHub hub)
        {
            this._hub = hub;
            this._tapCommand = new Command(OnTapped);
            // MessageText starts null, so this sets CanSendMessage false and shows the disabled
            // send image.
            this.InitViewModel();
        }

        public MessageAnyoneMessageSenderViewModel(IConversationService conversationService, ILogService logger, ICurrentUser currentUser, IConversationHub hub) : this(hub)
        {
            this._currentUser = currentUser;
            _conversationService = conversationService;
            _logger = logger;
        }

        public bool AmIConvoMember
        {
            get
            {
                // False until the parent has loaded its members; after that, true only if the
                // current user's id is among them.
                if (ParentViewModel.ConversationMembers == null)
                {
                    return false;
                }
                return ParentViewModel.ConversationMembers.Any(a => a.Id == _currentUser.UserId);
            }
        }

        public MessageAnyoneConversationViewModel ParentViewModel { get; set; }

        public Guid ConversationId { get; set; }

        private readonly ICommand _tapCommand;
        public ICommand TapCommand => this._tapCommand;

        void InitViewModel()
        {
            this.ManageSendMessageControls();
        }

        public async Task<ConversationDataResponse> JoinConversation()
        {
            // Adds the current staff member and then reloads the parent, so its member list
            // includes them. GetData clears IsLoading itself, and only the loading text is reset
            // here.
            ParentViewModel.IsLoading = true;
            ParentViewModel.LoadingText = "Joining Conversation";
            await _conversationService.AddParticipantToConversation(ConversationId,_currentUser.StaffId);
            var dataResponse = await ParentViewModel.GetData();
            ParentViewModel.LoadingText = "";
            return dataResponse;

        }

        private void OnTapped(object s)
        {
            if (!String.IsNullOrWhiteSpace(MessageText))
            {
                SendMessage();
            }
            // Raised after the send, and also when the text was blank and nothing was sent.
            InvokeOnSendPressed();
        }

        private string _sendMessageImage;
        public string SendMessageImage
        {
            get { return _sendMessageImage; }
            set
            {
                this._sendMessageImage = value;
                RaisePropertyChanged(nameof(SendMessageImage));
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

        private bool _canSendMessage;
        public bool CanSendMessage
        {
            get { return _canSendMessage; }
            set
            {
                _canSendMessage = value;
                RaisePropertyChanged(nameof(CanSendMessage));
            }
        }


        public static string MessageTextPropertyName = "MessageText";
        private string _messageText;
        public string MessageText
        {
            get { return _messageText; }
            set
            {
                _messageText = value;
                this.ManageSendMessageControls();
                RaisePropertyChanged(nameof(MessageText));
            }
        }

        void ManageSendMessageControls()
        {
            this.CanSendMessage = !String.IsNullOrWhiteSpace(this.MessageText);
            // Blank text shows the disabled image name, and any other text shows the active one.
            this.SendMessageImage = String.IsNullOrWhiteSpace(this.MessageText) ? "msg_box_send_disabled":"msg_box_send";
        }

        public void SendMessage()
        {
            var message = this.MessageText;
            var command = SendMessageAnyoneMessageCommand.Create(this.ConversationId, message);
            // The send is started without being awaited. The text is not cleared, so InitViewModel
            // only recomputes the controls from the same text.
            this._conversationService.SendMessageAnyoneMessage(command);
            this.InitViewModel();
        }

        public override void Dispose()
        {

        }

        public void MessageTextChanged()
        {
            // Empty text sends a stopped-typing notice on every call. Non-empty text sends
            // UserTyping only on the first change after being empty; for example, typing "h" then
            // "hi" sends one notice.
            if (MessageText.Length == 0)
            {
                _hub.UserStoppedTyping(ConversationId.ToString());
                isTyping = false;
                return;
            }
            if (!isTyping)
            {
                _hub.UserTyping(ConversationId.ToString());
            }
            isTyping = true;
        }
    }

}
