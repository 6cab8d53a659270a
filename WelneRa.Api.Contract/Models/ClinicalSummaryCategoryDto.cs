/*
 * Groups display panels under one named clinical summary category of a given type.
 */
namespace WelneRa.Api.Contract.Models
{
    using System.Collections.Generic;

    using WelneRa.Api.Contract.Enums;

    public class ClinicalSummaryCategoryDto
    {
        public string DisplayName { get; set; }

        public ClinicalSummaryCategoryTypeDto CategoryType { get; set; }

        public IEnumerable<DisplayPanelDto> Panels { get; set; }
    }
}
