/*
 * Tag entry with its id and name, its category name and abbreviation, and a required flag.
 */
using System;

namespace Melvidex.Mobile.Models.Wizard
{
    public class TagReadModel
    {
        public string Category { get; set; }
        public string CategoryAbbreviation { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool Required { get; set; }
    }
}
