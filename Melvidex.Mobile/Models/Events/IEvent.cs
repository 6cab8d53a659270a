/*
 * Base event contract: the id of the aggregate it belongs to and a timestamp, both read-only.
 */
using System;

namespace Melvidex.Mobile.Models.Events
{
    public interface IEvent
    {
        Guid AggregateId { get; }
        DateTime Timestamp { get; }
    }
}
