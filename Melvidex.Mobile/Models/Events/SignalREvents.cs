/*
 * Adds two more internal event types, whose EventName values are string literals, and three
 * payload classes for call signalling. IncomingCallEvent reports "IncomingCall", but
 * CallPickedEvent keeps the suffix as "CallPickedEvent". Each payload class takes all its values
 * through the constructor, yet exposes public setters, so those values can be replaced afterwards.
 */
using Melvidex.Mobile.Services.SignalR;

namespace Melvidex.Mobile.Models.Events
{
    public class IncomingCallEvent : MelvidexInternalEvent
    {
        public override string EventName => "IncomingCall";
    }

    public class CallPickedEvent : MelvidexInternalEvent
    {
        public override string EventName => "CallPickedEvent";
    }

    /// <summary>
    /// Pairs the calling user string with an opaque data string; both are stored as given, with no
    /// validation.
    /// </summary>
    public class WebRTCReceiveSignalEventInfo
    {
        public string CallingUser { get; set; }
        public string Data { get; set; }
        public WebRTCReceiveSignalEventInfo(string callingUser, string data)
        {
            CallingUser = callingUser;
            Data = data;
        }
    }

    /// <summary>
    /// Reason uses the same CallDeclineReason enum as CallDeclinedEventInfo, so ended and declined
    /// calls share one set of reason values.
    /// </summary>
    public class CallEndedEventInfo
    {
        public string ConnectionId { get; set; }
        public string ReasonText { get; set; }
        public CallDeclineReason Reason { get; set; }
        public CallEndedEventInfo(string connectionId, string reasonText, CallDeclineReason reason)
        {
            ConnectionId = connectionId;
            ReasonText = reasonText;
            Reason = reason;
        }
    }

    public class CallDeclinedEventInfo
    {
        public string ConnectionId { get; set; }
        public string ReasonText { get; set; }
        public CallDeclineReason Reason { get; set; }
        /// <summary>
        /// Same shape as CallEndedEventInfo but a distinct type; the decliningConnectionId argument
        /// is stored in ConnectionId.
        /// </summary>
        public CallDeclinedEventInfo(string decliningConnectionId, string reasonText, CallDeclineReason reason)
        {
            ConnectionId = decliningConnectionId;
            ReasonText = reasonText;
            Reason = reason;
        }
    }
}
