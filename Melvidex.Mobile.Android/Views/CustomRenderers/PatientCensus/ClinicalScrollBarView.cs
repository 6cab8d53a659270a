/*
 * Draws a vertical navigation rail for the clinical summary, with one row per category in the
 * parent renderer's view model. For each category, SetupPages stacks five absolutely positioned
 * children in the same row: an idle dot, a mini scroller frame with a sliding white dot, a
 * highlighted current dot, and a transparent button that asks the parent to scroll to that
 * section. SetCurrentPage only switches visibility. The selected row shows either the highlighted
 * dot or the scroller, and the other rows show their idle dot and stay tappable.
 * UpdateScrollerAtPercentage then slides the white dot within bounds computed once at setup, and
 * the first layout pass selects page 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;
using Xamarin.Forms.Platform.Android;
using WelneRa.Api.Contract.Enums;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus
{
    public class ClinicalScrollBarView : AbsoluteLayout
    {
        /// <summary>
        /// One entry per category, in the same order as ClinicalSummaryCategories, so CurrentPage
        /// and the button Tag values index straight into it.
        /// </summary>
        private readonly List<ScrollBarViews> _scrollBarViews;
        private int CurrentPage { get; set; }
        private ClinicalSummaryRenderer _parent;

        /// <summary>
        /// Remembered from the last SetCurrentPage call so UpdateScrollerAtPercentage knows whether
        /// the current row's white dot is on screen at all.
        /// </summary>
        private bool _currentPageUsesScroller;
        private bool _hasInitd;

        public ClinicalScrollBarView(Context context, ClinicalSummaryRenderer parent) : base(context)
        {
            _parent = parent;
            _scrollBarViews = new List<ScrollBarViews>();

            // Rows are built in the constructor, so the parent's Element and its ViewModel
            // categories must already be available when this view is created, and the row count is
            // fixed from then on.
            SetupPages();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Until the first layout every child is visible. The first pass selects page 0, asking
            // the parent whether that page needs the scroller, and later passes leave the
            // selection to SetCurrentPage.
            if (!_hasInitd)
            {
                SetCurrentPage(0, _parent.UsingScroller(0));
                _hasInitd = true;
            }
        }

        private void SetupPages()
        {
            for(var i = 0; i < _parent.Element.ViewModel.ClinicalSummaryCategories.Count; i++)
            {
                var scrollBarView = new ScrollBarViews();
                _scrollBarViews.Add(scrollBarView);

                //dot view
                var dotView = CreateDot(Context, _parent.Element.ViewModel.ClinicalSummaryCategories[i]);
                // Each row is ScrollBarDotSectionHeight tall and starts TopMargin below the top,
                // so row i begins at height * i + TopMargin. The idle dot and the current dot
                // share exactly this slot.
                dotView.LayoutParameters = new LayoutParams(ClinicalSummaryView.ScrollBarControlWidth, ClinicalSummaryView.ScrollBarDotSectionHeight, ClinicalSummaryView.ScrollBarLeftMargin, ClinicalSummaryView.ScrollBarDotSectionHeight * i + TopMargin);
                scrollBarView.DotView = dotView;
                AddView(scrollBarView.DotView);

                //scroller 
                var currentScrollerDots = CreateCurrentScroller(_parent.Element.ViewModel.ClinicalSummaryCategories[i]); //scroll and the dot to move on it
                var currentScrollView = currentScrollerDots.Item1;
                // Centres the taller scroller on row i. With a 30px row, a 40px scroller and a
                // 10px top margin, row 2 spans 70 to 100, and the scroller gets 60 - 5 + 10 = 65,
                // so it spans 65 to 105 around the same centre of 85.
                var currentScrollYMin = ClinicalSummaryView.ScrollBarDotSectionHeight * i - (MiniScrollViewHeight - ClinicalSummaryView.ScrollBarDotSectionHeight) / 2 + TopMargin;
                currentScrollView.LayoutParameters = new LayoutParams(ClinicalSummaryView.ScrollBarControlWidth, MiniScrollViewHeight, ClinicalSummaryView.ScrollBarLeftMargin, currentScrollYMin);
                scrollBarView.CurrentDotScrollView = currentScrollView;
                AddView(scrollBarView.CurrentDotScrollView);

                //scroller Dot
                var currentScrollViewDot = currentScrollerDots.Item2;
                
                // The white dot travels from 2dp inside the scroller's top down to 2dp inside its
                // bottom, less its own height. With the numbers above, a 10px dot and a 2px inset,
                // that is 67 to 65 + 40 - 10 - 2 = 93.
                scrollBarView.ScrollMinY = currentScrollYMin + AndroidConverters.ConvertDPToPixels(2);
                scrollBarView.ScrollMaxY = currentScrollYMin + MiniScrollViewHeight - WhiteDotHeight - AndroidConverters.ConvertDPToPixels(2);

                // The white dot starts at the top of its travel and is added after the scroller,
                // so it draws on top of it.
                currentScrollViewDot.LayoutParameters = new LayoutParams(ClinicalSummaryView.ScrollBarControlWidth, WhiteDotHeight, ClinicalSummaryView.ScrollBarLeftMargin, (int)scrollBarView.ScrollMinY);
                scrollBarView.CurrentDotScrollViewDot = currentScrollViewDot;
                AddView(scrollBarView.CurrentDotScrollViewDot);

                //current dot view
                var currentDotView = CreateCurrentDot(Context, _parent.Element.ViewModel.ClinicalSummaryCategories[i]);
                currentDotView.LayoutParameters = new LayoutParams(ClinicalSummaryView.ScrollBarControlWidth, ClinicalSummaryView.ScrollBarDotSectionHeight, ClinicalSummaryView.ScrollBarLeftMargin, ClinicalSummaryView.ScrollBarDotSectionHeight * i + TopMargin);
                scrollBarView.CurrentDotView = currentDotView;
                AddView(scrollBarView.CurrentDotView);

                var dotButton = new Button(Context);
                var stateList = new StateListDrawable();
                // StateListDrawable uses the first entry that matches, so the pressed highlight
                // must come before the empty state set, which matches every state and acts as the
                // transparent default.
                stateList.AddState(View.PressedEnabledStateSet.ToArray(), new ColorDrawable(ColorResources.TransparentLightGreyBackground.ToAndroid()));
                stateList.AddState(View.EmptyStateSet.ToArray(), new ColorDrawable(Color.Transparent));
                dotButton.SetBackgroundDrawable(stateList);
                // The button starts at x 0 rather than at the left margin. It is added last in the
                // row, so it sits above the row's images and receives the touches.
                dotButton.LayoutParameters = new LayoutParams(ClinicalSummaryView.ScrollBarButtonWidth, ClinicalSummaryView.ScrollBarDotSectionHeight, 0, ClinicalSummaryView.ScrollBarDotSectionHeight * i + TopMargin);
                // The row index is stored in Tag and read back in DotButton_Click to choose the
                // section to scroll to.
                dotButton.Tag = i;
                dotButton.Click += DotButton_Click;
                AddView(dotButton);
                scrollBarView.DotButton = dotButton;
            }
        }

        /// <summary>
        /// handles the button click and scrolls to the section
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DotButton_Click(object sender, EventArgs e)
        {
            var button = (Button)sender;
            var index = (int)button.Tag;
            _parent.ScrollToContent(index);
        }

        /// <summary>
        /// Sets the dots to show they are doing the logic
        /// </summary>
        /// <param name="currentPage"></param>
        /// <param name="usingScroller"></param>
        public void SetCurrentPage(int currentPage, bool usingScroller)
        {
            CurrentPage = currentPage;
            _currentPageUsesScroller = usingScroller;

            // Positions set in SetupPages never change here; only visibility does. The selected
            // row hides its idle dot and its button, so the current section cannot be tapped, and
            // it shows either the scroller pair or the highlighted dot.
            for(var i = 0; i < _scrollBarViews.Count; i++)
            {
                var scrollBarView = _scrollBarViews[i];
                if (i == CurrentPage)
                {
                    scrollBarView.DotView.Visibility = ViewStates.Gone;
                    scrollBarView.DotButton.Visibility = ViewStates.Gone;

                    if (usingScroller)
                    {
                        scrollBarView.CurrentDotScrollView.Visibility = ViewStates.Visible;
                        scrollBarView.CurrentDotScrollViewDot.Visibility = ViewStates.Visible;
                        scrollBarView.CurrentDotView.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        scrollBarView.CurrentDotView.Visibility = ViewStates.Visible;
                        scrollBarView.CurrentDotScrollView.Visibility = ViewStates.Gone;
                        scrollBarView.CurrentDotScrollViewDot.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    // Every other row shows only its idle dot and an active button.
                    scrollBarView.DotView.Visibility = ViewStates.Visible;
                    scrollBarView.DotButton.Visibility = ViewStates.Visible;

                    scrollBarView.CurrentDotView.Visibility = ViewStates.Gone;
                    scrollBarView.CurrentDotScrollView.Visibility = ViewStates.Gone;
                    scrollBarView.CurrentDotScrollViewDot.Visibility = ViewStates.Gone;
                }
            }


        }

        /// <summary>
        /// CreateDot and CreateCurrentDot differ only in the PageSelected state passed to the
        /// image-name lookup. ScaleType.Center draws the image centred in the row without scaling
        /// it.
        /// </summary>
        public static ImageView CreateDot (Context context, ClinicalSummaryCategoryTypeDto type)
        {
            var img = ClinicalSummaryView.GetDotImageName(type, ClinicalSummaryView.PageSelected.NotSelected);

            var btn = new ImageView(context);
            btn.SetImageResource(AndroidConverters.GetImageResourceId(context, img));
            btn.SetScaleType(ImageView.ScaleType.Center);

            return btn;
        }

        public static ImageView CreateCurrentDot(Context context, ClinicalSummaryCategoryTypeDto type)
        {
            var img = ClinicalSummaryView.GetDotImageName(type, ClinicalSummaryView.PageSelected.JustSelected);

            var btn = new ImageView(context);
            btn.SetImageResource(AndroidConverters.GetImageResourceId(context, img));
            btn.SetScaleType(ImageView.ScaleType.Center);

            return btn;
        }

        public Tuple<ImageView, ImageView> CreateCurrentScroller(ClinicalSummaryCategoryTypeDto type)
        {
            var img = ClinicalSummaryView.GetDotImageName(type, ClinicalSummaryView.PageSelected.CurrentScroller);
            var scrollerView = new ImageView(Context);
            // The category's scroller image is wrapped as a nine-patch with a border of 3 on each
            // side, so it can stretch to MiniScrollViewHeight while keeping its edges intact. The
            // white dot uses one fixed drawable for every category.
            scrollerView.SetImageDrawable(NinePatchBitmapFactory.Create9GridImage(Resources, AndroidConverters.GetImageResourceId(Context, img), new Xamarin.Forms.Thickness(3, 3, 3, 3)));
            scrollerView.SetScaleType(ImageView.ScaleType.Center);

            var dotView = new ImageView(Context);
            dotView.SetImageResource(Resource.Drawable.ClinicalSummaryCurrentScrollerDot);
            dotView.SetScaleType(ImageView.ScaleType.Center);

            return new Tuple<ImageView, ImageView>(scrollerView, dotView);

        }

        public void UpdateScrollerAtPercentage(float percentage)
        {
            // Maps percentage linearly onto the current row's travel: with bounds 67 and 93, 0
            // gives 67, 0.5 gives 80 and 1 gives 93. Values outside 0 to 1 are not clamped and
            // move the dot past the bounds. Nothing happens while the current row shows the
            // highlighted dot instead of the scroller.
            if(_currentPageUsesScroller)
            {
                var scrollBarViews = _scrollBarViews[CurrentPage];

                var dotView = (View)scrollBarViews.CurrentDotScrollViewDot;
                var layoutParams = (LayoutParams)dotView.LayoutParameters;

                layoutParams.Y = (int)(scrollBarViews.ScrollMinY + (scrollBarViews.ScrollMaxY - scrollBarViews.ScrollMinY) * percentage);
                // Assigning LayoutParameters back is what makes Android lay the dot out again at
                // the new Y.
                dotView.LayoutParameters = layoutParams;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ScrollBarViews.Dispose only drops its references; the child views themselves
                // stay attached to this layout.
                foreach (var scrollBarViews in _scrollBarViews)
                    scrollBarViews.Dispose();
                _scrollBarViews.Clear();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Computed once, when the type is first used, from the display density at that moment, and
        /// shared by every instance.
        /// </summary>
        private static int MiniScrollViewHeight = AndroidConverters.ConvertDPToPixels(40);
        private static int WhiteDotHeight = AndroidConverters.ConvertDPToPixels(10);
        private static int TopMargin = AndroidConverters.ConvertDPToPixels(10);

        /// <summary>
        /// Groups the five views of one row together with the white dot's vertical travel bounds,
        /// in pixels.
        /// </summary>
        public class ScrollBarViews
        {
            public ImageView DotView { get; set; }
            public ImageView CurrentDotView { get; set; }
            public ImageView CurrentDotScrollView { get; set; }
            public ImageView CurrentDotScrollViewDot { get; set; }
            public double ScrollMinY { get; set; }
            public double ScrollMaxY { get; set; }
            public Button DotButton { get; set; }

            public void Dispose()
            {
                DotView = null;
                CurrentDotView = null;
                CurrentDotScrollView = null;
                CurrentDotScrollViewDot = null;
                DotButton = null;
            }
        }
    }
}
