/*
 * View model for the message composer of a patient conversation: it turns taps from the view into
 * replies, "On it" acknowledgements, declines and camera attachments, all sent through the
 * conversation service, and it exposes bindable flags and image names that lay out the composer.
 * Edits to MessageText decide whether the send button or the attachment button is enabled, while
 * MessageTextChanged reports typing state to the hub. Opening the priority panel hides the text
 * entry, and every pass through SendMessage ends in InitViewModel, which puts the priority back to
 * the user's default. Picture results arrive through the event subscriber registered in the
 * constructor, are filtered by ConversationId, and stop arriving after Dispose unsubscribes.
 * ParentViewModel and ConversationId are read on send, join, attachment and membership paths, so
 * they need to be assigned first.
 */
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Contracts;
using System;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using Xamarin.Forms;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Contracts.Api;
using System.Threading.Tasks;
using System.Linq;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.Commands;
using Melvidex.Mobile.Services.Helpers;

namespace Melvidex.Mobile.ViewModels
{
    public class PatientMessageSenderViewModel : MelvidexBaseViewModel
    {
        public PatientMessageSenderViewModel()
        {
            // Builds the three commands without injected services, then runs the same initial
            // state setup as the main constructor.
            _tapCommand = new Xamarin.Forms.Command(OnTapped);
            _tapPriorityCommand = new Xamarin.Forms.Command(OnPriorityTapped);
            _prioritySelectedCommand = new Xamarin.Forms.Command(OnPrioritySelected);
            InitViewModel();
        }

        public PatientMessageSenderViewModel(
            IConversationService conversationService,
            ICameraService cameraService,
            IEventSubscriber eventSubscriber,
            ILogService logger,
            ICurrentUser currentUser,
            IConversationHub hub
            )
        {
            // The fields are assigned before InitViewModel runs, because InitViewModel reads
            // _currentUser for the default priority.
            _eventSubscriber = eventSubscriber;
            _currentUser = currentUser;
            _conversationService = conversationService;
            _cameraService = cameraService;
            _logger = logger;
            _hub = hub;
            _tapCommand = new Xamarin.Forms.Command(OnTapped);
            _tapPriorityCommand = new Xamarin.Forms.Command(OnPriorityTapped);
            _prioritySelectedCommand = new Xamarin.Forms.Command(OnPrioritySelected);
            InitViewModel();

            // Registers this instance for picture results. The registration is keyed on this
            // instance, which is what Dispose later removes. Every result is handed to
            // HandlePictureTakenEvent, which drops results for other conversations.
            _eventSubscriber
                .SubscribesTo<PictureTakenEvent,PictureTakenResult>(this
                , async (result) => { HandlePictureTakenEvent(result); });
        }

        /// <summary>
        /// True when the current user's UserId matches the Id of any member of the parent's
        /// ConversationMembers. Returns false while that list is null. ParentViewModel itself must
        /// be set.
        /// </summary>
        public bool AmIConvoMember
        {
            get
            {
                if (ParentViewModel.ConversationMembers == null)
                    return false;

                return ParentViewModel.ConversationMembers.Any(a => a.Id == _currentUser.UserId);
            }
        }

        public PatientConversationViewModel ParentViewModel { get; set; }

        public Guid ConversationId { get; set; }

        public ICommand TapCommand
        {
            get { return _tapCommand; }
        }

        public ICommand TapPriorityCommand
        {
            get { return _tapPriorityCommand; }
        }
        public ICommand PrioritySelectedCommand
        {
            get { return _prioritySelectedCommand; }
        }
        

        /// <summary>
        /// Resets the composer: the attachment button is enabled, the priority panel is closed and
        /// the text entry is shown, and the priority goes back to the user's default.
        /// ManageSendMessageControls then recomputes the send controls from whatever text is still
        /// in MessageText.
        /// </summary>
        void InitViewModel()
        {
            CanSendAttachment = true;
            ShowPrioritySelection = false;
            SelectedPriority = PatientMessagePriorityHelper.ConvertPriority(_currentUser.DefaultMessagePriority);

            ManageSendMessageControls();
        }

        /// <summary>
        /// Shows the parent's loading text and adds the current staff member to the conversation.
        /// It then reloads the parent's data and returns it. The loading text is cleared only after
        /// both awaits complete, so an exception from either leaves it in place.
        /// </summary>
        public async Task<ConversationDataResponse> JoinConversation()
        {
            ParentViewModel.IsLoading = true;
            ParentViewModel.LoadingText = "Joining Conversation";
            await _conversationService.AddParticipantToConversation(ConversationId, _currentUser.StaffId);
            var data = await ParentViewModel.GetData();
            ParentViewModel.LoadingText = "";
            return data;
        }

