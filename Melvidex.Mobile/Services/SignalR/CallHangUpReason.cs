/*
 * Reasons a call ended or was declined. InCall is 0.
 */
namespace Melvidex.Mobile.Services.SignalR
{
    public enum CallDeclineReason
    {
        InCall,
        Decline,
        Offline,
        Hungup,
        UserIsWebOnly
    }
}
