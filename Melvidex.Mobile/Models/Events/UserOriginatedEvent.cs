/*
 * Abstract event base that records the id and session id of the user who originated it.
 */
using System;

namespace Melvidex.Mobile.Models.Events
{
    public abstract class UserOriginatedEvent : Event, IUserOriginatedEvent, IEvent
    {
        public Guid OriginatingUserId { get; set; }
        public string OriginatingUserSessionId { get; set; }
    }
}
