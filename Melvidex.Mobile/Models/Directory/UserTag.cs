/*
 * Links one user Guid to one tag, carrying the tag's Guid and name plus its category and the
 * category's abbreviation.
 */
using System;

namespace Melvidex.Mobile.Models.Directory
{
    public class UserTag
    {
        public string TagCategory { get; set; }

        public string TagCategoryAbbreviation { get; set; }

        public Guid TagId { get; set; }

        public string TagName { get; set; }

        public Guid UserId { get; set; }
    }
}
