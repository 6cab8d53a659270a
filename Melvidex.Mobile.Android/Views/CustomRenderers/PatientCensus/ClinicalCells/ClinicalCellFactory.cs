/*
 * Builds the native Android views that draw clinical summary cells in the patient census.
 * CellViewFactory picks a cell class from the cell's ClinicalCellType, and that class's
 * constructor casts the shared ClinicalCell model to its own subtype. Each constructor then builds
 * a RelativeLayout tree: a category-coloured box holding an image, with centred text labels
 * stacked below it. It finishes by setting its own AbsoluteLayout parameters so the parent can
 * size it. BaseCell supplies the text-view helpers and the pixel sizes that every cell shares.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Melvidex.Mobile.Android.Services;
using Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus.ClinicalCells;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.PatientCensus.ClinicalSummary;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;
using Xamarin.Forms.Platform.Android;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus.ClinicalCells
{
    /// <summary>
    /// Entry point that turns a clinical cell model into its matching native view.
    /// </summary>
    public static class CellViewFactory
    {
        /// <summary>
        /// The returned view already has its layout parameters set, so the caller only adds it to
        /// an AbsoluteLayout parent.
        /// </summary>
        public static RelativeLayout CreateCellView(Context context, ClinicalCell cell)
        {
            switch (cell.ClinicalCellType)
            {
                case ClinicalCellType.BasicCircle:
                    return new BasicCircleNativeCell(context, cell);
                case ClinicalCellType.Graphic:
                    return new GraphicNativeCell(context, cell);
                case ClinicalCellType.History:
                    return new HistoryNativeCell(context, cell);
                case ClinicalCellType.OrderSummary:
                    return new OrderSummaryNativeCell(context, cell);
                case ClinicalCellType.OrderFull:
                    return new OrderFullNativeCell(context, cell);
                case ClinicalCellType.Note:
                    return new NoteNativeCell(context, cell);
                // RestoreAbility cells reuse the basic circle view, so their model must also be a
                // ClinicalCellBasicCircle or the cast in that constructor throws.
                case ClinicalCellType.RestoreAbility:
                    return new BasicCircleNativeCell(context, cell);
                case ClinicalCellType.CodeStatus:
                    return new CodeStatusNativeCell(context, cell);
                case ClinicalCellType.NoData:
                    return new NoDataNativeCell(context, cell);
                // A cell type with no case here throws rather than rendering nothing; a new
                // ClinicalCellType needs a case added before it can be shown.
                default:
                    throw new ArgumentOutOfRangeException(nameof(cell));
            }
        }

        public static Random _r = new Random();
    }

    /// <summary>
    /// Common base for the native cells, holding text-view factories and layout sizes in pixels
    /// shared by all subclasses.
    /// </summary>
    public class BaseCell : RelativeLayout
    {
        #region Fields

        private bool _disposed;

        #endregion
        #region Constructor, Protected & Private Methods

        /// <summary>
        /// Builds a TextView from a Xamarin.Forms font and colour by converting both to their
        /// Android equivalents.
        /// </summary>
        protected static TextView CreateTextView(Context context, Xamarin.Forms.Font font, Xamarin.Forms.Color fontColor, TextAlignment textAlignment)
        {
            var result = new TextView(context)
            {
                Typeface = font.ToTypeface(),
                TextAlignment = textAlignment,
            };
            // The size from ToScaledPixel is applied in dip units, so text scales with screen
            // density.
            result.SetTextSize(ComplexUnitType.Dip, font.ToScaledPixel());
            result.SetTextColor(fontColor.ToAndroid());
            return result;
        }

        /// <summary>
        /// Centred grey label used for the caption under a cell's box; both TextAlignment and
        /// Gravity are set so the text centres within the full-width label.
        /// </summary>
        protected static TextView CreateSubtitleView(Context context)
        {
            var font = FontResources.ClinicalCellFont;
            var fontColor = ColorResources.LighterGreyText;
            var ta = TextAlignment.Center;
            var tv = CreateTextView(context, font, fontColor, ta);
            tv.Gravity = GravityFlags.CenterHorizontal;
            return tv;
        }

        /// <summary>
        /// Same centred grey styling as the subtitle but with the timestamp font, for the line
        /// under the caption.
        /// </summary>
        protected static TextView CreateSubtitleTimestampView(Context context)
        {
            var font = FontResources.ClinicalCellTimestampFont;
            var fontColor = ColorResources.LighterGreyText;
            var ta = TextAlignment.Center;
            var tv = CreateTextView(context, font, fontColor, ta);
            tv.Gravity = GravityFlags.CenterHorizontal;
            return tv;
        }

        /// <summary>
        /// Start-aligned grey text for free-text cells.
        /// </summary>
        protected static TextView CreateTextCellView(Context context)
        {
            var font = FontResources.ClinicalTextCellFont;
            var fontColor = ColorResources.LighterGreyText;
            var ta = TextAlignment.ViewStart;
            return CreateTextView(context, font, fontColor, ta);
        }

        /// <summary>
        /// Start-aligned white text in the order header font.
        /// </summary>
        protected static TextView CreateOrderCellView(Context context)
        {
            var font = FontResources.ClinicalOrderHeaderFont;
            var fontColor = ColorResources.White;
            var ta = TextAlignment.ViewStart;
            return CreateTextView(context, font, fontColor, ta);
        }

        /// <summary>
        /// Start-aligned dark text in the italic text-cell font.
        /// </summary>
        protected static TextView CreateItalicTextCellView(Context context)
        {
            var font = FontResources.ClinicalItalicTextCellFont;
            var fontColor = ColorResources.DarkText;
            var ta = TextAlignment.ViewStart;
            return CreateTextView(context, font, fontColor, ta);
        }

        /// <summary>
        /// Centred grey header text in the graphic header font.
        /// </summary>
        protected static TextView CreateGraphicHeaderView(Context context)
        {
            var font = FontResources.ClinicalGraphicHeaderFont;
            var fontColor = ColorResources.LighterGreyText;
            var ta = TextAlignment.Center;
            var tv = CreateTextView(context, font, fontColor, ta);
            tv.Gravity = GravityFlags.CenterHorizontal;
            return tv;
        }

        public BaseCell(Context context)
            : base(context)
        { }

        #endregion

        #region Overrides
        /// <summary>
        /// Records disposal before passing it on to the Android base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _disposed = true;
            base.Dispose(disposing);
        }
        #endregion

        #region Static

        /// <summary>
        /// These statics are initialised in textual order, so each one must stay below the values
        /// it reads.
        /// </summary>
        protected static int OrderHeaderLabelMargin = AndroidConverters.ConvertDPToPixels(8);
        protected static int OrderHeaderImageMargin = AndroidConverters.ConvertDPToPixels(3);
        protected static int OrderHeaderImageWidth = AndroidConverters.ConvertDPToPixels(30);
        protected static int TextLeftMargin = AndroidConverters.ConvertDPToPixels(5);
        protected static int CircleWidthHeight = ClinicalSummaryView.ClinicalSummaryBasicCircleHeight;
        protected static int InnerMargin = AndroidConverters.ConvertDPToPixels(5);
        /// <summary>
        /// The box fits inside the circle area with InnerMargin taken off each side. For example, a
        /// 70 px circle and a 10 px margin give a 50 px box.
        /// </summary>
        protected static int BoxWidthHeight = CircleWidthHeight - (2 * InnerMargin);
        protected static int GraphHeight = ClinicalSummaryView.ClinicalSummaryGraphHeight;
        protected static int MarginBetweenBoxes = AndroidConverters.ConvertDPToPixels(5);
        protected static int ImageMargin = AndroidConverters.ConvertDPToPixels(5);

        #endregion
    }

    /// <summary>
    /// Cell showing a coloured box with a remote image, a caption and a timestamp. It can also show
    /// a graph image that spans the following columns.
    /// </summary>
    public sealed class BasicCircleNativeCell : BaseCell
    {
        #region Fields

        /// <summary>
        /// Resolved through DependencyService on every read; the service below uses it again on
        /// each access.
        /// </summary>
        protected IContainer MelvidexContainer => Xamarin.Forms.DependencyService.Get<IContainer>();

        readonly RelativeLayout _circleWrapper;
        readonly RelativeLayout _box;
        readonly ImageViewRemote _image;
        readonly ImageViewRemote _graphImage;
        readonly TextView _textLabel;
        readonly TextView _timestampLabel;

        private ClinicalCellBasicCircle Model { get; set; }

        #endregion

        #region Protected & Private Methods

        /// <summary>
        /// Casts the resolved IImageLoaderService to the Android implementation, so a different
        /// registered implementation would throw here.
        /// </summary>
        protected Services.ImageLoaderService ImageLoaderService => (Services.ImageLoaderService)MelvidexContainer.Resolve<Melvidex.Mobile.Contracts.IImageLoaderService>();

        /// <summary>
        /// Builds the view tree in order. Each label is positioned relative to the Id of the view
        /// above it, so the box and caption must get their Ids before the rules that point at them.
        /// </summary>
        public BasicCircleNativeCell(Context context, ClinicalCell cell)
            : base(context)
        {
            // Throws InvalidCastException if the factory passes a cell of another model type.
            Model = (ClinicalCellBasicCircle)cell;

            // One column's width, which depends on whether the cell is shown in summary mode; the
            // wrapper and the no-graph cell both use it.
            var chartWidth = ClinicalSummaryView.ClinicalSummaryColumnWidth(cell.IsSummary);

            // The wrapper keeps box and labels within the first column, so the graph image can sit
            // beside it inside the same cell.
            _circleWrapper = new RelativeLayout(context);
            var circleLayoutParams = new RelativeLayout.LayoutParams(chartWidth, ViewGroup.LayoutParams.WrapContent);
            _circleWrapper.LayoutParameters = circleLayoutParams;

            AddView(_circleWrapper);

            // Square box centred horizontally, coloured by the model's category using the dark
            // header colour.
            _box = new RelativeLayout(context);
            var boxLayoutParams = new RelativeLayout.LayoutParams(BoxWidthHeight, BoxWidthHeight);
            boxLayoutParams.TopMargin = InnerMargin;
            boxLayoutParams.AddRule(LayoutRules.CenterHorizontal);
            _box.LayoutParameters = boxLayoutParams;
            _box.SetBackgroundColor(ClinicalSummaryView.GetSectionColor(Model.Category, ClinicalSummaryView.HeaderType.DarkHeader).ToAndroid());
            // A generated Id is needed so the caption can be placed Below the box.
            _box.Id = View.GenerateViewId();
            _circleWrapper.AddView(_box);

            // The image fills the box minus ImageMargin on every side and is scaled to fit without
            // cropping.
            _image = new ImageViewRemote(context);
            var imageLayoutParams = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            imageLayoutParams.SetMargins(ImageMargin, ImageMargin, ImageMargin, ImageMargin);
            imageLayoutParams.AddRule(LayoutRules.CenterHorizontal);
            _image.LayoutParameters = imageLayoutParams;
            _image.SetScaleType(ImageView.ScaleType.FitCenter);
            _box.AddView(_image);

            // The caption spans the wrapper's width and is placed InnerMargin below the box.
            _textLabel = CreateSubtitleView(context);
            _textLabel.Text = Model.Text;

            var textLabelLayoutParams = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            // Below rules resolve only between siblings, which is why the caption is added to the
            // same wrapper as the box.
            textLabelLayoutParams.AddRule(LayoutRules.Below, _box.Id);
            textLabelLayoutParams.TopMargin = InnerMargin;
            _textLabel.LayoutParameters = textLabelLayoutParams;
            _textLabel.Id = View.GenerateViewId();
            _circleWrapper.AddView(_textLabel);


            // The timestamp line is chained below the caption using the caption's generated Id.
            _timestampLabel = CreateSubtitleTimestampView(context);
            _timestampLabel.Text = Model.TimeStampString;

            var timestampLabelLayoutParams = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            // Places the timestamp under the caption rather than overlapping it at the top of the
            // wrapper.
            timestampLabelLayoutParams.AddRule(LayoutRules.Below, _textLabel.Id);
            timestampLabelLayoutParams.TopMargin = InnerMargin;
            _timestampLabel.LayoutParameters = timestampLabelLayoutParams;
            _circleWrapper.AddView(_timestampLabel);

            // With a graph, the cell widens to cover the extra columns; without one it stays a
            // single column wide.
            if (Model.HasGraph)
            {
                // The first column holds the circle, so the graph takes the remaining ColumnSpan
                // minus one columns plus the margins between them. For example, ColumnSpan 3 with
                // 100 px columns and a 10 px margin gives 2 columns, so the width is 100×2 + 10×1
                // = 210.
                var columnSpan = Model.ColumnSpan - 1;
                var graphWidth = ((ClinicalSummaryView.ClinicalSummaryColumnWidth(cell.IsSummary) * columnSpan) + (ClinicalSummaryView.ClinicalSummaryColumnInnerMargin * (columnSpan - 1)));

                _graphImage = new ImageViewRemote(context);
                var graphImageLayoutParams = new RelativeLayout.LayoutParams(graphWidth, GraphHeight);
                // Starts the graph just past the first column and one inner margin, to the right
                // of the wrapper.
                graphImageLayoutParams.LeftMargin = chartWidth + ClinicalSummaryView.ClinicalSummaryColumnInnerMargin;
                _graphImage.LayoutParameters = graphImageLayoutParams;
                _graphImage.SetScaleType(ImageView.ScaleType.Center);
                AddView(_graphImage);

                // The total width is column plus margin plus graph; in the example above that is
                // 100 + 10 + 210 = 320 px. The position is 0,0 within the parent's coordinates.
                this.LayoutParameters = new AbsoluteLayout.LayoutParams(
                    chartWidth + ClinicalSummaryView.ClinicalSummaryColumnInnerMargin + graphWidth,
                    ViewGroup.LayoutParams.WrapContent,
                    0,
                    0
                );
            }
            else
            {
                // Without a graph the cell is exactly one column wide.
                this.LayoutParameters = new AbsoluteLayout.LayoutParams(
                    chartWidth,
                    ViewGroup.LayoutParams.WrapContent,
                    0,
                    0
                );
            }

            // Images are fetched only when a URL is present; the load call is not awaited here, so
            // the constructor does not wait for it.
            if (Model.ImageURL != null)
            {
                ImageLoaderService.LoadImageAsync(Model.ImageURL, _image, 2131165406);
            }
            // _graphImage exists only when HasGraph was true, so a GraphURL without HasGraph is
            // ignored.
            if (Model.GraphURL != null && _graphImage != null)
            {
                ImageLoaderService.LoadImageAsync(Model.GraphURL, _graphImage, 2131165407);
            }
        }

        #endregion
    }

    /// <summary>
    /// Cell showing a category-coloured box with a local image resource and a caption, always one
    /// column wide.
    /// </summary>
    public sealed class GraphicNativeCell : BaseCell
    {
        #region Fields
        readonly RelativeLayout _box;
        readonly ImageView _image;
        readonly TextView _textLabel;

        private ClinicalCellGraphic Model { get; set; }

        #endregion

        #region Constructor, Protected & Private Methods

        /// <summary>
        /// Unlike the basic circle cell, this one adds the box and caption directly to itself, with
        /// no wrapper and no timestamp.
        /// </summary>
        public GraphicNativeCell(Context context, ClinicalCell cell)
            : base(context)
        {
            Model = (ClinicalCellGraphic)cell;

            // Used only for the final cell width.
            var chartWidth = ClinicalSummaryView.ClinicalSummaryColumnWidth(cell.IsSummary);

            // The same box geometry and colouring as the basic circle cell, so the two cell kinds
            // line up in a row.
            _box = new RelativeLayout(context);
            var boxLayoutParams = new RelativeLayout.LayoutParams(BoxWidthHeight, BoxWidthHeight);
            boxLayoutParams.TopMargin = InnerMargin;
            boxLayoutParams.AddRule(LayoutRules.CenterHorizontal);
            _box.LayoutParameters = boxLayoutParams;
            _box.SetBackgroundColor(ClinicalSummaryView.GetSectionColor(Model.Category, ClinicalSummaryView.HeaderType.DarkHeader).ToAndroid());
            _box.Id = View.GenerateViewId();
            AddView(_box);

            _image = new ImageView(context);
            var imageLayoutParams = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            imageLayoutParams.SetMargins(ImageMargin, ImageMargin, ImageMargin, ImageMargin);
            imageLayoutParams.AddRule(LayoutRules.CenterHorizontal);
            _image.LayoutParameters = imageLayoutParams;
            _image.SetScaleType(ImageView.ScaleType.FitCenter);
            // The image is resolved by name from the app's resources at construction, so no
            // asynchronous load happens.
            _image.SetImageResource(AndroidConverters.GetImageResourceId(context, Model.Image));
            _box.AddView(_image);

            // The caption is placed Below the box using the box's generated Id, spanning the full
            // cell width.
            _textLabel = CreateSubtitleView(context);
            _textLabel.Text = Model.Text;

            var textLabelLayoutParams = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            textLabelLayoutParams.AddRule(LayoutRules.Below, _box.Id);
            textLabelLayoutParams.TopMargin = InnerMargin;
            _textLabel.LayoutParameters = textLabelLayoutParams;
            AddView(_textLabel);

            // The cell is one column wide and sized to its content in height, at 0,0 in the
            // parent's coordinates.
            this.LayoutParameters = new AbsoluteLayout.LayoutParams(
                chartWidth,
                ViewGroup.LayoutParams.WrapContent,
                0,
                0
            );
        }
    
        #endregion

    }
}
