/*
 * Switches the sub-team editing page between its sections: the team-member and patient tabs, role
 * editing, adding patients, the filter list and filter detail. Each real switch clears the search
 * entries, hides every section layout and detaches every list view that exists. It then creates
 * the chosen section's list if needed, or reuses it, and fills it. Team and patient lists load
 * asynchronously from the view model. Role and add-patient suggestions are polled on a 200 ms
 * timer until the view model has results. The shared fields _currentSection and _latestSearch let
 * stale timer ticks recognise that their section or search text is no longer current and do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.PatientCensus
{
    public partial class EditSubTeamPage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon
    {
        #region Methods

        /// <summary>
        /// Shows this view.
        /// </summary>
        private void ShowView(EditSubTeamSection section, Guid? roleId = null)
        {
            // The title is set before the same-section check below, so showing the current section
            // again still refreshes it from the view model. On Android the title text has two
            // leading spaces; other platforms get the same text without them.
            Device.OnPlatform(Android: () =>
            {
                if (section == EditSubTeamSection.FilterDetail)
                {
                    Title = $"  {ViewModel.CurrentFilterDescriptionTitle}";
                }
                else
                {
                    Title = $"  Team {ViewModel.SubTeamName}";
                }
            },

            Default: () =>
            {
                if (section == EditSubTeamSection.FilterDetail)
                {
                    Title = $"{ViewModel.CurrentFilterDescriptionTitle}";
                }
                else
                {
                    Title = $"Team {ViewModel.SubTeamName}";
                }
            });

            // Re-showing the section already on screen stops here, after the title update. No list
            // is detached, rebuilt or refilled.
            if (_currentSection == section)
            {
                return;
            }

            ViewModel.CleanupEditRole();

            _currentSection = section;
            // Each handler is detached before Text is set to "". This also keeps handlers from
            // stacking, because the Patients and AddPatients cases attach them again with += every
            // time those sections are shown.
            _searchEntry.TextChanged -= SearchEntryHandleTextChanged;
            _searchEntry.IsVisible = false;
            _searchEntry.IsEnabled = false;
            _searchEntry.Text = "";
            _searchAddPatientEntry.TextChanged -= SearchAddPatientEntryHandleTextChanged;
            _searchAddPatientEntry.IsVisible = false;
            _searchAddPatientEntry.IsEnabled = false;
            _searchAddPatientEntry.Text = "";
            _roleTokenField.IsVisible = false;
            _roleTokenField.IsEnabled = false;
            _removePatientButton.IsEnabled = false;

            // Only the two tabs recolour their menu backgrounds, with white marking the active
            // one. Role editing and adding patients get a Cancel bar button; every other section
            // gets Back. Any other section value throws here, before any layout visibility
            // changes.
            if (section == EditSubTeamSection.TeamMembers)
            {
                _teamMembersMenuBackground.BackgroundColor = ColorResources.White;
                _patientsMenuBackground.BackgroundColor = ColorResources.LightGreyBackground;
                _navigationService.ChangeBarButtonForComposePage(BackButtonType.Back);
            }
            else if (section == EditSubTeamSection.Patients)
            {
                _teamMembersMenuBackground.BackgroundColor = ColorResources.LightGreyBackground;
                _patientsMenuBackground.BackgroundColor = ColorResources.White;
                _navigationService.ChangeBarButtonForComposePage(BackButtonType.Back);
            }
            else if (section == EditSubTeamSection.EditAddRole)
            {
                _navigationService.ChangeBarButtonForComposePage(BackButtonType.Cancel);
            }
            else if (section == EditSubTeamSection.AddPatients)
            {
                _navigationService.ChangeBarButtonForComposePage(BackButtonType.Cancel);
            }
            else if (section == EditSubTeamSection.Filter)
            {
                _navigationService.ChangeBarButtonForComposePage(BackButtonType.Back);
            }
            else if (section == EditSubTeamSection.FilterDetail)
            {
                _navigationService.ChangeBarButtonForComposePage(BackButtonType.Back);
            }
            else
            {
                throw new Exception("Invalid Case");
            }

            // The team-member and patient tabs share _mainViewLayout. The other section layouts
            // all start hidden, and the switch below makes visible only the one it needs.
            _mainViewLayout.IsVisible = section == EditSubTeamSection.TeamMembers || section == EditSubTeamSection.Patients;
            _mainRoleEditLayout.IsVisible = false;
            _mainAddPatientLayout.IsVisible = false;
            _mainFilterLayout.IsVisible = false;
            _mainFilterDetailLayout.IsVisible = false;

            // Every list that exists is emptied and removed from its layout, so after the switch
            // only the chosen section's list is attached. The ListView objects stay in their
            // fields and are reused the next time their section is shown.
            if (_mainListView != null)
            {
                _mainListView.ItemsSource = null;
                _mainViewLayout.Children.Remove(_mainListView);
            }

            if (_mainPatientListView != null)
            {
                _mainPatientListView.ItemsSource = null;
                _mainViewLayout.Children.Remove(_mainPatientListView);
            }

            if (_roleEditListView != null)
            {
                _roleEditListView.ItemsSource = null;
                _mainRoleEditLayout.Children.Remove(_roleEditListView);
            }

            if (_addPatientListView != null)
            {
                _addPatientListView.ItemsSource = null;
                _mainAddPatientLayout.Children.Remove(_addPatientListView);
            }

            if (_filterListView != null)
            {
                _filterListView.ItemsSource = null;
                _mainFilterLayout.Children.Remove(_filterListView);
            }

            if (_filterDetailListView != null)
            {
                _filterDetailListView.ItemsSource = null;
                _mainFilterDetailLayout.Children.Remove(_filterDetailListView);
            }

            SetLoadingPadding(section);

            switch (section)
            {
                case EditSubTeamSection.TeamMembers:
                    SetToolbarItem(RightButtonBarType.None);
                    _searchBar.IsVisible = false;
                    // Setting the row heights to 0 collapses the search, add and remove rows.
                    // Hiding their controls alone would not do that; the Patients case restores
                    // heights of 55, 45 and 45.
                    _searchBoxRow.Height = 0;
                    _addPatientButton.IsVisible = false;
                    _addPatientButtonDivider.IsVisible = false;
                    _addPatientButtonRow.Height = 0;
                    _removePatientButton.IsVisible = false;
                    _removePatientButtonDivider.IsVisible = false;
                    _removePatientButtonRow.Height = 0;
                    if (_mainListView == null)
                    {
                        // The list is built only once, with RetainElement caching. It sits in grid
                        // row 3 spanning two columns and shares that slot with the patient list,
                        // which is safe because only one of them is attached at a time.
                        _mainListView = new ListView(ListViewCachingStrategy.RetainElement);
                        _mainListView.Effects.Add(Effect.Resolve("Melvidex.NoDividerListViewEffect"));
                        _mainListView.ItemSelected += HandleItemSelected;

                        _mainListView.ItemTemplate = (DataTemplate)Resources["teamMemberListDataTemplate"];
                        _mainListView.HasUnevenRows = true;
                        Grid.SetRow(_mainListView, 3);
                        Grid.SetColumnSpan(_mainListView, 2);
                    }

                    // The list is re-added on every switch into this section, because the cleanup
                    // above always removes it.
                    _mainViewLayout.Children.Add(_mainListView);

                    // This call is not awaited, so ShowView returns while data is still loading.
                    // The list receives its ItemsSource when FillTeamMembersAndPatient completes.
                    FillTeamMembersAndPatient(false);
                    break;

                case EditSubTeamSection.Patients:
                    SetToolbarItem(RightButtonBarType.None);
                    _searchBar.IsVisible = true;
                    _searchBoxRow.Height = 55;
                    _addPatientButton.IsVisible = true;
                    _addPatientButtonDivider.IsVisible = true;
                    _addPatientButtonRow.Height = 45;
                    _removePatientButton.IsVisible = true;
                    _removePatientButtonDivider.IsVisible = true;
                    _removePatientButtonRow.Height = 45;
                    _searchEntry.IsVisible = true;
                    _searchEntry.IsEnabled = true;
                    _searchEntry.TextChanged += SearchEntryHandleTextChanged;
                    // Only Android asks the keyboard service to show the keyboard here.
                    Device.OnPlatform(Android: () => { DependencyService.Get<IKeyboardService>().ShowKeyboard(); });
                    if (_mainPatientListView == null)
                    {
                        _mainPatientListView = new ListView(ListViewCachingStrategy.RetainElement);
                        _mainPatientListView.Effects.Add(Effect.Resolve("Melvidex.NoDividerListViewEffect"));
                        _mainPatientListView.ItemSelected += HandleItemSelected;

                        _mainPatientListView.ItemTemplate = (DataTemplate)Resources["patientDataTemplate"];

                        _mainPatientListView.RowHeight = PatientRowHeight;
                        Grid.SetRow(_mainPatientListView, 3);
                        Grid.SetColumnSpan(_mainPatientListView, 2);
                    }
                    _mainViewLayout.Children.Add(_mainPatientListView);

                    FillTeamMembersAndPatient(true);
                    break;

                case EditSubTeamSection.EditAddRole:
                    // roleId must be supplied for this section; a null roleId throws on .Value
                    // before anything is shown. The view model is prepared before the token field
                    // takes focus.
                    ViewModel.EditRole(roleId.Value);
                    SetToolbarItem(RightButtonBarType.Save);
                    _mainRoleEditLayout.IsVisible = true;
                    _roleTokenField.IsVisible = true;
                    _roleTokenField.IsEnabled = true;
                    _roleTokenField.Focus();
                    Device.OnPlatform(Android: () => { DependencyService.Get<IKeyboardService>().ShowKeyboard(); });
                    if (_roleEditListView == null)
                    {
                        _roleEditListView = new ListView(ListViewCachingStrategy.RetainElement);
                        _roleEditListView.Effects.Add(Effect.Resolve("Melvidex.NoDividerListViewEffect"));
                        _roleEditListView.ItemSelected += HandleItemSelected;

                        _roleEditListView.ItemTemplate = (DataTemplate)Resources["recipientAddListDataTemplate"];

                        _roleEditListView.RowHeight = PatientRowHeight;
                    }
                    _mainRoleEditLayout.Children.Add(_roleEditListView);
                    // Clearing _latestSearch and then polling loads suggestions for whatever the
                    // token field holds, so a retry left over from an earlier visit no longer
                    // matches.
                    _latestSearch = "";

                    UpdateItemSourceOrStartTimer();
                    break;

                case EditSubTeamSection.AddPatients:
                    SetToolbarItem(RightButtonBarType.Save);
                    _mainAddPatientLayout.IsVisible  = true;
                    _searchAddPatientEntry.IsVisible = true;
                    _searchAddPatientEntry.IsEnabled = true;
                    _searchAddPatientEntry.TextChanged += SearchAddPatientEntryHandleTextChanged;
                    Device.OnPlatform(Android: () => { DependencyService.Get<IKeyboardService>().ShowKeyboard(); });
                    if (_addPatientListView == null)
                    {
                        _addPatientListView = new ListView(ListViewCachingStrategy.RetainElement);
                        _addPatientListView.Effects.Add(Effect.Resolve("Melvidex.NoDividerListViewEffect"));
                        _addPatientListView.ItemSelected += HandleItemSelected;

                        _addPatientListView.ItemTemplate = CreateAddPatientCellTemplate();

                        _addPatientListView.HasUnevenRows = true;
                    }
                    _mainAddPatientLayout.Children.Add(_addPatientListView);
                    // This is not awaited; StartAddPatient initialises add-patient data first and
                    // then starts loading suggestions.
                    StartAddPatient();
                    break;
                case EditSubTeamSection.Filter:
                    SetToolbarItem(RightButtonBarType.None);
                    _mainFilterLayout.IsVisible = true;
                    if (_filterListView == null)
                    {
                        _filterListView = new ListView(ListViewCachingStrategy.RetainElement);
                        _filterListView.Effects.Add(Effect.Resolve("Melvidex.NoDividerListViewEffect"));
                        _filterListView.ItemSelected += HandleItemSelected;

                        _filterListView.ItemTemplate = (DataTemplate)Resources["filterListDataTemplate"];

                        _filterListView.RowHeight = PatientRowHeight;
                    }

                    // The filter and filter-detail lists are bound straight to view-model
                    // collections, with no loading step or polling.
                    _filterListView.ItemsSource = ViewModel.AddPatientFilters;
                    _mainFilterLayout.Children.Add(_filterListView);

                    break;
                case EditSubTeamSection.FilterDetail:
                    SetToolbarItem(RightButtonBarType.None);
                    _mainFilterDetailLayout.IsVisible = true;
                    if (_filterDetailListView == null)
                    {
                        _filterDetailListView = new ListView(ListViewCachingStrategy.RetainElement);
                        _filterDetailListView.Effects.Add(Effect.Resolve("Melvidex.NoDividerListViewEffect"));
                        _filterDetailListView.ItemSelected += HandleItemSelected;

                        _filterDetailListView.ItemTemplate = (DataTemplate)Resources["filterDetailListDataTemplate"];

                        _filterDetailListView.HasUnevenRows = true;
                    }

                    _filterDetailListView.ItemsSource = ViewModel.CurrentFilterDescription;
                    _mainFilterDetailLayout.Children.Add(_filterDetailListView);
                    break;
            }

            UpdateChildrenLayout();
        }

        /// <summary>
        /// isPatient only chooses the loading text. After GetSubTeamData, both lists that exist get
        /// their sources, whichever section triggered the load, and the loading text is cleared.
        /// </summary>
        private async Task FillTeamMembersAndPatient(bool isPatient)
        {
            if (isPatient)
            { ViewModel.LoadingText = "Loading Patients..."; }
            else
            { ViewModel.LoadingText = "Loading Team..."; }

            await ViewModel.GetSubTeamData();
            ViewModel.LoadingText = "";
            if (_mainListView != null)
            {
                _mainListView.ItemsSource = ViewModel.TeamMemberList;
            }
            if (_mainPatientListView != null)
            {
                // Reset ItemSource to keep list updated
                _mainPatientListView.ItemsSource = ViewModel.PatientsFiltered;
            }
        }

        /// <summary>
        /// Copies a display name from the bound model into the cell's StyleId, which covers team
        /// members, patients, add-patient rows, role users and filters. Any other binding context
        /// clears StyleId.
        /// </summary>
        private void CellBindingContextChanged(object sender, EventArgs e)
        {
            View cell = sender as View;
            if (cell.BindingContext is TeamMemberCellViewModel)
            {
                cell.StyleId = ((TeamMemberCellViewModel)cell.BindingContext).UserName;
            }
            else if(cell.BindingContext is PatientCellViewModel)
            {
                cell.StyleId = ((PatientCellViewModel)cell.BindingContext).PatientName;
            }
            else if (cell.BindingContext is AddPatientCellViewModel)
            {
                cell.StyleId = ((AddPatientCellViewModel)cell.BindingContext).Name;
            }
            else if(cell.BindingContext is RoleUser)
            {
                cell.StyleId = ((RoleUser)cell.BindingContext).Name;
            }
            else if (cell.BindingContext is PatientPopulationFilterModel)
            {
                cell.StyleId = ((PatientPopulationFilterModel)cell.BindingContext).Name;
            }
            else
            {
                // Try to reset in case the cell wasn't of a compatible class
                if (cell != null)
                {
                    cell.StyleId = null;
                }
            }
        }

        /// <summary>
        /// Writes the switch's new state into the bound filter model, then lets the view model
        /// refresh its filter button. Cells bound to anything other than a filter model are
        /// ignored.
        /// </summary>
        private void HandleFilterToggled(object sender, ToggledEventArgs e)
        {
            var viewcell = sender as Xamarin.Forms.View;
            var model = viewcell.BindingContext as PatientPopulationFilterModel;
            if (model != null)
            {
                model.IsFilterEnabled = e.Value;
                ViewModel.UpdateFilterButton();
            }
        }

        /// <summary>
        /// Suggestions cannot be requested until InitAddPatients has finished. The search is then
        /// reset and re-read from the add-patient entry, and the layout is refreshed afterwards
        /// because ShowView returned before this work completed.
        /// </summary>
        private async Task StartAddPatient()
        {
            await ViewModel.InitAddPatients();
            _latestSearch = "";
            UpdateItemSourceOrStartTimer();
            UpdateChildrenLayout();
        }

        /// <summary>
        /// Update patients with the given search filter or start timer while waiting for available data.
        /// </summary>
        /// <returns>True if stopping the timer.</returns>
        private bool UpdateItemSourceOrStartTimer()
        {
            // The search text comes from the add-patient entry in that section and from the role
            // token field otherwise, and is recorded as the latest search. True means the work is
            // finished, either because results were shown or the page or section is gone; false
            // means a retry timer was started.
            var filter = _currentSection == EditSubTeamSection.AddPatients ? _searchAddPatientEntry.Text : _roleTokenField.InputText;
            _latestSearch = filter;
            if (_currentSection == EditSubTeamSection.AddPatients)
            {
                return UpdatePatientItemSource(filter);
            }
            return UpdateUserRoleItemSource(filter);
        }

        private bool UpdatePatientItemSource(string search)
        {
            // Stop timer if this page is already disposed.
            if (Parent == null || _disposed || ViewModel == null || _currentSection != EditSubTeamSection.AddPatients)
            {
                return true;
            }
            ObservableCollection<AddPatientCellViewModel> patients;
            // When the view model has no suggestions yet for this search, or the list does not
            // exist yet, a 200 ms retry is scheduled instead.
            if (ViewModel.TryGetAddPatientSuggestions(search, out patients) && _addPatientListView != null)
            {
                _addPatientListView.ItemsSource = patients;
                return true;
            }
            TryTimer(search);
            return false;
        }

        private bool UpdateUserRoleItemSource(string filter)
        {
            // Stop timer if this page is already disposed.
            if (Parent == null || _disposed || ViewModel == null || _currentSection != EditSubTeamSection.EditAddRole)
            {
                return true;
            }
            ObservableCollection<RoleUser> userroles;
            if (ViewModel.TryGetRoleUserSuggestions(filter, out userroles) && _roleEditListView != null)
            {
                _roleEditListView.ItemsSource = userroles;
                return true;
            }
            TryTimer(filter);
            return false;
        }

        /// <summary>
        /// Schedules a one-shot retry 200 ms later, and only for the search that is still latest.
        /// For example, if a retry for "a" is pending when polling restarts with "ab",
        /// _latestSearch becomes "ab" and the "a" tick does nothing. A retry that still finds no
        /// data calls TryTimer again, so polling repeats about every 200 ms until suggestions
        /// arrive or the section changes.
        /// </summary>
        private void TryTimer(string filter)
        {
            Device.StartTimer(TimeSpan.FromMilliseconds(200), () =>
            {
                if (_latestSearch == filter)
                {
                    if (_currentSection == EditSubTeamSection.AddPatients)
                    {
                        // The update runs on the main thread because it replaces the list's
                        // ItemsSource.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            UpdatePatientItemSource(filter);
                        });
                    }
                    else if (_currentSection == EditSubTeamSection.EditAddRole)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            UpdateUserRoleItemSource(filter);
                        });
                    }
                }

                // Returning false stops Device.StartTimer after this single tick; any further
                // retries are new timers.
                return false;
            });
        }

        #endregion Methods
    }
}
