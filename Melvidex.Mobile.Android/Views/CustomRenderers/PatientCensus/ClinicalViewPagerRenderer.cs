/*
 * Renders the clinical pager as a vertical LinearLayout that holds a centred page-dots strip above
 * a ViewPager. Its pages are built on demand by ClinicalPagerAdapter, one expanded view per
 * category, and each page is given this renderer. A swipe (through PageSelected), a change to
 * InitialPage and the first layout pass each end in UpdateDots. UpdateDots moves the highlighted
 * dot and recolours both the native background and the element's bar to the page's category
 * colour. The adapter keeps the live page views in a slot array so they can be fetched by
 * position.
 */
using Melvidex.Mobile.Views.CustomRenderers.PatientCensus;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Widget;
using Android.Views;
using Melvidex.Mobile.Resources;
using WelneRa.Api.Contract.Enums;
using System;
using System.Linq;
using System.ComponentModel;
using Android.Support.V4.View;
using System.Collections.Generic;
using Android.Support.V4.Widget;
using Java.Lang;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus
{
    public class ClinicalViewPagerRenderer : ViewRenderer<ClinicalViewPager, LinearLayout>
    {
        private ClinicalPageDotsView _dotsView;
        private ViewPager _viewPager;
        public ViewPager ViewPager { get { return _viewPager; } }

        private int _scrollViewWidth;

        private bool _firstLoad;

        protected override void OnElementChanged(ElementChangedEventArgs<ClinicalViewPager> e)
        {
            base.OnElementChanged(e);

            // The native tree is built only when a new element arrives. Element.Pages and
            // InitialPage must already be set, since they size the dots strip and fill the
            // adapter.
            if (e.NewElement != null)
            {
                var linearLayout = new LinearLayout(Context);
                linearLayout.Orientation = Orientation.Vertical;
                LayoutParams plp = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                linearLayout.LayoutParameters = plp;
                linearLayout.SetBackgroundColor(ColorResources.GreyBackgroundColor.ToAndroid());

                SetNativeControl(linearLayout);

                _dotsView = new ClinicalPageDotsView(Context, this);
                // The strip is one section wide per page, so 4 pages give 4 ×
                // ExpandedDotSectionWidth, and it is centred horizontally.
                var layoutParams = new LinearLayout.LayoutParams(ClinicalSummaryView.ExpandedDotSectionWidth * Element.Pages.Count, ClinicalSummaryView.ExpandedDotsViewHeight);
                layoutParams.Gravity = GravityFlags.Center;
                _dotsView.LayoutParameters = layoutParams;
                _dotsView.SetCurrentDot(Element.InitialPage);
                linearLayout.AddView(_dotsView);

                _viewPager = new ViewPager(Context);
                _viewPager.NestedScrollingEnabled = true;
                _viewPager.HorizontalScrollBarEnabled = false;
                _viewPager.VerticalScrollBarEnabled = false;
                _viewPager.PageSelected += _viewPager_PageSelected;
                // The adapter holds the Pages list itself, so its Count follows that list.
                _viewPager.Adapter = new ClinicalPagerAdapter(Context, Element.Pages, this);

                LinearLayout.LayoutParams pager_layoutParams = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                linearLayout.AddView(_viewPager, pager_layoutParams);
            }
        }

        private void _viewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            var page = e.Position;
            UpdateDots(page);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Changing InitialPage after creation moves the pager and refreshes the dots and
            // colours straight away.
            if(e.PropertyName == ClinicalViewPager.InitialPageProperty.PropertyName)
            {
                ScrollToContent(Element.InitialPage);
                UpdateDots(Element.InitialPage);
            }

        }

        /// <summary>
        /// Scrolls the pager to the page at the given index.
        /// </summary>
        /// <param name="index">Index.</param>
        public void ScrollToContent(int index)
        {
            // A negative index is ignored. Otherwise the move is made by setting CurrentItem,
            // which raises PageSelected when the page actually changes.
            if (index < 0)
                return;

            var xCord = 0;
            for (var i = 0; i < Element.Pages.Count; i++)
            {
                if (i == index)
                    break;

                xCord = xCord + _scrollViewWidth;
            }

            _viewPager.CurrentItem = index;

        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // The initial page is applied only on the first layout pass, before the base layout
            // runs; later passes leave the current page alone.
            if(!_firstLoad)
            {
                ScrollToContent(Element.InitialPage);
                UpdateDots(Element.InitialPage);
                _firstLoad = true;
            }

            base.OnLayout(changed, l, t, r, b);
        }

        private void UpdateDots(int index)
        {
   
            _dotsView.SetCurrentDot(index);

            UpdateBarColor(index);
        }

        private void UpdateBarColor(int index)
        {
            // A negative index leaves the colours unchanged, and an index past the end of Pages
            // throws. The native background and the element's bar both get the category's
            // IconBackground colour.
            if (index >= 0)
            {
                Control.SetBackgroundColor(ClinicalSummaryView.GetSectionColor(Element.Pages[index], ClinicalSummaryView.HeaderType.IconBackground).ToAndroid());
                Element.ChangeBackgroundBarColor(ClinicalSummaryView.GetSectionColor(Element.Pages[index], ClinicalSummaryView.HeaderType.IconBackground));
            }
        }

        public void CloseExpandedView()
        {
            Element.CloseExpandedView();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _viewPager = null;                
            }

            base.Dispose(disposing);
        }
    }



    public class ClinicalPagerAdapter : PagerAdapter
    {
        private Context _context;
        List<ClinicalSummaryCategoryTypeDto> _categories;

        private ClinicalViewPagerRenderer _parent;
        /// <summary>
        /// One slot per category. A slot is filled while the ViewPager keeps that page alive and
        /// set back to null when the page is destroyed, so GetExpandedView returns null for pages
        /// outside the pager's kept range.
        /// </summary>
        private ClinicalSummaryExpandedView[] _views;

        public ClinicalPagerAdapter(Context context, List<ClinicalSummaryCategoryTypeDto> categories, ClinicalViewPagerRenderer parent)
        {
            _context = context;
            _categories = categories;
            _parent = parent;
            _views = new ClinicalSummaryExpandedView[categories.Count];
        }

        public ClinicalSummaryExpandedView GetExpandedView(int position)
        {
            return _views[position];
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var category = _categories[position];
            var clinicalSummaryView = new ClinicalSummaryExpandedView(_context, category, _parent);
            _views[position] = clinicalSummaryView;
            container.AddView(clinicalSummaryView);

            // The page view itself is returned as the key object, which is why IsViewFromObject
            // can compare by reference.
            return clinicalSummaryView;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
            // Clearing the slot before removing the view keeps _views in step with what is
            // attached to the container.
            _views[position] = null;
            container.RemoveView((View)objectValue);
        }

        public override int Count { get { return _categories.Count; } }

        public override bool IsViewFromObject(View view, Java.Lang.Object objectValue)
        {
            return view == objectValue;
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Only references are dropped here; the page views themselves are not disposed.
                for (var i = 0; i < _views.Length; i++)
                    _views[i] = null;

                _context = null;
                _parent = null;
                _categories = null;
            }

            base.Dispose(disposing);

                

        }
    }



}
