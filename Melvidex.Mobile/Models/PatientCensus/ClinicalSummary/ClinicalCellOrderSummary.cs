/*
 * Summary form of a clinical order cell, holding a title and an image name, with a ColumnSpan of
 * -1.
 */
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.PatientCensus.ClinicalSummary
{
    public class ClinicalCellOrderSummary : ClinicalCell
    {
        public override ClinicalCellType ClinicalCellType => ClinicalCellType.OrdersSummary;

        public override int ColumnSpan => -1;

        public string Title { get; set; }
        public string Image { get; set; }

        public ClinicalCellOrderSummary(ClinicalSummaryCategoryTypeDto category, bool isSummary) : base(isSummary)
        {
            Category = category;
        }
    }
}
