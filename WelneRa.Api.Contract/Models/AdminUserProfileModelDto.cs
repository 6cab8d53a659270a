/*
 * Holds an admin's view of one user's profile: contact details, roles, teams, online and
 * do-not-disturb state, and a derived short display name.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;
    using System.Collections.Generic;

    using WelneRa.Api.Contract.Enums;

    public class AdminUserProfileModelDto
    {
        public Guid UserId { get; set; }

        public string StaffId { get; set; }

        public string Name { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string FirstNameLastInitial
        {
            // Returns FirstName alone when LastName is null or empty; otherwise it appends a
            // space, the first character of LastName and a period, so "Ann" and "Lee" give "Ann
            // L.".
            get { return string.IsNullOrEmpty(this.LastName) ? this.FirstName : string.Format("{0} {1}.", this.FirstName, this.LastName.Substring(0, 1)); }
        }

        public string Email { get; set; }

        public string Title { get; set; }

        public string Roles { get; set; }

        public string Teams { get; set; }

        public string Phone { get; set; }

        public string OfficePhone { get; set; }

        public string Pager { get; set; }

        public string SecurityGroups { get; set; }

        public DateTime? LastOnline { get; set; }

        public bool IsOnline { get; set; }

        public string Enabled { get; set; }

        public string ADEnabled { get; set; }

        public OnlineStatusDto OnlineStatus { get; set; }

        /// <summary>
        /// TeamList and RoleList sit alongside the Teams and Roles strings, and nothing here keeps
        /// the two forms in step.
        /// </summary>
        public IEnumerable<string> TeamList { get; set; }

        public IEnumerable<string> RoleList { get; set; }

        public bool DND { get; set; }

        /// <summary>
        /// DNDEndDate is nullable and set apart from DND; nothing here requires it when DND is
        /// true.
        /// </summary>
        public DateTime? DNDEndDate { get; set; }
    }
}
