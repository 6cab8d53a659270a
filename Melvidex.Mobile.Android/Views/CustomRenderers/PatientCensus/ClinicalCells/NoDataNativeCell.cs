/*
 * Builds the placeholder cell shown when a clinical category has no data. A centered container
 * holds a grey message and, only in summary mode, a transparent link-style button below it;
 * clicking the button asks the model to show the expanded view. The cell spans all grid columns
 * for the mode. Its height is fixed to the summary or expanded empty-category height rather than
 * wrapping its content.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Models.PatientCensus.ClinicalSummary;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;
using Color = Xamarin.Forms.Color;
using TextAlignment = Android.Views.TextAlignment;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus.ClinicalCells
{
	public sealed class NoDataNativeCell : BaseCell
	{
        readonly RelativeLayout _centerContainer;
        readonly TextView _text1Label;
        readonly Button _text2Button;

        /// <summary>
        /// Kept as a field so the click handler can reach the model after construction.
        /// </summary>
        ClinicalCellNoData Model;

        public NoDataNativeCell(Context context, ClinicalCell cell) : base(context)
        {
            Model = (ClinicalCellNoData)cell;

            // Same span as the other text cells: all column widths plus the gaps between them,
            // less the left text margin.
            var columnCount = ClinicalSummaryView.ClinicalSummaryColumnCount(cell.IsSummary);
            var cellWidth = columnCount * ClinicalSummaryView.ClinicalSummaryColumnWidth(cell.IsSummary) +
                            (columnCount - 1) * ClinicalSummaryView.ClinicalSummaryColumnInnerMargin - TextLeftMargin;

            // The container is centered in the cell, so the message and button sit in the middle
            // of the fixed-height area.
            _centerContainer = new RelativeLayout(context);
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.CenterInParent);
            _centerContainer.LayoutParameters = layoutParams;
            AddView(_centerContainer);

            _text1Label = CreateTextView(context,
                                         FontResources.ClinicalNoDataFont,
                                         ColorResources.LighterGreyText,
                                         TextAlignment.Center);
            _text1Label.Text = cell.IsSummary ? "No Summary Data" : "No Data Available";
            var title1LabelLayoutParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            title1LabelLayoutParms.AddRule(LayoutRules.AlignParentTop);
            title1LabelLayoutParms.AddRule(LayoutRules.CenterInParent);
            _text1Label.LayoutParameters = title1LabelLayoutParms;
            // The generated id lets the button's Below rule refer to this label.
            _text1Label.Id = View.GenerateViewId();
			_centerContainer.AddView(_text1Label);

            // Outside summary mode the button is never created, so the field stays null and no
            // click handler is attached.
            if (cell.IsSummary)
            {
                var font = FontResources.ClinicalNoDataFont;
                var color = ColorResources.StandardBlueText;
                var textAlignment = TextAlignment.Center;
                var text2ButtonLayoutParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
				                                { TopMargin = ClinicalSummaryView.ClinicalSummaryNoDataInnerMargin };
                // Below puts the button under the message, separated by the no-data inner margin.
                text2ButtonLayoutParms.AddRule(LayoutRules.Below, _text1Label.Id);
                text2ButtonLayoutParms.AddRule(LayoutRules.CenterInParent);

				_text2Button = new Button(context);
                // The transparent background, together with the blue text, makes the button read
                // as a text link.
                _text2Button.SetBackgroundColor(Color.Transparent.ToAndroid());
                _text2Button.Text = "Go to detailed view for more";
                _text2Button.SetTextColor(color.ToAndroid());
                _text2Button.Typeface = font.ToTypeface();
                // The size is applied in dip units, using the scaled value derived from the font
                // resource.
                _text2Button.SetTextSize(ComplexUnitType.Dip, FontExtensions.ToScaledPixel(font));
                _text2Button.TextAlignment = textAlignment;
                _text2Button.LayoutParameters = text2ButtonLayoutParms;
                _text2Button.Click += _text2Button_Click;
				_centerContainer.AddView(_text2Button);
			}

            // Height is fixed per mode rather than WrapContent, so the placeholder keeps a
            // constant size whatever the text measures.
            LayoutParameters = new AbsoluteLayout.LayoutParams(cellWidth,
                                                               cell.IsSummary ? ClinicalSummaryView.SummaryEmptyCategoryHeight : ClinicalSummaryView.ExpandedEmptyCategoryHeight,
                                                               0, 0);
        }

        void _text2Button_Click(object sender, System.EventArgs e)
        {
			// Delegates to the model; the cell itself does no navigation.
			Model.ShowExpandedView();
        }
    }
}
