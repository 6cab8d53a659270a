namespace Melvidex.Mobile.Models.Enum
{
    public enum MessageType
    {
        None,
        Direct,
        Patient,
        Alert,
        MessageAnyone
    }
}
