/*
 * Fetches and caches staff recipient suggestions for a patient conversation, then adds the chosen
 * recipient to the conversation. For a given filter text, GetRecipientSuggestionsFromWeb queries
 * the user service. It keeps only User staff not already in ExistingParticipants and stores them
 * under the lower-cased text. TryGetRecipientSuggestions then reads that cache without a network
 * call. Cache entries are only ever added, never replaced or removed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Enum;

namespace Melvidex.Mobile.ViewModels
{
    public class AddParticipantViewModel : MelvidexBaseViewModel
	{
		readonly IUserService _userService;
		readonly IConversationService _conversationService;
        readonly ILogService _logger;

        public AddParticipantViewModel(IUserService userService, IConversationService conversationService, ILogService logger)
        {
			_conversationService = conversationService;
			_userService = userService;
			_logger = logger;

			ExistingParticipants = new List<Guid>();
		}

		ObservableCollection<RecipientToken> _recipients = new ObservableCollection<RecipientToken>();
		/// <summary>
		/// Keyed by lower-cased filter text, so "Ann" and "ANN" share one entry; only
		/// GetRecipientSuggestionsFromWeb fills it.
		/// </summary>
		Dictionary<string, List<RecipientForPatientConversation>> _patientRecipientSuggestionsFilterResults = new Dictionary<string, List<RecipientForPatientConversation>>();

		public Guid ConversationId { get; set; }
		public List<Guid> ExistingParticipants { get; set; }
		public Guid PatientId { get; set; }

		public ReadOnlyObservableCollection<RecipientToken> Recipients
        {
            // Each read wraps the same backing collection in a new read-only view, so binders see
            // its changes but cannot add or remove items.
            get { return new ReadOnlyObservableCollection<RecipientToken>(_recipients); }
        }

		public bool TryGetRecipientSuggestions(string filterText, out ObservableCollection<RecipientForPatientConversation> filterResult)
		{
			// Only a cache hit clears IsLoading; on a miss it stays true and the method returns
			// false with an empty collection.
			IsLoading = true;
			LoadingText = "Loading Recipients...";
			var result = false;
			// A null filterText throws here on ToLower, unlike the fetch method, which maps null
			// to an empty string.
			if (_patientRecipientSuggestionsFilterResults.ContainsKey(filterText.ToLower()))
			{
				filterResult = new ObservableCollection<RecipientForPatientConversation>(_patientRecipientSuggestionsFilterResults[filterText.ToLower()]);
				result = true;
				IsLoading = false;
			}
			else
			{
				filterResult = new ObservableCollection<RecipientForPatientConversation>();
				result = false;
			}
			return result;
		}

		async Task<List<RecipientForPatientConversation>> UpdateRecipientSuggestionsCore(string enteredText)
		{
			return (await _userService.GetRecipientsForPatientConversation(enteredText, PatientId)).ToList();
		}

		public async Task GetRecipientSuggestionsFromWeb(string enteredText)
		{
			if(enteredText == null)
			{
				// Null is treated as an empty search and cached under the empty key.
				enteredText = "";
			}
			var normalizedText = enteredText.ToLower();
			if (!_patientRecipientSuggestionsFilterResults.ContainsKey(normalizedText))
			{
				IsLoading = true;
				LoadingText = "Loading Recipients...";
				_logger.LogDebug("GetPatientList() for " + enteredText);
				var sugs = await UpdateRecipientSuggestionsCore(enteredText);
				// Filtering happens before caching: suggestions A (User), B (User, already a
				// participant) and C (another staff type) leave only A.
				sugs = sugs.Where (x => x.StaffType == StaffType.User && !ExistingParticipants.Contains (x.Id)).ToList();
				// Two overlapping calls for the same text can both pass the ContainsKey check
				// before the await. The later Add then throws on the duplicate key, is swallowed,
				// and the first list is kept.
				try {
					_patientRecipientSuggestionsFilterResults.Add (normalizedText, sugs);		
				} 
				catch {
				}
			}
		}

        public async Task AddParticipantToConversation(RecipientForPatientConversation recipient)
        {
			// Sends the recipient's StaffId, while the participant filter above compares against
			// its Id.
			await _conversationService.AddParticipantToConversation(ConversationId, recipient.StaffId);
        }

        public override void Dispose()
        {
        }
    }
}
