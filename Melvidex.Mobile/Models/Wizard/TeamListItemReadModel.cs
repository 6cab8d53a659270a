/*
 * Summary row for one team: its member count and name, plus lists of its tags and units. The lists
 * have no defaults, so they are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.Wizard
{
    public class TeamListItemReadModel
    {
        public int MemberCount { get; set; }

        public string Name { get; set; }

        public List<TeamTagReadModel> Tags { get; set; }

        public Guid TeamId { get; set; }

        public List<UnitReadModel> Units { get; set; }
    }
}
