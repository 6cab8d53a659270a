/*
 * Patient message states; None aliases Normal, so a zero default reads as both.
 */
namespace Melvidex.Mobile.Models.Messages
{
    public enum PatientMessageState
    {
        Normal,
        Escalated,
        OnTime,
        Expired,
        None = Normal
    }
}