        public string StatImage
        {
            get
            {
                return "msg_box_stat";
            }
        }

        public string AsapImage
        {
            get
            {
                return "msg_box_asap";
            }
        }

        public string AycImage
        {
            get
            {
                return "msg_box_ayc";
            }
        }

        public string FyiImage
        {
            get
            {
                return "msg_box_fyi";
            }
        }

        public string CloseImage
        {
            get
            {
                return "msg_box_priority_close";
            }
        }

        public string OnItPriorityImage
        {
            get
            {
                return "msg_box_onit_green";
            }
        }

        public string DeclinePriorityImage
        {
            get
            {
                return "msg_box_decline_red";
            }
        }

        public string SendAttachmentImage
        {
            get
            {
                return "msg_box_camera";
            }
        }

        /// <summary>
        /// The command parameter is parsed by name into ComposeMode. If parsing fails, the out
        /// value is default(ComposeMode), which is Reply, so an unknown parameter is treated as a
        /// plain send.
        /// </summary>
        void OnTapped(Object s)
        {
            Enum.TryParse(s.ToString(), out ComposeMode composeMode);

            switch (composeMode)
            {
                case ComposeMode.OnIt:
                    // IsOnItClicked blocks repeat taps while a send is in flight. SendMessage is
                    // async void and is not awaited here, so the flag and the "deselected" image
                    // stay in place until the send completes and SendMessage restores them. The
                    // pressed event fires right away, before the send finishes.
                    if (!IsOnItClicked)
                    {
                        IsOnItClicked = true;
                        SendOnItImage = "msg_box_onit_deselected";
                        SendMessage(composeMode);
                        this.InvokeOnOnItOrDeclinePressed();
                    }
                    break;
                case ComposeMode.Decline:
                    if (!IsDeclinedClicked)
                    {
                        IsDeclinedClicked = true;
                        SendDeclineImage = "msg_box_decline_deselected";
                        SendMessage(composeMode);
                        this.InvokeOnOnItOrDeclinePressed();
                    }
                    break;
                default:
                    // Blank or whitespace-only text is not sent, but OnSendPressed is raised
                    // either way.
                    if (!string.IsNullOrWhiteSpace(MessageText))
                        SendMessage(composeMode);
                    InvokeOnSendPressed();
                    break;
            }
        }

        void OnPriorityTapped(Object s)
        {
            ShowPrioritySelection = !ShowPrioritySelection;
        }

        /// <summary>
        /// Closes the panel and applies the tapped priority. A parameter that fails to parse sets
        /// SelectedPriority to default(MessagePriority).
        /// </summary>
        void OnPrioritySelected(Object s)
        {
            ShowPrioritySelection = false;
            Enum.TryParse(s.ToString(), out MessagePriority m);
            SelectedPriority = m;
        }

        string _sendMessageImage;
        public string SendMessageImage
        {
            get
            {
                return _sendMessageImage;
            }
            set
            {
                _sendMessageImage = value;
                RaisePropertyChanged(nameof(SendMessageImage));
            }
        }

        string _sendOnItImage;
        public string SendOnItImage
        {
            // When no image has been set, the getter falls back to the enabled "selected" image.
            // OnTapped swaps in the "deselected" image while a send is in flight.
            get
            {
                if (string.IsNullOrEmpty(_sendOnItImage))
                {
                    _sendOnItImage = "msg_box_onit_selected";
                }
                return _sendOnItImage;
            }
            set
            {
                _sendOnItImage = value;
                RaisePropertyChanged(nameof(SendOnItImage));
            }
        }

        string _sendDeclineImage;
        public string SendDeclineImage
        {
            get
            {
                if (string.IsNullOrEmpty(_sendDeclineImage))
                {
                    _sendDeclineImage = "msg_box_decline_selected";
                }
                return _sendDeclineImage;
            }
            set
            {
                _sendDeclineImage = value;
                RaisePropertyChanged(nameof(SendDeclineImage));
            }
        }

        bool _showPrioritySelection;
        public bool ShowPrioritySelection
        {
            get
            {
                return _showPrioritySelection;
            }
            set
            {
                // ShowMessageEntry is kept as the inverse, so the priority panel and the text
                // entry never show at the same time. The two opacity properties are computed from
                // this flag, so their change notifications are raised here too.
                _showPrioritySelection = value;
                ShowMessageEntry = !value;
                RaisePropertyChanged(nameof(ShowPrioritySelection));
                RaisePropertyChanged(SelectedPriorityImageOpacityPropertyName);
                RaisePropertyChanged(ClosePriorityImageOpacityPropertyName);
            }
        }

