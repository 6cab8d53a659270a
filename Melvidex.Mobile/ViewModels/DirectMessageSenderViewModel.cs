/*
 * Holds the compose box of a direct-message conversation: message text, the Normal/Priority toggle
 * and the send-button image, each exposed as a bindable property. SendMessage hands the
 * conversation service a SendDirectMessageCommand built from ConversationId, the text,
 * ConversationMembers and the selected priority. MessageTextChanged tells the hub when the user
 * starts or stops typing in the conversation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Commands;
using Melvidex.Mobile.Models.Messages;
using Xamarin.Forms;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.ViewModels
{
    public class DirectMessageSenderViewModel : MelvidexBaseViewModel
    {
        private readonly ICommand _tapPriorityCommand;
        private readonly IConversationService _conversationService;
        private readonly IConversationHub _hub;

        /// <summary>
        /// True after a typing notice has been sent for the current non-empty text, so further
        /// keystrokes send no more notices.
        /// </summary>
        private bool isTyping;

        /// <summary>
        /// Leaves the conversation service and hub null, so SendMessage and MessageTextChanged need
        /// the two-argument constructor.
        /// </summary>
        public DirectMessageSenderViewModel()
        {
            _tapPriorityCommand = new Command(OnPriorityTapped);
            InitViewModel();
        }

        public DirectMessageSenderViewModel(IConversationService conversationService, IConversationHub hub)
        {
            _hub = hub;
            _conversationService = conversationService;
            _tapPriorityCommand = new Command(OnPriorityTapped);
            InitViewModel();
        }

        public Guid ConversationId { get; set; }

        public ICommand TapPriorityCommand
        {
            get
            {
                return _tapPriorityCommand;
            }
        }

        /// <summary>
        /// Starts at Normal priority, no members and empty text; setting the text also picks the
        /// disabled send image.
        /// </summary>
        private void InitViewModel()
        {
            SelectedPriority = DirectMessagePriority.Normal;
            ConversationMembers = new List<ConversationMember>();
            MessageText = "";
        }

        public static string SelectedPriorityPropertyName = "SelectedPriority";
        public static string MessageTextPropertyName = "MessageText";
        private const string SelectedPriorityImagePropertyName = "SelectedPriorityImage";

        /// <summary>
        /// Each tap flips between Normal and Priority.
        /// </summary>
        private void OnPriorityTapped(object s)
        {
            if (SelectedPriority == DirectMessagePriority.Normal)
            {
                SelectedPriority = DirectMessagePriority.Priority;
            }
            else
            {
                SelectedPriority = DirectMessagePriority.Normal;
            }
        }

        public string CloseImage
        {
            get { return "msg_box_priority_close.png"; }
        }

        public string NormalImage
        {
            get { return "direct_msg_box_normal.png"; }
        }

        public string PriorityImage
        {
            get { return "direct_msg_box_priority.png"; }
        }

        private string _sendMessageImage;
        public string SendMessageImage
        {
            get { return _sendMessageImage; }
            set
            {
                _sendMessageImage = value;
                RaisePropertyChanged(nameof(SendMessageImage));
            }
        }

        private DirectMessagePriority _selectedPriority;
        /// <summary>
        /// Also raises SelectedPriorityImage, which is derived from this value and has no setter of
        /// its own.
        /// </summary>
        public DirectMessagePriority SelectedPriority
        {
            get
            {
                return _selectedPriority;
            }
            set
            {
                _selectedPriority = value;
                RaisePropertyChanged(SelectedPriorityPropertyName);
                RaisePropertyChanged(SelectedPriorityImagePropertyName);
            }
        }

        private string _messageText;

        public string MessageText
        {
            get
            {
                return _messageText;
            }
            set
            {
                _messageText = value;
                // Empty or whitespace-only text shows the disabled send image; e.g. "  " counts as
                // empty.
                SendMessageImage = string.IsNullOrWhiteSpace(MessageText) ? "msg_box_send_disabled.png" : "msg_box_send.png";
                RaisePropertyChanged(MessageTextPropertyName);
            }
        }

        /// <summary>
        /// Returns "" for any priority other than the two handled.
        /// </summary>
        public string SelectedPriorityImage
        {
            get
            {
                var image = "";
                switch (SelectedPriority)
                {
                    case DirectMessagePriority.Normal:
                        image = NormalImage;
                        break;
                    case DirectMessagePriority.Priority:
                        image = PriorityImage;
                        break;
                }

                return image;
            }
        }

        public List<ConversationMember> ConversationMembers { get; set; }

        /// <summary>
        /// Priority returns to Normal after sending; MessageText is not cleared here.
        /// </summary>
        public void SendMessage()
        {
            _conversationService.SendDirectMessage(
                    SendDirectMessageCommand.Create(
                        this.ConversationId,
                        this.MessageText,
                        this.ConversationMembers,
                        this.SelectedPriority
                    )
               );
            SelectedPriority = DirectMessagePriority.Normal;
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Sends a stopped-typing notice whenever the text is empty, and a typing notice only on
        /// the first change after that; e.g. "" to "h" sends typing, "hi" sends nothing, and
        /// clearing back to "" sends stopped.
        /// </summary>
        internal void MessageTextChanged()
        {
            if (MessageText.Length == 0)
            {
                _hub.UserStoppedTyping(ConversationId.ToString());
                isTyping = false;
                return;
            }

            if (!isTyping)
            {
                
                // Notifies conversation participants that the user is typing.
                _hub.UserTyping(ConversationId.ToString());
            }
            isTyping = true;
        }
    }
}
