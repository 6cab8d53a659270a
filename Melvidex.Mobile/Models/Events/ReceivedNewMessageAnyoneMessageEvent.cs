/*
 * Marks a new message-anyone message, identified by the fixed EventName "NewMessageAnyoneMessage".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ReceivedNewMessageAnyoneMessageEvent : MelvidexInternalEvent
    {
        public override string EventName => "NewMessageAnyoneMessage";
    }
}
