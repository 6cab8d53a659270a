/*
 * Declares eight internal event types, each overriding EventName with a fixed string. Two use
 * nameof, so UserInitializedEvent and WebRTCReceiveSignalEvent report their full class names,
 * suffix included. The other six use literals without the suffix, such as "CallEnded" and
 * "UserTyping". Renaming a nameof class changes its EventName, while the literal names stay as
 * written.
 */
namespace Melvidex.Mobile.Models.Events
{

    public class UserInitializedEvent : MelvidexInternalEvent
    {
        public override string EventName => nameof(UserInitializedEvent);
    }

    public class UserStoppedTypingEvent : MelvidexInternalEvent
    {
        public override string EventName => "UserStoppedTyping";
    }

    public class UserTypingEvent : MelvidexInternalEvent
    {
        public override string EventName => "UserTyping";
    }

    public class WebRTCReceiveSignalEvent : MelvidexInternalEvent
    {
        public override string EventName => nameof(WebRTCReceiveSignalEvent);
    }

    public class CallEndedEvent : MelvidexInternalEvent
    {
        public override string EventName => "CallEnded";
    }

    public class CallAcceptedEvent : MelvidexInternalEvent
    {
        public override string EventName => "CallAccepted";
    }

    public class CallDeclinedEvent : MelvidexInternalEvent
    {
        public override string EventName => "CallDeclined";
    }
    public class ParticipantConfigurationChangedEvent : MelvidexInternalEvent
    {
        public override string EventName => "ParticipantConfigurationChanged";
    }
}
