/*
 * Backs a screen that edits either a sub team (its role assignments and patients) or a "no team"
 * role's patient list, as chosen by IsNoTeam. GetSubTeamData loads patients, filters and, for a
 * sub team, roles and members; the other operations then work on that in-memory state. Role
 * editing runs EditRole, then suggestion lookups and AddRoleUser/RemoveUserRole, then SetRoleUsers
 * and CleanupEditRole. Adding patients runs InitAddPatients, then suggestion lookups and
 * TogglePatientRoutingTemplate, then SaveAddedPatients. Both lists of suggestions are cached per
 * lower-cased search text, and each save path ends in SaveTeam, which sends the whole assignment
 * to ISubTeamService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using WelneRa.Api.Contract;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Constants;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Models.Team;
using Melvidex.Mobile.ViewModels.PatientCensus;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
	public class EditSubTeamViewModel : MelvidexBaseViewModel
	{
		private readonly ILogService _logger;
		private readonly ISubTeamService _subTeamService;
		private readonly IDialogService _dialogService;
		private readonly INavigationService _navigationService;
		private readonly IStorageService _storageService;
		private readonly IPatientCensusService _patientCensusService;

		/// <summary>
		/// The <see cref="SubTeamName" /> property's name.
		/// </summary>
		public const string SubTeamNamePropertyName = "SubTeamName";
		private string _subTeamName;

		/// <summary>
		/// The <see cref="TeamMemberList" /> property's name.
		/// </summary>
		public const string TeamMemberListPropertyName = "TeamMemberList";

		/// <summary>
		/// The <see cref="PatientsFiltered" /> property's name.
		/// </summary>
		public const string PatientsFilteredPropertyName = "PatientsFiltered";
		/// <summary>
		/// Every member of the sub team as returned by GetSubTeamData; local and initial role-user
		/// suggestions are mapped from it.
		/// </summary>
		private List<UserDirectoryTeamMember> _subTeamAllMembers;
		/// <summary>
		/// Roles with their members as loaded; EditRole reads a role's initial users from here, so
		/// it must be loaded first.
		/// </summary>
		private List<RoleMember> _subTeamAllRoles;

		/// <summary>
		/// The <see cref="RoleUsers" /> property's name.
		/// </summary>
		public const string RoleUsersPropertyName = "RoleUsers";

		/// <summary>
		/// The <see cref="RoleUserTokens" /> property's name.
		/// </summary>
		public const string RoleUserTokensPropertyName = "RoleUserTokens";

		/// <summary>
		/// Last text passed to FilterPatientsAsync, reapplied after patients are removed.
		/// </summary>
		private string _previousFilter;
		public Guid TeamId { get; private set; }

		public Guid SubTeamId {get; set; }

		/// <summary>
		/// Flat list of (role, user) pairs sent by SaveTeam; SetRoleUsers rewrites the pairs of one
		/// role in place.
		/// </summary>
		List<UserRoleModel> SubTeamRoles { get; set; }

		/// <summary>
		/// When true, the no-team services keyed by NoTeamRoleId are used and no roles or members
		/// are loaded.
		/// </summary>
		public bool IsNoTeam { get; set; }
		public bool IsNotNoTeam => !IsNoTeam;
		public Guid NoTeamRoleId { get; set; }
		/// <summary>
		/// Role being edited between EditRole and CleanupEditRole; Guid.Empty means none.
		/// </summary>
		Guid CurrentRoleId { get; set; }
		/// <summary>
		/// Users of the edited role when editing began, the baseline for RoleUsersChangeMade.
		/// </summary>
		List<RoleUser> CurrentRoleInitialUsers { get; set; }

		private const string HideUnassignedPatientsKey = "HideUnassignedPatientsKey";
		public const string HideUnassignedPatientsPropertyName = "HideUnassignedPatients";
		private bool _hideUnassignedPatients;

		/// <summary>
		/// The <see cref="FilterButtonLabel" /> property's name.
		/// </summary>
		public const string FilterButtonLabelPropertyName = "FilterButtonLabel";

		/// <summary>
		/// The <see cref="AddPatientFilters" /> property's name.
		/// </summary>
		public const string AddPatientFiltersPropertyName = "AddPatientFilters";
		string _currentFilterDescriptionTitle;
		List<FilterDescriptionListItemViewModel> _currentFilterDescription;
		/// <summary>
		/// Role-user suggestions keyed by lower-cased search text; "" holds all sub team members.
		/// </summary>
		Dictionary<string, List<RoleUser>> _roleUserSuggestionsFilterResults = new Dictionary<string, List<RoleUser>>();
		/// <summary>
		/// Add-patient suggestion cells keyed by lower-cased search text; the same patient can
		/// appear under several keys.
		/// </summary>
		Dictionary<string, List<AddPatientCellViewModel>> _addPatientSuggestionsFilterResults = new Dictionary<string, List<AddPatientCellViewModel>>();

		private ObservableCollection<TeamMemberCellViewModel> _teamMemberList = new ObservableCollection<TeamMemberCellViewModel>();

		/// <summary>
		/// Every patient currently assigned, sorted by name; _patientsFiltered is the subset shown
		/// for the current search text.
		/// </summary>
		private ObservableCollection<PatientCellViewModel> _patients = new ObservableCollection<PatientCellViewModel>();

		private ObservableCollection<PatientCellViewModel> _patientsFiltered = new ObservableCollection<PatientCellViewModel>();

		/// <summary>
		/// Desired assignment while adding patients: patient id to its one chosen routing template
		/// id; SaveAddedPatients sends exactly these entries.
		/// </summary>
		Dictionary<Guid, Guid> _addPatientIdToRoutingTemplateIDDict = new Dictionary<Guid, Guid>();

		private ObservableCollection<RoleUser> _roleUsers = new ObservableCollection<RoleUser>();
		private string _filterButtonLabel = "Filter";
		private List<PatientPopulationFilterModel> _addPatientFilters = new List<PatientPopulationFilterModel>();

		public EditSubTeamViewModel(ILogService logger, ISubTeamService subTeamService, IDialogService dialogService, INavigationService navigationService, IStorageService storageService, IPatientCensusService patientCensusService)
		{
			_logger = logger;
			_subTeamService = subTeamService;
			_dialogService = dialogService;
			_navigationService = navigationService;
			_storageService = storageService;
			_patientCensusService = patientCensusService;

			// The stored flag is applied only when it parses as a boolean; otherwise the field
			// keeps its default of false.
			if (_storageService.TryGet(HideUnassignedPatientsKey, out string hideUnassignedPatientsValue) &&
				bool.TryParse(hideUnassignedPatientsValue, out bool parsedValue))
			{
				HideUnassignedPatients = parsedValue;
			}
		}

		public string SubTeamName
		{
			get => _subTeamName;
			private set
			{
				_subTeamName = value;
				RaisePropertyChanged(SubTeamNamePropertyName);
			}
		}

		public ObservableCollection<TeamMemberCellViewModel> TeamMemberList
		{
			get => _teamMemberList;
			set
			{
				_teamMemberList = value;
				RaisePropertyChanged(TeamMemberListPropertyName);
			}
		}

		/// <summary>
		/// True when any patient cell in the full list, not only the shown subset, is selected.
		/// </summary>
		public bool AnyPatientsSelected => _patients.Any(a => a.IsSelected);

		public ObservableCollection<PatientCellViewModel> PatientsFiltered => _patientsFiltered;

		/// <summary>
		/// Compares the assigned patients with the add-patient choices. It is false only when both
		/// have the same count and every patient is in the dictionary with the template it has
		/// selected now, e.g. patients {P1:T1, P2:T2} against {P1:T1, P2:T3} gives true.
		/// </summary>
		public bool AddPatientsChangeMade
		{
			get
			{
				if (_patients.Count == _addPatientIdToRoutingTemplateIDDict.Count)
				{
					foreach (var patientCell in _patients)
					{
						var key = patientCell.Patient.PatientId;
						if (!_addPatientIdToRoutingTemplateIDDict.ContainsKey(key) ||
							_addPatientIdToRoutingTemplateIDDict[key] != GetPatientSelectedRoutingTemplateId(patientCell.Patient))
						{
							return true;
						}
					}

					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// First throws when no routing template is selected, so each patient is expected to have
		/// one selected.
		/// </summary>
		private Guid GetPatientSelectedRoutingTemplateId(SubTeamPatientModel model)
		{
			return model.RoutingTemplates.First(b => b.Selected == true).RoutingTemplateId;
		}

		/// <summary>
		/// Needs EditRole to have set CurrentRoleInitialUsers. Equal counts plus every initial id
		/// still present means no change, e.g. initial [A, B] and current [A, C] gives true because
		/// B is missing.
		/// </summary>
		public bool RoleUsersChangeMade
		{
			get
			{
				if (CurrentRoleInitialUsers.Count == _roleUsers.Count)
				{
					foreach (var user in CurrentRoleInitialUsers)
					{
						var foundUser = _roleUsers.FirstOrDefault(arg => arg.Id == user.Id);
						if (foundUser == null)
						{
							return true;
						}
					}

					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Both properties build a new wrapper on each read, so bound views see the current
		/// _roleUsers instance after EditRole or CleanupEditRole replaces it.
		/// </summary>
		public ReadOnlyObservableCollection<RoleUser> RoleUsers => new ReadOnlyObservableCollection<RoleUser>(_roleUsers);

		public ObservableCollection<TokenFieldToken> RoleUserTokens => new ObservableCollection<TokenFieldToken>(_roleUsers);

		/// <summary>
		/// Duplicate ids are ignored. The add raises the property notifications through the
		/// CollectionChanged handler that EditRole attaches.
		/// </summary>
		public void AddRoleUser(RoleUser user)
		{
			if (_roleUsers.Any(a => a.Id == user.Id))
			{
				return;
			}

			_roleUsers.Add(user);
		}

		public void ClearRoleUsers()
		{
			_roleUsers.Clear();
		}

		public void RemoveUserRole(Guid id)
		{
			var roleUser = _roleUsers.FirstOrDefault(a => a.Id == id);
			if (roleUser != null)
			{
				RemoveUserRole(roleUser);
			}
		}

		public void RemoveUserRole(RoleUser roleUser)
		{
			var index = _roleUsers.IndexOf(roleUser);
			RemoveUserRole(index);
		}

		/// <summary>
		/// A required user is not removed; the notifications are raised instead so bound token
		/// fields re-read the unchanged list and show the user again.
		/// </summary>
		public void RemoveUserRole(int index)
		{
			if (!_roleUsers[index].IsRequired)
			{
				_roleUsers.RemoveAt(index);
				return;
			}

			RaisePropertyChanged(RoleUsersPropertyName);
			RaisePropertyChanged(RoleUserTokensPropertyName);
		}

		/// <summary>
		/// The tasks are read back by position after WhenAll, so their order matters: index 0
		/// patients, 1 filters, 2 roles and members (sub team only).
		/// </summary>
		public async Task GetSubTeamData()
		{
			IsLoading = true;
			Task[] tasks;
			if (IsNoTeam)
			{
				tasks = new Task[]
				{
					_subTeamService.GetNoTeamPatients(NoTeamRoleId),
					_subTeamService.GetFilters(NoTeamRoleId)
				};
			}
			else
			{
				tasks = new Task[]
				{
					_subTeamService.GetSubTeamsPatients(SubTeamId),
					_subTeamService.GetFilters(SubTeamId),
					_subTeamService.GetSubTeamRolesAndTeamMembers(SubTeamId)
				};
			}

			await Task.WhenAll(tasks);
			var patientResult = ((Task<IEnumerable<SubTeamPatientModel>>)tasks[0]).Result;
			var filterResult = ((Task<IEnumerable<PatientPopulationFilterModel>>)tasks[1]).Result;
			SubTeamReadModel teamMembersRolesResult = null;
			if (!IsNoTeam)
			{
				teamMembersRolesResult = ((Task<SubTeamReadModel>)tasks[2]).Result;
			}

			// A null from any service call resets name and members, logs each null result, and
			// shows an error whose dismissal pops the page.
			if (patientResult == null || filterResult == null
										|| (!IsNoTeam && teamMembersRolesResult == null))
			{
				SubTeamName = "";
				_subTeamAllMembers = new List<UserDirectoryTeamMember>();
				TeamMemberList = new ObservableCollection<TeamMemberCellViewModel>();
				if (!IsNoTeam && teamMembersRolesResult == null)
				{
					_logger.LogError("_subTeamService.GetSubTeamRolesAndTeamMembers(SubTeamId) returned null " + SubTeamId);
				}

				if (filterResult == null)
				{
					_logger.LogError("_subTeamService.GetFilters(SubTeamId) returned null " + SubTeamId);
				}

				if(patientResult == null)
				{
					if(IsNoTeam)
					{
						_logger.LogError("_subTeamService.GetNoTeamPatients(NoTeamRoleId) returned null " + NoTeamRoleId);
					}
					else
					{
						_logger.LogError("_subTeamService.GetSubTeamsPatients(SubTeamId) returned null " + SubTeamId);
					}
				}

				_dialogService.ShowError(null, "Error loading SubTeam", "Ok", () => _navigationService.PopPageAsync(true));

				return;
			}

			AddPatientFilters = filterResult.ToList();

			if (!IsNoTeam)
			{
				TeamId = teamMembersRolesResult.TeamId;
				SubTeamName = teamMembersRolesResult.SubTeamName;
				_subTeamAllMembers = teamMembersRolesResult.TeamMembers;

				_subTeamAllRoles = teamMembersRolesResult.Roles;

				// Flattens roles into one pair per member, e.g. role R with users U1 and U2 gives
				// (R,U1) and (R,U2).
				var subTeamRoles = new List<UserRoleModel>();
				foreach (var roleMember in teamMembersRolesResult.Roles)
				{
					foreach (var member in roleMember.Members)
					{
						var subTeamRole = new UserRoleModel(roleMember.RoleId, member.UserId);
						subTeamRoles.Add(subTeamRole);
					}
				}

				SubTeamRoles = subTeamRoles;

				var teamMemberCollection = new ObservableCollection<TeamMemberCellViewModel>();
				// Builds the member list in DisplayOrder: a header cell per role, then a cell per
				// member, or a placeholder cell holding the role id when it has none.
				foreach (var role in teamMembersRolesResult.Roles.OrderBy(arg => arg.DisplayOrder))
				{
					teamMemberCollection.Add(new TeamMemberCellViewModel(role));
					if (role.Members != null && role.Members.Count > 0)
					{
						foreach (var member in role.Members)
						{
							teamMemberCollection.Add(new TeamMemberCellViewModel(member));
						}
					}
					else
					{
						teamMemberCollection.Add(new TeamMemberCellViewModel(role.RoleId));
					}

					// A blank separator cell follows each role except the one that is last in
					// Roles as received, compared by reference.
					if (role != teamMembersRolesResult.Roles[teamMembersRolesResult.Roles.Count - 1])
					{
						teamMemberCollection.Add(new TeamMemberCellViewModel());
					}
				}

				TeamMemberList = teamMemberCollection;
			}

			var patients = new ObservableCollection<PatientCellViewModel>();
			foreach (var patient in patientResult.OrderBy(a => a.LastNameFirstName))
			{
				patients.Add(new PatientCellViewModel(patient));
			}

			_patients = patients;

			// Filtering with "" fills the shown list; patients with both an empty name and an
			// empty location never match, not even the empty text.
			await FilterPatientsAsync(string.Empty);
			IsLoading = false;
		}

		/// <summary>
		/// Matches case-insensitive substrings of name or location and replaces the shown
		/// collection instance, then raises its property change.
		/// </summary>
		public async Task FilterPatientsAsync(string filter)
		{
			_previousFilter = filter;
			var query = filter.ToLower();
			_patientsFiltered = new ObservableCollection<PatientCellViewModel>(_patients.Where(a =>
				(!string.IsNullOrEmpty(a.Patient.Name) && a.Patient.Name.ToLower().Contains(query)) ||
				(!string.IsNullOrEmpty(a.Patient.Location) && a.Patient.Location.ToLower().Contains(query))));

			// The search is audited only for text longer than two characters that found something,
			// e.g. "smi" with matches, but never "sm".
			if (_patientsFiltered != null && _patientsFiltered.Count() > 0 && query.Length > 2)
			{
				await _patientCensusService.AuditPatientSearch(filter);
			}

			RaisePropertyChanged(PatientsFilteredPropertyName);
		}

		public async Task RemovePatientsAsync()
		{
			if (_patients == null
			    || !_patients.Any(a => a.IsSelected))
			{
				return;
			}

			IsLoading = true;
			// ToList takes a snapshot so removing from _patients does not disturb the enumeration.
			foreach (var patient in _patients.Where(a => a.IsSelected).ToList())
			{
				_patients.Remove(patient);
			}

			await FilterPatientsAsync(_previousFilter);

			// The remaining patients are saved with their selected templates; First throws for a
			// patient without one.
			var patients = _patients.Select(a => new PatientRoutingTemplateModel()
				{ PatientId = a.Patient.PatientId, RoutingTemplateId = a.Patient.RoutingTemplates.First(b => b.Selected == true).RoutingTemplateId });
			SaveTeam(patients);
		}

		public void EditRole(Guid roleId)
		{
			CurrentRoleId = roleId;
			// First throws when roleId is not among the loaded roles.
			var currentRoleInitialUsers = _subTeamAllRoles.First(a => a.RoleId == roleId).Members.Select(SubTeamProfile.Map).ToList();
			CurrentRoleInitialUsers = currentRoleInitialUsers;

			_roleUsers = new ObservableCollection<RoleUser>(currentRoleInitialUsers);
			// The handler makes every add or remove raise both role-user property notifications.
			_roleUsers.CollectionChanged += _roleUsers_CollectionChanged;

			// The cache starts over for each role, seeded under "" with all sub team members.
			_roleUserSuggestionsFilterResults = new Dictionary<string, List<RoleUser>>();
			GetInitialRoleUserSuggestions();
			RaisePropertyChanged(RoleUsersPropertyName);
			RaisePropertyChanged(RoleUserTokensPropertyName);
		}

		/// <summary>
		/// Forwards any change of _roleUsers to both bound properties.
		/// </summary>
		void _roleUsers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			RaisePropertyChanged(RoleUsersPropertyName);
			RaisePropertyChanged(RoleUserTokensPropertyName);
		}

		public void CleanupEditRole()
		{
			CurrentRoleId = Guid.Empty;
			CurrentRoleInitialUsers = new List<RoleUser>();

			foreach (var roleUsers in _roleUserSuggestionsFilterResults.Values)
			{
				roleUsers.Clear();
			}

			_roleUserSuggestionsFilterResults.Clear();
			// The handler is detached before the collection is replaced so the old instance stops
			// raising notifications.
			_roleUsers.CollectionChanged -= _roleUsers_CollectionChanged;
			_roleUsers = new ObservableCollection<RoleUser>();
			RaisePropertyChanged(RoleUsersPropertyName);
			RaisePropertyChanged(RoleUserTokensPropertyName);
		}

		/// <summary>
		/// Any failure, e.g. no members loaded or a duplicate "" key, is swallowed and leaves the
		/// "" entry as it was, so TryGetRoleUserSuggestions returns false for empty text.
		/// </summary>
		private void GetInitialRoleUserSuggestions()
		{
			try
			{
				var itemsList = _subTeamAllMembers.Select(SubTeamProfile.Map).ToList();
				_roleUserSuggestionsFilterResults.Add("", itemsList);
			}
			catch
			{
			}
		}

		private async Task<List<RoleUser>> UpdateRoleUserSuggestionsCore(Guid roleId, string enteredText)
		{
			var teamMembersResult = await _subTeamService.FindTeamMembersForRole(SubTeamId, roleId, enteredText);

			var itemsList = teamMembersResult.Select(SubTeamProfile.Map).ToList();
			return itemsList;
		}

		/// <summary>
		/// Fetches from the server only for text not yet cached; the key is lower-cased, matching
		/// TryGetRoleUserSuggestions.
		/// </summary>
		public async Task GetUserRoleSuggestionsFromWeb(string enteredText)
		{
			if (enteredText == null)
			{
				enteredText = "";
			}

			var listCacheKey = enteredText.ToLower();
			if (!_roleUserSuggestionsFilterResults.ContainsKey(listCacheKey))
			{
				IsLoading = true;
				LoadingText = "Loading Recipients...";
				_logger.LogDebug("GetUserRoleSuggestionsFromWeb() Text: " + enteredText);
				// The role id is captured before the await; if EditRole or CleanupEditRole changed
				// it meanwhile, the result belongs to another role and is dropped.
				var currentRoleId = CurrentRoleId;
				var itemsList = await UpdateRoleUserSuggestionsCore(currentRoleId, enteredText);
				if (CurrentRoleId != currentRoleId)
				{
					//Role was changed, lets not use it.
					return;

				}
				//Should never fail to get the list from the data field.
				try
				{
					// Add throws on a duplicate key, e.g. when two overlapping calls for the same
					// text both fetched; the catch keeps the first entry.
					_roleUserSuggestionsFilterResults.Add(listCacheKey, itemsList);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Returns false with an empty list when the text isn't cached, leaving IsLoading set while
		/// the caller fetches. On a hit, local members whose name contains the text come first,
		/// then cached server results not already listed by id, e.g. local [A] and cached [A, B]
		/// give [A, B].
		/// </summary>
		public bool TryGetRoleUserSuggestions(string filterText, out ObservableCollection<RoleUser> filterResult)
		{
			filterText = (filterText ?? "").ToLower();
			IsLoading = true;
			LoadingText = "Loading Recipients...";
			var foundFilter = false;

			if (_roleUserSuggestionsFilterResults.ContainsKey(filterText))
			{
				var localMatches = _subTeamAllMembers.Select(SubTeamProfile.Map).Where(a => a.Name?.ToLower().Contains(filterText) == true).ToList();
				var cachedMatches = _roleUserSuggestionsFilterResults[filterText].ToList();
				foreach (var userRole in localMatches)
				{
					// Only the first cached entry with a matching id is removed for each local
					// match.
					int index = cachedMatches.FindIndex(a => a.Id == userRole.Id);
					if (index >= 0)
					{
						cachedMatches.RemoveAt(index);
					}
				}

				filterResult = new ObservableCollection<RoleUser>(localMatches.Concat(cachedMatches));
				foundFilter = true;
				LoadingText = "";
				IsLoading = false;
			}
			else
			{
				filterResult = new ObservableCollection<RoleUser>();
				foundFilter = false;
			}

			return foundFilter;
		}

		public async Task SetRoleUsers()
		{
			IsLoading = true;
			LoadingPadding = new Thickness();
			LoadingText = "Saving Role...";

			// Throws when no role is being edited, i.e. outside EditRole and CleanupEditRole.
			if (CurrentRoleId == Guid.Empty)
			{
				throw new Exception("SetRole roleId was empty Guid");
			}

			// All pairs of the edited role are replaced by one pair per user now in RoleUsers;
			// other roles' pairs stay as they were.
			var allRolesForThisUser = SubTeamRoles.Where(a => a.RoleId == CurrentRoleId).ToList();
			foreach (var role in allRolesForThisUser)
			{
				SubTeamRoles.Remove(role);
			}

			foreach (var user in RoleUsers)
			{
				SubTeamRoles.Add(new UserRoleModel(CurrentRoleId, user.Id));
			}

			var patients = _patients.Select(a => new PatientRoutingTemplateModel()
				{ PatientId = a.Patient.PatientId, RoutingTemplateId = a.Patient.RoutingTemplates.First(b => b.Selected == true).RoutingTemplateId });
			await SaveTeam(patients);
		}

		/// <summary>
		/// Seeds the add-patient choices from the current patients' selected templates and loads
		/// the initial suggestions for "".
		/// </summary>
		public async Task InitAddPatients()
		{
			IsLoading = true;
			LoadingText = "Loading Patients...";

			_addPatientSuggestionsFilterResults = new Dictionary<string, List<AddPatientCellViewModel>>();
			var addPatientIdToRoutingTemplateIdDict = new Dictionary<Guid, Guid>();
			foreach (var patient in _patients.Select(a => a.Patient))
			{
				var selectedRoutingTemplate = patient.RoutingTemplates.FirstOrDefault(a => a.Selected == true);

				// A patient without a selected template is left out of the dictionary, which makes
				// AddPatientsChangeMade true because the counts differ.
				if (selectedRoutingTemplate == null)
				{
					//shouldn't get here...
					_logger.LogError("selectedRoutingTemplate == null, shouldn't at least 1 be selected?");
					continue;
				}

				// Add throws if the same patient id occurs twice among the assigned patients.
				addPatientIdToRoutingTemplateIdDict.Add(patient.PatientId, selectedRoutingTemplate.RoutingTemplateId);
			}

			_addPatientIdToRoutingTemplateIDDict = addPatientIdToRoutingTemplateIdDict;
			await GetInitialAddPatientSuggestions();
			LoadingText = "";
			IsLoading = false;
		}

		/// <summary>
		/// Failures while loading the "" suggestions are swallowed; TryGetAddPatientSuggestions
		/// then reports a miss for empty text.
		/// </summary>
		private async Task GetInitialAddPatientSuggestions()
		{
			try
			{
				var itemsList = await UpdateAddPatientSuggestionsCore("");
				_addPatientSuggestionsFilterResults.Add("", itemsList);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Searches the server with the enabled filter ids, then appends assigned patients whose
		/// name or location contains the text and whose id the server did not return, so already
		/// assigned patients always appear.
		/// </summary>
		private async Task<List<AddPatientCellViewModel>> UpdateAddPatientSuggestionsCore(string enteredText)
		{
			enteredText = enteredText == null ? "" : enteredText.ToLower();
			IEnumerable<SubTeamPatientModel> patientsResult;
			if (IsNoTeam)
			{
				patientsResult = await _subTeamService.GetTeamPatientsForAddingToNoTeam(NoTeamRoleId, enteredText, CurrentFilters.Select(a => a.Id).ToList());
			}
			else
			{
				patientsResult = await _subTeamService.GetTeamPatientsForAddingToSubteam(TeamId, enteredText, CurrentFilters.Select(a => a.Id).ToList());
			}

			var resultIdsThatAreAlreadyAssigned = patientsResult.Select(a => a.PatientId).ToList();
			var newResult = patientsResult.ToList();

			foreach (var item in _patients.Where(a => (!string.IsNullOrEmpty(a.Patient.Name) && a.Patient.Name.ToLower().Contains(enteredText)) ||
				(!string.IsNullOrEmpty(a.Patient.Location) && a.Patient.Location.ToLower().Contains(enteredText))))
			{
				if (!resultIdsThatAreAlreadyAssigned.Contains(item.Patient.PatientId))
				{
					newResult.Add(item.Patient);
				}
			}

			// Same audit rule as FilterPatientsAsync: results found and text longer than two
			// characters.
			if (newResult != null && newResult.Count() > 0 && enteredText.Length > 2)
			{
				await _patientCensusService.AuditPatientSearch(enteredText);
			}

			return CreateAddPatientListViewModels(newResult);
		}

		/// <summary>
		/// Builds a flat list where each patient gets a parent cell for template 0 and a child cell
		/// for each further template, e.g. three templates give a parent and two children. Patients
		/// without templates are skipped; a null last name sorts as "z".
		/// </summary>
		private static List<AddPatientCellViewModel> CreateAddPatientListViewModels(IEnumerable<SubTeamPatientModel> model)
		{
			var listViewModels = new List<AddPatientCellViewModel>();
			var orderedModel = model.Where(a => a.RoutingTemplates != null && a.RoutingTemplates.Count > 0).OrderBy(a => a.LastName ?? "z");
			foreach (var item in orderedModel)
			{
				var parentListVm = new AddPatientCellViewModel(item, 0, null);
				listViewModels.Add(parentListVm);

				var children = new List<AddPatientCellViewModel>();
				for (int i = 1; i < item.RoutingTemplates.Count; i++)
				{
					var childVm = new AddPatientCellViewModel(item, i, parentListVm);
					listViewModels.Add(childVm);
					children.Add(childVm);
				}

				parentListVm.ChildrenVMs = children.ToList<AddPatientCellViewModel>();
			}

			return listViewModels;
		}

		public async Task GetAddPatientSuggestionsFromWeb(string enteredText)
		{
			if (enteredText == null)
			{
				enteredText = "";
			}

			var listCacheKey = enteredText.ToLower();
			// Same caching pattern as GetUserRoleSuggestionsFromWeb, but without the role-change
			// check.
			if (!_addPatientSuggestionsFilterResults.ContainsKey(listCacheKey))
			{
				IsLoading = true;
				LoadingText = "Loading Patients...";
				_logger.LogDebug("GetAddPatientSuggestionsFromWeb() Text: " + enteredText);
				var itemsList = await UpdateAddPatientSuggestionsCore(enteredText);

				//Should never fail to get the list from the data field.
				try
				{
					// Add throws on a duplicate key if an overlapping call stored the same text
					// first; the catch keeps that entry.
					_addPatientSuggestionsFilterResults.Add(listCacheKey, itemsList);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Returns false with an empty list on a cache miss, leaving IsLoading set. On a hit the
		/// cached cells are first realigned with the current choices; with HideUnassignedPatients
		/// only selected cells are returned.
		/// </summary>
		public bool TryGetAddPatientSuggestions(string filterText, out ObservableCollection<AddPatientCellViewModel> filterResult)
		{
			filterText = (filterText ?? "").ToLower();
			IsLoading = true;
			LoadingText = "Loading Patients...";
			var foundFilter = false;

			if (_addPatientSuggestionsFilterResults.ContainsKey(filterText))
			{
				var cachedMatches = _addPatientSuggestionsFilterResults[filterText];
				FixAddPatientListSelection(cachedMatches);
				if (HideUnassignedPatients)
				{
					filterResult = new ObservableCollection<AddPatientCellViewModel>(cachedMatches.Where(a => a.IsSelected));
				}
				else
				{
					filterResult = new ObservableCollection<AddPatientCellViewModel>(cachedMatches);
				}

				foundFilter = true;
				LoadingText = "";
				IsLoading = false;
			}
			else
			{
				filterResult = new ObservableCollection<AddPatientCellViewModel>();
				foundFilter = false;
			}

			return foundFilter;
		}

		/// <summary>
		/// Each cell is marked selected when its patient is chosen, and active only when its
		/// template is the chosen one, e.g. P chose T2: cell T1 gets (true, false), cell T2 gets
		/// (true, true); cells of unchosen patients get (false, false).
		/// </summary>
		private void FixAddPatientListSelection(List<AddPatientCellViewModel> list)
		{
			foreach (var item in list)
			{
				var patientId = item.Patient.PatientId;

				if (_addPatientIdToRoutingTemplateIDDict.ContainsKey(patientId))
				{
					item.InitSelected(true, item.RoutingTemplate.RoutingTemplateId == _addPatientIdToRoutingTemplateIDDict[patientId]);
				}
				else
				{
					item.InitSelected(false, false);
				}
			}
		}

		/// <summary>
		/// Keeps at most one template per patient: tapping the chosen template unassigns the
		/// patient, tapping another switches to it, and tapping any template of an unassigned
		/// patient assigns it. Only the tapped cell is updated here; the patient's other cells are
		/// realigned by FixAddPatientListSelection on the next lookup.
		/// </summary>
		internal void TogglePatientRoutingTemplate(AddPatientCellViewModel vm)
		{
			var patientId = vm.Patient.PatientId;
			var routingTemplateId = vm.RoutingTemplate.RoutingTemplateId;

			if (_addPatientIdToRoutingTemplateIDDict.ContainsKey(patientId))
			{
				var currentValue = _addPatientIdToRoutingTemplateIDDict[patientId];
				if (currentValue == routingTemplateId)
				{
					_addPatientIdToRoutingTemplateIDDict.Remove(patientId);
					vm.SetIsActiveRoutingTemplate(false);
					return;
				}

				_addPatientIdToRoutingTemplateIDDict[patientId] = routingTemplateId;
				vm.SetIsActiveRoutingTemplate(true);
				return;
			}

			_addPatientIdToRoutingTemplateIDDict.Add(patientId, routingTemplateId);

			vm.SetIsActiveRoutingTemplate(true);
		}

		public async Task SaveAddedPatients()
		{
			IsLoading = true;
			LoadingPadding = new Thickness();

			// Sends every chosen entry, so this is the full desired patient set; patients dropped
			// from the dictionary are left out of the save.
			var updatedPatients = _addPatientIdToRoutingTemplateIDDict.Keys.Select(key => new PatientRoutingTemplateModel(key, _addPatientIdToRoutingTemplateIDDict[key]));
			await SaveTeam(updatedPatients);

			// Cells are read from every cached search; the Any check adds each newly chosen
			// patient to _patients once, even if it appears under several keys or templates.
			foreach (var key in _addPatientSuggestionsFilterResults.Keys)
			{
				foreach (var vm in _addPatientSuggestionsFilterResults[key])
				{
					var id = vm.Patient.PatientId;
					if (_addPatientIdToRoutingTemplateIDDict.ContainsKey(id) && !_patients.Any(a => a.Patient.PatientId == id))
					{
						_patients.Add(new PatientCellViewModel(vm.Patient));
					}
				}
			}

			await FilterPatientsAsync(string.Empty);
		}

		/// <summary>
		/// The no-team path saves only patients for NoTeamRoleId; the sub team path sends
		/// SubTeamRoles together with the patients.
		/// </summary>
		private async Task SaveTeam(IEnumerable<PatientRoutingTemplateModel> patients)
		{
			IsLoading = true;
			if (IsNoTeam)
			{
				LoadingText = "Saving Patients...";
				await _subTeamService.SaveNoTeam(NoTeamRoleId, patients);
			}
			else
			{
				LoadingText = "Saving SubTeam...";
				await _subTeamService.SaveTeamAssignment(SubTeamId, SubTeamRoles, patients);
			}

			LoadingText = "";
			IsLoading = false;
		}

		/// <summary>
		/// Loaded from storage in the constructor. Also raises FilterButtonLabel because that label
		/// counts this flag as one filter.
		/// </summary>
		public bool HideUnassignedPatients
		{
			get => _hideUnassignedPatients;
			set
			{
				_hideUnassignedPatients = value;
				RaisePropertyChanged(HideUnassignedPatientsPropertyName);
				RaisePropertyChanged(FilterButtonLabelPropertyName);
			}
		}

		/// <summary>
		/// Counts the hide flag plus each enabled filter, e.g. hide on and two enabled filters give
		/// "Filter(3)"; with none it is just "Filter".
		/// </summary>
		public string FilterButtonLabel
		{
			get
			{
				int filterCount = HideUnassignedPatients ? 1 : 0;
				filterCount += CurrentFilters.Count;
				return "Filter" + (filterCount > 0 ? "(" + filterCount + ")" : "");
			}
		}

		public List<PatientPopulationFilterModel> AddPatientFilters
		{
			get => _addPatientFilters;
			set
			{
				_addPatientFilters = value;
				RaisePropertyChanged(AddPatientFiltersPropertyName);
				RaisePropertyChanged(FilterButtonLabelPropertyName);
			}
		}

		/// <summary>
		/// Filters' IsFilterEnabled can change without notifying this class, so callers use this to
		/// refresh the label.
		/// </summary>
		public void UpdateFilterButton()
		{
			RaisePropertyChanged(FilterButtonLabelPropertyName);
		}
		/// <summary>
		/// A new list of the enabled filters on each read; empty when AddPatientFilters is null.
		/// </summary>
		public List<PatientPopulationFilterModel> CurrentFilters
		{
			get
			{
				if (AddPatientFilters != null)
				{
					return AddPatientFilters.Where(a => a.IsFilterEnabled).ToList();
				}

				return new List<PatientPopulationFilterModel>();
			}
		}
		public string CurrentFilterDescriptionTitle
		{
			get => _currentFilterDescriptionTitle;
			set
			{
				_currentFilterDescriptionTitle = value;
				RaisePropertyChanged("CurrentFilterDescriptionTitle");
			}
		}
		public List<FilterDescriptionListItemViewModel> CurrentFilterDescription
		{
			get => _currentFilterDescription;
			set
			{
				_currentFilterDescription = value;
				RaisePropertyChanged("CurrentFilterDescription");
			}
		}

		/// <summary>
		/// Builds a flat list: a header per filter, then, for filters that use captions, a caption
		/// cell followed by a sub-cell with its text for each entry; otherwise one cell per display
		/// text.
		/// </summary>
		public async Task GetFilterDescription(Guid filterId)
        {
			IsLoading = true;
			var viewModelItemList = new List<FilterDescriptionListItemViewModel>();
			var result = await _subTeamService.GetFilterDescription(SubTeamId, filterId.ToString());
			foreach (var filter in result)
            {
				var headerViewModel = new FilterDescriptionListItemHeaderViewModel(filter.FilterName);
				viewModelItemList.Add(headerViewModel);
				if(filter.UsesCaption == true)
                {
					foreach (var display in filter.Display)
                    {
						var cellViewModel = new FilterDescriptionListItemCellViewModel(display.Caption);
						viewModelItemList.Add(cellViewModel);
						var subViewModel = new FilterDescriptionListItemSubCellViewModel(display.Display);
						viewModelItemList.Add(subViewModel);
					}
					continue;
				}
				foreach (var display in filter.Display)
				{
					var cellViewModel =new FilterDescriptionListItemCellViewModel(display.Display);
					viewModelItemList.Add(cellViewModel);
				}
			}
			CurrentFilterDescription = viewModelItemList;
			IsLoading = false;
		}

		/// <summary>
		/// Nothing is released here; the _roleUsers handler is detached only by CleanupEditRole.
		/// </summary>
		public override void Dispose()
		{
		}
	}
}
