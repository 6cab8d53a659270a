/*
 * Describes a tag category: its name, abbreviation, whether it is required, and its sort order.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class TagCategoryReadModelDto
    {
        public string Name { get; set; }

        public string Abbreviation { get; set; }

        public bool Required { get; set; }

        public int SortOrder { get; set; }
    }
}
