/*
 * Clinical summary history cell holding free text for its category, with a ColumnSpan of -1.
 */
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.PatientCensus.ClinicalSummary
{
    public class ClinicalCellHistory : ClinicalCell
    {
        public override ClinicalCellType ClinicalCellType => ClinicalCellType.History;

        public override int ColumnSpan => -1;

        public string Text { get; set; }

        public ClinicalCellHistory(ClinicalSummaryCategoryTypeDto category, bool isSummary) : base(isSummary)
        {
            Category = category;
        }
    }
}
