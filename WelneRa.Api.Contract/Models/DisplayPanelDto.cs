/*
 * Holds a named panel with a list of factor groups.
 */
namespace WelneRa.Api.Contract.Models
{
    using System.Collections.Generic;

    public class DisplayPanelDto
    {
        public string Name { get; set; }

        public List<FactorGroupDto> FactorGroups { get; set; }
    }
}
