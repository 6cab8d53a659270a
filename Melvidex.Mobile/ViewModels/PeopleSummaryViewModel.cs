/*
 * Loads a page of staff directory entries from the user directory service into an observable list
 * that a view binds to. A new search replaces the list, and paging appends to it. GetData handles
 * both: it lowercases the search text, requests TopCount entries after SkipCount, and sorts
 * favorites first, then by name. It retries a replacing load that returns no data, up to three
 * service calls in all. A newer call cancels the token of any call still waiting, so only the
 * latest request applies its result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Directory;

namespace Melvidex.Mobile.ViewModels
{
    using Xamarin.Forms;

    public class PeopleSummaryViewModel : MelvidexBaseViewModel
    {
        /// <summary>
        /// Backing list for StaffSummeries. Paging appends into this same instance, while a fresh
        /// search swaps in a new one.
        /// </summary>
        private ObservableCollection<StaffDirectoryInfo> _staffSummaries = new ObservableCollection<StaffDirectoryInfo>();

        public const string StaffSummeriesPropertyName = "StaffSummeries";
        private const string GravatarUriPropertyName = "GravatarUri";

        private readonly IUserDirectoryService _userDirectoryService;
        private readonly ILogService _logger;
        private bool _gettingData = false;
        /// <summary>
        /// Token of the request currently awaiting the service. GetData cancels it when a newer
        /// request starts.
        /// </summary>
        private CancellationTokenSource _currentCancelToken;

        public PeopleSummaryViewModel( IUserDirectoryService userDirectoryService, ILogService logger)
        {
            this.SkipCount = 0;
            this.TopCount = 20;
            _userDirectoryService = userDirectoryService;
            _logger = logger;
        }

               
        public ObservableCollection<StaffDirectoryInfo> StaffSummeries
        {
            get => _staffSummaries;
            private set
            {
                _staffSummaries = value;
                this.RaisePropertyChanged(StaffSummeriesPropertyName);
            }
        }

        
        public int TopCount { get; set; }
        public int SkipCount { get; set; }

        public async Task GetData(string searchText = null, int tryAgain = 0, bool addMoreData = false)
        {
            try
            {
                // tryAgain counts attempts. Calls with 0, 1 and 2 reach the service, and a call
                // with 3 only clears the loading flag.
                if (tryAgain >= 3)
                {
                    IsLoading = false;
                    return;
                }
                else
                {
                    _gettingData = true;
                }

                if (_currentCancelToken != null)
                {
                    _currentCancelToken.Cancel();
                }

                var sourceToken = new CancellationTokenSource();
                _currentCancelToken = sourceToken;
                // Paging leaves the loading flag and text as they are, so the existing list stays
                // in place while more entries arrive.
                if (!addMoreData)
                {
                    IsLoading = true;
                    LoadingText = "Loading Directory...";
                }

                // Null or whitespace search text becomes an empty string. Anything else is sent
                // lowercased with the invariant culture.
                var data = await _userDirectoryService.GetUsers(string.IsNullOrWhiteSpace(searchText) ? "" : searchText.ToLowerInvariant(), TopCount, SkipCount);

                // Set when a newer GetData call has started. This call then returns without
                // touching the list, leaving the loading state to the newer call.
                if (sourceToken.IsCancellationRequested)
                {
                    return;
                }
                // Clears the shared field only when no newer request has replaced it, so a later
                // call's token stays cancellable.
                if (_currentCancelToken == sourceToken)
                {
                    _currentCancelToken = null;
                }
                if (data != null && !addMoreData)
                {
                    // Sorting IsFavorite in descending order puts true before false, so favorites
                    // come first and each group is ordered by Name.
                    StaffSummeries = new ObservableCollection<StaffDirectoryInfo>(data.OrderByDescending(a => a.IsFavorite).ThenBy(a => a.Name));
                    IsLoading = false;
                    this.LoadingText = "";
                    return;
                }

                if (addMoreData)
                {
                    AddCollection(new ObservableCollection<StaffDirectoryInfo>(data.OrderByDescending(a => a.IsFavorite).ThenBy(a => a.Name)));
                    IsLoading = false;
                    return;
                }

                // Reached only when a replacing load got null data. Repeats the same search with
                // the attempt count raised by one.
                GetData(searchText, ++tryAgain);
            }
            catch (Exception e)
            {
                _logger.LogFatal("Failed to update the message list GetData()", e);
                IsLoading = false;
                this.LoadingText = "";
            }
            finally
            {
                _gettingData = false;
            }
        }


        private void AddCollection(ObservableCollection<StaffDirectoryInfo> observableCollection)
        {
            foreach (var item in observableCollection)
            {
                this.StaffSummeries.Add(item);
            }
        }

        public override void Dispose()
        {
        }

        internal void GetMoreData(string searchText)
        {
            GetData(searchText, 0, true);
        }
    }
}
