/*
 * Builds the expanded cell for an order. A full-width colored header box holds an optional icon
 * and the order title, and the order's header, italic full text and timestamp are stacked below
 * it. The box color is the section color for the model's category. Each lower label is chained to
 * the one above through generated ids and Below rules. Unlike the plain text cells, the width
 * spans all grid columns without subtracting the left text margin, since the colored box runs edge
 * to edge.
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
	public sealed class OrderFullNativeCell : BaseCell
	{
        readonly RelativeLayout _box;
        readonly ImageView _image;
        readonly TextView _titleLabel;
        readonly TextView _headerLabel;
        readonly TextView _textLabel;
        readonly TextView _timestampLabel;

        ClinicalCellOrderFull Model { get; set; }

        public OrderFullNativeCell(Context context, ClinicalCell cell) : base(context)
        {
            Model = (ClinicalCellOrderFull)cell;

            var columnCount = ClinicalSummaryView.ClinicalSummaryColumnCount(cell.IsSummary);
            // No text margin is subtracted here. For example, 3 columns of 100 with gaps of 10
            // give 320, and the labels below apply their own left margin.
            var cellWidth = columnCount * ClinicalSummaryView.ClinicalSummaryColumnWidth(cell.IsSummary) +
                            (columnCount - 1) * ClinicalSummaryView.ClinicalSummaryColumnInnerMargin;

            _box = new RelativeLayout(context);
            // The box fills the cell's width and wraps its own height, offset from the top by the
            // inner margin.
            var boxLayoutParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { TopMargin = InnerMargin };
            _box.LayoutParameters = boxLayoutParms;
            // The color is looked up by the model's category with the Section header type, so the
            // band follows the order's category.
            _box.SetBackgroundColor(ClinicalSummaryView.GetSectionColor(Model.Category, ClinicalSummaryView.HeaderType.Section).ToAndroid());
            _box.Id = View.GenerateViewId();
            AddView(_box);

            _image = new ImageView(context);
            // A square icon slot of the order header image width, pinned to the box's left edge
            // with equal margins on all sides.
            var imageLayoutParms = new RelativeLayout.LayoutParams(OrderHeaderImageWidth, OrderHeaderImageWidth);
            imageLayoutParms.AddRule(LayoutRules.AlignParentLeft);
            imageLayoutParms.SetMargins(OrderHeaderImageMargin, OrderHeaderImageMargin, OrderHeaderImageMargin, OrderHeaderImageMargin);
            _image.LayoutParameters = imageLayoutParms;
            _image.SetScaleType(ImageView.ScaleType.FitCenter);
            // With no image the view stays empty but keeps its fixed-size slot, so the title's
            // position does not change.
            if (Model.Image != null)
                _image.SetImageResource(AndroidConverters.GetImageResourceId(context, Model.Image));
            _image.Id = View.GenerateViewId();
            _box.AddView(_image);

            _titleLabel = CreateOrderCellView(context);
            _titleLabel.Text = Model.Title;
            var titleLabelLayoutParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // RightOf needs the image's id, which is why that id is generated before the title
            // rule is built.
            titleLabelLayoutParms.AddRule(LayoutRules.RightOf, _image.Id);
            titleLabelLayoutParms.SetMargins(OrderHeaderLabelMargin, OrderHeaderLabelMargin, OrderHeaderLabelMargin, OrderHeaderLabelMargin);
            _titleLabel.LayoutParameters = titleLabelLayoutParms;
            _box.AddView(_titleLabel);

            _headerLabel = CreateTextCellView(context);
            _headerLabel.Text = Model.FullTextHeader;
            var headerLabelParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                                       { LeftMargin = TextLeftMargin, TopMargin = InnerMargin };
            // Anchoring to the box id puts the text labels under the colored header.
            headerLabelParms.AddRule(LayoutRules.Below, _box.Id);
            _headerLabel.LayoutParameters = headerLabelParms;
            _headerLabel.Id = View.GenerateViewId();
            AddView(_headerLabel);

		    _textLabel = CreateItalicTextCellView(context);
            _textLabel.Text = Model.FullText;
            var textLabelParms = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                                     { LeftMargin = TextLeftMargin, TopMargin = InnerMargin };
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
            // The timestamp closes the chain and needs no id of its own.
            AddView(_timestampLabel);

            // Height wraps the box and the three labels, so the full text decides the cell's
            // height.
            LayoutParameters = new AbsoluteLayout.LayoutParams(cellWidth, ViewGroup.LayoutParams.WrapContent, 0, 0);
		}
    }
}
