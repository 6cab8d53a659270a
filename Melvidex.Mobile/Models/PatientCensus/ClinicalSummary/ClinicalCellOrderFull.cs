/*
 * Full clinical order cell with a title, image, header, full text and a display timestamp, with a
 * ColumnSpan of -1.
 */
using System;
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Views.Converters;

namespace Melvidex.Mobile.Models.PatientCensus.ClinicalSummary
{
    public class ClinicalCellOrderFull : ClinicalCell
    {
        public override ClinicalCellType ClinicalCellType => ClinicalCellType.OrdersFull;

        public override int ColumnSpan => -1;

        public string Title { get; set; }
        public string Image { get; set; }
        public string FullTextHeader { get; set; }
        public string FullText { get; set; }
        public string TimeStampString
        {
            get
            {
                // Same rule as the note cell: a non-empty TimeStampStringInput is returned as
                // given, and otherwise TimeStamp is formatted by the clinical-summary converter.
                // Set the input, since this property has no setter.
                if (string.IsNullOrEmpty(TimeStampStringInput))
                {
                    return TimestampConverters.ClinicalSummaryFormatTime(TimeStamp);
                }
                return TimeStampStringInput;
            }
        }
        public DateTime TimeStamp { get; set; }
        public string TimeStampStringInput { get; set; }

        public ClinicalCellOrderFull(ClinicalSummaryCategoryTypeDto category, bool isSummary) : base(isSummary)
        {
            Category = category;
        }
    }
}
