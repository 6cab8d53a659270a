/*
 * Participant kinds; User aliases InternalUser, sharing value 2.
 */
namespace Melvidex.Mobile.Models.Enum
{
    public enum ParticipantType
    {
        Patient,
        ExternalUser,
        InternalUser,
        User = InternalUser
    }
}
