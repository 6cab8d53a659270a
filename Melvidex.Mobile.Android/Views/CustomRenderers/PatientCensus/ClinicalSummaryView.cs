/*
 * Draws the Android side of a clinical summary screen: a renderer that stacks one colored, titled
 * page per category in a vertical scroll view with a page-indicator bar on the right, and an
 * expanded view that shows a single category's cells. Both build their pages through
 * InnerPageView, which holds a header, an expand button and an absolute-positioned container of
 * subcategory holders packed into rows. Data flows from the view model's cell dictionaries into
 * the pages. Clearing a first-setup flag and requesting a layout then makes the next OnLayout
 * measure and position every page. Expand buttons raise RequestExpandedView, which the renderer
 * turns into a call on the Forms element, and the expanded view's own button asks its parent pager
 * to close it. Scrolling the summary updates which page the bar marks and, for pages taller than
 * the viewport, how far through that page the user is.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Melvidex.Mobile.Models.PatientCensus.ClinicalSummary;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using static Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus.InnerPageView;
using WelneRa.Api.Contract.Enums;
using Color = Xamarin.Forms.Color;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus
{
    /// <summary>
    /// Shows one category on its own: a header with the title and a closing button, over a scroll
    /// view holding a single non-summary InnerPageView whose cells come from the view model's
    /// ExpandedCellDict rather than the summary dictionary.
    /// </summary>
    public sealed class ClinicalSummaryExpandedView : RelativeLayout
    {
        /// <summary>
        /// Pager renderer that supplies the element's view model and handles closing.
        /// </summary>
        private ClinicalViewPagerRenderer _parent;
        private ClinicalSummaryCategoryTypeDto _category;

        private readonly InnerPageView _innerPageView;
        /// <summary>
        /// False until the first OnLayout after data is added has sized the scroll view and laid
        /// out the page; AddAndLayoutInnerData clears it so the next pass redoes that work.
        /// </summary>
        private bool _firstSetup;

        public RelativeLayout Header { get; set; }
        public TextView HeaderLabel { get; set; }
        public ImageView ExpandButton { get; set; }
        public ScrollView ScrollView { get; set; }
        public LinearLayout ScrollViewLinearLayout { get; set; }

        public ClinicalSummaryExpandedView(Context context, ClinicalSummaryCategoryTypeDto category, ClinicalViewPagerRenderer parent) : base(context)
        {
            _parent = parent;
            _category = category;

            this.SetBackgroundColor(Color.White.ToAndroid());

            Header = new RelativeLayout(Context);
            Header.SetBackgroundColor(ClinicalSummaryView.GetSectionColor(category, ClinicalSummaryView.HeaderType.secondary).ToAndroid());
            // The generated id lets the scroll view be placed with a Below rule against the
            // header.
            Header.Id = View.GenerateViewId();
            AddView(Header, new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ClinicalSummaryView.HeaderHeight));

            HeaderLabel = new TextView(Context)
            {
                Text = ClinicalSummaryView.GetPageTitle(category),
            };
            HeaderLabel.SetTextColor(Color.White.ToAndroid());
            HeaderLabel.SetTypeface(FontResources.ClinicalHeaderFont.ToTypeface(), global::Android.Graphics.TypefaceStyle.Bold);

            var headerLabelLayoutParams = new RelativeLayout.LayoutParams(
                ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.WrapContent);
            headerLabelLayoutParams.AddRule(LayoutRules.CenterInParent);
            Header.AddView(HeaderLabel, headerLabelLayoutParams);

            var imageNameCollapsed = ClinicalSummaryView.GetExpandButtonImageName(category, false);
            var imageNameExpanded = ClinicalSummaryView.GetExpandButtonImageName(category, true);

            ExpandButton = new ImageView(Context);
            ExpandButton.SetScaleType(ImageView.ScaleType.Center);

            // The state list picks the first entry whose states match, and the empty set matches
            // any state, so the pressed image has to be added first or it would never show.
            var stateList = new global::Android.Graphics.Drawables.StateListDrawable();
            var imageDrawableNormal = AndroidConverters.GetImageDrawable(Context, imageNameCollapsed);
            var imageDrawablePressed = AndroidConverters.GetImageDrawable(Context, imageNameExpanded);

            stateList.AddState(View.PressedEnabledStateSet.ToArray(), imageDrawablePressed);
            stateList.AddState(View.EmptyStateSet.ToArray(), imageDrawableNormal);
            ExpandButton.SetImageDrawable(stateList);

            ExpandButton.Click += ExpandButton_Click;
            RelativeLayout.LayoutParams expandButtonLayoutParams = new RelativeLayout.LayoutParams(ClinicalSummaryView.ExpandButtonWidth, ClinicalSummaryView.HeaderHeight);
            expandButtonLayoutParams.AddRule(LayoutRules.AlignParentRight);
            Header.AddView(ExpandButton, expandButtonLayoutParams);

            // Fills the space under the header; OnLayout later overwrites its height and width
            // with this view's full size.
            ScrollView = new ScrollView(context);
            var scrollViewLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            scrollViewLayoutParams.AddRule(LayoutRules.Below, Header.Id);
            ScrollView.LayoutParameters = scrollViewLayoutParams;

            this.AddView(ScrollView);

            ScrollViewLinearLayout = new LinearLayout(context);
            // FrameLayout parameters because ScrollView is a FrameLayout and lays out its single
            // child with them.
            var LinearLayoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            ScrollViewLinearLayout.LayoutParameters = LinearLayoutParams;

            ScrollView.AddView(ScrollViewLinearLayout);

            // Non-summary mode keeps the page's own header hidden and unattached, since this view
            // draws its own. No handler is attached to the page's RequestExpandedView here, so a
            // tap on a no-data cell raises nothing.
            _innerPageView = new InnerPageView(context, false, _category, 0);
            ScrollViewLinearLayout.AddView(_innerPageView.BaseView);

            AddAndLayoutInnerData();
        }

        /// <summary>
        /// Fills the single page from ExpandedCellDict, which must contain this category as a key
        /// or the indexer throws. Any earlier placeholder is removed first, subcategories with no
        /// cells are skipped, and when no holders remain one no-data placeholder is added so the
        /// page is never blank.
        /// </summary>
        private void AddAndLayoutInnerData()
        {
            var subCategories = _parent.Element.ViewModel.ExpandedCellDict[_category];
            _innerPageView.RemoveEmptySubCategory();

            foreach (ClinicalSubCategory subCategory in subCategories)
            {
                if (subCategory.InnerCells.Count > 0)
                {
                    _innerPageView.AddSubCategory(subCategory);
                }
            }

            if(_innerPageView.SubCategoryViewHolders.Count == 0)
            {
                _innerPageView.AddEmptySubCategory(_category);
            }

            // Clearing the flag and requesting layout makes OnLayout size the scroll view and run
            // LayoutView once the new holders exist.
            _firstSetup = false;
            RequestLayout();
        }

        private void ExpandButton_Click(object sender, EventArgs e)
        {
            // Closing is delegated to the parent pager renderer.
            _parent.CloseExpandedView();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Runs only on the first pass after data changes; later layouts keep the sizes set
            // here.
            if (!_firstSetup)
            {
                // Sizes the scroll view to this view's full bounds, e.g. l=0, t=0, r=1080, b=1920
                // gives 1080 wide by 1920 high.
                ScrollView.LayoutParameters.Height = b - t;
                ScrollView.LayoutParameters.Width = r - l;
                LayoutView();
                _firstSetup = true;
            }

        }

        private void LayoutView()
        {
            _innerPageView.LayoutView();
        }

    }

    /// <summary>
    /// Xamarin.Forms renderer for ClinicalSummaryView: a grey RelativeLayout holding the vertical
    /// page scroll view and, drawn over it at the top right, the scroll bar view.
    /// </summary>
    public class ClinicalSummaryRenderer : ViewRenderer<ClinicalSummaryView, RelativeLayout>
    {
        private ScrollView _scrollView;
        private LinearLayout _scrollViewLinearLayout;

        /// <summary>
        /// One page per view-model category, in category order, so list index equals category index
        /// and InnerPageView.Index.
        /// </summary>
        private List<InnerPageView> _innerPageViews;
        private ClinicalScrollBarView _scrollBarView;

        /// <summary>
        /// Height of the last page plus its top margin, used to size the trailing spacer so the
        /// last page can be scrolled up to the top.
        /// </summary>
        private int _lastHeight;
        private bool _firstSetup;
        /// <summary>
        /// Zero-width spacer after the last page whose height OnLayout adjusts.
        /// </summary>
        private View _emptyView;
        /// <summary>
        /// Set on disposal so data-loaded events that arrive afterwards are ignored.
        /// </summary>
        private bool _disposed;

        #region ViewRendererOverrides

        /// <summary>
        /// Builds only when a new element arrives. The view model's categories must already be
        /// known, because SetupView creates one page per category and sizes the scroll bar from
        /// their count.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<ClinicalSummaryView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                var nativeControl = new RelativeLayout(Context);
                var layoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                nativeControl.LayoutParameters = layoutParams;
                nativeControl.SetBackgroundColor(ColorResources.GreyBackgroundColor.ToAndroid());

                SetNativeControl(nativeControl);
                SetupView();
                Element.ViewModel.OnDataLoaded += Element_ViewModel_OnDataLoaded;

                // Fills the pages with whatever data is present now; later loads come through
                // Element_ViewModel_OnDataLoaded.
                AddAndLayoutInnerData();
            }
        }

        private void SetupView()
        {
            _scrollView = new ScrollView(Context)
            {
                HorizontalScrollBarEnabled = false,
                VerticalScrollBarEnabled = false
            };
            // Drives the page indicator; see _scrollView_ScrollChange.
            _scrollView.ScrollChange += _scrollView_ScrollChange;

            Control.AddView(_scrollView, new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

            _scrollViewLinearLayout = new LinearLayout(Context)
            {
                Orientation = global::Android.Widget.Orientation.Vertical,
            };

            // Added after the scroll view, so it is drawn above it; its height holds one dot
            // section per category, e.g. 6 categories give 6 times ScrollBarDotSectionHeight.
            _scrollBarView = new ClinicalScrollBarView(Context, this);
            var scrollBarLayoutParams = new RelativeLayout.LayoutParams(ClinicalSummaryView.ScrollBarButtonWidth, ClinicalSummaryView.ScrollBarDotSectionHeight * Element.ViewModel.ClinicalSummaryCategories.Count);
            scrollBarLayoutParams.AddRule(LayoutRules.AlignParentRight);
            scrollBarLayoutParams.AddRule(LayoutRules.AlignParentTop);
            _scrollBarView.LayoutParameters = scrollBarLayoutParams;
            _scrollBarView.SetCurrentPage(0, false);
            Control.AddView(_scrollBarView);

            _innerPageViews = new List<InnerPageView>();
            for (int i = 0; i < Element.ViewModel.ClinicalSummaryCategories.Count; i++)
            {
                var category = Element.ViewModel.ClinicalSummaryCategories[i];
                var innerPage = new InnerPageView(Context, true, category, i);
                innerPage.RequestExpandedView += InnerPage_RequestExpandedView;
                _innerPageViews.Add(innerPage);
                _scrollViewLinearLayout.AddView(innerPage.BaseView);
            }

            // Bottom spacer; starts one margin high and is resized in OnLayout.
            _emptyView = new View(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, ClinicalSummaryView.SummaryTopBottomMargin)
            };
            _scrollViewLinearLayout.AddView(_emptyView);

            _scrollView.AddView(_scrollViewLinearLayout);
        }

        private void Element_ViewModel_OnDataLoaded(object sender, EventArgs e)
        {
            // Loads that finish after disposal must not touch released Android views.
            if(_disposed)
            {
                return;
            }

            AddAndLayoutInnerData();
            RequestLayout();
        }

        /// <summary>
        /// For each category, finds its page by Category (First throws if no page matches) and
        /// refills it from SummaryCellDict, which must hold every category as a key. Only an
        /// existing no-data placeholder is removed before adding; subcategories with no cells are
        /// skipped, and a page left with no holders gets a single placeholder.
        /// </summary>
        private void AddAndLayoutInnerData()
        {
            foreach (var category in Element.ViewModel.ClinicalSummaryCategories)
            {
                var innerPage = _innerPageViews.First(a => a.Category == category);
                innerPage.RemoveEmptySubCategory();

                foreach (ClinicalSubCategory subCategory in Element.ViewModel.SummaryCellDict[category])
                {
                    if (subCategory.InnerCells.Count > 0)
                    {
                        innerPage.AddSubCategory(subCategory);
                    }
                }

                if(innerPage.SubCategoryViewHolders.Count == 0)
                {
                    innerPage.AddEmptySubCategory(category);
                }
            }

            // Forces the next OnLayout to rerun the full page layout for the new holders.
            _firstSetup = false;
            RequestLayout();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            var height = b - t;
            var width = r - l;
            // Full page layout runs only once per data change; the spacer below is adjusted on
            // every pass.
            if (!_firstSetup)
            {
                LayoutView(width, height);
                _firstSetup = true;
            }
            // Sizes the spacer so the content from the last page's top margin down is one viewport
            // tall. Example: height 1000 and _lastHeight 620 give 380, and 620 plus 380 fills the
            // viewport so ScrollToContent can bring the last page to the top; when the last page
            // is taller than the viewport, only the margin is kept.
            var bumpHeight = _lastHeight > height ? ClinicalSummaryView.SummaryTopBottomMargin : height - _lastHeight;
            var lparams = _emptyView.LayoutParameters;
            lparams.Height = bumpHeight;
            _emptyView.LayoutParameters = lparams;
        }

        private void LayoutView(int width, int height)
        {
            int measuredHeight = 0;
            _lastHeight = 0;
            // Sums each page's height and top margin into measuredHeight; _lastHeight ends up
            // holding only the final page's share.
            foreach (var innerPage in _innerPageViews)
            {
                innerPage.LayoutView();
                measuredHeight += innerPage.BaseView.Height + ClinicalSummaryView.SummaryTopBottomMargin;
                _lastHeight = innerPage.BaseView.Height + ClinicalSummaryView.SummaryTopBottomMargin;
            }

            var bumpHeight = _lastHeight > height ? ClinicalSummaryView.SummaryTopBottomMargin : height - _lastHeight;
            // Content height is all pages plus the spacer, using the same rule as OnLayout.
            // Example: pages of 500 and 600 with margin 20 give 1140; with a viewport of 1000 the
            // bump is 1000 − 620 = 380, for 1520 in total.
            _scrollViewLinearLayout.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, measuredHeight + bumpHeight);
        }

        #endregion

        #region InnerPageViewListeners

        private void InnerPage_RequestExpandedView(object sender, EventArgs e)
        {
            // The sender's Index matches its position in ClinicalSummaryCategories because pages
            // were created in that order.
            var index = ((InnerPageView)sender).Index;
            Element.OnExpandClinicalSection(Element.ViewModel.ClinicalSummaryCategories[index]);
        }

        public void ScrollToContent(int index)
        {
            // Subtracts the margin so the page's top margin, not the page itself, lands at the
            // scroll origin.
            var y = _innerPageViews[index].BaseView.Top - ClinicalSummaryView.SummaryTopBottomMargin;
            _scrollView.SmoothScrollTo(0, y);
        }

        #endregion

        /// <summary>
        /// True when the page is taller than the visible scroll area, so the scroll bar is told to
        /// track progress within it.
        /// </summary>
        public bool UsingScroller(int index)
        {
            return _innerPageViews[index].BaseView.Height > _scrollView.Height;
        }

        /// <summary>
        /// Finds the page under the scroll position by adding page heights plus margins until the
        /// running total passes it. Example: heights 500 and 800 with margin 20 give bounds 520 and
        /// 1340, so scrollY 600 selects page 1; a position past every bound falls back to the last
        /// page.
        /// </summary>
        private void _scrollView_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            // WiggleRoom shifts the probe point down so a page counts as current slightly before
            // its top reaches the edge.
            var scrollY = _scrollView.ScrollY + ClinicalSummaryView.WiggleRoom;

            int currentIndex = _innerPageViews.Count - 1;

            var currentSum = 0;
            for (int i = 0; i < _innerPageViews.Count; i++)
            {
                var page = _innerPageViews[i];
                currentSum += page.BaseView.Height + ClinicalSummaryView.SummaryTopBottomMargin;

                if (scrollY < currentSum)
                {
                    currentIndex = i;
                    break;
                }
            }

            var currentInnerView = _innerPageViews[currentIndex];

            bool usingScroller = UsingScroller(currentIndex);
            _scrollBarView.SetCurrentPage(currentIndex, usingScroller);

            if (usingScroller)
            {
                var pos = scrollY - currentInnerView.BaseView.Top;

                // Fraction of the page scrolled past. Example: top 540, height 2000 and a scrollY
                // (with WiggleRoom) of 1040 give 500 / 2000 = 0.25.
                var percent = (float)pos / (float)currentInnerView.BaseView.Height;

                _scrollBarView.UpdateScrollerAtPercentage(percent);
            }

        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if(disposing)
            {
                _disposed = true;
            }
        }
    }

    /// <summary>
    /// Not a view itself: it builds and holds BaseView, a white RelativeLayout with an optional
    /// colored header and an absolute-positioned container in which LayoutView places subcategory
    /// holders in rows.
    /// </summary>
    public class InnerPageView
    {
        public ClinicalSummaryCategoryTypeDto Category { get; private set; }

        public RelativeLayout BaseView { get; set; }
        public RelativeLayout Header { get; set; }
        public TextView HeaderLabel { get; set; }
        public ExpandButtonView ExpandButton { get; set; }
        public AbsoluteLayout SubCategoryContainerView { get; set; }
        public List<SubCategoryViewHolder> SubCategoryViewHolders { get; set; }

        public event EventHandler RequestExpandedView;
        /// <summary>
        /// Raises RequestExpandedView only when a handler is attached.
        /// </summary>
        private void InvokeRequestExpandedView()
        {
            if(RequestExpandedView != null)
            {
                RequestExpandedView(this, EventArgs.Empty);
            }
        }

        private Context _context;
        /// <summary>
        /// Summary mode shows the header and offsets the container below it; the flag is also
        /// passed to every holder and to the column count and margin lookups.
        /// </summary>
        private bool _isSummary;

        /// <summary>
        /// Position given by the creator; the renderer uses it to look the category back up.
        /// </summary>
        public int Index { get; private set; }

        public InnerPageView(Context context, bool isSummary, ClinicalSummaryCategoryTypeDto category, int index)
        {
            _context = context;
            _isSummary = isSummary;
            Index = index;

            SubCategoryViewHolders = new List<SubCategoryViewHolder>(); //Save reference as these views are backing logic

            Category = category;

            BaseView = new RelativeLayout(context);
            BaseView.SetBackgroundColor(Color.White.ToAndroid());

            Header = new RelativeLayout(context);
            Header.SetBackgroundColor(ClinicalSummaryView.GetSectionColor(category, ClinicalSummaryView.HeaderType.secondary).ToAndroid());
            // The header is attached only in summary mode; otherwise its label and expand button
            // are built but never shown.
            Header.Visibility = isSummary ? ViewStates.Visible : ViewStates.Gone;
            if(isSummary)
            {
                BaseView.AddView(Header, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, isSummary ? ClinicalSummaryView.HeaderHeight : 0));
            }

            HeaderLabel = new TextView(context)
            {
                Text = ClinicalSummaryView.GetPageTitle(category),
            };
            HeaderLabel.SetTextColor(Color.White.ToAndroid());
            HeaderLabel.SetTypeface(FontResources.ClinicalHeaderFont.ToTypeface(), global::Android.Graphics.TypefaceStyle.Bold);

            var headerLabelLayoutParams = new RelativeLayout.LayoutParams(
                ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.WrapContent);
            headerLabelLayoutParams.AddRule(LayoutRules.CenterInParent);
            Header.AddView(HeaderLabel, headerLabelLayoutParams);

            ExpandButton = new ExpandButtonView(context, category, index);
            ExpandButton.Click += ExpandButton_Click;
            RelativeLayout.LayoutParams expandButtonLayoutParams = new RelativeLayout.LayoutParams(ClinicalSummaryView.ExpandButtonWidth, ClinicalSummaryView.HeaderHeight);
            expandButtonLayoutParams.AddRule(LayoutRules.AlignParentRight);
            Header.AddView(ExpandButton, expandButtonLayoutParams);

            SubCategoryContainerView = new AbsoluteLayout(context);
            // The container sits below the header height in summary mode and keeps an outer margin
            // at the bottom.
            var innerLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            {
                TopMargin = isSummary ? ClinicalSummaryView.HeaderHeight : 0,
                BottomMargin = ClinicalSummaryView.ClinicalSummarySubCategoryOuterMargin
            };

            BaseView.AddView(SubCategoryContainerView, innerLayoutParams);
        }

        private void ExpandButton_Click(object sender, EventArgs e)
        {
            InvokeRequestExpandedView();
        }

        public void AddSubCategory(ClinicalSubCategory subcategory)
        {
            // false marks a real subcategory, so RemoveEmptySubCategory leaves it in place.
            SubCategoryViewHolder subCategoryViewHolder = new SubCategoryViewHolder(_context, _isSummary, subcategory, false);
            SubCategoryViewHolders.Add(subCategoryViewHolder);
            SubCategoryContainerView.AddView(subCategoryViewHolder.BaseView);
        }

        public void AddEmptySubCategory(ClinicalSummaryCategoryTypeDto category)
        {
            // Placeholder subcategory holding one no-data cell; a tap on that cell is forwarded as
            // this page's own expand request.
            var subcategory = new ClinicalSubCategory(category);
            var emptyCell = new ClinicalCellNoData(category, _isSummary);
            emptyCell.RequestExpandedView += NoDataCell_RequestExpandedView;
            subcategory.InnerCells.Add(emptyCell);
            // true marks the holder as the placeholder that RemoveEmptySubCategory looks for.
            SubCategoryViewHolder subCategoryViewHolder = new SubCategoryViewHolder(_context, _isSummary, subcategory, true);
            SubCategoryViewHolders.Add(subCategoryViewHolder);
            SubCategoryContainerView.AddView(subCategoryViewHolder.BaseView);
        }

        private void NoDataCell_RequestExpandedView(object sender, EventArgs e)
        {
            InvokeRequestExpandedView();
        }

        public void RemoveEmptySubCategory()
        {
            // Removes only the first placeholder found, from both the list and the container, so
            // list and views stay in step.
            var empty = SubCategoryViewHolders.FirstOrDefault(a => a.IsEmpty == true);
            if (empty != null)
            {
                SubCategoryViewHolders.Remove(empty);
                SubCategoryContainerView.RemoveView(empty.BaseView);
            }
        }

        /// <summary>
        /// Lays out in three steps: measure each holder's column span, pack holders into rows, then
        /// stack the rows vertically and set the page's layout parameters.
        /// </summary>
        public void LayoutView()
        {
            foreach (var sub in SubCategoryViewHolders)
            {
                sub.MeasureColumnSpan();
            }

            // Greedy packing keeps holders in order: starting at i, the following holders join the
            // row while the total span fits the column count. Example: with 4 columns and spans 2,
            // 1, 3, 4, the rows are {2, 1}, {3} and {4}, with the first row's holders at columns 0
            // and 2; a holder as wide as the count or wider gets a row to itself.
            int rowCount = 0;
            for (int i = 0; i < SubCategoryViewHolders.Count; i++)
            {
                int span = SubCategoryViewHolders[i].ColumnSpan;
                int potentialAddition = i + 1;

                int columnCount = 1;
                while (span < ClinicalSummaryView.ClinicalSummaryColumnCount(_isSummary))
                {
                    if (potentialAddition >= SubCategoryViewHolders.Count)
                    {
                        break;
                    }

                    int nextSpan = SubCategoryViewHolders[potentialAddition].ColumnSpan;

                    if (nextSpan + span > ClinicalSummaryView.ClinicalSummaryColumnCount(_isSummary))
                    {
                        break;
                    }
                    else
                    {
                        span = span + nextSpan;
                        columnCount += 1;
                        potentialAddition += 1;
                    }
                }

                var column = 0;
                for (int j = i; j < i + columnCount; j++)
                {
                    var holder = SubCategoryViewHolders[j];
                    holder.Column = column;
                    holder.Row = rowCount;
                    column += holder.ColumnSpan;
                }

                rowCount += 1;
                // Skips the holders just placed; the loop's own increment then moves to the next
                // row's first holder.
                i += columnCount - 1;
            }

            // Rows were numbered 0, 1, 2 in list order, so a new row appears exactly when row
            // equals rowMaxHeights.Count, and its top is the previous top plus the previous row's
            // tallest height.
            int index = 0;
            int pos = 0;
            List<int> rowMaxHeights = new List<int>();
            foreach (var sub in SubCategoryViewHolders)
            {
                int row = SubCategoryViewHolders[index].Row;
                if (row >= rowMaxHeights.Count)
                {
                    rowMaxHeights.Add(-1);
                    if (row > 0)
                    {
                        pos += rowMaxHeights[row - 1];
                    }
                }

                sub.LayoutView(pos);
                // Height is read after the holder lays out at pos; a row's height is its tallest
                // holder plus the inner margin. Example: holders of 200 and 250 with margin 10
                // give a row of 260, so the next row starts 260 lower.
                rowMaxHeights[row] = Math.Max(sub.Height + ClinicalSummaryView.ClinicalSummaryColumnInnerMargin, rowMaxHeights[row]);

                index += 1;
            }

            // Both modes use LinearLayout parameters because BaseView sits in a LinearLayout
            // either way; the summary adds side margins and the top margin that the renderer's
            // height sums count.
            if(_isSummary)
            {
                var lParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                {
                    LeftMargin = ClinicalSummaryView.ClinicalSummaryLeftMargin(_isSummary),
                    RightMargin = ClinicalSummaryView.ClinicalSummaryRightMargin(_isSummary),
                    TopMargin = ClinicalSummaryView.SummaryTopBottomMargin,
                };
                BaseView.LayoutParameters = lParams;
            }
            else
            {
                var lParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                BaseView.LayoutParameters = lParams;
            }
        }

        /// <summary>
        /// Image button showing the expanded image while pressed and enabled and the collapsed
        /// image otherwise; the pressed state is added first because the empty state set matches
        /// any state.
        /// </summary>
        public class ExpandButtonView : ImageView
        {
            public ExpandButtonView(Context context, ClinicalSummaryCategoryTypeDto category, int index) : base(context)
            {
                var imageNameCollapsed = ClinicalSummaryView.GetExpandButtonImageName(category, false);
                var imageNameExpanded = ClinicalSummaryView.GetExpandButtonImageName(category, true);

                SetScaleType(ImageView.ScaleType.Center);

                var stateList = new global::Android.Graphics.Drawables.StateListDrawable();
                var imageDrawableNormal = AndroidConverters.GetImageDrawable(context, imageNameCollapsed);
                var imageDrawablePressed = AndroidConverters.GetImageDrawable(context, imageNameExpanded);

                stateList.AddState(View.PressedEnabledStateSet.ToArray(), imageDrawablePressed);
                stateList.AddState(View.EmptyStateSet.ToArray(), imageDrawableNormal);
                SetImageDrawable(stateList);

                // Stores the page index on the view.
                Tag = index;
            }
        }
    }
}
