/*
 * Drives a screen where the user picks a sub-team and one of their own roles in it, previews its
 * patients and members, and joins. GetSubTeamsAndMyRoles must run first, because it fills MyRoles,
 * which SetSelectedSubTeam reads. Picking a sub-team narrows MyRoles to the roles that sub-team
 * offers, and auto-selects a role when exactly one remains. SetRole fetches the sub-team's
 * patients and members into a flat list of header and item cells, and saves them as lists for
 * JoinRole. JoinRole sends those saved lists with the current user added in the selected role, so
 * it relies on a successful SetRole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.Team;

namespace Melvidex.Mobile.ViewModels
{
    /// <summary>
    /// Selection state lives only in SelectedSubTeam and SelectedRole; every Is* flag and name
    /// property is computed from them, so their setters raise the change notifications for all of
    /// the computed properties.
    /// </summary>
    public class JoinRoleViewModel : MelvidexBaseViewModel
    {
        private readonly ILogService _logger;
        private readonly ISubTeamService _subTeamService;
        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly ICurrentUser _currentUser;

        public const string SelectedSubTeamPropertyName = "SelectedSubTeam";
        private SubTeamReadModel _selectedSubTeam = null;
        public SubTeamReadModel SelectedSubTeam
        {
            get
            {
                return _selectedSubTeam;
            }
            private set
            {
                // Any new property computed from the sub-team must be raised here as well, or
                // bindings to it keep showing stale values.
                _selectedSubTeam = value;
                RaisePropertyChanged(() => SelectedSubTeam);
                RaisePropertyChanged(() => SelectedSubTeamName);
                RaisePropertyChanged(() => IsSubTeamSelected);
                RaisePropertyChanged(() => IsSubTeamNotSelected);
                RaisePropertyChanged(() => IsSubTeamAndRoleSelected);
                RaisePropertyChanged(() => IsSubTeamOrRoleNotSelected);
                RaisePropertyChanged(() => IsSubTeamSelectedAndNoRoleSelected);
            }
        }

        public const string SelectedSubTeamNamePropertyName = "SelectedSubTeamName";
        public string SelectedSubTeamName
        {
            get
            {
                if (_selectedSubTeam != null)
                {
                    return _selectedSubTeam.SubTeamName;
                }

                // An empty string rather than null, so bound labels simply show nothing before a
                // sub-team is chosen.
                return "";
            }
        }


        public const string IsSubTeamSelectedPropertyName = "IsSubTeamSelected";
        public bool IsSubTeamSelected
        {
            get
            {
                return SelectedSubTeam != null;
            }
        }

        public const string IsSubTeamNotSelectedPropertyName = "IsSubTeamNotSelected";
        public bool IsSubTeamNotSelected
        {
            get
            {
                return !IsSubTeamSelected;
            }
        }

        public const string SelectedRolePropertyName = "SelectedRole";
        private RoleUserMembership _selectedRole = null;
        public RoleUserMembership SelectedRole
        {
            get
            {
                return _selectedRole;
            }
            private set
            {
                // Each flag that depends on the role is re-raised below, matching the pattern of
                // the sub-team setter.
                _selectedRole = value;
                RaisePropertyChanged(() => SelectedRole);
                RaisePropertyChanged(() => SelectedRoleName);
                RaisePropertyChanged(() => IsRoleSelected);
                RaisePropertyChanged(() => IsRoleNotSelected);
                RaisePropertyChanged(() => SelectedSubTeamName);
                RaisePropertyChanged(() => IsSubTeamAndRoleSelected);
                RaisePropertyChanged(() => IsSubTeamOrRoleNotSelected);
                RaisePropertyChanged(() => IsSubTeamSelectedAndNoRoleSelected);
            }
        }

        public const string SelectedRoleNamePropertyName = "SelectedRoleName";
        public string SelectedRoleName
        {
            get
            {
                if (_selectedRole != null)
                {
                    return _selectedRole.RoleName;
                }

                return "";
            }
        }

        public const string IsSubTeamSelectedAndNoRoleSelectedPropertyName = "IsSubTeamSelectedAndNoRoleSelected";
        public bool IsSubTeamSelectedAndNoRoleSelected
        {
            get
            {
                // True in the gap after a sub-team is picked while zero or several of the user's
                // roles match it, so no role was auto-selected.
                return SelectedSubTeam != null && SelectedRole == null;
            }
        }

        public const string IsRoleSelectedPropertyName = "IsRoleSelected";
        public bool IsRoleSelected
        {
            get
            {
                return SelectedRole != null;
            }
        }

        public const string IsRoleNotSelectedPropertyName = "IsRoleNotSelected";
        public bool IsRoleNotSelected
        {
            get
            {
                return !IsRoleSelected;
            }
        }

        public const string IsSubTeamAndRoleSelectedPropertyName = "IsSubTeamAndRoleSelected";
        public bool IsSubTeamAndRoleSelected
        {
            get
            {
                return SelectedRole != null && SelectedSubTeam != null;
            }
        }

        public const string IsSubTeamOrRoleNotSelectedPropertyName = "IsSubTeamOrRoleNotSelected";
        public bool IsSubTeamOrRoleNotSelected
        {
            get
            {
                // The exact negation of IsSubTeamAndRoleSelected, so bindings can show or hide
                // opposite controls without a converter.
                return SelectedRole == null || SelectedSubTeam == null;
            }
        }

        /// <summary>
        /// Starts as an empty list so bindings see a non-null list before loading finishes.
        /// </summary>
        private List<SubTeamReadModel> _subTeamsICanJoin = new List<SubTeamReadModel>();
        public List<SubTeamReadModel> SubTeamsICanJoin
        {
            get
            {
                return _subTeamsICanJoin;
            }
            private set
            {
                _subTeamsICanJoin = value;
                RaisePropertyChanged(() => SubTeamsICanJoin);
            }
        }

        /// <summary>
        /// Holds no notification because nothing binds to it; it stays null until
        /// GetSubTeamsAndMyRoles succeeds.
        /// </summary>
        private List<RoleUserMembership> MyRoles { get; set; }

        public const string MyRolesFilteredPropertyName = "MyRolesFiltered";
        private List<RoleUserMembership> _myRolesFiltered = new List<RoleUserMembership>();
        public List<RoleUserMembership> MyRolesFiltered
        {
            get
            {
                return _myRolesFiltered;
            }
            private set
            {
                _myRolesFiltered = value;
                RaisePropertyChanged(() => MyRolesFiltered);
            }
        }

        public const string FilteredPatientsAndTeamMembersListPropertyName = "FilteredPatientsAndTeamMembersList";
        /// <summary>
        /// Holds every cell, including items under collapsed headers, while the filtered list holds
        /// only what is shown; the filtered list has no setter, so code that changes it raises the
        /// notification by hand.
        /// </summary>
        private List<JoinRoleCellViewModel> _patientsAndTeamMembersList;
        private List<JoinRoleCellViewModel> _filteredPatientsAndTeamMembersList;
        public List<JoinRoleCellViewModel> FilteredPatientsAndTeamMembersList
        {
            get
            {
                return _filteredPatientsAndTeamMembersList;
            }
        }

        #region Save off patients and team roles

        /// <summary>
        /// Filled by SetRole and sent unchanged by JoinRole, so they always describe the sub-team
        /// loaded last.
        /// </summary>
        private List<SubTeamPatientModel> _savedOffPatients;
        private List<UserRoleModel> _savedOffMembers;

        #endregion

        public JoinRoleViewModel(    ILogService logger,
                                    ISubTeamService subTeamService,
                                    IDialogService dialogService,
                                    INavigationService navigationService,
                                    ICurrentUser currentUser)
        {
            _logger = logger;
            _subTeamService = subTeamService;
            _dialogService = dialogService;
            _navigationService = navigationService;
            _currentUser = currentUser;
        }

        public async Task GetSubTeamsAndMyRoles()
        {
            IsLoading = true;

            // Both requests start before anything is awaited, so they run at the same time;
            // because the array is typed as Task, results are recovered by casting by index, and
            // the casts must follow the array order.
            var allTasks = new Task[]
            {
                _subTeamService.GetSubTeamsICanJoin(),
                _subTeamService.GetMyRoles()
            };
            await Task.WhenAll(allTasks);

            // Reading Result does not block here, since WhenAll has already completed; if either
            // task faulted, the await above has already thrown.
            var subTeamsICanJoin = ((Task<IEnumerable<SubTeamReadModel>>)allTasks[0]).Result;
            var myRoles = ((Task<IEnumerable<RoleUserMembership>>)allTasks[1]).Result;

            // If either call returns null, both lists are emptied, and the page is popped once the
            // error dialog is dismissed.
            if (subTeamsICanJoin == null || myRoles == null)
            {
                SubTeamsICanJoin = new List<SubTeamReadModel>();
                MyRoles = new List<RoleUserMembership>();

                if (subTeamsICanJoin == null)
                    _logger.LogError("_subTeamService.GetSubTeamsICanJoin() returned null");

                if (myRoles == null)
                    _logger.LogError("_subTeamService.GetMyRoles() returned null");

                _dialogService.ShowError(null, "Error loading Teams and Roles", "Ok", () =>
                {
                    _navigationService.PopPageAsync(true);
                });
                return;
            }

            // Sorted by name once here, so the per-sub-team filtered roles come out in
            // alphabetical order too.
            MyRoles = myRoles.OrderBy(a => a.RoleName).ToList();

            // Keeps sub-teams offering at least one of the user's role ids; with user roles {A,
            // B}, a sub-team with {B, C} is kept and one with only {C} is dropped.
            SubTeamsICanJoin = subTeamsICanJoin.Where(a => a.Roles.Any(b => myRoles.Any(c => c.RoleId == b.RoleId))).OrderBy(a => a.SubTeamName).ToList();

            IsLoading = false;
        }

        public async Task SetSelectedSubTeam(SubTeamReadModel subTeam)
        {
            // We are resetting Roles here
            if (IsRoleSelected)
            {
                SelectedRole = null;
                _patientsAndTeamMembersList = null;

                _filteredPatientsAndTeamMembersList = null;
                RaisePropertyChanged(() => FilteredPatientsAndTeamMembersList);
            }

            SelectedSubTeam = subTeam;

            // subTeam must be non-null, and MyRoles must already be loaded.
            MyRolesFiltered = MyRoles.Where(a => subTeam.Roles.Any(b => b.RoleId == a.RoleId)).ToList();

            // With exactly one matching role, the team info loads straight away; with zero or
            // several, the user must pick.
            if (MyRolesFiltered.Count == 1)
            {
                await SetRole(MyRolesFiltered[0]);
            }
        }

        public async Task SetRole(RoleUserMembership selectedRole)
        {
            // A role cannot be loaded without a sub-team, since both requests below need its
            // SubTeamId.
            if (SelectedSubTeam == null)
            {
                return;
            }

            IsLoading = true;
            LoadingPadding = new Xamarin.Forms.Thickness(0);
            LoadingText = "Getting Team Info...";

            // Reset before fetching, so a failed fetch leaves empty lists rather than those of a
            // previous role.
            _savedOffPatients = new List<SubTeamPatientModel>();
            _savedOffMembers = new List<UserRoleModel>();

            SelectedRole = selectedRole;

            // Same concurrent fetch and index-cast pattern as in GetSubTeamsAndMyRoles.
            var allTasks = new Task[] {
            _subTeamService.GetSubTeamsPatients(SelectedSubTeam.SubTeamId),
            _subTeamService.GetSubTeamRolesAndTeamMembers(SelectedSubTeam.SubTeamId)
            };
            await Task.WhenAll(allTasks);

            var patients = ((Task<IEnumerable<SubTeamPatientModel>>)allTasks[0]).Result;
            var subTeamInfo = ((Task<SubTeamReadModel>)allTasks[1]).Result;

            // On failure, no cells are built and the saved lists stay empty from the reset above.
            if (patients == null || subTeamInfo == null)
            {
                if (subTeamInfo == null)
                    _logger.LogError("_subTeamService.GetSubTeamRolesAndTeamMembers(SubTeamId) returned null");

                if (patients == null)
                    _logger.LogError("_subTeamService.GetSubTeamsPatients(SubTeamId) returned null");

                LoadingText = "";
                IsLoading = false;
                return;
            }

            var jrCells = new List<JoinRoleCellViewModel>();

            _savedOffPatients = patients.ToList();

            var numPatients = _savedOffPatients.Count;
            // The count is pluralised, so 1 gives "1 Patient" and 0 or 3 give "0 Patients" or "3
            // Patients"; headers start collapsed, so only the two headers show at first.
            var patientHeader = new JoinRoleCellViewModel(numPatients + " Patient" + (numPatients == 1 ? "" : "s")) { IsCollapsed = true };
            jrCells.Add(patientHeader);
            foreach (var patient in patients)
            {
                jrCells.Add(new JoinRoleCellViewModel(patient));
            }

            // Counts memberships across all roles, treating null Members as zero; roles holding 2,
            // null and 3 members give "5 Members", and a user in two roles is counted twice.
            var numTeamMembers = subTeamInfo.Roles.Sum(a => a.Members != null ? a.Members.Count : 0);
            var teamMemberHeader = new JoinRoleCellViewModel(numTeamMembers + " Member" + (numTeamMembers == 1 ? "" : "s")) { IsCollapsed = true };
            jrCells.Add(teamMemberHeader);
            // Member cells follow role DisplayOrder, and each member is also saved as a (RoleId,
            // UserId) pair, which JoinRole resends.
            foreach (var role in subTeamInfo.Roles.OrderBy(arg => arg.DisplayOrder))
            {
                if (role.Members != null && role.Members.Count > 0)
                {
                    foreach (var member in role.Members)
                    {
                        jrCells.Add(new JoinRoleCellViewModel(member));
                        var newMemberRole = new UserRoleModel(role.RoleId, member.UserId);
                        _savedOffMembers.Add(newMemberRole);
                    }
                }
            }

            _patientsAndTeamMembersList = jrCells;

            // Builds the visible list from the full list just stored.
            RefreshPatientsAndTeamMembers();

            LoadingText = "";
            IsLoading = false;
        }

        /// <summary>
        /// Walks the flat list in order: each header is always kept, and its IsCollapsed decides
        /// whether the items after it, up to the next header, are kept; for example [Patients
        /// collapsed, p1, p2, Members expanded, m1] becomes [Patients, Members, m1]. The visible
        /// list is rebuilt only here, so a change to a header's IsCollapsed shows only after this
        /// runs.
        /// </summary>
        public void RefreshPatientsAndTeamMembers()
        {
            // Null before any role has loaded or after a sub-team switch, and then the visible
            // list is left as it is.
            if (_patientsAndTeamMembersList != null)
            {
                // Get just the team members that we want to display. 
                var jrViewModels = new List<JoinRoleCellViewModel>();
                // Starts as not collapsed, so any items before the first header would be shown.
                var isHeaderCollapsed = false;
                foreach (var jr in _patientsAndTeamMembersList)
                {
                    if (jr.IsHeader)
                    {
                        jrViewModels.Add(jr);

                        isHeaderCollapsed = jr.IsCollapsed;
                    }
                    else if (!isHeaderCollapsed && !jr.IsHeader)
                    {
                        jrViewModels.Add(jr);
                    }
                }

                _filteredPatientsAndTeamMembersList = jrViewModels;
                RaisePropertyChanged(() => FilteredPatientsAndTeamMembersList);
            }
        }

        /// <summary>
        /// Sends the sub-team's entire membership plus the current user in the selected role, with
        /// the saved patients; SelectedRole and SelectedSubTeam must both be set.
        /// </summary>
        public async Task JoinRole()
        {
            IsLoading = true;

            var newModel = new UserRoleModel(SelectedRole.RoleId, _currentUser.UserId);
            // Concat builds a new sequence and leaves _savedOffMembers unchanged, so repeated
            // calls do not pile up extra entries in it.
            var teamMembers = _savedOffMembers.Concat(new[] { newModel });

            await _subTeamService.JoinRole(SelectedSubTeam.SubTeamId, teamMembers, _savedOffPatients);

            // Clears the text so a later loading indicator does not show a stale message.
            LoadingText = "";
            IsLoading = false;
        }

        public override void Dispose()
        {

        }
    }
}