        bool _showMessageEntry;
        public bool ShowMessageEntry
        {
            get
            {
                return _showMessageEntry;
            }
            set
            {
                _showMessageEntry = value;
                RaisePropertyChanged(nameof(ShowMessageEntry));
            }
        }

        bool _canSendMessage;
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

        bool _canSendAttachment;
        public bool CanSendAttachment
        {
            get
            {
                return _canSendAttachment;
            }
            set
            {
                _canSendAttachment = value;
                RaisePropertyChanged(nameof(CanSendAttachment));
            }
        }

        string _messageText;
        public string MessageText
        {
            get
            {
                return _messageText;
            }
            set
            {
                // The send controls are recomputed before the change is raised, so bindings
                // already see the matching CanSendMessage and CanSendAttachment values.
                _messageText = value;
                ManageSendMessageControls();
                RaisePropertyChanged(nameof(MessageText));
            }
        }

        public static string MessageTextPropertyName = "MessageText";

        MessagePriority _selectedPriority;
        public MessagePriority SelectedPriority
        {
            get
            {
                return _selectedPriority;
            }
            set
            {
                // SelectedPriorityImage is derived from this value, so its change notification is
                // raised as well.
                _selectedPriority = value;
                RaisePropertyChanged(nameof(SelectedPriority));
                RaisePropertyChanged(SelectedPriorityImagePropertyName);
            }
        }
        public static string SelectedPriorityPropertyName = "SelectedPriority";

