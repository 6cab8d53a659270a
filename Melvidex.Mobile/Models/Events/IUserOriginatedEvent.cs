/*
 * Adds the originating user's id and session id to an event. Unlike the base members, these are
 * settable.
 */
using System;

namespace Melvidex.Mobile.Models.Events
{
    public interface IUserOriginatedEvent : IEvent
    {
        Guid OriginatingUserId { get; set; }
        string OriginatingUserSessionId { get; set; }
    }
}
