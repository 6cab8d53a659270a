/*
 * Backs a patient conversation detail screen. GetData loads the conversation for ConversationId
 * and publishes the patient, the subject and a participant list sorted by name. Local participant
 * edits never change the list in place: AddParticipant and RemoveParticipant(ConversationMember)
 * build a new collection, assign it to Participants, then call SetParticipantCount. That call
 * refreshes the count text and the add-people label colour against the current user's
 * MaxAllowedRecipient. ConversationId must be set before GetData runs or the add command fires,
 * and Patient is only filled once GetData succeeds.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.Patient;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class PatientConversationDetailViewModel : MelvidexBaseViewModel
    {
        private readonly ICommand _viewAdditionalPatientDetailCommand;
        private readonly ICommand _addParticipantCommand;
        private readonly IConversationService _conversationService;
        private readonly INavigationService _navigationService;
        private readonly ILogService _logger;
        private readonly ICurrentUser _currentUser;
        private readonly IDialogService _dialogService;
        private Color addPeopleLabelColor;
        public PatientConversationDetailViewModel(
            IConversationService conversationService,
            INavigationService navigationService,
            ILogService logger,
            IDialogService dialogService,
            ICurrentUser currentUser)
        {
            _logger = logger;
            _navigationService = navigationService;
            _viewAdditionalPatientDetailCommand = new Command(OnViewAdditionalPatientDetailTapped);
            _addParticipantCommand = new Command(OnAddParticipantTapped);
            _conversationService = conversationService;
            _currentUser = currentUser;
            _dialogService = dialogService;
            // Going through the property rather than the field also sets the toggle button text to
            // "+ Show More" from the start.
            ShowMorePatientDetail = false;
        }

        public ICommand ViewAdditionalPatientDetailCommand => _viewAdditionalPatientDetailCommand;

        public ICommand AddParticipantCommand => _addParticipantCommand;

        public Guid ConversationId { get; set; }

        public Color AddPeopleLabelColor
        {
            get => addPeopleLabelColor;
            set
            {
                addPeopleLabelColor = value;
                RaisePropertyChanged("AddPeopleLabelColor");
            }
        }

        private void OnViewAdditionalPatientDetailTapped(object s)
        {
            ShowMorePatientDetail = !ShowMorePatientDetail;
        }

        private void OnAddParticipantTapped(object s)
        {
            // This uses the same cap test as SetAddPeopleLabelSettings. With a cap of 5 and 5
            // participants, the message is shown and no page is pushed.
            if (_participants.Count >= _currentUser.MaxAllowedRecipient)
            {
                _dialogService.ShowMessage(null, $"Maximum {_currentUser.MaxAllowedRecipient} users added to the conversation.");
                return;
            }
            // The current member ids go to the add page. Patient.Id is read here, so this expects
            // GetData to have set Patient already.
            var ids = _participants.Select(p => p.Id).ToList();
            _navigationService.PushAddParticipantPage(ConversationId, ids, Patient.Id);
        }

        public async Task GetData()
        {
            IsLoading = true;
            var result = await _conversationService.GetPatientConversation(ConversationId);
            // On a null result, the failure is logged and loading is cleared. Patient, Issue and
            // Participants keep whatever they held before.
            if (result == null)
            {
                _logger.LogFatal($"GetPatientMessage returns null for conversation id {ConversationId}", null);
                IsLoading = false;
                return;
            }

            Patient = result.Patient;
            // Sorting by name gives the same order that AddParticipant produces after each insert.
            Participants = new System.Collections.ObjectModel.ObservableCollection<ConversationMember>(result.Participants.OrderBy(o => o.Name));
            Issue = result.Subject;
            // This runs after Participants is assigned, because the count text and label colour
            // are read from the new list.
            SetParticipantCount();
            RaisePropertyChanged("Issue");
            RaisePropertyChanged("Patient");
            RaisePropertyChanged("Participants");
            IsLoading = false;
        }

        private void SetAddPeopleLabelSettings()
        {
            // The label turns grey at or above the cap and blue below it, matching the point where
            // OnAddParticipantTapped refuses to navigate.
            if (Participants.Count >= _currentUser.MaxAllowedRecipient)
            {
                AddPeopleLabelColor = ColorResources.GreyText;
                return;
            }

            AddPeopleLabelColor = ColorResources.StandardBlueText;
        }

        public string Issue { get; set; }

        public PatientInfo Patient { get; set; }

        public const string ParticipantsPropertyName = "Participants";
        private ObservableCollection<ConversationMember> _participants = new ObservableCollection<ConversationMember>();

        private string _participantCountText;
        private bool _showMorePatientDetail;
        private string _viewAdditionalPatientDetailButtonText;
        public void SetParticipantCount()
        {
            // For example, 3 members give "3 people in this conversation", while 1 or 0 members
            // give "1 person" and "0 person".
            ParticipantCountText = $"{Participants.Count} {(Participants.Count > 1 ? "people" : "person")} in this conversation";
            SetAddPeopleLabelSettings();
        }

        public void RemoveParticipant(ConversationMember participant)
        {
            // This overload only changes the local list, dropping the given member through the !=
            // operator and keeping the order of the rest. The server call is made separately by
            // the string overload below.
            Participants = new ObservableCollection<ConversationMember>(Participants.Where(a => a != participant).ToList());
            SetParticipantCount();
        }
        public ObservableCollection<ConversationMember> Participants
        {
            get => _participants;

            // The whole collection is swapped and a change is raised under
            // ParticipantsPropertyName, so bindings see a new instance rather than item-level
            // changes.
            set
            {
                _participants = value;
                RaisePropertyChanged(ParticipantsPropertyName);
            }
        }
        public string ParticipantCountText
        {
            get => _participantCountText;
            set
            {
                _participantCountText = value;
                RaisePropertyChanged("ParticipantCountText");
            }
        }
        public bool ShowMorePatientDetail
        {
            get => _showMorePatientDetail;
            set
            {
                _showMorePatientDetail = value;
                RaisePropertyChanged("ShowMorePatientDetail");
                // Each toggle also rewrites the button text, for example true gives "- Show Less".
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

        /// <summary>
        /// This only tracks the event and asks the service to remove the staff member. It leaves
        /// Participants untouched.
        /// </summary>
        public async Task RemoveParticipant(string staffId)
        {
            _logger.Track("Removed Participants To Conversation");
            await _conversationService.RemoveParticipantFromConversation(ConversationId, staffId);
        }

        public void AddParticipant(RecipientForPatientConversation staff)
        {
            // A staff member whose Id is already present is ignored without tracking, so repeated
            // adds cannot create duplicates.
            if (_participants.Any(p => p.Id == staff.Id))
            {
                return;
            }

            _logger.Track("Added Participants To Conversation");
            // The staff record is mapped into a ConversationMember and appended to a copy of the
            // list. The copy is re-sorted by name and assigned back, which raises the change. No
            // service call is made here.
            var user = UserProfile.Map(staff);
            var newMembers = new ObservableCollection<ConversationMember>(_participants);
            newMembers.Add(user);
            Participants = new ObservableCollection<ConversationMember>(
                newMembers.OrderBy(o => o.Name).ToList());
            SetParticipantCount();
        }

        /// <summary>
        /// The override holds no body, so disposing this view model releases nothing.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
