/*
 * Per-user badge counts; TotalCount sums unread messages and uncommitted alerts, e.g. 3 and 2 give
 * 5.
 */
using System;
namespace Melvidex.Mobile.Models.User
{
    public class UserBadgesCount
    {
        public Guid UserId { get; set; }
        public int UnreadMessageCount { get; set; }
        public int UncommittedAlertCount { get; set; }
        public int TotalCount { get { return UnreadMessageCount + UncommittedAlertCount; } }
    }
}
