/*
 * Marks receipt of a new direct message, identified by EventName "NewDirectMessage".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ReceivedNewDirectMessageEvent : MelvidexInternalEvent
    {
        public override string EventName => "NewDirectMessage";
    }
}
