/*
 * Describes a patient population filter by type and name, with caption and display text pairs for
 * showing its settings.
 */
namespace WelneRa.Api.Contract.Models
{
    using WelneRa.Api.Contract.Enums;
    using System.Collections.Generic;

    public class FilterDescriptionDto
    {
        public PatientPopulationFilterTypeDto FilterType { get; set; }

        public string FilterName { get; set; }

        public List<FilterDisplayDto> Display { get; set; }
    }

    public class FilterDisplayDto
    {
        public string Caption { get; set; }

        public string Display { get; set; }
    }
}
