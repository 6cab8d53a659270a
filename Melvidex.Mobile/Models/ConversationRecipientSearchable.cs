/*
 * Extends a staff directory entry with a computed Hash string built from role names and personal
 * fields, plus settable team, sub-team, tag and member data.
 */
using WelneRa.Api.Contract.Models;
using WelneRa.Api.Contract.Models.Teams;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvidex.Mobile.Models
{
    public class ConversationRecipientSearchable : StaffDirectoryInfoReadModelDto
    {
        /// <summary>
        /// Rebuilt on every read: non-null role names joined by spaces, then a space, then
        /// FirstName, LastName, Name, Title and Phone joined by spaces.
        /// </summary>
        public string Hash
        {
            get
            {
                var hash = string.Empty;
                var all = new[]
                {
                    FirstName, LastName, Name, Title, Phone
                };
                if (Roles != null && Roles.Any())
                {
                    var roles = Roles.Select(s => s.Name).Where(s => s != null).ToArray();
                    if (roles != null && roles.Count() > 0)
                    {
                        hash = string.Join(" ", roles);

                    }
                }

                // Null fields leave empty slots, and with no roles the result starts with a space;
                // for example, FirstName "Ann", LastName "Lee" and the rest null give " Ann Lee
                // ".
                hash = hash + " " + string.Join(" ", all);
                return hash;
            }
        }

        /// <summary>
        /// Nothing here keeps the counts below in step with the collections.
        /// </summary>
        public IEnumerable<TagDirectoryReadModel> DirectoryFilteredUsers { get; set; }

        public Guid TeamId { get; set; }

        public int MemberCount { get; set; }

        public string SubTeamName { get; set; }

        public IEnumerable<TeamMemberReadModelDto> TeamMembers { get; set; }

        public IEnumerable<TeamReadModel> Teams { get; set; }

        public int SubTeamCount { get; set; }

        public int TagTeamsCount { get; set; }

        public IEnumerable<TeamMemberReadModel> Members { get; set; }

        public IEnumerable<SubTeamMemberDirectoryReadModel> SubTeamMembers { get; set; }
    }
}
