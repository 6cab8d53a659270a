/*
 * Single-column clinical summary cell with a text label and an image name, tagged with its
 * category; isSummary is passed to the ClinicalCell base.
 */
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.PatientCensus.ClinicalSummary
{
    public class ClinicalCellGraphic : ClinicalCell
    {
        public override ClinicalCellType ClinicalCellType => ClinicalCellType.Graphic;

        public override int ColumnSpan => 1;

        public string Text { get; set; }
        public string Image { get; set; }

        public ClinicalCellGraphic(ClinicalSummaryCategoryTypeDto category, bool isSummary) : base(isSummary)
        {
            Category = category;
        }
    }
}
