/*
 * Shows a searchable, paged list of staff bound to a PeopleSummaryViewModel. The constructor loads
 * the first data and builds the list. Each later change to StaffSummeries replaces the list view
 * with a new one. Scrolling to the last row asks for the next page using the latest search text.
 * Typing is debounced for 250 ms before paging is reset and data is reloaded. LayoutChildren
 * places the search bar parts and the list by absolute bounds, and tapping a row opens that
 * person's page.
 */
using System;
using System.Linq;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.Directory
{
    [XamlFilePath("Pages\\Directory\\DirectoryPage.xaml")]
    public partial class DirectoryPage : MelvidexContentPage
    {
        private INavigationService _navigationService;
        private ILogService _logger;
        private ListViewWithDivider _listView;

        protected override AbsoluteLayout RootLayout { get { return _rootAbsoluteLayout;} }

        private const int ComposeButtonWidthHeight = 65;
        private const int ComposeButtonPadding = 10;
        private const int SearchBarHeight = 55;
        private const int SearchLRPadding = 8;
        private const int SearchTBPadding = 6;
        /// <summary>
        /// 55 minus 6 above and 6 below gives an entry height of 43.
        /// </summary>
        private const int SearchEntryHeight = SearchBarHeight - (SearchTBPadding * 2);
        /// <summary>
        /// Holds the newest search text. It serves as the debounce check in HandleTextChanged and
        /// as the filter for paging requests, and stays null until the text first changes.
        /// </summary>
        private string _latestSearch;

        /// <summary>
        /// Yields null when BindingContext is not a PeopleSummaryViewModel, so it depends on the
        /// constructor assigning BindingContext first.
        /// </summary>
        public new PeopleSummaryViewModel ViewModel
        {
            get
            {
                return BindingContext as PeopleSummaryViewModel;
            }
        }

        private IContainer MelvidexContainer
        {
            get { return DependencyService.Get<IContainer>(); }
        }

        public DirectoryPage(PeopleSummaryViewModel peopleSummaryViewModel, INavigationService navigationService, ILogService logger, ICurrentUser currentUser)
        {
            // Must come before any use of ViewModel, which reads BindingContext.
            BindingContext = peopleSummaryViewModel;
            _navigationService = navigationService;
            _logger = logger;
            Title = "Directory";

            NavigationPage.SetHasNavigationBar(this, true);

            // Creates the XAML-named elements such as _mainLayout and _searchEntry that UpdateList
            // and LayoutChildren use.
            InitializeComponent();

            _logger.Track("Opened Teams Summary Page");
            // Pushes the loading content down by the 55-unit search bar height.
            ViewModel.LoadingPadding = new Thickness(0, SearchBarHeight, 0, 0);
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            AddLoadingView();

            ViewModel.GetData();
            
            // Builds the first list directly; later rebuilds come from the StaffSummeries property
            // change.
            UpdateList();
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(ViewModel.StaffSummeries))
            {
                UpdateList();
            }
        }

        private void UpdateList()
        {
            // Removes any previous list so the layout holds at most one, because a fresh list is
            // created each time the collection changes.
            _listView = _mainLayout.Children.OfType<ListViewWithDivider>().FirstOrDefault();
            if (_listView != null)
                _mainLayout.Children.Remove(_listView);

            _listView = new ListViewWithDivider
            {
                BackgroundColor = ColorResources.White,
                RowHeight = 54
            };

            _listView.ItemSelected += HandleItemSelected;
            _listView.ItemTemplate = (DataTemplate)Resources["ListViewDataTemplate"];
            _listView.ItemsSource = ViewModel.StaffSummeries;
            _listView.ItemAppearing += ListViewItemAppearing;
            _listView.StyleId = "directoryList";
            _mainLayout.Children.Add(_listView);
        }
        private void ListViewItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var currentItem = e.Item as StaffDirectoryInfo;
            // Assumes StaffSummeries has at least one item, which holds whenever one of its items
            // appears. The check compares by reference against the last element.
            var lastItem = ViewModel.StaffSummeries[ViewModel.StaffSummeries.Count- 1];

            if (currentItem == lastItem)
            {
                PullMoreAroundYouData();
            }
        }
        
        private void PullMoreAroundYouData()
        {
            // Advances SkipCount by one for each request for more. HandleTextChanged resets it to
            // zero.
            ViewModel.SkipCount += 1;
            ViewModel.GetMoreData(_latestSearch);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
            
            AbsoluteLayout.SetLayoutBounds(_mainLayout, new Rectangle(0, 0, width, height));
            AbsoluteLayout.SetLayoutFlags(_mainLayout, AbsoluteLayoutFlags.None);

            // The search bar spans the full width with a height of 55. For a width of 360, the
            // entry sits at (8,6) with a size of 344 by 43.
            AbsoluteLayout.SetLayoutBounds(_searchBar, new Rectangle(0, 0, width, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_searchBar, AbsoluteLayoutFlags.None);
            
            double searchEntryWidth = width - (2 * SearchLRPadding);
            AbsoluteLayout.SetLayoutBounds(_searchEntry, new Rectangle(SearchLRPadding, SearchTBPadding, searchEntryWidth, SearchEntryHeight));
            AbsoluteLayout.SetLayoutFlags(_searchEntry, AbsoluteLayoutFlags.None);
            _searchEntry.HeightRequest = SearchEntryHeight;
            
            // The watermark shares the entry's bounds so it lies exactly over it.
            AbsoluteLayout.SetLayoutBounds(_searchWatermark, AbsoluteLayout.GetLayoutBounds(_searchEntry));
            AbsoluteLayout.SetLayoutFlags(_searchWatermark, AbsoluteLayoutFlags.None);
            
            // The button covers the whole bar, so a tap anywhere on it focuses the entry.
            AbsoluteLayout.SetLayoutBounds(_searchButton, new Rectangle(0, 0, width, SearchBarHeight));
            AbsoluteLayout.SetLayoutFlags(_searchButton, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds(_searchBarSeparator, new Rectangle(0, SearchBarHeight - 1, width, 1));
            AbsoluteLayout.SetLayoutFlags(_searchBarSeparator, AbsoluteLayoutFlags.None);

            // The list starts below the search bar and is shortened by a further 55. For a height
            // of 640, that gives 530.
            var viewSize = height - SearchBarHeight - 55;
            AbsoluteLayout.SetLayoutBounds(_listView, new Rectangle(0, SearchBarHeight, width, viewSize));
            AbsoluteLayout.SetLayoutFlags(_listView, AbsoluteLayoutFlags.None);
        }

        private void SearchEntryUnfocused(object sender, FocusEventArgs e)
        {
            _searchButton.IsVisible = true;
            // Restores the tap-catching button, and shows the watermark again only when the entry
            // is empty.
            _searchWatermark.IsVisible = String.IsNullOrEmpty(_searchEntry.Text);
        }

        private void SearchEntryFocused(object sender, FocusEventArgs e)
        {
            // Hiding the button lets touches reach the focused entry.
            _searchButton.IsVisible = false;
            _searchWatermark.IsVisible = false;
        }
        private void SearchButtonClicked(object sender, System.EventArgs e)
        {
            _searchEntry.Focus();
        }
        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Ignores the null-to-empty change, so no search starts when the text is first set up.
            if (e.OldTextValue == null && e.NewTextValue == "")
                return;

            _latestSearch = e.NewTextValue;
            // Each change starts a one-shot timer, since the callback returns false. Typing "a"
            // then "ab" quickly leaves the "a" timer seeing a mismatch and doing nothing, and only
            // the "ab" timer reloads.
            Device.StartTimer(System.TimeSpan.FromMilliseconds(250), () =>
           {
               if (e.NewTextValue == _latestSearch)
               {
                   // Restarts paging at the first 20 results for the new text.
                   ViewModel.SkipCount = 0;
                   ViewModel.TopCount = 20;
                   ViewModel.GetData(e.NewTextValue);
               }
               return false;
           });
        }

        private void HandleItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with null.
            if (e.SelectedItem == null)
                return;

            var staffSummary = (StaffDirectoryInfo)e.SelectedItem;
            _navigationService.PushPersonPage(staffSummary.Id);
            // Clearing the selection lets the same row be tapped again.
            _listView.SelectedItem = null;
        }
        private void CellBindingContextChanged(object sender, System.EventArgs e)
        {
            View cell = sender as View;
            // Rows whose context is not a StaffDirectoryInfo keep their current StyleId.
            if (cell.BindingContext is StaffDirectoryInfo)
            {
                cell.StyleId = (cell.BindingContext as StaffDirectoryInfo).Name;
            }
        }
    }
}
