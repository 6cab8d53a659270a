/*
 * Carries two counts, unread messages and uncommitted alerts, together as one serializable object.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class MelvidexBadgeCountReadModelDto
    {
        public int UnreadMessageCount { get; set; }

        public int UncommittedAlertCount { get; set; }
    }
}
