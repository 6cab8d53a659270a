/*
 * User profile for the wizard: contact fields and name, plus the full role, tag and team models
 * linked to the user, with each team coming from the Directory models.
 */
using Melvidex.Mobile.Models.Directory;
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.Wizard
{
    public class UserWizardInfoReadModel
    {
        public string Email { get; set; }

        public string Name { get; set; }

        public string OfficePhone { get; set; }

        public string Pager { get; set; }

        public string Phone { get; set; }

        public IEnumerable<RoleReadModel> Roles { get; set; }

        public IEnumerable<TagReadModel> Tags { get; set; }

        public IEnumerable<UserDirectoryTeamModel> Teams { get; set; }

        public Guid UserId { get; set; }
    }
}
