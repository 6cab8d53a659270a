/*
 * Builds the compact order cell used in the summary grid. It holds only the colored header box,
 * with an optional icon and the order title, and no text or timestamp. The box is given the full
 * span width explicitly, the sum of all column widths and the gaps between them. The cell uses the
 * same width, so box and cell line up exactly.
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
	public sealed class OrderSummaryNativeCell : BaseCell
    {
        readonly RelativeLayout _box;
        readonly ImageView _image;
        readonly TextView _titleLabel;

        ClinicalCellOrderSummary Model { get; set; }

        public OrderSummaryNativeCell(Context context, ClinicalCell cell) : base(context)
        {
            Model = (ClinicalCellOrderSummary)cell;

            var columnCount = ClinicalSummaryView.ClinicalSummaryColumnCount(cell.IsSummary);
            // No text margin is subtracted because the box covers the whole span. For example, 2
            // columns of 150 with a 10 gap give 310.
            var width = columnCount * ClinicalSummaryView.ClinicalSummaryColumnWidth(cell.IsSummary) + 
                        (columnCount - 1) * ClinicalSummaryView.ClinicalSummaryColumnInnerMargin;

            _box = new RelativeLayout(context);
            var boxLayoutParms = new RelativeLayout.LayoutParams(width, ViewGroup.LayoutParams.WrapContent) { TopMargin = InnerMargin };
            _box.LayoutParameters = boxLayoutParms;
            // The band color follows the model's category through the Section header type.
            _box.SetBackgroundColor(ClinicalSummaryView.GetSectionColor(Model.Category, ClinicalSummaryView.HeaderType.Section).ToAndroid());
            _box.Id = View.GenerateViewId();
            AddView(_box);

            _image = new ImageView(context);
            var imageLayoutParms = new RelativeLayout.LayoutParams(OrderHeaderImageWidth, OrderHeaderImageWidth);
            imageLayoutParms.AddRule(LayoutRules.AlignParentLeft);
            imageLayoutParms.SetMargins(OrderHeaderImageMargin, OrderHeaderImageMargin, OrderHeaderImageMargin, OrderHeaderImageMargin);
            _image.LayoutParameters = imageLayoutParms;
            _image.SetScaleType(ImageView.ScaleType.FitCenter);
            // A null image leaves the fixed-size slot empty, so the title stays in place.
            if (Model.Image != null)
                _image.SetImageResource(AndroidConverters.GetImageResourceId(context, Model.Image));
            _image.Id = View.GenerateViewId();
            _box.AddView(_image);

            _titleLabel = CreateOrderCellView(context);
            _titleLabel.Text = Model.Title;
            // The title's height matches the box rather than wrapping, unlike the full order cell.
            var titleLabelLayoutParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
            titleLabelLayoutParms.AddRule(LayoutRules.RightOf, _image.Id);
            titleLabelLayoutParms.SetMargins(OrderHeaderLabelMargin, OrderHeaderLabelMargin, OrderHeaderLabelMargin, OrderHeaderLabelMargin);
            _titleLabel.LayoutParameters = titleLabelLayoutParms;
            _box.AddView(_titleLabel);

            // The cell's width equals the box width, and its height wraps the box plus its top
            // margin.
            LayoutParameters = new AbsoluteLayout.LayoutParams(width, ViewGroup.LayoutParams.WrapContent, 0, 0);
        }
    }
}
