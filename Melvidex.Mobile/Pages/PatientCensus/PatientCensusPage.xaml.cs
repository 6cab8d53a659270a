/*
 * Code-behind for a patient census page: it lays out a header, search bar, create-assignment
 * button, team title and list by hand, and passes user actions on to the view model and navigation
 * service. LayoutChildren places each child top-down with a running y offset, and the list gets
 * whatever height is left. The flags _isToggling, _isAnimatingComboSelector and
 * _waitingToOpenMessage drop repeat taps while that action is still running. _refreshOnPop is set
 * when an edit page or the join-role page is pushed, and OnAppearing reloads the data once when
 * the page shows again.
 */
using System;
using System.Threading.Tasks;

using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;

using Xamarin.Forms;

namespace Melvidex.Mobile.Pages.PatientCensus
{
    public partial class PatientCensusPage : MelvidexContentPage
    {
        #region FIELDS

        private readonly INavigationService _navigationService;
        private readonly ILogService _logger;

        /// <summary>
        /// Set by OnDisappearing. OnAppearing does nothing until this is true, so the first
        /// appearance after construction skips base.OnAppearing and the refresh check.
        /// </summary>
        private bool _disappeared;
        /// <summary>
        /// Set by the view model's EditModePushed event or the create-assignment tap, then read and
        /// cleared in OnAppearing after the reload.
        /// </summary>
        bool _refreshOnPop;

        /// <summary>
        /// Both are cached by the last LayoutChildren pass and used as the start and end frames of
        /// the filter overlay animation.
        /// </summary>
        Rectangle _headerRect;
        Rectangle _fullRect;

        const int FilterComboRowHeight = 40; // Height of one filter section row, including padding
        const int FilterComboHeight = FilterComboRowHeight;
        const int SearchBarHeight = 55;
        const int ComposeButtonWidthHeight = 65;
        const int ComposeButtonPadding = 10;
        const int SearchLRPadding = 8;
        const int SearchTBPadding = 6;
        private const int CreateAssignedmentButtonHeight = 40;
        private const int CreateAssignedmentButtonLRMargin = 40;
        private const int CreateAssignedmentButtonTopMargin = 10;
        private const int CreateAssignedmentButtonBottomMargin = 2;
        private const int SearchEntryHeight = 43;
        private const int FilterButtonWidth = 90;
        private const int SortArrowWidth = 8;
        private const int SortArrowOffset = 20;

        /// <summary>
        /// Re-entrancy guards: each one is set while its async action runs, and a tap that comes in
        /// meanwhile returns early.
        /// </summary>
        bool _isToggling;
        bool _isAnimatingComboSelector;
        bool _waitingToOpenMessage;

        #endregion

        #region CONSTRUCTION

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

        private PatientCensusViewModel ViewModel => BindingContext as PatientCensusViewModel;

        public PatientCensusPage (PatientCensusViewModel viewModel, INavigationService navigationService, ILogService logger, ICurrentUser currentUser)
        {
            BindingContext = viewModel;
            // Any edit page pushed from the view model marks the list to be reloaded when this
            // page shows again.
            ViewModel.EditModePushed += (sender, e) => {
                _refreshOnPop = true; 
            };

            _navigationService = navigationService;
            _logger = logger;

            _logger.Track("Opened Patient Census Summary Page");
            Title = "Patient Census";

            // The named XAML elements such as _listView are only assigned by InitializeComponent,
            // so they are wired after this call.
            InitializeComponent();

            _listView.Refreshing += _listView_Refreshing;

            // With the patient messaging license, 46 units are reserved at the bottom of the page;
            // otherwise there is no padding.
            if (currentUser.HasLicense(LicenseType.PatientMessaging))
            {
                Padding = new Thickness(0, 0, 0,  46);
            }
            else
            {
                Padding = new Thickness(0, 0, 0, 0);
            }
            AddLoadingView ();
        }
        #endregion

        #region METHODS

        protected override void OnDisappearing ()
        {
            _disappeared = true;
            base.OnDisappearing ();
        }

