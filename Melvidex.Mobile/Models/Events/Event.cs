/*
 * Abstract base for events, giving each one the Guid of the aggregate it concerns and a timestamp,
 * and implementing IEvent.
 */
using System;

namespace Melvidex.Mobile.Models.Events
{
    public abstract class Event : IEvent
    {
        public Guid AggregateId { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
