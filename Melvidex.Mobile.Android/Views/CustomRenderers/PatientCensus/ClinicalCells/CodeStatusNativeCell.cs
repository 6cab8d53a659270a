/*
 * Builds the native Android view for a code-status clinical cell: a header label, then a row of
 * four squares tinted with the category's section color, each holding an image, an optional cross
 * overlay and a caption below. The cell width comes from the model's column span, and box size and
 * left padding are derived from it. Placement relies on RelativeLayout rules that refer to
 * generated view ids, so each view gets its id before any later view refers to it.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Models.PatientCensus.ClinicalSummary;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus.ClinicalCells
{
	public sealed class CodeStatusNativeCell : BaseCell
	{
        /// <summary>
        /// One slot per box; the model's Image, IsCrossed and Text collections are read at indices
        /// 0 to 3 to match.
        /// </summary>
        readonly RelativeLayout[] _boxes = new RelativeLayout[4];
        readonly ImageView[] _images = new ImageView[4];
        readonly ImageView[] _crossedImages = new ImageView[4];
        readonly TextView[] _textLabels = new TextView[4];
        readonly TextView _headerLabel;

        ClinicalCellCodeStatus Model { get; set; }

        public CodeStatusNativeCell(Context context, ClinicalCell cell) : base(context)
        {        
            // The cast throws if the cell passed in is not a code-status cell.
            Model = (ClinicalCellCodeStatus)cell;

            // Column widths plus the inner margins between them, e.g. column width 100, margin 10,
            // span 4 gives 4*100 + 3*10 = 430.
            var width = ClinicalSummaryView.ClinicalSummaryColumnWidth(cell.IsSummary) * Model.ColumnSpan + 
                        (ClinicalSummaryView.ClinicalSummaryColumnInnerMargin * (Model.ColumnSpan - 1));

            _headerLabel = CreateGraphicHeaderView(context);
            _headerLabel.Text = Model.Header;
			var headerLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { TopMargin = InnerMargin };
            _headerLabel.LayoutParameters = headerLayoutParams;
            // The id must exist before the boxes add their Below rule against it.
            _headerLabel.Id = View.GenerateViewId();
            AddView(_headerLabel);

            // Integer division; with width 430 and box gap 6, (430 - 24) / 4 = 101.
            var boxSize = (width - Model.ColumnSpan * MarginBetweenBoxes) / 4;
            // Centers the row using the leftover space: (430 - 404 - 18) / 2 = 4.
            var borderLeftMargin = (width - 4 * boxSize - 3 * MarginBetweenBoxes) / 2;
            for (var i = 0; i < _boxes.Length; i++)
            {
                _boxes[i] = new RelativeLayout(context);
                var boxLayoutParms = new RelativeLayout.LayoutParams(boxSize, boxSize) { TopMargin = InnerMargin };
                boxLayoutParms.AddRule(LayoutRules.Below, _headerLabel.Id);
                if (i == 0)
                    boxLayoutParms.LeftMargin = borderLeftMargin;
                else
                {
                    boxLayoutParms.LeftMargin = MarginBetweenBoxes;
                    // Chains each box to the right of the previous one, whose id was assigned in
                    // the prior iteration.
                    boxLayoutParms.AddRule(LayoutRules.RightOf, _boxes[i - 1].Id);
                }
                _boxes[i].LayoutParameters = boxLayoutParms;
                _boxes[i].SetBackgroundColor(ClinicalSummaryView.GetSectionColor(Model.Category, ClinicalSummaryView.HeaderType.Section).ToAndroid());
                _boxes[i].Id = View.GenerateViewId();
                AddView(_boxes[i]);

                _images[i] = new ImageView(context);
                var borderedImageLayoutParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                borderedImageLayoutParms.SetMargins(ImageMargin, ImageMargin, ImageMargin, ImageMargin);
                borderedImageLayoutParms.AddRule(LayoutRules.CenterHorizontal);
                _images[i].LayoutParameters = borderedImageLayoutParms;
                _images[i].SetScaleType(ImageView.ScaleType.FitCenter);
                _images[i].SetImageResource(AndroidConverters.GetImageResourceId(context, Model.Image[i]));
                _boxes[i].AddView(_images[i]);

                _crossedImages[i] = new ImageView(context);
                // The cross view is always created but only attached and given an image when this
                // box is flagged as crossed.
                if (Model.IsCrossed[i])
                {
                    var crossedImageLayoutParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    crossedImageLayoutParms.SetMargins(ImageMargin, ImageMargin, ImageMargin, ImageMargin);
                    crossedImageLayoutParms.AddRule(LayoutRules.CenterHorizontal);
                    _crossedImages[i].LayoutParameters = crossedImageLayoutParms;
                    _crossedImages[i].SetScaleType(ImageView.ScaleType.FitCenter);
                    _crossedImages[i].SetImageResource(AndroidConverters.GetImageResourceId(context, "clinicalsummary_diabled_cross_lg"));
                    _boxes[i].AddView(_crossedImages[i]);
                }

                _textLabels[i] = CreateSubtitleView(context);
                _textLabels[i].Text = Model.Text[i];
                // Width equals the box so the caption wraps within its box's column.
                var textLayoutParms = new RelativeLayout.LayoutParams(boxSize, ViewGroup.LayoutParams.WrapContent) { TopMargin = InnerMargin };
                textLayoutParms.AddRule(LayoutRules.Below, _boxes[i].Id);
                textLayoutParms.AddRule(LayoutRules.AlignLeft, _boxes[i].Id);
                _textLabels[i].LayoutParameters = textLayoutParms;
                AddView(_textLabels[i]);
            }

            // Fixed width with content-driven height, positioned at the parent's origin.
            LayoutParameters = new AbsoluteLayout.LayoutParams(width, ViewGroup.LayoutParams.WrapContent, 0, 0);
        }
    }
}
