/*
 * Gathers one user's notification settings: copy and primary-responsibility flags, preference
 * lists for first call, second call and mass notify, archive days, delegate, contact numbers, team
 * members, direct-message alerts and DND. DNDEndDate is nullable, while DNDMinDate always holds a
 * value and reads as DateTime.MinValue when unset.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserSettingsReadmodelDto
    {
        public Guid UserId { get; set; }

        public bool IsCopied { get; set; }

        public bool IsPrimaryResponsibility { get; set; }

        public IEnumerable<NotificationMethodDto> FirstCallModalityPreferences { get; set; }

        public IEnumerable<NotificationMethodDto> SecondCallModalityPreferences { get; set; }

        public IEnumerable<NotificationMethodDto> MassNotifyModalityPreferences { get; set; }

        public bool CanGetMelvidexNotification { get; set; }
        public int ArchiveDays { get; set; }
        /// <summary>
        /// The delegate is given by staff ID and name, with IsDelegateStaffDisabled saying whether
        /// that staff member is disabled.
        /// </summary>
        public string DelegateToStaffId { get; set; }
        public string DelegateToStaffName { get; set; }
        public bool IsDelegateStaffDisabled { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Pager { get; set; }
        public string OfficePhone { get; set; }
        public IEnumerable<StaffDirectoryInfoReadModelDto> TeamMembers { get; set; }

        public bool ReceiveDirectMessageAlerts { get; set; }

        public bool DND { get; set; }

        public DateTime? DNDEndDate { get; set; }

        public DateTime DNDMinDate { get; set; }
    }
}
