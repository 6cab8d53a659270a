/*
 * Links one tag, given by id, name and category labels, to one team by TeamId.
 */
using System;

namespace Melvidex.Mobile.Models.Wizard
{
    public class TeamTagReadModel
    {
        public string TagCategory { get; set; }

        public string TagCategoryAbbreviation { get; set; }

        public Guid TagId { get; set; }

        public string TagName { get; set; }

        public Guid TeamId { get; set; }
    }
}
