/*
 * Message priority and status values, from None at zero to RealtimeResolved at 12; NoPriority
 * aliases None.
 */
namespace Melvidex.Mobile.Models.Messages
{
    public enum MessagePriority
    {
        None,
        FYI,
        AYC,
        ASAP,
        STAT,
        OnIt,
        Decline,
        Escalated,
        EscalatedResolved,
        Question,
        QuestionResolved,
        RealTime,
        RealtimeResolved,
        NoPriority = None
    }
}
