/*
 * Links a team to a tag and copies the tag's name, category and category abbreviation for display.
 */
using System;
namespace WelneRa.Api.Contract.Models.Teams
{
    public class TeamTagReadModelDto
    {
        public Guid TeamId { get; set; }
        public Guid TagId { get; set; }
        public string TagName { get; set; }
        public string TagCategory { get; set; }
        public string TagCategoryAbbreviation { get; set; }
    }
}
