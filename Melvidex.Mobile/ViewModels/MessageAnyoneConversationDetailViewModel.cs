/*
 * Loads one conversation by ConversationId and shows its patient, subject and participants on a
 * detail view, with a toggle that shows or hides extra patient detail. ConversationId must be set
 * before GetData is awaited. GetData turns IsLoading on around the service call, sorts the
 * participants by name and builds a participant-count caption. If the service returns null, a
 * fatal entry is logged and the earlier values are kept.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.Patient;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class MessageAnyoneConversationDetailViewModel : MelvidexBaseViewModel
    {
		public const string ParticipantsPropertyName = "Participants";
		private readonly ICommand _viewAdditionalPatientDetailCommand;

		private readonly IConversationService _conversationService;
	    private readonly INavigationService _navigationService;
	    private readonly ILogService _logger;
		private string _participantCountText;
		private bool _showMorePatientDetail;
		private string _viewAdditionalPatientDetailButtonText;
		private ObservableCollection<ConversationMember> _participants = new ObservableCollection<ConversationMember>();

		public MessageAnyoneConversationDetailViewModel(IConversationService conversationService, INavigationService navigationService, ILogService logger)
		{
			_logger = logger;
			_navigationService = navigationService;
			_viewAdditionalPatientDetailCommand = new Command(OnViewAdditionalPatientDetailTapped);
			_conversationService = conversationService;
			// Set through the property rather than the field so that the button text also gets its
			// first value, "+ Show More".
			ShowMorePatientDetail = false;
		}

		public ICommand ViewAdditionalPatientDetailCommand
		{
			get { return _viewAdditionalPatientDetailCommand; }
		}
		public Guid ConversationId { get; set; }
		
		/// <summary>
		/// Flips the flag. The setter updates the button text to match.
		/// </summary>
		private void OnViewAdditionalPatientDetailTapped(object s)
		{
			ShowMorePatientDetail = !ShowMorePatientDetail;
		}

		public async Task GetData()
		{
		    IsLoading = true;
		    var conversation = await _conversationService.GetMessageAnyoneConversation(ConversationId);
		    // IsLoading is reset before the early return so the loading state is not left on.
		    if (conversation == null)
		    {
		        _logger.LogFatal($"GetPatientMessage returns null for conversation id {ConversationId}", null);
                IsLoading = false;
                return;
            }

		    Patient = conversation.Patient;
		    // The Participants setter already raises its notification, so the explicit raise below
		    // repeats it.
		    Participants = new ObservableCollection<ConversationMember>(conversation.Participants.OrderBy(o=>o.Name));
		    Issue = conversation.Subject;
		    SetParticipantCount();


            // Issue and Patient are auto-properties that raise no notifications, so these explicit
            // raises are what refresh their bindings.
            RaisePropertyChanged("Issue");
            RaisePropertyChanged("Patient");
		    RaisePropertyChanged(ParticipantsPropertyName);

            IsLoading = false;
		}

		public string Issue { get; set; }
		public PatientInfo Patient { get; set; }

		public void SetParticipantCount()
	    {
		    // Singular only when the count is 1 or less: 1 gives "1 person", 3 gives "3 people",
		    // and 0 gives "0 person".
		    ParticipantCountText = $"{Participants.Count} {(Participants.Count > 1 ? "people" : "person")} in this conversation";
	    }

	    public ObservableCollection<ConversationMember> Participants
		{
			get { return _participants; }
			set
			{
				_participants = value;
				RaisePropertyChanged(ParticipantsPropertyName);
			}
		}

		public string ParticipantCountText
		{
			get
			{
				return _participantCountText;
			}
			set
			{
				_participantCountText = value;
				RaisePropertyChanged("ParticipantCountText");
			}
		}

		public bool ShowMorePatientDetail
		{
			get
			{
				return _showMorePatientDetail;
			}
			set
			{
				_showMorePatientDetail = value;
				RaisePropertyChanged("ShowMorePatientDetail");
				// The button text always follows the flag: true gives "- Show Less".
				ViewAdditionalPatientDetailButtonText = value ? "- Show Less" : "+ Show More";
			}
		}

		public string ViewAdditionalPatientDetailButtonText
		{
			get
			{
				return _viewAdditionalPatientDetailButtonText;
			}
			set
			{
				_viewAdditionalPatientDetailButtonText = value;
				RaisePropertyChanged("ViewAdditionalPatientDetailButtonText");
			}
		}

		public override void Dispose()
        {

        }
    }
}
