/*
 * Loads one direct-message conversation and exposes its participants, sorted by name, with a
 * readable head count for binding. ConversationId must be set before GetData is awaited, since
 * GetData passes it to the conversation service. GetData sets IsLoading for the duration of the
 * call, then replaces Participants and recomputes ParticipantCountText from the new list. The
 * property setters raise change notifications so a bound view refreshes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.ViewModels
{
    public class DirectMessageDetailViewModel : MelvidexBaseViewModel
    {
        private readonly IConversationService _conversationService;
        private readonly ILogService _logger;

        public DirectMessageDetailViewModel(IConversationService conversationService, ILogService logger)
        {
            _conversationService = conversationService;
            _logger = logger;


        }

        public Guid ConversationId { get; set; }

        public async Task GetData()
        {
            IsLoading = true;

            var response = await _conversationService.GetDirectMessageConversation(ConversationId);

            // On a null response the previous participants and count text are left untouched; only
            // the loading flag is cleared.
            if (response == null)
            {
                _logger.LogFatal($"GetDirectMessage returns null for conversation id {this.ConversationId}", null);
                IsLoading = false;
                return;
            }

            // The whole collection is replaced rather than edited, so the view rebinds through the
            // setter's change notification.
            Participants = new ObservableCollection<ConversationMember>(response.Participants.OrderBy(o => o.Name));

            SetParticipantCount();


            RaisePropertyChanged("Participants");
            IsLoading = false;
        }

        private ObservableCollection<ConversationMember> _participants = new ObservableCollection<ConversationMember>();
        public ObservableCollection<ConversationMember> Participants
        {
            get { return _participants; }
            set
            {
                _participants = value;
                RaisePropertyChanged("Participants");
            }

        }

        private string _participantCountText;
        public string ParticipantCountText
        {
            get { return _participantCountText; }
            set
            {
                _participantCountText = value;
                RaisePropertyChanged("ParticipantCountText");
            }
        }

        public void SetParticipantCount()
        {
            // Only counts above one say "people": 3 gives "3 people in this conversation", while 1
            // and 0 both give "person".
            this.ParticipantCountText = $"{Participants.Count} {(Participants.Count > 1 ? "people" : "person")} in this conversation";

        }

        public override void Dispose()
        {
            //not required as there no unsubscribe of events
        }


    }
}
