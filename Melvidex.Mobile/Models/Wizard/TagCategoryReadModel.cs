/*
 * Tag category with a name, an abbreviation, a required flag and a sort position.
 */
namespace Melvidex.Mobile.Models.Wizard
{
    public class TagCategoryReadModel
    {
        public string Abbreviation { get; set; }

        public string Name { get; set; }

        public bool Required { get; set; }

        public int SortOrder { get; set; }
    }
}
