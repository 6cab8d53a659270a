/*
 * Links a user to one tag, with the tag's name, category and category abbreviation.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserTagReadModelDto
    {
        public Guid UserId { get; set; }

        public Guid TagId { get; set; }

        public string TagName { get; set; }

        public string TagCategory { get; set; }

        public string TagCategoryAbbreviation { get; set; }
    }
}
