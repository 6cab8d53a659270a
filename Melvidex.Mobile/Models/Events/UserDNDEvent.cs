/*
 * User-originated event carrying a user id, that user's DND flag and an optional DND end date.
 */
using System;

namespace Melvidex.Mobile.Models.Events
{
    internal class UserDNDEvent : UserOriginatedEvent
    {
        public Guid UserId { get; set; }

        public bool DND { get; set; }

        public DateTime? DNDEndDate { get; set; }
    }
}
