namespace Melvidex.Mobile.Models.Messages
{
    public enum PatientMessageState
    {
        Normal,
        Escalated,
        None = Normal,
        OnTime,
        Expired
    }
}