        /// <summary>
        /// Maps each priority to its image name. Any other value, NoPriority among them, yields an
        /// empty string.
        /// </summary>
        public string SelectedPriorityImage
        {
            get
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
                    case MessagePriority.Decline:
                        return DeclinePriorityImage;
                    case MessagePriority.OnIt:
                        return OnItPriorityImage;
                    default:
                        return "";
                }
            }
        }

        const string SelectedPriorityImagePropertyName = "SelectedPriorityImage";

        /// <summary>
        /// Returns 1 while the panel is closed and 0 while it is open. ClosePriorityImageOpacity is
        /// the exact opposite, so only one of the two images is visible at a time.
        /// </summary>
        public double SelectedPriorityImageOpacity
        {
            get
            {
                if (!ShowPrioritySelection)
                    return 1d;
                else
                    return 0d;
            }
        }

        public double ClosePriorityImageOpacity
        {
            get
            {
                if (!ShowPrioritySelection)
                    return 0d;
                else
                    return 1d;
            }
        }

        const string SelectedPriorityImageOpacityPropertyName = "SelectedPriorityImageOpacity";
        const string ClosePriorityImageOpacityPropertyName = "ClosePriorityImageOpacity";
        /// <summary>
        /// CanSendMessage and CanSendAttachment are always opposites. For example, text "  " gives
        /// a disabled send, an enabled attachment and the disabled send image. Text "ok" gives an
        /// enabled send, a disabled attachment and the normal send image.
        /// </summary>
        void ManageSendMessageControls()
        {
            CanSendMessage = !string.IsNullOrWhiteSpace(MessageText);
            CanSendAttachment = !CanSendMessage;
            if (string.IsNullOrWhiteSpace(MessageText))
                SendMessageImage = "msg_box_send_disabled";
            else
                SendMessageImage = "msg_box_send";
        }

        /// <summary>
        /// Sends according to the mode, then always resets through InitViewModel. Only the OnIt and
        /// Decline branches await, so for Reply the reset runs right after the send call is
        /// started.
        /// </summary>
        async void SendMessage(ComposeMode mode)
        {
            switch (mode)
            {
                case ComposeMode.Reply:
                    var message = MessageText;

                    //set priority
                    var priority = PatientMessagePriorityHelper.ConvertPriority(_currentUser.DefaultMessagePriority);
                    //If priority is "No Priority", set it to "FYI".
                    priority = priority == MessagePriority.NoPriority ? MessagePriority.FYI : priority;


                    // The chosen priority wins unless it is NoPriority. In that case the user's
                    // default is used, itself mapped from NoPriority to FYI. For example, chosen
                    // STAT sends STAT. Chosen NoPriority with a default of ASAP sends ASAP. Chosen
                    // NoPriority with a default of NoPriority sends FYI.
                    var command = SendConversationMessageCommand.Create(ConversationId, message, SelectedPriority == MessagePriority.NoPriority ? priority : SelectedPriority);
                    _conversationService.SendConversationMessage(command);
                    break;
                case ComposeMode.OnIt:
                    // Whitespace-only text falls back to the default acknowledgement text;
                    // anything else is sent trimmed.
                    var onitMessage = string.IsNullOrWhiteSpace(MessageText) ? DefaultOnItMessage : MessageText.Trim();

                    var onItCommand = SendOnItCommand.Create(ConversationId, onitMessage);

                    await _conversationService.SendOnIt(onItCommand);

                    // Restoring the image and clearing the flag after the await is what lets the
                    // On it button be tapped again.
                    SendOnItImage = "msg_box_onit_selected";
                    IsOnItClicked = false;
                    break;
                case ComposeMode.Decline:
                    // Same fallback and trimming as On it, with the default decline text.
                    var declineMessage = string.IsNullOrWhiteSpace(MessageText) ? DefaultDeclineMessage : MessageText.Trim();

                    await _conversationService.SendDecline(ConversationId, declineMessage);

                    // Restoring the image and clearing the flag after the await is what lets the
                    // Decline button be tapped again.
                    SendDeclineImage = "msg_box_decline_selected";
                    IsDeclinedClicked = false;

                    break;
                default:
                    break;
            }

            InitViewModel();
        }


        /// <summary>
        /// The camera service methods that take ConversationId receive it so that a later picture
        /// result can be matched back to this conversation.
        /// </summary>
        public bool RequestPermissionIfNeeded()
        {
            return _cameraService.RequestPermissionIfNeeded(ConversationId);
        }


        public bool HasCameraPermission()
        {
            return _cameraService.HasCameraPermission();
        }

        public bool CanTakePicture()
        {
            return _cameraService.CanTakePicture();
        }

        public void TakePicture()
        {
            _cameraService.TakePicture(ConversationId);
        }

        async Task HandlePictureTakenEvent(PictureTakenResult result)
        {
            // Results for other conversations are ignored. A matching picture is sent with the
            // priority selected at the moment it arrives and the parent's patient name, so
            // ParentViewModel must be set.
            if (result.ConversationId == ConversationId)
            {
                _logger.Track("Used Camera Image");
                var media = result.Picture;


                _conversationService.SendPatientMultimedia(new SendPatientMultimediaCommand()
                {
                    ConversationId = ConversationId,
                    Priority = this.SelectedPriority,
                    PatientName = this.ParentViewModel.PatientName
                }, media);
            }
        }

        public override void Dispose()
        {
            // Removes the registration made in the constructor, so picture results stop reaching
            // this instance.
            _eventSubscriber.Unsubscribe(this);
        }

        /// <summary>
        /// OnTapped parses command parameters into these members by name.
        /// </summary>
        enum ComposeMode
        {
            Reply, // send a message
            OnIt,  // ack message
            Decline // reject message itself
        }


        /// <summary>
        /// Raised on every default-mode tap in OnTapped, including taps with blank text.
        /// </summary>
        public event EventHandler OnSendPressed;

        private void InvokeOnSendPressed()
        {
            OnSendPressed?.Invoke(this, EventArgs.Empty);
        }


        /// <summary>
        /// Raised when an On it or Decline tap is accepted, before the send completes.
        /// </summary>
        public event EventHandler OnOnItOrDeclinePressed;

        private void InvokeOnOnItOrDeclinePressed()
        {
            OnOnItOrDeclinePressed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Tells the hub only when typing begins and when the text becomes empty, not on every
        /// keystroke. For example, "a" then "ab" sends one UserTyping; clearing the text sends
        /// UserStoppedTyping and resets the flag, so the next character sends UserTyping again.
        /// </summary>
        public void MessageTextChanged()
        {
            if (MessageText.Length == 0)
            {
                _hub.UserStoppedTyping(this.ConversationId.ToString());
                isTyping = false;
                return;
            }
            if (!isTyping)
                _hub.UserTyping(this.ConversationId.ToString());
            isTyping = true;
        }

        /// <summary>
        /// Tracks whether UserTyping has been sent since the text was last empty.
        /// </summary>
        bool isTyping = false;

        const string DefaultOnItMessage = "On it.";
        const string DefaultDeclineMessage = "Decline responsibility.";

        /// <summary>
        /// These flags are set by OnTapped and cleared by SendMessage once the matching send
        /// completes.
        /// </summary>
        bool IsOnItClicked = false;
        bool IsDeclinedClicked = false;





        private readonly IConversationService _conversationService;
        private readonly ICameraService _cameraService;
        private readonly IEventSubscriber _eventSubscriber;
        private readonly ICurrentUser _currentUser;
        private readonly ILogService _logger;
        private readonly IConversationHub _hub;



        private readonly ICommand _tapCommand;
        private readonly ICommand _tapPriorityCommand;
        private readonly ICommand _prioritySelectedCommand;

    }
}
