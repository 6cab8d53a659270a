/*
 * Groups clinical cells under an optional title for one category, with the same -1 column span
 * used by the note and history cells.
 */
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.PatientCensus.ClinicalSummary
{
    public class ClinicalSubCategory
    {
        public int ColumnSpan => -1;

        public string Title { get; set; }
        public List<ClinicalCell> InnerCells { get; set; }
        public ClinicalSummaryCategoryTypeDto Category { get; protected set; }

        /// <summary>
        /// False only when Title is null, so an empty title still counts as visible.
        /// </summary>
        public bool TitleVisible => Title != null;

        public ClinicalSubCategory(ClinicalSummaryCategoryTypeDto category)
        {
            Category = category;
            // Starts empty so cells can be added right after construction.
            InnerCells = new List<ClinicalCell>();
        }
    }
}
