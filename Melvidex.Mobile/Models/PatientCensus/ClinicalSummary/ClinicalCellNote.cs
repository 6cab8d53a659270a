/*
 * Clinical summary note cell with a header, full text and a display timestamp, with a ColumnSpan
 * of -1.
 */
using System;
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Views.Converters;

namespace Melvidex.Mobile.Models.PatientCensus.ClinicalSummary
{
    public class ClinicalCellNote : ClinicalCell
    {
        public override ClinicalCellType ClinicalCellType => ClinicalCellType.Note;

        public override int ColumnSpan => -1;

        public string FullTextHeader { get; set; }
        
        public string FullText { get; set; }
        public string TimeStampString
        {
            get
            {
                // A preset TimeStampStringInput wins; only when it is null or empty is TimeStamp
                // formatted by the clinical-summary converter. This property is read-only, so
                // callers set the input instead.
                if (string.IsNullOrEmpty(TimeStampStringInput))
                {
                    return TimestampConverters.ClinicalSummaryFormatTime(TimeStamp);
                }
                return TimeStampStringInput;
            }
        }
        public DateTime TimeStamp { get; set; }
        public string TimeStampStringInput { get; set; }

        public ClinicalCellNote(ClinicalSummaryCategoryTypeDto category, bool isSummary) : base(isSummary)
        {
            Category = category;
        }
    }
}
