/*
 * Defines the state the compose-message page saves and restores through its ISavePageState
 * implementation, plus a small recipient display type. RecipientDetail pairs a recipient's name,
 * DND flag and user id, and builds an avatar image from that id on demand. ComposeMessageSaveData
 * captures the draft text, priority, recipients, patient and issue context, and cached
 * recipient-suggestion lookups. Each of its constructor overloads fills only the fields for one
 * kind of message and leaves the rest at their defaults.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Melvidex.Mobile.Models.Patient;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Services;

namespace Melvidex.Mobile.Pages
{
	public partial class ComposeMessagePage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon, ISavePageState<ComposeMessagePage.ComposeMessageSaveData>
	{

        /// <summary>
        /// Holds per-recipient display values, with the avatar derived from Id rather than stored.
        /// </summary>
        private class RecipientDetail
        {
            public RecipientDetail(string name, bool dnd, Guid userId)
            {
                Name = name;
                DND = dnd;
                Id = userId;
            }

            public string Name { get; set; }
            public bool DND { get; set; }
            public Guid Id { get; set; }

            public ImageSource GravatarUri
            {
                get
                {
                    // The image is rebuilt on every read: 40 device-independent units are
                    // converted to pixels for the current screen, so a device with a scale factor
                    // of 2 requests an 80-pixel avatar.
                    string gravatarUri = UrlService.GetUserAvatar(Id, DependencyService.Get<IPlatformService>().ConvertDPToPixels(40));
                    // TimeSpan(0, 0, 0, 30) is 0 days, 0 hours, 0 minutes and 30 seconds, so a
                    // cached avatar is reused for up to half a minute. new Uri throws if the
                    // service returns a string that is not a valid absolute URI.
                    return new UriImageSource { Uri = new Uri(gravatarUri), CachingEnabled = true, CacheValidity = new TimeSpan(0, 0, 0, 30) };
                }
            }
        }

        public class ComposeMessageSaveData
        {
            public string SavedMessage { get; set; }
            public MessageType MessageType { get; set; }
            public MessagePriority SavedPriority { get; set; }
            public DirectMessagePriority SavedDirectPriority { get; set; }
            public PatientInfo PatientInfo { get; set; }
            public Issue Issue { get; set; }
            public string IssueText { get; set; }
            public IEnumerable<RecipientToken> Recipients { get; set; }

            /// <summary>
            /// Patient and direct suggestion caches are kept in separate dictionaries keyed by
            /// string. All four start empty, so a default-constructed instance never holds null
            /// maps. The constructors replace them with the caller's dictionaries, which can be
            /// null if null is passed.
            /// </summary>
            public Dictionary<string, List<RecipientForConversation>> PatientRecipientSuggestionsFilterResults = new Dictionary<string, List<RecipientForConversation>>();
            public Dictionary<string, List<PatientRecipientSuggestion>> PatientRecipientSuggestionsRemovedResults = new Dictionary<string, List<PatientRecipientSuggestion>>();

            public Dictionary<string, List<RecipientForConversation>> DirectRecipientSuggestionsFilterResults = new Dictionary<string, List<RecipientForConversation>>();
            public Dictionary<string, List<PatientRecipientSuggestion>> DirectRecipientSuggestionsRemovedResults = new Dictionary<string, List<PatientRecipientSuggestion>>();

            /// <summary>
            /// Leaves every property at its default and all four dictionaries empty.
            /// </summary>
            public ComposeMessageSaveData() { }

            /// <summary>
            /// Always records MessageType.Patient, whatever messageType holds; SavedDirectPriority
            /// and the direct dictionaries keep their defaults.
            /// </summary>
            public ComposeMessageSaveData(string savedMessage, MessageType messageType, MessagePriority savedPriority, IEnumerable<RecipientToken> recipients, PatientInfo patientInfo, Issue issue, string issueText, Dictionary<string, List<RecipientForConversation>> patientRecipientSuggestionsFilterResults, Dictionary<string, List<PatientRecipientSuggestion>> patientRecipientSuggestionsRemovedResults)
            {
                MessageType = MessageType.Patient;
                SavedMessage = savedMessage;
                SavedPriority = savedPriority;
                Recipients = recipients;
                PatientInfo = patientInfo;
                Issue = issue;
                IssueText = issueText;
                PatientRecipientSuggestionsFilterResults = patientRecipientSuggestionsFilterResults;
                PatientRecipientSuggestionsRemovedResults = patientRecipientSuggestionsRemovedResults;
            }

            /// <summary>
            /// Always records MessageType.Direct. PatientInfo, Issue, IssueText and SavedPriority
            /// stay unset, and the patient dictionaries stay empty.
            /// </summary>
            public ComposeMessageSaveData(string savedMessage, MessageType messageType, DirectMessagePriority savedDirectPriority, IEnumerable<RecipientToken> recipients, Dictionary<string, List<RecipientForConversation>> directRecipientSuggestionsFilterResults, Dictionary<string, List<PatientRecipientSuggestion>> directRecipientSuggestionsRemovedResults)
            {
                MessageType = MessageType.Direct;
                SavedMessage = savedMessage;
                SavedDirectPriority = savedDirectPriority;
                Recipients = recipients;
                DirectRecipientSuggestionsFilterResults = directRecipientSuggestionsFilterResults;
                DirectRecipientSuggestionsRemovedResults = directRecipientSuggestionsRemovedResults;
            }

            /// <summary>
            /// Always records MessageType.Patient without a priority, patient info or suggestion
            /// caches. SavedPriority keeps its enum default and all four dictionaries stay empty.
            /// </summary>
            public ComposeMessageSaveData(string savedMessage, MessageType messageType, IEnumerable<RecipientToken> recipients, Issue issue, string issueText)
            {
                MessageType = MessageType.Patient;
                SavedMessage = savedMessage;
                Recipients = recipients;
                Issue = issue;
                IssueText = issueText;
            }
        }
    }
}
