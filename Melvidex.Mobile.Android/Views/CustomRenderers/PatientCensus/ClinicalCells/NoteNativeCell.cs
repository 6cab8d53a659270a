/*
 * Builds the cell for a clinical note: a header, the note text in italics and a timestamp, stacked
 * vertically. Each label is inset by the left text margin and spaced by the inner margin. The
 * stacking relies on RelativeLayout Below rules chained through generated view ids. The cell width
 * spans all grid columns for the current mode, less the text inset.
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
	public sealed class NoteNativeCell : BaseCell
	{
        readonly TextView _headerLabel;
        readonly TextView _textLabel;
        readonly TextView _timestampLabel;

        ClinicalCellNote Model { get; set; }

        public NoteNativeCell(Context context, ClinicalCell cell) : base(context)
        {
            Model = (ClinicalCellNote)cell;

            var columnCount = ClinicalSummaryView.ClinicalSummaryColumnCount(cell.IsSummary);
            // Columns times column width plus the gaps between them, minus the left text margin,
            // as in the other text cells.
            var cellWidth = columnCount * ClinicalSummaryView.ClinicalSummaryColumnWidth(cell.IsSummary) +
                            (columnCount - 1) * ClinicalSummaryView.ClinicalSummaryColumnInnerMargin - TextLeftMargin;
            
            _headerLabel = CreateTextCellView(context);
            _headerLabel.Text = Model.FullTextHeader;
            // With no Below rule the header sits at the top of the cell; the next label anchors to
            // its id.
            var headerLabelParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                                        { LeftMargin = TextLeftMargin, TopMargin = InnerMargin };
            _headerLabel.LayoutParameters = headerLabelParms;
            _headerLabel.Id = View.GenerateViewId();
            AddView(_headerLabel);

            _textLabel = CreateItalicTextCellView(context);
            _textLabel.Text = Model.FullText;
            var textLabelParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                                      { LeftMargin = TextLeftMargin, TopMargin = InnerMargin };
            // Each label depends on the previous label's id, so that id is generated before the
            // dependent rule is added.
            textLabelParms.AddRule(LayoutRules.Below, _headerLabel.Id);
            _textLabel.LayoutParameters = textLabelParms;
            _textLabel.Id = View.GenerateViewId();
            AddView(_textLabel);

            _timestampLabel = CreateTextCellView(context);
            _timestampLabel.Text = Model.TimeStampString;
            var timestampLabelParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                                          { LeftMargin = TextLeftMargin, TopMargin = InnerMargin };
            timestampLabelParms.AddRule(LayoutRules.Below, _textLabel.Id);
            _timestampLabel.LayoutParameters = timestampLabelParms;
            // The timestamp gets no id because nothing is positioned relative to it.
            AddView(_timestampLabel);

            // Height wraps the stacked labels, so long note text makes the cell taller.
            LayoutParameters = new AbsoluteLayout.LayoutParams(cellWidth, ViewGroup.LayoutParams.WrapContent, 0, 0);
        }
    }
}
