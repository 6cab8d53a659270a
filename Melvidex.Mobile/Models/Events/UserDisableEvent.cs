/*
 * Marks that a user was disabled, identified by the fixed EventName "UserDisable".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class UserDisableEvent : MelvidexInternalEvent
    {
        public override string EventName => "UserDisable";
    }
}
