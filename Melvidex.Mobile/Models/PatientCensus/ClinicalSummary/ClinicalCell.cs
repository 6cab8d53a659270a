/*
 * Builds the cells shown in a patient's clinical summary grid. CreateCell is the factory that
 * turns a cell type into the matching ClinicalCell subclass. Each subclass reports its own cell
 * type and how many grid columns it spans. The basic circle cell doubles as the graph cell: a flag
 * set at construction switches both its reported type and its span, and that span depends on the
 * summary view's column count for summary or full mode.
 */
using System;
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Models.PatientCensus.ClinicalSummary;
using Melvidex.Mobile.ViewModels.PatientCensus;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;
using Melvidex.Mobile.Views.Converters;

namespace Melvidex.Mobile.Models.PatientCensus.ClinicalSummary
{
    public abstract class ClinicalCell
    {
        public bool IsSummary { get; private set; }
        public abstract int ColumnSpan { get; }
        public ClinicalSummaryCategoryTypeDto Category { get; protected set; }
        public abstract ClinicalCellType ClinicalCellType { get; }

        /// <summary>
        /// IsSummary has a private setter, so the value given here stays fixed for the cell's
        /// lifetime.
        /// </summary>
        public ClinicalCell(bool isSummary)
        {
            IsSummary = isSummary;
        }

        /// <summary>
        /// Each type maps to one subclass, except Graph, which reuses the basic circle cell with
        /// hasGraph set to true. That cell then reports Graph rather than BasicCircle from
        /// ClinicalCellType.
        /// </summary>
        public static ClinicalCell CreateCell(ClinicalSummaryCategoryTypeDto category, ClinicalCellType type, bool isSummary)
        {
            switch(type)
            {
                case ClinicalCellType.BasicCircle:
                        return new ClinicalCellBasicCircle(category, isSummary);
                case ClinicalCellType.Graphic: 
						return new ClinicalCellGraphic(category, isSummary);
                case ClinicalCellType.History:
                        return new ClinicalCellHistory(category, isSummary);
                case ClinicalCellType.OrdersSummary:
						return new ClinicalCellOrderSummary(category, isSummary);
                case ClinicalCellType.OrdersFull:
						return new ClinicalCellOrderFull(category, isSummary);
                case ClinicalCellType.Note:
						return new ClinicalCellNote(category, isSummary);
                case ClinicalCellType.CodeStatus:
						return new ClinicalCellCodeStatus(category, isSummary);
                case ClinicalCellType.Graph:
                        return new ClinicalCellBasicCircle(category, isSummary, true);

                // Any type not listed throws NotImplementedException instead of returning null.
                default: throw new NotImplementedException("Type not implemented");
            }
        }
    }

    public class ClinicalCellBasicCircle : ClinicalCell
    {
        public string Text { get; set; }
        /// <summary>
        /// Returns TimeStampStringInput when it has text. When it is null or empty, TimeStamp is
        /// formatted instead, so a preset display string overrides the date.
        /// </summary>
        public string TimeStampString
        {
            get
            {
                if (string.IsNullOrEmpty(TimeStampStringInput))
                {
                    return TimestampConverters.ClinicalSummaryFormatTime(TimeStamp);
                }
                return TimeStampStringInput;
            }
        }
        public DateTime TimeStamp { get; set; }
        public string TimeStampStringInput { get; set; }
        public string ImageURL { get; set; }
        public string GraphURL { get; set; }
        public bool HasGraph { get { return _hasGraph; } }

        /// <summary>
        /// Readonly and set only by the constructor, so a cell cannot switch between graph and
        /// circle after it is created.
        /// </summary>
        readonly bool _hasGraph;

        public ClinicalCellBasicCircle(ClinicalSummaryCategoryTypeDto category, bool isSummary, bool hasGraph = false) : base(isSummary)
        {
            Category = category;
            _hasGraph = hasGraph;
        }

        /// <summary>
        /// Graph cells span 3 columns when the view reports 3 columns for this mode and 4
        /// otherwise; for example, a count of 5 still yields 4. Plain circles span 1.
        /// </summary>
        public override int ColumnSpan 
        {
            get
            {
                if (HasGraph)
                {
                    var clinicalSummaryColumnCount = ClinicalSummaryView.ClinicalSummaryColumnCount(IsSummary);
                    if (clinicalSummaryColumnCount == 3)
                    {
                        return 3;
                    }
                    return 4;
                }
                return 1;
            } 
        }

        /// <summary>
        /// Derived from the graph flag rather than stored, so it always agrees with ColumnSpan.
        /// </summary>
        public override ClinicalCellType ClinicalCellType
        {
            get 
            {
                if (HasGraph)
                {
                    return ClinicalCellType.Graph;
                }
                return ClinicalCellType.BasicCircle;
            }
        }
    }
}
