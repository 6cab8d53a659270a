/*
 * Message kinds; the later names alias earlier values rather than adding new ones.
 */
namespace Melvidex.Mobile.Models.Enum
{
    public enum MessageType
    {
        None,
        Direct,
        Patient,
        Alert,
        MessageAnyone,
        DirectMessage = Direct,
        PatientMessage = Patient,
        HighImportance = Alert,
        Message = None
    }
}
