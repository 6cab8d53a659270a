/*
 * Draws a row of page indicator dots for a pager renderer, one slot per page of the parent's
 * element. Each slot holds a normal dot image, a highlighted dot image and a transparent button,
 * all stacked at the same spot. The constructor builds the slots and then marks page 0 as current.
 * Positions are set on the first layout pass. Tapping a slot's button asks the parent renderer to
 * scroll to that page, and SetCurrentDot switches which image each slot shows.
 */
using Android.Content;
using Android.Widget;
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus
{
    public class ClinicalPageDotsView : AbsoluteLayout
    {
        /// <summary>
        /// Kept in page order, so holder i belongs to page i; OnLayout and SetCurrentDot both rely
        /// on that.
        /// </summary>
        private List<DotViewHolder> _dotViewHolders;
        private ClinicalViewPagerRenderer _parent;

        /// <summary>
        /// Stays false until OnLayout has given every slot its layout parameters; SetupPages resets
        /// it.
        /// </summary>
        private bool _hasInitd;

        public ClinicalPageDotsView(Context context, ClinicalViewPagerRenderer parent) : base(context)
        {
            _parent = parent;
            _dotViewHolders = new List<DotViewHolder>();

            // Must run before SetCurrentDot, which reads a holder for every page.
            SetupPages();
            SetCurrentDot(0);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Layout parameters are assigned only on the first layout; later passes keep them.
            if (!_hasInitd)
            {
                for (var i = 0; i < _dotViewHolders.Count; i++)
                {
                    var viewHolder = _dotViewHolders[i];
                    //we have to set these on layout as they cant be expressed in dp yo c#
                    viewHolder.DotView.LayoutParameters = new LayoutParams(ClinicalSummaryView.ExpandedDotSectionWidth, ClinicalSummaryView.ExpandedDotsViewHeight, ClinicalSummaryView.ExpandedDotSectionWidth * i, 0);
                    viewHolder.CurrentDotView.LayoutParameters = new LayoutParams(ClinicalSummaryView.ExpandedDotSectionWidth, ClinicalSummaryView.ExpandedDotsViewHeight, ClinicalSummaryView.ExpandedDotSectionWidth * i, 0);
                    viewHolder.DotButton.LayoutParameters = new LayoutParams(ClinicalSummaryView.ExpandedDotSectionWidth, ClinicalSummaryView.ExpandedDotsViewHeight, ClinicalSummaryView.ExpandedDotSectionWidth * i, 0);
                }

                _hasInitd = true;
            }
        }

        private void SetupPages()
        {
            // One slot per page; with no pages nothing is added and SetCurrentDot has nothing to
            // mark.
            for (var i = 0; i < _parent.Element.Pages.Count; i++)
            {
                var dotViewHolder = new DotViewHolder();
                _dotViewHolders.Add(dotViewHolder);

                var dotView = ClinicalScrollBarView.CreateDot(Context, _parent.Element.Pages[i]);
                dotViewHolder.DotView = dotView;
                AddView(dotViewHolder.DotView);

                var currentDotView = ClinicalScrollBarView.CreateCurrentDot(Context, _parent.Element.Pages[i]);
                dotViewHolder.CurrentDotView = currentDotView;
                AddView(dotViewHolder.CurrentDotView);

                var dotButton = new Button(Context);
                var stateList = new StateListDrawable();
                // StateListDrawable uses the first state that matches, so the pressed state must
                // be added before the empty set, which matches every state.
                stateList.AddState(View.PressedEnabledStateSet.ToArray(), new ColorDrawable(ColorResources.TransparentLightGreyBackground.ToAndroid()));
                stateList.AddState(View.EmptyStateSet.ToArray(), new ColorDrawable(Color.Transparent));
                dotButton.SetBackgroundDrawable(stateList);
                // The page index stored here is what the click handler reads back.
                dotButton.Tag = i;
                dotButton.Click += DotButton_Click;
                AddView(dotButton);
                dotViewHolder.DotButton = dotButton;

            }

            _hasInitd = false;

        }


        /// <summary>
        /// handles the button click and scrolls to the section
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DotButton_Click(object sender, EventArgs e)
        {
            var button = (Button)sender;
            // The unboxing cast works because SetupPages stores an int in Tag.
            var index = (int)button.Tag;
            _parent.ScrollToContent(index);
        }

        /// <summary>
        /// Sets the dots to show they are doing the logic
        /// </summary>
        /// <param name="currentIndex"></param>
        public void SetCurrentDot(int currentIndex)
        {

            // Exactly one slot shows its highlighted dot; a currentIndex outside the page range
            // leaves every slot showing its normal dot and button. With 3 pages and currentIndex
            // 1, slot 1 is highlighted and slots 0 and 2 stay tappable.
            for (var i = 0; i < _parent.Element.Pages.Count; i++)
            {
                var dotViewHolder = _dotViewHolders[i];
                if (i == currentIndex)
                {
                    dotViewHolder.CurrentDotView.Visibility = ViewStates.Visible;
                    dotViewHolder.DotView.Visibility = ViewStates.Gone;
                    // Hiding the button on the current slot means tapping the page already shown
                    // does nothing.
                    dotViewHolder.DotButton.Visibility = ViewStates.Gone;
                }
                else
                {
                    dotViewHolder.CurrentDotView.Visibility = ViewStates.Gone;
                    dotViewHolder.DotView.Visibility = ViewStates.Visible;
                    dotViewHolder.DotButton.Visibility = ViewStates.Visible;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing a holder only drops its references; the views themselves are children
                // of this layout.
                foreach (var dotViewHolder in _dotViewHolders)
                    dotViewHolder.Dispose();
                _dotViewHolders.Clear();
            }

            base.Dispose(disposing);
        }

        public class DotViewHolder
        {
            public ImageView DotView { get; set; }
            public ImageView CurrentDotView { get; set; }
            public Button DotButton { get; set; }

            public void Dispose()
            {
                DotView = null;
                CurrentDotView = null;
                DotButton = null;
            }
        }
    }
}
