/*
 * Conversation kinds valued zero to three in declaration order, with no aliases.
 */
namespace Melvidex.Mobile.Models.PatientCensus
{
    public enum ConversationType
    {
        Direct,
        Patient,
        MessageAnyone,
        CareTeam
    }
}
