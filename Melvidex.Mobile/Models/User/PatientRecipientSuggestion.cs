/*
 * Pairs a conversation recipient with its initial and new list index.
 */
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Models.User
{
    public class PatientRecipientSuggestion
    {
        public RecipientForConversation Recipient;
        public int InitialIndex;
        public int NewIndex;
    }
}
