using System;

using Xamarin.Forms;

using Melvidex.Mobile.Models;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Resources;

namespace Melvidex.Mobile.Pages.PatientCensus
{
    public partial class DigestView : ContentView
    {
        private const int SearchBarHeight = 55;
        private const int FilterButtonWidth = 8;
        private const int SearchLRPadding = 8;
        private const int SearchTBPadding = 6;
        private PatientProfileDigestViewModel ViewModel => BindingContext as PatientProfileDigestViewModel;

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public DigestView()
		{
			InitializeComponent();

            _searchEntry.TextChanged += HandleTextChanged;
		}

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A null selection is ignored, so clearing the selection never raises ItemSelected.
            if (e.SelectedItem == null)
                return;

            _digestListView.UnselectAllItems();

            ItemSelected?.Invoke(sender, e);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            // We want the filter bar pinned to the top
            AbsoluteLayout.SetLayoutBounds(_searchBar, new Rectangle(0, 0, width, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_searchBar, AbsoluteLayoutFlags.None);

            // Make sure that we adjust our width and height requests to make sure we fill our 'bounds'
            double width2 = width - FilterButtonWidth - SearchLRPadding;
            int height2 = 43; // iOS (39>>bad;40>>good;43>>best)
            AbsoluteLayout.SetLayoutBounds(_searchEntry, new Rectangle(SearchLRPadding, SearchTBPadding, width2, height2));
            AbsoluteLayout.SetLayoutFlags(_searchEntry, AbsoluteLayoutFlags.None);
            _searchEntry.HeightRequest = height2;
            _searchEntry.WidthRequest = width2;

            // This copies the entry's bounds, so it has to run after the entry's bounds are set
            // above.
            AbsoluteLayout.SetLayoutBounds(_searchWatermark, AbsoluteLayout.GetLayoutBounds(_searchEntry));
            AbsoluteLayout.SetLayoutFlags(_searchWatermark, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds(_searchButton, new Rectangle(0, 0, width - FilterButtonWidth, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_searchButton, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds(_digestListView, new Rectangle(0, SearchBarHeight, width, height - SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_digestListView, AbsoluteLayoutFlags.None);
            _digestListView.WidthRequest = width;
            _digestListView.HeightRequest = height - SearchBarHeight;

            // This covers the same area as the list, so while it is shown a tap anywhere below the
            // bar unfocuses the entry instead of picking an item.
            AbsoluteLayout.SetLayoutBounds(_transparentClickOffSearchButton, new Rectangle(0, SearchBarHeight, width, height - SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_transparentClickOffSearchButton, AbsoluteLayoutFlags.None);
        }

        private void TransparentClickOffButtonClicked(object sender, EventArgs e)
        {
            // Just want to unfocus our entry here
            _searchEntry.Unfocus();
        }

        private void SearchEntryUnfocused(object sender, FocusEventArgs e)
        {
            _searchButton.IsVisible = true;
            // The watermark comes back only when the entry is left empty.
            _searchWatermark.IsVisible = String.IsNullOrEmpty(_searchEntry.Text);

            _transparentClickOffSearchButton.IsVisible = false;
            // Being input-transparent lets taps reach the list again once the entry loses focus.
            _transparentClickOffSearchButton.InputTransparent = true;
        }

        private void SearchEntryFocused(object sender, FocusEventArgs e)
        {
            _searchButton.IsVisible = false;
            _searchWatermark.IsVisible = false;

            _transparentClickOffSearchButton.InputTransparent = false;
            _transparentClickOffSearchButton.IsVisible = true;
        }

        private void SearchButtonClicked(object sender, EventArgs e)
        {
            // Effectively just focuses our entry (clicking anywhere would work, but user wants large button)
            _searchEntry.Focus();
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // We don't want to fire unless their is an actual 'change'
            // We need to guard against the situations where iOS/Android can't detect the difference
            if (e.OldTextValue == null && e.NewTextValue == "")
                return;

            // Now we can mutate our VM into filtering down (if applicable)
            ViewModel.UpdateFilter(e.NewTextValue);
        }
	}
}
