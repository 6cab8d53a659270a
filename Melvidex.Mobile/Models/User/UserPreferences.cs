/*
 * A user's notification and messaging preferences, sent as a command.
 */
#region Using

using System.Collections.Generic;
using Melvidex.Mobile.Models.Commands;
using Melvidex.Mobile.Models.Enum;
using System;

#endregion

namespace Melvidex.Mobile.Models.User
{
    public class UserPreferences : ICommand
    {
        public bool CanGetMelvidexNotifications { get; set; }
        public int ArchiveDays { get; set; }
        public MessagePreference MessagePreference { get; set; }
        public List<ContactMethod> ContactMethods { get; set; }
        /// <summary>
        /// First-call, second-call and mass-notify preferences are separate sequences of
        /// notification methods.
        /// </summary>
        public IEnumerable<NotificationMethod> FirstCallModalityPreferences { get; set; }
        public bool IsPrimaryResponsibility { get; set; }
        public IEnumerable<NotificationMethod> MassNotifyModalityPreferences { get; set; }
        public bool ReceiveDirectMessageAlerts { get; set; }
        public IEnumerable<NotificationMethod> SecondCallModalityPreferences { get; set; }
        public IEnumerable<User> TeamMembers { get; set; }
        public Guid UserId { get; set; }
        public bool DND { get; set; }
        /// <summary>
        /// The DND end and minimum dates are nullable, so either may be absent, while
        /// TimeAtTimeOfAPIHit always holds a time.
        /// </summary>
        public DateTime? DNDEndDate { get; set; }
        public DateTime? DNDMinDate { get; set; }
        public DateTime TimeAtTimeOfAPIHit { get; set; }
        public bool IsDelegateStaffDisabled { get; set; }
    }
}
