/*
 * A team member with user and staff ids, name parts, title, team role and DND flag.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Models.Teams
{
    public class TeamMemberReadModelDto
    {
        public Guid UserId { get; set; }
        public string StaffId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Computed on each read; a null first name with last name X gives " X" with a leading
        /// space.
        /// </summary>
        public string Name => $"{FirstName} {LastName}";
        public string Title { get; set; }
        public TeamRoleDto TeamRole { get; set; }
        public bool DND { get; set; }
    }
}
