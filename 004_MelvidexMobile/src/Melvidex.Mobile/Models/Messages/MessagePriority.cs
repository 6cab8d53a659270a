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
        NoPriority = None,
        Escalated,
        EscalatedResolved,
        Question,
        QuestionResolved,
        RealTime,
        RealtimeResolved
    }
}
