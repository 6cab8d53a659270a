/*
 * A named team identified by TeamId, holding its members as an enumerable of
 * UserDirectoryTeamMember. Members has no default and may be null.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.Directory
{
    public class UserDirectoryTeamModel
    {
        public IEnumerable<UserDirectoryTeamMember> Members { get; set; }

        public string Name { get; set; }

        public Guid TeamId { get; set; }
    }
}