        protected override void OnAppearing ()
        {
            // Skips the first appearance and any repeat appearance without an OnDisappearing in
            // between.
            if (!_disappeared) {
                return;
            }

            _disappeared = false;
            base.OnAppearing ();

            if (_refreshOnPop && ViewModel != null)
            {
                // Reloads with a null search term, unlike pull-to-refresh, which passes the
                // current entry text.
                ViewModel.GetData (null);
                _refreshOnPop = false;
            }
        }

        #region LAYOUT

        /// <summary>
        /// Traced for width 400, height 800: header 0–40, search bar 40–95, button at y 105 (x 40,
        /// width 320), team title 147–187, separator at 189 (x 15, width 370), list from 190 with
        /// height 610.
        /// </summary>
        protected override void LayoutChildren (double x, double y, double width, double height)
        {
            base.LayoutChildren (x, y, width, height);

            _fullRect = new Rectangle (0, 0, width, height);
            AbsoluteLayout.SetLayoutBounds (_mainLayout, _fullRect);
            AbsoluteLayout.SetLayoutFlags (_mainLayout, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds (_expandedComboBoxSelector, _fullRect);
            AbsoluteLayout.SetLayoutFlags (_expandedComboBoxSelector, AbsoluteLayoutFlags.None);

            // Gives 40 per filter row, capped at page height: 5 sections give 200, and 30 sections
            // on an 800-high page give 800 instead of 1200.
            var filterHeight = Math.Min (_fullRect.Height, ViewModel.FilterSections.Count * FilterComboRowHeight);
            _comboListView.HeightRequest = filterHeight;
            AbsoluteLayout.SetLayoutBounds (_innerBackground, new Rectangle (0,0,width,filterHeight));
            AbsoluteLayout.SetLayoutFlags (_innerBackground, AbsoluteLayoutFlags.None);

            int yOffset = 0;


            var headerHeight = 40;

            // The header button follows the label's current measured height plus 10, so it picks
            // up the label's size from the previous pass.
            _headerButton.HeightRequest = _headerLabel.Height + 10;
            _headerLayout.WidthRequest = width;
            _headerRect = new Rectangle(0, yOffset, width, headerHeight);
            AbsoluteLayout.SetLayoutBounds(_headerLayout, _headerRect);
            AbsoluteLayout.SetLayoutFlags(_headerLayout, AbsoluteLayoutFlags.None);
            yOffset += headerHeight;

            // The search bar's child bounds below start at y 0 or SearchTBPadding, not at yOffset.
            AbsoluteLayout.SetLayoutBounds (_searchBar, new Rectangle (0, yOffset, width, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags (_searchBar, AbsoluteLayoutFlags.None);

            // The entry is the bar width minus 8 padding on each side and the 90-wide sort button:
            // 400 − 16 − 90 = 294.
            var searchEntryWidth = width - SearchLRPadding*2 - FilterButtonWidth;

            AbsoluteLayout.SetLayoutBounds (_searchEntry, new Rectangle ((double)SearchLRPadding, 
                (double)SearchTBPadding, 
                searchEntryWidth, 
                (double) SearchEntryHeight));
            AbsoluteLayout.SetLayoutFlags (_searchEntry, AbsoluteLayoutFlags.None);
            _searchEntry.HeightRequest = SearchEntryHeight;

            // The watermark is given the entry's exact bounds so it lies over the entry.
            AbsoluteLayout.SetLayoutBounds (_searchWatermark, AbsoluteLayout.GetLayoutBounds (_searchEntry));
            AbsoluteLayout.SetLayoutFlags (_searchWatermark, AbsoluteLayoutFlags.None);

            // This tap target covers the whole bar left of the sort area (310 wide at width 400);
            // SearchButtonClicked moves focus to the entry.
            AbsoluteLayout.SetLayoutBounds (_searchButton, 
                new Rectangle ((double)0, 
                               (double)0, 
                               width - FilterButtonWidth, 
                               (double) SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags (_searchButton, AbsoluteLayoutFlags.None);

            // At width 400 this gives x 302 and width 90, ending at 392 and leaving the 8-unit
            // right padding.
            AbsoluteLayout.SetLayoutBounds (_sortButton, 
                            new Rectangle (searchEntryWidth + SearchLRPadding, //Fills remaining space 
                                            (double)0, 
                                            (double)FilterButtonWidth, 
                                            (double) SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags (_sortButton, AbsoluteLayoutFlags.None); 

            // x = 302 + 90 − 20 = 372, so the 8-wide arrow sits inside the sort button, 12 units
            // from its right edge.
            AbsoluteLayout.SetLayoutBounds (_sortArrowImage, 
                new Rectangle (searchEntryWidth + SearchLRPadding + FilterButtonWidth - SortArrowOffset, //belongs within filter button
                    (double)0, 
                    (double)SortArrowWidth,
                    (double) SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags (_sortArrowImage, AbsoluteLayoutFlags.None);

            // A 1-unit line on the bottom row of the search bar.
            AbsoluteLayout.SetLayoutBounds (_searchBarSeparator, new Rectangle (0, 
                SearchBarHeight-1,
                width,
                (double)1));
            AbsoluteLayout.SetLayoutFlags (_searchBarSeparator, AbsoluteLayoutFlags.None);
            yOffset += SearchBarHeight;

            AbsoluteLayout.SetLayoutBounds(_createAssignedmentButton, new Rectangle(CreateAssignedmentButtonLRMargin, yOffset + CreateAssignedmentButtonTopMargin, width - 2 * CreateAssignedmentButtonLRMargin, CreateAssignedmentButtonHeight));
            AbsoluteLayout.SetLayoutFlags(_createAssignedmentButton, AbsoluteLayoutFlags.None);
            // Advances by top margin, button height and bottom margin: 10 + 40 + 2 = 52.
            yOffset += CreateAssignedmentButtonTopMargin + CreateAssignedmentButtonHeight + CreateAssignedmentButtonBottomMargin;

            #region Team Title

            AbsoluteLayout.SetLayoutBounds(_currentTeamTitle, new Rectangle(0, yOffset, width, 40));
            AbsoluteLayout.SetLayoutFlags(_currentTeamTitle, AbsoluteLayoutFlags.None);
            yOffset += 40 + 2;

            var _currentTeamTitleSeparatorMargin = 15;
            AbsoluteLayout.SetLayoutBounds(_currentTeamTitleSeparator, new Rectangle(_currentTeamTitleSeparatorMargin, yOffset, width - (2 * _currentTeamTitleSeparatorMargin), 1));
            AbsoluteLayout.SetLayoutFlags(_currentTeamTitleSeparator, AbsoluteLayoutFlags.None);
            yOffset += 1;

            #endregion

            #region List
            // The list takes all the height left below the stacked rows.
            AbsoluteLayout.SetLayoutBounds (_listView, new Rectangle (0, yOffset, width, height - yOffset));
			AbsoluteLayout.SetLayoutFlags (_listView, AbsoluteLayoutFlags.None);
			#endregion
		}

        #endregion

		private void OnViewClicked(object sender, EventArgs e)
		{
			// The task is not awaited, so the handler returns at once; _isToggling drops any
			// second tap until the sort finishes.
			ToggleViewAsync();
		}

		private async Task ToggleViewAsync()
		{
			if (_isToggling) {
				return;
			}

			_isToggling = true;

			// Switches between last-name and room order, depending on the current mode.
			if (ViewModel.IsLastNameSorted) {
				await ViewModel.SetRoomSorted ();
			} else {
				await ViewModel.SetLastNameSorted ();
			}

			_isToggling = false;
		}

		private void _createAssignedmentButton_Clicked(object sender, EventArgs e)
		{
            // The flag is set before the push so that the census reloads on return.
            _refreshOnPop = true;
			_navigationService.PushJoinRolePage();
		}

		void _headerButton_Clicked(object sender, EventArgs e)
		{
            ShowExpandedComboFilter();
		}

		void _collapseButton_Clicked(object sender, EventArgs e)
		{
            HideExpandedComboFilter();
        }

		async Task ShowExpandedComboFilter()
		{
			if (_isAnimatingComboSelector) {
				return;
			}

			_isAnimatingComboSelector = true;
			// The overlay background first snaps to the header frame, so the expansion looks as
			// though it grows out of the header.
			AbsoluteLayout.SetLayoutBounds (_innerBackground, _headerRect);
			AbsoluteLayout.SetLayoutFlags (_innerBackground, AbsoluteLayoutFlags.None);
			_expandedComboBoxSelector.IsVisible = true;

			// Lays the view out at once so the animation starts from the header frame, not from
			// its frame in LayoutChildren.
			_innerBackground.Layout (_headerRect);

			// Expands to the full page over 100 ms. The bounds are stored again afterward so a
			// later layout keeps the full frame.
			await _innerBackground.LayoutTo (_fullRect, 100, Easing.Linear);
			AbsoluteLayout.SetLayoutBounds (_innerBackground, _fullRect);
			AbsoluteLayout.SetLayoutFlags (_innerBackground, AbsoluteLayoutFlags.None);
			_isAnimatingComboSelector = false;
		}

		/// <summary>
		/// Has no animation: it snaps the background back to the header frame and hides the
		/// overlay, so the flag only blocks it while a show is running.
		/// </summary>
		void HideExpandedComboFilter()
		{
			if (_isAnimatingComboSelector) {
				return;
			}

			_isAnimatingComboSelector = true;
			AbsoluteLayout.SetLayoutBounds (_innerBackground, _headerRect);
			AbsoluteLayout.SetLayoutFlags (_innerBackground, AbsoluteLayoutFlags.None);
			_innerBackground.Layout (_headerRect);
			_expandedComboBoxSelector.IsVisible = false;
			_isAnimatingComboSelector = false;
		}

		void OnFilterSelected(object sender, ItemTappedEventArgs e)
		{
			// Clearing the text raises TextChanged with an empty string, which reaches
			// UpdateFilterAsync("") unless the old text was null.
			_comboListView.SelectedItem = null;
			_searchEntry.Text = "";
			_searchEntry.Unfocus ();
			ViewModel.ChangeFilter (e.Item as PatientCensusViewModel.FilterSection);
			HideExpandedComboFilter ();
		}

		void SearchEntryUnfocused(object sender, FocusEventArgs e)
		{
			_searchButton.IsVisible = true;
			_searchWatermark.IsVisible = string.IsNullOrEmpty(_searchEntry.Text);
		}

		void SearchEntryFocused(object sender, FocusEventArgs e)
		{
			_searchButton.IsVisible = false;
			_searchWatermark.IsVisible = false;
		}

		void SearchButtonClicked(object sender, EventArgs e)
		{
			_searchEntry.Focus ();
		}

		void HandleTextChanged(object sender, TextChangedEventArgs e)
		{
			// Skips only the first null-to-empty change; clearing text that was there before still
			// updates the filter.
			if (e.OldTextValue == null && e.NewTextValue == "") {
				return;
			}
			
			ViewModel.UpdateFilterAsync (e.NewTextValue);
		}

		private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem == null) {
				return; // has been set to null, do not 'process' tapped event
			}

			// Selection is cleared at once so the row does not stay highlighted.
			_listView.UnselectAllItems ();
			var selectedItem = e.SelectedItem as PatientCensusListItemPatientViewModel;
			if (selectedItem != null) {
				AsyncOnItemSelected (selectedItem);
			}
		}

		async Task AsyncOnItemSelected(PatientCensusListItemPatientViewModel item)
		{
			// Stops a second tap from pushing another profile page while the first push is still
			// awaited.
			if (_waitingToOpenMessage) {
				return;
			}

			_waitingToOpenMessage = true;

            await _navigationService.PushPatientProfilePage(item.PatientModel.PatientId);
			_waitingToOpenMessage = false;
		}

		private void _listView_Refreshing(object sender, System.EventArgs e)
		{
			PullToRefresh();
		}

		private async Task PullToRefresh()
		{
			// Keeps the current search text while refreshing, then stops the pull-to-refresh
			// indicator once the data has loaded.
			await ViewModel.GetData(_searchEntry.Text);
			_listView.IsRefreshing = false;
		}


		#endregion
	}
}
