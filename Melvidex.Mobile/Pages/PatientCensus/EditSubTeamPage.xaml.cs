/*
 * Drives a page for editing a sub-team. The page switches among sections (team members, patients,
 * role editing, adding patients, a filter list and filter detail) through ShowView, and records
 * which one is showing in _currentSection. That field then decides what the back button, the Save
 * button and list taps do. The view model holds the data: the page passes it search text, token
 * deletions and selections, and reacts when SubTeamName or PatientsFiltered change. Boolean flags
 * make repeated taps do nothing while a close, save or filter load is still awaiting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.PatientCensus
{
    public partial class EditSubTeamPage :MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon
    {
		/// <summary>
		/// Created once and then added or removed as sections change, so the Contains checks in
		/// SetToolbarItem always compare this same instance.
		/// </summary>
		private ToolbarItem _toolbarItemSave;
		private readonly INavigationService _navigationService;
		private readonly ILogService _logger;
		private readonly IDialogService _dialogService;
		/// <summary>
		/// Re-entry guards: each is set before an await and cleared afterwards, so a second tap
		/// during the await returns early.
		/// </summary>
		private bool _closing = false;
		private bool _savingTeam = false;
		private bool _savingPatients = false;
        private bool _loadingDetail = false;
		/// <summary>
		/// Each handler that uses one of these list views checks it for null first.
		/// </summary>
		private ListView _mainListView = null;
		private ListView _mainPatientListView = null;
		private ListView _roleEditListView = null;
		private ListView _addPatientListView = null;
		private ListView _filterListView = null;
        private ListView _filterDetailListView = null;
		/// <summary>
		/// Starts as List, but the constructor shows another section straight away.
		/// </summary>
		private EditSubTeamSection _currentSection = EditSubTeamSection.List;

		/// <summary>
		/// Layout sizes; SetLoadingPadding uses some of them, for example SearchBarHeight +
		/// CommonRowHeight = 55 + 45 = 100.
		/// </summary>
		private const int TeamMemberRowHeight = 45;
		private const int PatientRowHeight = 60;
		private const int EntryLeftRightMargin = 5;
		private const int EntryTopBottomMargin = 4;
		private const int CommonRowHeight = 45;
		private const int SpecialRowHeightForFilter = 50;
		private const int FilterButtonWidth = 90;
		private const int SearchBarHeight = 55;
		private const int SearchLRPadding = 8;
		private const int SearchTBPadding = 6;
		private const int SearchEntryHeight = 43;

		public EditSubTeamPage(EditSubTeamViewModel viewModel, INavigationService navigationService, IDialogService dialogService, ILogService logger, Guid subTeamId, bool noTeam, Guid noTeamRoleId)
		{
			_logger = logger;
			_navigationService = navigationService;
			_dialogService = dialogService;

			// Must come before the ViewModel lines below, because ViewModel is just BindingContext
			// cast to EditSubTeamViewModel and would be null before this.
			BindingContext = viewModel;
			ViewModel.SubTeamId = subTeamId;
			ViewModel.IsNoTeam = noTeam;
			ViewModel.NoTeamRoleId = noTeamRoleId;

			_toolbarItemSave = new ToolbarItem("Save", null, MenuBarSaveButtonPressed);
			// Passing None removes Save if present, so the page opens without a Save button.
			SetToolbarItem(RightButtonBarType.None);

			// Subscribed before InitializeComponent and the first ShowView, so title and
			// patient-list updates raised during loading are not missed.
			ViewModel.PropertyChanged += HandleViewModelPropertyChanged;

			InitializeComponent();
			AddLoadingView();

            ViewModel.IsLoading = true;
			// A no-team page opens on adding patients; any other page opens on team members.
			ShowView(noTeam ? EditSubTeamSection.AddPatients : EditSubTeamSection.TeamMembers);
		}

		private void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == nameof(EditSubTeamViewModel.SubTeamName)) {
				// The iOS title gets two leading spaces; the Android title gets none.
				Device.OnPlatform(
					iOS: () => { Title = "  Team " + ViewModel.SubTeamName; },
					Android: () => { Title = "Team " + ViewModel.SubTeamName; });
			} else if(e.PropertyName == nameof(EditSubTeamViewModel.PatientsFiltered)) {
                // Filtered results go to the list only while the Patients section is showing and
                // its list exists; at any other time this handler ignores the change.
                if(_currentSection == EditSubTeamSection.Patients && _mainPatientListView != null) {
					_mainPatientListView.ItemsSource = ViewModel.PatientsFiltered;
				}
			}
		}

		/// <summary>
		/// Save adds the Save item if it is absent, and any other type removes it if present, so
		/// repeated calls never create duplicates.
		/// </summary>
		private void SetToolbarItem(RightButtonBarType type)
		{
			List<ToolbarItem> toRemove = new List<ToolbarItem>();
			ToolbarItem toAdd = null;

			if (type == RightButtonBarType.Save) {
				toAdd = _toolbarItemSave;
			} else {
				toRemove.Add(_toolbarItemSave);
			}

			foreach (ToolbarItem item in toRemove) {
				if (ToolbarItems.Contains(item)) {
					ToolbarItems.Remove(item);
				}
			}

			if (toAdd != null && !ToolbarItems.Contains(toAdd)) {
				ToolbarItems.Add(toAdd);
			}
		}

		public BackButtonType BackButtonType => BackButtonType.Cancel;

		public bool StartsWithOverride => false;

		public void OnCloseButtonPressed()
		{
			// Starts the asynchronous close; this interface method returns without waiting for it.
			OnCloseButtonPressedAsync();
		}

		async Task OnCloseButtonPressedAsync()
		{
			if (_closing) {
				return;
			}

			_closing = true;

			switch (_currentSection) {
				// Top-level sections leave the page. _closing stays true here, so later presses
				// are ignored.
				case EditSubTeamSection.TeamMembers:
				case EditSubTeamSection.Patients:
					await _navigationService.PopPageAsync(true);
					break;
				// "No" is the first option, so firstOption false means the user chose "Yes" and
				// the unsaved role edits are discarded. _closing is reset after the dialog call
				// returns.
				case EditSubTeamSection.EditAddRole:
					if (ViewModel.RoleUsersChangeMade) {
						await _dialogService.ShowMessage("Are you sure?",
							"Any role modifications you have made will be lost. Do you wish to continue?",
							"No", "Yes", (firstOption) => {
								if (!firstOption) {
									ShowView(EditSubTeamSection.TeamMembers);
								}
							});
					} else {
						ShowView(EditSubTeamSection.TeamMembers);
					}
					_closing = false;
					break;
				case EditSubTeamSection.AddPatients:
					// Same confirmation as for role edits, but it returns to the patient list.
					if (ViewModel.AddPatientsChangeMade) {
						await _dialogService.ShowMessage("Are you sure?",
							"Any patient modifications you have made will be lost. Do you wish to continue?",
							"No", "Yes", (firstOption) => {
								if (!firstOption) {
									ShowView(EditSubTeamSection.Patients);
								}
							});
					} else {
						ShowView(EditSubTeamSection.Patients);
					}
					_closing = false;
					break;
				// Filter screens step back one level: filter detail goes to the filter list, and
				// the filter list goes to adding patients.
				case EditSubTeamSection.Filter:
					ShowView(EditSubTeamSection.AddPatients);
					_closing = false;
					break;
				case EditSubTeamSection.FilterDetail:
					ShowView(EditSubTeamSection.Filter);
					_closing = false;
					break;
			}
		}

		private void MenuBarSaveButtonPressed()
		{
			// Save only acts in the two editing sections; in every other section the press does
			// nothing.
			if (_currentSection == EditSubTeamSection.EditAddRole) {
				SaveTeamMemberAsync();
			} else if(_currentSection == EditSubTeamSection.AddPatients) {
				SaveAddedPatientsAsync();
			}
		}

		async Task SaveTeamMemberAsync()
		{
			if (_savingTeam) {
				return;
			}
			_savingTeam = true;

            ViewModel.IsLoading = true;
			ViewModel.LoadingText = "Saving...";

			// The role users are saved before returning to team members; the loading text is set
			// first so it shows during the await.
			await ViewModel.SetRoleUsers();

			ShowView(EditSubTeamSection.TeamMembers);

			_savingTeam = false;
		}

		async Task SaveAddedPatientsAsync()
		{
			if(_savingPatients) {
				return;
			}
			_savingPatients = true;

            ViewModel.IsLoading = true;
			ViewModel.LoadingText = "Saving...";

			// Added patients are saved before the patient list is shown again.
			await ViewModel.SaveAddedPatients();

			ShowView(EditSubTeamSection.Patients);

			_savingPatients = false;
		}

		void HandleOnRefreshSize(object sender, EventArgs e)
		{
			// Only a token field that is visible and enabled is re-measured, followed by a
			// relayout of the page and the role-edit layout so their sizes follow the token
			// field's new size.
			if(_roleTokenField.IsVisible && _roleTokenField.IsEnabled) {
				_roleTokenField.Remeasure();

				base.UpdateChildrenLayout();
				_mainRoleEditLayout.ForceLayout();
			}
		}

		void HandleDeleteAtIndex(object sender, DeleteTokenEventArgs e)
		{
			// A token can be removed either by its position or by its id; both go to
			// RemoveUserRole.
			ViewModel.RemoveUserRole(e.IndexToDelete);
		}

		void HandleDeleteWithId(object sender, DeleteTokenIdEventArgs e)
		{
			ViewModel.RemoveUserRole(e.IdToDelete);
		}

		void SearchEntryUnfocused(object sender, FocusEventArgs e)
		{
			_searchButton.IsVisible = true;
			// The watermark comes back on focus loss only if the entry is empty.
			_searchWatermark.IsVisible = string.IsNullOrEmpty(_searchEntry.Text);
		}

		void SearchEntryFocused(object sender, FocusEventArgs e)
		{
			_searchButton.IsVisible = false;
			_searchWatermark.IsVisible = false;
		}

		void SearchButtonClicked(object sender, EventArgs e)
		{
			_searchEntry.Focus();
		}

        string _latestSearch = null;
		void SearchEntryHandleTextChanged(object sender, TextChangedEventArgs e)
		{
			// Skips the null-to-empty change; any other edit, including clearing typed text to "",
			// re-filters the patients.
			if(e.OldTextValue == null && e.NewTextValue == "") {
				return;
			}

            ViewModel.FilterPatientsAsync(e.NewTextValue);
		}

		void SearchAddPatientEntryUnfocused(object sender, FocusEventArgs e)
		{
			_searchAddPatientButton.IsVisible = true;
			_searchAddPatientWatermark.IsVisible = string.IsNullOrEmpty(_searchAddPatientEntry.Text);
		}

		void SearchAddPatientEntryFocused(object sender, FocusEventArgs e)
		{
			_searchAddPatientButton.IsVisible = false;
			_searchAddPatientWatermark.IsVisible = false;
		}

		void SearchAddPatientButtonClicked(object sender, EventArgs e)
		{
			_searchAddPatientEntry.Focus();
		}

		void SearchAddPatientEntryHandleTextChanged(object sender, TextChangedEventArgs e)
		{
			// Besides skipping the null-to-empty change, nothing is done until the add-patient
			// list exists.
			if(e.OldTextValue == null && e.NewTextValue == "") {
				return;
			} else if(_addPatientListView == null) {
				return;
			}

			// The list is emptied first; suggestions are requested from the web only when
			// UpdateItemSourceOrStartTimer returns false.
			_addPatientListView.ItemsSource = null;

			if(!UpdateItemSourceOrStartTimer()) {
				ViewModel.GetAddPatientSuggestionsFromWeb(e.NewTextValue);
			}
		}

		void TokenEntryHandleTextChanged(object sender, TextChangedEventArgs e)
		{
			if(e.OldTextValue == null && e.NewTextValue == "") {
				return;
			} else if(_roleEditListView == null) {
				return;
			}

			// Same flow as the add-patient search, but for role-user suggestions.
			_roleEditListView.ItemsSource = null;

			if(!UpdateItemSourceOrStartTimer()) {
				ViewModel.GetUserRoleSuggestionsFromWeb(e.NewTextValue);
			}
		}

		void HandleItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing SelectedItem below raises this event again with null, and that call returns
			// here.
			if(e.SelectedItem == null) {
				return;
			}

			if(_currentSection == EditSubTeamSection.TeamMembers) {
				TeamMemberCellViewModel tm = (TeamMemberCellViewModel)e.SelectedItem;
				((ListView)sender).SelectedItem = null;

				// Only existing members or the add-member row open role editing; RoleId.Value
				// throws if RoleId is null.
				if(tm.IsMember || tm.IsAddTeamMember) {
					ShowView(EditSubTeamSection.EditAddRole, tm.RoleId.Value);
				}
			} else if(_currentSection == EditSubTeamSection.Patients) {
				PatientCellViewModel p = (PatientCellViewModel)e.SelectedItem;
				((ListView)sender).SelectedItem = null;

				// Tapping a patient toggles its selection, and the Remove button is enabled while
				// at least one patient is selected.
				p.IsSelected = !p.IsSelected;
				_removePatientButton.IsEnabled = ViewModel.AnyPatientsSelected;
			} else if(_currentSection == EditSubTeamSection.EditAddRole) {
				Views.CustomRenderers.RoleUser ru = (Views.CustomRenderers.RoleUser)e.SelectedItem;
				((ListView)sender).SelectedItem = null;

				ViewModel.AddRoleUser(ru);
				UpdateChildrenLayout();
			} else if(_currentSection == EditSubTeamSection.AddPatients) {
				AddPatientCellViewModel p = (AddPatientCellViewModel)e.SelectedItem;
				((ListView)sender).SelectedItem = null;

                ViewModel.TogglePatientRoutingTemplate(p);
                UpdateChildrenLayout();
            } else if(_currentSection == EditSubTeamSection.Filter) {
                Models.PatientCensus.PatientPopulationFilterModel filterModel = (Models.PatientCensus.PatientPopulationFilterModel)e.SelectedItem;
                ((ListView)sender).SelectedItem = null;

                // The detail title is set before the detail is loaded.
                ViewModel.CurrentFilterDescriptionTitle = filterModel.Name;
                LoadDetailedFilter(filterModel);
			} else if(_currentSection == EditSubTeamSection.FilterDetail) {
				((ListView)sender).SelectedItem = null;
			}
		}

		async Task LoadDetailedFilter(Models.PatientCensus.PatientPopulationFilterModel filterModel)
		{
			if(_loadingDetail) {
				return;
			}
			_loadingDetail = true;

			// The FilterDetail loading padding is zero, set before the description is fetched and
			// the detail is shown.
			SetLoadingPadding(EditSubTeamSection.FilterDetail);
			await ViewModel.GetFilterDescription(filterModel.Id);
			ShowView(EditSubTeamSection.FilterDetail);

			_loadingDetail = false;
		}

		void OnFilterClicked(object sender, EventArgs e)
		{
			ShowView(EditSubTeamSection.Filter);
		}

		void HandleAddPatients_Clicked(object sender, EventArgs e)
		{
			ShowView(EditSubTeamSection.AddPatients);
		}

		void HandleRemovePatients_Clicked(object sender, EventArgs e)
		{
			// The button is disabled before removal starts and is turned on again by the next
			// patient selection.
			_removePatientButton.IsEnabled = false;
			ViewModel.RemovePatientsAsync();
		}

		void TeamMembersMenuClicked(object sender, EventArgs e)
		{
            ShowView(EditSubTeamSection.TeamMembers);
		}

		void PatientsMenuClicked(object sender, EventArgs e)
		{
            ShowView(EditSubTeamSection.Patients);
		}

		protected override AbsoluteLayout RootLayout {
			get { return _rootAbsoluteLayout; }
		}

		bool _disposed = false;

		/// <summary>
		/// Null if BindingContext is not an EditSubTeamViewModel.
		/// </summary>
		public EditSubTeamViewModel ViewModel => BindingContext as EditSubTeamViewModel;

        public override void OnKeyboardAppeared_iOS(KeyboardEventArgs args)
        {
            // The bottom padding matches the keyboard height so content stays above the iOS
            // keyboard; it goes back to zero when the keyboard hides.
            _rootAbsoluteLayout.Padding = new Thickness(0, 0, 0, args.Height);
        }

        public override void OnKeyboardChangedFrame_iOS(KeyboardEventArgs args)
        {
            _rootAbsoluteLayout.Padding = new Thickness(0, 0, 0, args.Height);
        }

        public override void OnKeyboardDisappeared_iOS()
        {
            _rootAbsoluteLayout.Padding = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// Sets a top inset for the loading view per section: 45 for role editing, 100 for adding
        /// patients, 0 for filter detail, and 45 for all others.
        /// </summary>
        void SetLoadingPadding(EditSubTeamSection section)
        {
            Thickness newPadding;
            switch(section) {
                case EditSubTeamSection.EditAddRole:
                    newPadding = new Thickness(0, TeamMemberRowHeight, 0, 0);
                    break;
                case EditSubTeamSection.AddPatients:
                    newPadding = new Thickness(0, SearchBarHeight + CommonRowHeight, 0, 0);
                    break;
                case EditSubTeamSection.FilterDetail:
                    newPadding = new Thickness(0, 0, 0, 0);
                    break;
                default:
                    newPadding = new Thickness(0, 45, 0, 0);
                    break;
            }

            // Only Top is compared, and it is assigned only when it really differs; every padding
            // built here has zero left, right and bottom.
            if(Math.Abs(ViewModel.LoadingPadding.Top - newPadding.Top) > double.Epsilon) {
                ViewModel.LoadingPadding = newPadding;
            }
        }
    }
}
