/*
 * Places the children of the sub-team editing page inside absolute layouts on every layout pass
 * and drops the list view references on dispose. Dispose sets a flag and nulls each list view
 * field before calling the base. LayoutChildren always places the token field, search bars,
 * separators and headers, and places each list view only if its field is non-null. So a pass after
 * Dispose, or before a list is created, skips those lists. The lists use WidthProportional, so
 * their width of 1 means full width while x, y and height stay absolute units.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Views.CustomRenderers;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Melvidex.Mobile.Pages.PatientCensus
{
    public partial class EditSubTeamPage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon
    {
        /// <summary>
        /// Because the list view fields are nulled here, any later LayoutChildren pass skips their
        /// bounds through its null checks.
        /// </summary>
        public override void Dispose()
        {
            _disposed = true;
            _mainListView = null;
            _mainPatientListView = null;
            _roleEditListView = null;
            _addPatientListView = null;
            _filterListView = null;
            _filterDetailListView = null;
            base.Dispose();
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
            //When the tokenInputView is initially rendered before being loaded with initial tokens,
            //its height is measured to be 0
            //until its initial set of tokens are rendered.
            //This results in other views being drawn starting at y = 0,
            //overlapping the tokenInputView.
            //The tokenInputView typically takes no more than 45 units of height.
            double tokenInputViewMeasuredHeight = _roleTokenField.GetSizeRequest(double.PositiveInfinity, double.PositiveInfinity).Request.Height;
            // A measured height of 0 becomes 45, so the views below are not drawn at y = 0. A
            // measured 60 stays 60.
            tokenInputViewMeasuredHeight = Math.Max(tokenInputViewMeasuredHeight, 45);

            _roleTokenField.WidthRequest = width;
            AbsoluteLayout.SetLayoutFlags(_roleTokenField, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_roleTokenField, new Rectangle(0, 0, width, tokenInputViewMeasuredHeight));
            var searchEntryWidth = width - (2 * SearchLRPadding);
            AbsoluteLayout.SetLayoutBounds(_searchEntry, new Rectangle(SearchLRPadding, SearchTBPadding, searchEntryWidth, SearchEntryHeight));
            AbsoluteLayout.SetLayoutFlags(_searchEntry, AbsoluteLayoutFlags.None);
            _searchEntry.HeightRequest = SearchEntryHeight;
            // The watermark copies the entry's bounds so it sits exactly over the entry.
            AbsoluteLayout.SetLayoutBounds(_searchWatermark, AbsoluteLayout.GetLayoutBounds(_searchEntry));
            AbsoluteLayout.SetLayoutFlags(_searchWatermark, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_searchButton, new Rectangle(0, 0, width, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_searchButton, AbsoluteLayoutFlags.None);
            // The separator is 1 unit tall at y 54, so it spans 54 to 55 and the add-patient
            // header at y 55 starts directly under it.
            AbsoluteLayout.SetLayoutBounds(_searchBarSeparator, new Rectangle(0, 54, width, 1));
            AbsoluteLayout.SetLayoutFlags(_searchBarSeparator, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds(_searchAddPatientBar, new Rectangle(0, 0, width, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_searchAddPatientBar, AbsoluteLayoutFlags.None);
            const double filterButtonWidth = 90;
            // The entry leaves room for the 90-unit filter button and keeps left padding only.
            var searchAddPatientEntryWidth = width - filterButtonWidth - SearchLRPadding;
            var searchFilterEntryHeight = SearchEntryHeight;
            AbsoluteLayout.SetLayoutBounds(_searchAddPatientEntry, new Rectangle(SearchLRPadding, SearchTBPadding, searchAddPatientEntryWidth, searchFilterEntryHeight));
            AbsoluteLayout.SetLayoutFlags(_searchAddPatientEntry, AbsoluteLayoutFlags.None);
            _searchEntry.HeightRequest = searchFilterEntryHeight;
            _searchEntry.WidthRequest = searchAddPatientEntryWidth;
            AbsoluteLayout.SetLayoutBounds(_searchAddPatientWatermark, AbsoluteLayout.GetLayoutBounds(_searchAddPatientEntry));
            AbsoluteLayout.SetLayoutFlags(_searchAddPatientWatermark, AbsoluteLayoutFlags.None);
            // The tap area stops 90 units short of the right edge, leaving that strip to
            // _filterButton.
            AbsoluteLayout.SetLayoutBounds(_searchAddPatientButton, new Rectangle(0, 0, width - filterButtonWidth, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_searchAddPatientButton, AbsoluteLayoutFlags.None);
            // With width 400 the button's x is 400 - 90 - padding + padding = 310, so its 90-unit
            // width ends exactly at the page's right edge.
            AbsoluteLayout.SetLayoutBounds(_filterButton, new Rectangle(searchAddPatientEntryWidth + SearchLRPadding, 0, filterButtonWidth, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_filterButton, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds(_searchAddPatientBarSeparator, new Rectangle(0, 54, width, 1));
            AbsoluteLayout.SetLayoutFlags(_searchAddPatientBarSeparator, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_addPatientListViewHeader, new Rectangle(0, 55, width, 45));
            AbsoluteLayout.SetLayoutFlags(_addPatientListViewHeader, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds(_filterListViewHeader, new Rectangle(0, 0, width, 140));
            AbsoluteLayout.SetLayoutFlags(_filterListViewHeader, AbsoluteLayoutFlags.None);

            if (_mainListView != null)
            {
                // The top of 145 equals 45 + 55 + 45, the same sum subtracted from the height, so
                // the list ends at the page bottom. A height of 700 gives a list 555 tall.
                AbsoluteLayout.SetLayoutFlags(_mainListView, AbsoluteLayoutFlags.WidthProportional);
                AbsoluteLayout.SetLayoutBounds(_mainListView,
                    new Rectangle(0, 145, 1, height - 45 - 55 - 45));
            }

            if (_mainPatientListView != null)
            {
                AbsoluteLayout.SetLayoutFlags(_mainPatientListView, AbsoluteLayoutFlags.WidthProportional);
                // The list starts 45 units down and its height is reduced by the same 45, so it
                // reaches the page bottom.
                AbsoluteLayout.SetLayoutBounds(_mainPatientListView,
                    new Rectangle(0, 45, 1, height - 45));
            }

            if (_roleEditListView != null)
            {
                AbsoluteLayout.SetLayoutFlags(_roleEditListView, AbsoluteLayoutFlags.WidthProportional);
                // The list top follows the measured token field height, which is at least 45 after
                // the clamp above.
                AbsoluteLayout.SetLayoutBounds(_roleEditListView,
                    new Rectangle(0, tokenInputViewMeasuredHeight, 1, height - 45));
                AbsoluteLayout.SetLayoutFlags(_editEntryDivider, AbsoluteLayoutFlags.WidthProportional);
                // The divider sits 1 unit above the list top, on the token field's last row.
                AbsoluteLayout.SetLayoutBounds(_editEntryDivider, new Rectangle(0, tokenInputViewMeasuredHeight - 1, 1, 1));
            }

            if (_addPatientListView != null)
            {
                AbsoluteLayout.SetLayoutFlags(_addPatientListView, AbsoluteLayoutFlags.WidthProportional);
                // The list starts at 100, under the 55-unit search bar and the 45-unit header. A
                // height of 700 gives 600, ending at 700.
                AbsoluteLayout.SetLayoutBounds(_addPatientListView, new Rectangle(0, 100, 1, height - 55 - 45));
            }

            if (_filterListView != null)
            {
                AbsoluteLayout.SetLayoutFlags(_filterListView, AbsoluteLayoutFlags.WidthProportional);
                // The list starts below the 140-unit filter header and fills the rest of the
                // height.
                AbsoluteLayout.SetLayoutBounds(_filterListView,
                    new Rectangle(0, 140, 1, height - 140));
            }

            if (_filterDetailListView != null)
            {
                AbsoluteLayout.SetLayoutFlags(_filterDetailListView, AbsoluteLayoutFlags.WidthProportional);
                // The detail list covers the whole page from the top.
                AbsoluteLayout.SetLayoutBounds(_filterDetailListView,
                    new Rectangle(0, 0, 1, height));
            }
        }
    }
}
