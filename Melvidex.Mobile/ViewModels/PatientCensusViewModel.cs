/*
 * Builds the patient census screen, a flat grouped list in which each header row is followed by
 * its patients, for either the user's own sub-teams or one chosen team. On construction it
 * restores the saved sort order and starts loading the user's teams, which become the filter
 * sections, and then selects the My Patients section. Choosing a section or changing the sort
 * calls GetData, which fetches from the census service into a full list. UpdateFilterAsync then
 * derives the bound, visible list from that full list by dropping patients under collapsed headers
 * and patients that don't match the search text.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Melvidex.Mobile.ViewModels
{
    public class PatientCensusViewModel : MelvidexBaseViewModel
    {
        public bool CanEditSubTeam
        {
            get
            {
                // True when the user holds an Admin permission named "care teams", compared in
                // lower case, with any of the assign-only, edit-team-only or edit levels.
                return _currentUser.Permissions.Any(a => a.Category == PermissionCategory.Admin && a.Name.ToLower() == "care teams" 
                 && a.Levels.Any(b => b == PermissionLevel.CanAssignOnly || b == PermissionLevel.CanEditTeamOnly || b == PermissionLevel.CanEdit));
            }
        }

        private const string PatientCensusListPropertyName = "PatientCensusList";
        /// <summary>
        /// Full list built by GetData, including patients under collapsed headers; the view sees
        /// only the filtered copy.
        /// </summary>
        private ObservableCollection<PatientCensusListItemViewModel> _patientCensusList = new ObservableCollection<PatientCensusListItemViewModel>();
        /// <summary>
        /// Visible subset derived by UpdateFilterAsync. It is replaced as a whole rather than
        /// edited, so each replacement needs a PatientCensusList change notification.
        /// </summary>
        private ObservableCollection<PatientCensusListItemViewModel> _filteredPatientCensusList = new ObservableCollection<PatientCensusListItemViewModel>();
        public ObservableCollection<PatientCensusListItemViewModel> PatientCensusList
        {
            get { return _filteredPatientCensusList; }
        }

        public string CurrentFilterSectionPropertyName = "CurrentFilterSection";
        private FilterSection _currentFilterSection;
        /// <summary>
        /// Has no setter; ChangeFilter assigns the backing field and raises both notifications
        /// itself.
        /// </summary>
        public FilterSection CurrentFilterSection
        {
            get { return _currentFilterSection; }
        }
        public string CurrentFilterSectionTitlePropertyName = "CurrentFilterSectionTitle";
        public string CurrentFilterSectionTitle
        {
            get { return CurrentFilterSection != null ? CurrentFilterSection.Title : ""; }
        }

        public enum FilterSectionType
        {
            MySubTeams,
            Team,
        }
        /// <summary>
        /// Only MySubTeams has a fixed title, and any other type throws, so team sections must be
        /// built from a team model, which supplies its own title.
        /// </summary>
        private string SectionTypeTitle(FilterSectionType filterType)
        {
            if (filterType == FilterSectionType.MySubTeams)
                return "My Patients";
            throw new Exception("No.");
        }

        /// <summary>
        /// One entry in the section picker: either the fixed My Patients section, or a team whose
        /// model supplies the TeamId that GetData loads.
        /// </summary>
        public class FilterSection
        {
            public FilterSectionType Type { get; set; }
            public string Title { get; set; }
            public PatientCensusTeamModel TeamModel { get; set; }

            public FilterSection(FilterSectionType type, string title)
            {
                Type = type;
                Title = title;
            }

            public FilterSection(FilterSectionType type, PatientCensusTeamModel teamModel)
            {
                Type = type;
                Title = teamModel.Name;
                TeamModel = teamModel;
            }
        }


        public List<FilterSection> _filterSections = new List<FilterSection>();
        public List<FilterSection> FilterSections
        {
            get { return _filterSections; }
            set
            {
                _filterSections = value;
                RaisePropertyChanged(nameof(FilterSections));
            }
        }

        public enum PatientCensusSortType
        {
            LastName,
            Room
        }

        private const string PatientCensusSortTypeKey = "PatientCensusSortTypeKey";
        private PatientCensusSortType _sortType;
        public PatientCensusSortType SortType
        {
            get
            {
                return _sortType;
            }
            set
            {
                // Assigning the current value does nothing: no notifications and no save.
                if (_sortType == value)
                {
                    return;
                }

                _sortType = value;
                RaisePropertyChanged(nameof(SortType));
                RaisePropertyChanged(nameof(IsLastNameSorted));
                RaisePropertyChanged(nameof(IsRoomSorted));
                RaisePropertyChanged(nameof(SortName));
                // Stores the enum name, which the constructor parses back on the next start.
                _storageService.Save(PatientCensusSortTypeKey, _sortType.ToString());
            }
        }


        private const string SortNamePropertyName = "SortName";
        private string _sortName;
        public string SortName
        {
            get
            {
                return SortType == PatientCensusSortType.LastName ? "Name" : "Room";
            }
        }

        private const string IsLastNameSortedPropertyName = "IsLastNameSorted";
        public bool IsLastNameSorted
        {
            get { return SortType == PatientCensusSortType.LastName; }
        }

        private const string IsRoomSortedPropertyName = "IsRoomSorted";
        public bool IsRoomSorted
        {
            get { return SortType == PatientCensusSortType.Room; }
        }

        /// <summary>
        /// The empty string also drops any search text, since UpdateFilterAsync treats it as no
        /// filter.
        /// </summary>
        public async Task SetLastNameSorted()
        {
            SortType = PatientCensusSortType.LastName;
            await GetData("");
        }

        public async Task SetRoomSorted()
        {
            SortType = PatientCensusSortType.Room;
            await GetData("");
        }

        private readonly ILogService _logger;
        private readonly IPatientCensusService _patientCensusService;
        private readonly INavigationService _navigationService;
        private readonly ICurrentUser _currentUser;
        private readonly IStorageService _storageService;
        public PatientCensusViewModel(
            ILogService logger,
            IPatientCensusService patientCensusService,
            INavigationService navigationService,
            ICurrentUser currentUser,
            IStorageService storageService)
        {
            _logger = logger;
            _patientCensusService = patientCensusService;
            _navigationService = navigationService;
            _currentUser = currentUser;
            _storageService = storageService;

            //Restore last sort
            string sortTypeStr;
            PatientCensusSortType sortType;
            // A missing key, or a string that doesn't parse as a sort type, leaves the default
            // LastName, the first member.
            if (_storageService.TryGet(PatientCensusSortTypeKey, out sortTypeStr))
            {
                if (Enum.TryParse<PatientCensusSortType>(sortTypeStr, out sortType))
                {
                    SortType = sortType;
                }
            }

            // Not awaited, so the constructor returns before teams load, and CurrentFilterSection
            // stays null until ChangeFilter sets it.
            GetTeamsAndCreateFilterList();
        }

        public event EventHandler EditModePushed;
        public void OnEditModePushed()
        {
            EditModePushed?.Invoke(this, EventArgs.Empty);
        }

        private async Task GetTeamsAndCreateFilterList()
        {
            LoadingText = "Loading Patients...";
            IsLoading = true;

            var teams = await _patientCensusService.GetMyTeams();

            var filterSections = new List<FilterSection>();

            // My Patients is always the first section, followed by one section per team in the
            // order the service returns them.
            var mySubTeamsFilter = new FilterSection(FilterSectionType.MySubTeams, SectionTypeTitle(FilterSectionType.MySubTeams));
            filterSections.Add(mySubTeamsFilter);
            foreach (var team in teams)
            {
                filterSections.Add(new FilterSection(FilterSectionType.Team, teamModel: team));
            }
            FilterSections = filterSections;

            // Not awaited; ChangeFilter runs GetData, which clears the IsLoading flag set above.
            ChangeFilter(mySubTeamsFilter);
        }

        /// <summary>
        /// Used either when switching between team types (my subteams, or my teams) or on searching
        /// </summary>
        /// <returns>The data.</returns>
        public async Task GetData(string filterString = null)
        {
            IsLoading = true;

            //Clear current list to clear search result
            _filteredPatientCensusList = new ObservableCollection<PatientCensusListItemViewModel>();
            // Emptying the bound list before the fetch keeps old rows and old search matches off
            // screen while loading.
            RaisePropertyChanged(PatientCensusListPropertyName);

            // Reads CurrentFilterSection, so a section must have been chosen first.
            if (CurrentFilterSection.Type == FilterSectionType.MySubTeams)
            {
                var result = await _patientCensusService.GetPatientCensusTeam();
                if (result != null)
                {
                    var patientCensusList = new ObservableCollection<PatientCensusListItemViewModel>();

                    if (result.MyPatients != null)
                    {
                        // Groups sort by role, then by sub-team name. A group without a sub-team
                        // sorts on a null key, which the default ordering puts first, so for role
                        // Nurse the bare "Nurse" header comes before "Nurse - Blue".
                        foreach (var item in result.MyPatients.OrderBy(arg => arg.RoleName).ThenBy(arg => arg.SubTeamId == null ? null : arg.SubTeamName))
                        {
                            // A group without a sub-team gets a no-team header carrying the role
                            // id; the others get a header with the sub-team id and "Role -
                            // SubTeam" text.
                            var patientType = item.SubTeamId == null
                                                ? new PatientCensusListItemHeaderViewModel($"{item.RoleName}", true, item.RoleId)
                                                : new PatientCensusListItemHeaderViewModel($"{item.RoleName} - {item.SubTeamName}", item.SubTeamId.Value);
                            patientCensusList.Add(patientType);
                            // Patients are ordered only within their own group. Each row keeps a
                            // reference to its header so that collapsing the header hides it.
                            var sortedPatients = SortType == PatientCensusSortType.LastName ? item.Patients.OrderBy(a => a.LastNameFirstName) : item.Patients.OrderBy(a => a.Room);
                            foreach (var patient in sortedPatients)
                            {
                                patientCensusList.Add(new PatientCensusListItemPatientViewModel(patientModel: patient, parent: patientType));
                            }
                        }
                    }
                    else
                    {
                        _logger.LogError("result.MyPatients == null");
                    }

                    // Assigned even when MyPatients was null, which leaves the section empty.
                    _patientCensusList = patientCensusList;
                }
                else
                {
                    _logger.LogError("_patientCensusService.GetPatientCensusTeam() result is null");
                    _patientCensusList = new ObservableCollection<PatientCensusListItemViewModel>();
                }
            }
            else if (CurrentFilterSection.Type == FilterSectionType.Team)
            {
                // Team sections load by the TeamId of the model they were built from, and their
                // headers always carry a sub-team id.
                var model = await _patientCensusService.GetTeamSubteamsAndPatients(CurrentFilterSection.TeamModel.TeamId);
                if (model != null)
                {
                    var patientCensusList = new ObservableCollection<PatientCensusListItemViewModel>();

                    if (model.SubTeams != null)
                    {
                        foreach (var item in model.SubTeams.OrderBy(arg => arg.SubTeamName))
                        {
                            var patientType = new PatientCensusListItemHeaderViewModel($"{item.SubTeamName}", item.SubTeamId);
                            patientCensusList.Add(patientType);
                            var sortedPatients = SortType == PatientCensusSortType.LastName ? item.Patients.OrderBy(a => a.LastNameFirstName) : item.Patients.OrderBy(a => a.Room);
                            foreach (var patient in sortedPatients)
                            {
                                patientCensusList.Add(new PatientCensusListItemPatientViewModel(patientModel: patient, parent: patientType));
                            }
                        }
                    }
                    else
                    {
                        _logger.LogError("result.SubTeams == null");
                    }

                    _patientCensusList = patientCensusList;
                }
                else
                {
                    _logger.LogError("_patientCensusService.GetPatientCensusTeam() result is null");
                    _patientCensusList = new ObservableCollection<PatientCensusListItemViewModel>();
                }
            }

            // Applies the search text; null or empty shows every row that isn't collapsed.
            await UpdateFilterAsync(filterString);

            // Cleared only after the visible list is rebuilt and any audit call has finished.
            IsLoading = false;
        }


        #region Filter
        private bool _togglingFilter;
        private string _previousFilter;

        public async Task ChangeFilter(FilterSection filterSection)
        {
            // Calls arriving while a section is loading are dropped, and so is reselecting the
            // current section, which is compared by reference.
            if (_togglingFilter) return;
            if (filterSection == _currentFilterSection) return;

            // The guard is released only after GetData completes.
            _togglingFilter = true;
            _currentFilterSection = filterSection;
            RaisePropertyChanged(CurrentFilterSectionPropertyName);
            RaisePropertyChanged(CurrentFilterSectionTitlePropertyName);
            await GetData();
            _togglingFilter = false;
        }

        public void RefreshListOnCollapse()
        {
            // Reapplies the last search so rows under a header whose IsCollapsed changed are
            // removed or restored; the call is not awaited.
            UpdateFilterAsync(_previousFilter);
        }

        public async Task UpdateFilterAsync(string filter)
        {
            // Saved so RefreshListOnCollapse can rebuild the list with the same search.
            _previousFilter = filter;

            IEnumerable<PatientCensusListItemViewModel> filteredList;
            // Header rows are kept in both branches, even when none of their patients remain.
            if (string.IsNullOrWhiteSpace(filter))
            {
                filteredList = from a in _patientCensusList
                               where a is PatientCensusListItemHeaderViewModel || (a is PatientCensusListItemPatientViewModel && !((PatientCensusListItemPatientViewModel)a).IsCollapsed)
                               select a;
            }
            else
            {
                // A patient stays when its header is expanded and the search text appears,
                // ignoring case, in its name or room; searching "12" keeps room "312B".
                filteredList =
                                from a in _patientCensusList
                                where a is PatientCensusListItemHeaderViewModel 
                                || (a is PatientCensusListItemPatientViewModel && !((PatientCensusListItemPatientViewModel)a).IsCollapsed &&
                                    (((PatientCensusListItemPatientViewModel)a).PatientModel.LastNameFirstName.ToLowerInvariant().Contains(filter.ToLowerInvariant())
                                    || ((PatientCensusListItemPatientViewModel)a).PatientModel.Room.ToLowerInvariant().Contains(filter.ToLowerInvariant()))
                                    )
                                select a;
            }

            // Creating the collection runs the query, so later changes to the full list don't
            // reach it.
            _filteredPatientCensusList = new ObservableCollection<PatientCensusListItemViewModel>(filteredList);

            //Audit search
            if (!String.IsNullOrWhiteSpace(filter) && _filteredPatientCensusList != null)
            {
                var foundLeaf = _filteredPatientCensusList.Any(a => a is PatientCensusListItemPatientViewModel);
                // Only searches of three or more characters that match at least one patient are
                // audited; "ab" never is.
                if (foundLeaf && filter.Length > 2)
                    await _patientCensusService.AuditPatientSearch(filter);
            }
            // Raised after the audit call finishes, so the view shows the new rows only then.
            RaisePropertyChanged(PatientCensusListPropertyName);
        }
        #endregion

        /// <summary>
        /// Shared by both edit-page pushes, so a second tap during a push is ignored; the flag
        /// clears once the push completes.
        /// </summary>
        bool _onlyPushOnce;
        public async Task ShowEditSubTeamPage(Guid subTeamId)
        {
            if (_onlyPushOnce) return;
            _onlyPushOnce = true;
            await _navigationService.PushEditSubTeamPage(subTeamId);
            _onlyPushOnce = false;
        }

        public async Task ShowEditSubTeamPageNoTeam(Guid roleId)
        {
            if (_onlyPushOnce) return;
            _onlyPushOnce = true;
            await _navigationService.PushEditSubTeamPageNoTeam(roleId);
            _onlyPushOnce = false;
        }

        public override void Dispose()
        {

        }
    }

    /// <summary>
    /// Common base so headers and patients can share one collection.
    /// </summary>
    public class PatientCensusListItemViewModel
    {
    }

    public class PatientCensusListItemPatientViewModel : PatientCensusListItemViewModel
    {
        public PatientCensusListItemHeaderViewModel Parent { get; private set; }
        public PatientCensusPatientModel PatientModel { get; set; }

        public bool IsCollapsed
        {
            get
            {
                // A patient with no header is never collapsed.
                return Parent != null && Parent.IsCollapsed;
            }

        }

        public PatientCensusListItemPatientViewModel(PatientCensusPatientModel patientModel, PatientCensusListItemHeaderViewModel parent)
        {
            PatientModel = patientModel;
            Parent = parent;
        }

    }

    public class PatientCensusListItemHeaderViewModel : PatientCensusListItemViewModel
    {
        public string Header { get; set; }
        public bool IsCollapsed { get; set; }
        public Guid SubTeamId { get; set; }

        public bool IsNoTeam { get; set; }
        public Guid NoTeamRoleId { get; set; }

        /// <summary>
        /// Sub-team header; IsNoTeam stays false.
        /// </summary>
        public PatientCensusListItemHeaderViewModel(string header, Guid subTeamId)
        {
            Header = header;
            SubTeamId = subTeamId;
        }

        /// <summary>
        /// No-team header for a role; isNoTeam must be true, and false throws ArgumentException.
        /// </summary>
        public PatientCensusListItemHeaderViewModel(string header, bool isNoTeam, Guid noTeamRoleId)
        {
            if (!isNoTeam)
                throw new ArgumentException("isNoTeam can only be true");

            Header = header;
            IsNoTeam = isNoTeam;
            NoTeamRoleId = noTeamRoleId;
        }
    }
}
