/*
 * Builds the native view for a history entry in the clinical summary grid. It is a single label
 * showing the model's text, inset by the left text margin, inside a cell whose width spans every
 * grid column for the current summary or expanded mode.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Models.PatientCensus.ClinicalSummary;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus.ClinicalCells
{
	public sealed class HistoryNativeCell : BaseCell
	{
        readonly TextView _textLabel;

        ClinicalCellHistory Model { get; set; }

        public HistoryNativeCell(Context context, ClinicalCell cell) : base(context)
        {
            Model = (ClinicalCellHistory)cell;
            // Width covers every column plus the gaps between them, less the text inset. For
            // example, 3 columns of 100 with gaps of 10 and a left text margin of 8 give 300 + 20
            // - 8 = 312.
            var columnCount = ClinicalSummaryView.ClinicalSummaryColumnCount(cell.IsSummary);
            var cellWidth = columnCount * ClinicalSummaryView.ClinicalSummaryColumnWidth(cell.IsSummary) + 
                            (columnCount - 1) * ClinicalSummaryView.ClinicalSummaryColumnInnerMargin - TextLeftMargin;

            _textLabel = CreateTextCellView(context);
            _textLabel.Text = Model.Text;
            var textLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                                       { LeftMargin = TextLeftMargin, TopMargin = InnerMargin };
            _textLabel.LayoutParameters = textLayoutParams;
            AddView(_textLabel);

            // The cell is placed at 0,0 with that width, and its height wraps the label.
            LayoutParameters = new AbsoluteLayout.LayoutParams(cellWidth, ViewGroup.LayoutParams.WrapContent, 0, 0);
        }
    }
}
