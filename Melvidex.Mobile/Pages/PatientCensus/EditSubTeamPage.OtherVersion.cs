/*
 * Drives a patient-census page that switches between a main team view, an add-patient view, a
 * role-edit view and a filter view. The page sets each view's IsVisible together with a matching
 * open flag. The constructor stores the recipient count before LoadPage builds the view model, and
 * the lifecycle handlers change that count and the shared PageStatus counter. The role token
 * field's handlers recompute its label and resize the role row through RoleRowDynamicHeight.
 * SelectedItem toggles the selection state of team members and patients. Once an inactive-user
 * event sets the unregistered flag, both lifecycle handlers stop after their counter and crash-log
 * steps.
 */
namespace Melvidex.Mobile.Pages.PatientCensus
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Melvidex.Mobile.Contracts;
    using Melvidex.Mobile.Constants;
    using Melvidex.Mobile.Exceptions;
    using Melvidex.Mobile.Helpers;
    using Melvidex.Mobile.Http.Mappers;
    using Melvidex.Mobile.Managers;
    using Melvidex.Mobile.Interfaces;
    using Melvidex.Mobile.Models;
    using Melvidex.Mobile.Resources;
    using Melvidex.Mobile.Utils;
    using Melvidex.Mobile.Views.CustomRenderers;
    using DeviceUtils = Melvidex.Mobile.Utils.DeviceUtils;
    using LevExUtils = Melvidex.Mobile.Utils.LevExUtils;
    using Patient = Melvidex.Mobile.Models.Patients.Patient;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using ViewModels.PatientCensus;

    public partial class EditSubTeamPage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon
    {
        #region Fields

        /// <summary>
        /// Backing value for MaxHeight, also read directly by RoleRowDynamicHeight; until something
        /// stores into it, it holds zero, and the role row then stays at 45.
        /// </summary>
        private int maxHeight;
        private int MaxHeight
        {
            // Reading this property first stores 72 in the field and returns it, so any value the
            // setter clamped is replaced by 72 on the next read.
            get
            {
                this.maxHeight = 72;
                return this.maxHeight;
            }

            // Clamps into the range 45 to 72, for example 30 becomes 45, 100 becomes 72 and 60
            // stays 60.
            set
            {
                if (value < 45)
                {
                    this.maxHeight = 45;
                }
                else if (value > 72)
                {
                    this.maxHeight = 72;
                }
                else
                {
                    this.maxHeight = value;
                }
            }
        }

        /// <summary>
        /// Holds the token count seen on the last text change, so HandleTokenTextChanged can tell
        /// whether tokens were added or removed.
        /// </summary>
        private int PreviousNumberOfRows { get; set; }

        /// <summary>
        /// Height of a single-line role row; also the base that the role-row styling divides by
        /// when scaling other rows.
        /// </summary>
        private const int RoleRowHeight = 45;

        /// <summary>
        /// Grows the role row only when the visible token field has two or more tokens and the
        /// stored maximum exceeds 45; one token, no tokens or a hidden field give 45.
        /// </summary>
        private int RoleRowDynamicHeight
        {
            get
            {
                if (this._roleTokenField.IsVisible)
                {
                    var roles = this._roleTokenField?.Tokens;

                    if (roles != null && roles.Count > 1 && this.maxHeight > RoleRowHeight)
                    {
                        return this.maxHeight;
                    }
                }

                return RoleRowHeight;
            }
        }

        /// <summary>
        /// The page starts with only the main view flagged open.
        /// </summary>
        private bool mainViewLayoutOpen = true;
        private bool mainAddPatientLayoutOpen = false;
        private bool mainFilterLayoutOpen = false;

        private double opacity;

        /// <summary>
        /// Starts as a plain object, not null, so the first real selection is never equal to it and
        /// skips the team-member deselect step.
        /// </summary>
        private object selectedItem = new object();

        private bool unregistered = false;

        #endregion

        #region Constructors

        /// <summary>
        /// RecipientPgCount must be set before LoadPage, because the view model is built from it
        /// there.
        /// </summary>
        public EditSubTeamPage(int recipientPgCount)
        {
            this.RecipientPgCount = recipientPgCount;
            this.LoadPage();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set to 0 after the page appears and back to 1 when it disappears; a value above 1
        /// selects the add-patient and main token field paths.
        /// </summary>
        public int RecipientPgCount { get; private set; }

        /// <summary>
        /// Constant true for both back-bar interfaces this page implements.
        /// </summary>
        public bool HideBackBarIcon
        {
            get { return true; }
        }

        public bool OverrideBackBarButton
        {
            get { return true; }
        }

        /// <summary>
        /// Each of these three open-flag properties logs a debug line on every get and set; code
        /// that writes the backing fields directly skips that log.
        /// </summary>
        public bool MainViewLayoutOpen
        {
            get
            {
                this.Logger.ForDebugEvent().Message($"get mainViewLayoutOpen: {this.mainViewLayoutOpen}").Log();
                return this.mainViewLayoutOpen;
            }
            set
            {
                this.Logger.ForDebugEvent().Message($"set mainViewLayoutOpen: {value}").Log();
                this.mainViewLayoutOpen = value;
            }
        }

        public bool MainAddPatientLayoutOpen
        {
            get
            {
                this.Logger.ForDebugEvent().Message($"get mainAddPatientLayoutOpen: {this.mainAddPatientLayoutOpen}").Log();
                return this.mainAddPatientLayoutOpen;
            }
            set
            {
                this.Logger.ForDebugEvent().Message($"set mainAddPatientLayoutOpen: {value}").Log();

                this.mainAddPatientLayoutOpen = value;
            }
        }

        public bool MainFilterLayoutOpen
        {
            get
            {
                this.Logger.ForDebugEvent().Message($"get mainFilterLayoutOpen: {this.mainFilterLayoutOpen}").Log();
                return this.mainFilterLayoutOpen;
            }
            set
            {
                this.Logger.ForDebugEvent().Message($"set mainFilterLayoutOpen: {value}").Log();
                this.mainFilterLayoutOpen = value;
            }
        }

        public object SelectedItem
        {
            get
            {
                this.Logger.ForDebugEvent().Message("SelectedItem/Get").Log();
                return this.selectedItem;
            }
            // Nulls are ignored, and setting the item already stored returns early, so a second
            // set with the same item does not toggle it back. If the main view is open and the
            // previous item is a TeamMember, that member is deselected and the member list
            // selection cleared first. For example, choosing member A then member B leaves only B
            // selected.
            set
            {
                this.Logger.ForDebugEvent().Message("SelectedItem/Set").Log();

                if (this.selectedItem == null && value == null)
                {
                    return;
                }

                if ((this.selectedItem != null && this.selectedItem.Equals(value)))
                {
                    return;
                }

                if (value == null)
                {
                    return;
                }

                if (this.selectedItem != null && this.MainViewLayoutOpen && this.selectedItem.GetType() == typeof(TeamMember))
                {
                    TeamMember teamMemberItem = (TeamMember)this.selectedItem;

                    teamMemberItem.IsSelected = false;
                    this._listViewMemberInfo.SelectedItem = null;
                }

                switch (value)
                {
                    case TeamMember teamMemberItem:
                        teamMemberItem.IsSelected = !teamMemberItem.IsSelected;
                        break;
                    // Choosing a patient while the filter view is open also closes that view.
                    case TeamMemberPatientViewModel tpPatientsItem:
                        tpPatientsItem.IsSelected = !tpPatientsItem.IsSelected;

                        if (this.mainFilterLayoutOpen)
                        {
                            this.ToggleMainFilterLayout();
                        }
                        break;
                    // Any type other than a team member or a patient view model throws, and the
                    // stored item stays unchanged.
                    default:
                        throw new MelvidexException(MelvidexExceptionCode.Unknown, "Invalid selected item type");
                }

                this.selectedItem = value;
            }
        }

        #endregion

        protected override async void OnAppearing()
        {
            // The page counter and crash-log status are updated before the unregistered check, so
            // they still change after an inactive-user event.
            base.OnAppearing();

            PageStatus.Current += 1;
            CrashLogHelper.SetPageStatusToCrashlytics("EditSubTeamPage", " OnAppearing()");
            if (this.unregistered)
            {
                return;
            }

            int retry = 0;

            // Waits one second, then sets the count to 0 on the main thread, stopping once it
            // reads zero or after ten tries.
            await Task.Delay(1000);

            while (this.RecipientPgCount != 0 && retry < 10)
            {
                await Device.InvokeOnMainThreadAsync(() => { this.RecipientPgCount = 0; });
                retry++;
            }

            // Subscribed on each appearance and removed in OnDisappearing so handlers do not pile
            // up across visits.
            var eventsManager = EventsManager.GetInstance();
            eventsManager.InactiveUser += this.OnInactiveUser;

            var isPatientDetailsUpdate = PatientCensusStateHelper.GetPatientDetailsDataLoadState();

            this.patientsFilterListOpenedAtpatientDetails = isPatientDetailsUpdate;

            this.Logger.ForDebug().Message("Show patient details is: {0}", isPatientDetailsUpdate.ToString()).Log();

            // When returning from patient details, jumps straight to the filter detail view and
            // reloads the view model, writing the flag fields directly without the debug log.
            if (isPatientDetailsUpdate)
            {
                this.mainViewLayoutOpen = false;
                this.mainAddPatientLayoutOpen = false;
                this.mainFilterLayoutOpen = true;
                this._mainViewLayout.IsVisible = false;
                this._mainAddPatientLayout.IsVisible = false;
                this._mainFilterLayout.IsVisible = true;
                this._mainFilterDetailLayout.IsVisible = true;
                this._titleLabel.Text = AppResources.FILTERS_PATIENT_DETAILS_TITLE;
                this.LoadPageViewModel();
            }

            // Runs once per assignment because the flag is cleared here; it resets both scroll
            // modes to Inward, clears both searches and reloads the patients view before showing
            // the tablet tabs.
            if (this.IsNewPatientsAssigned)
            {
                this.mainViewLayoutOpen = false;
                this.mainAddPatientLayoutOpen = false;
                this.tvPatientsScrollMode = ScrollMode.Inward;
                this.selectionScrollMode = ScrollMode.Inward;
                this.SearchEntry.Text = "";
                this.SearchAddPatientEntry.Text = "";
                this.IsNewPatientsAssigned = false;
                this.Logger.ForDebug().Message("Loading patients view...").Log();
                this.PatientDetailsTapped(null, null);
                await this.viewModel.LoadPageAsync();
                this.ShowTabletPortraitTabs();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Undoes the increment made in OnAppearing.
            PageStatus.Current -= 1;
            CrashLogHelper.SetPageStatusToCrashlytics("EditSubTeamPage", " OnDisappearing()");
            // After an inactive-user event this returns before the view-model reset and the
            // unsubscription below.
            if (this.unregistered)
            {
                return;
            }

            if (this.RecipientPgCount == 0)
            {
                // Queued and not awaited, so the reset and unsubscription below can run before the
                // count becomes 1.
                Device.InvokeOnMainThreadAsync(() => { this.RecipientPgCount = 1; });
            }

            this.viewModel.ResetState();

            var eventsManager = EventsManager.GetInstance();
            eventsManager.InactiveUser -= this.OnInactiveUser;
        }

        #region Utils

        private void LoadPage()
        {
            // Controls must exist before the view model is bound, and the view model is built from
            // the count set in the constructor.
            InitializeComponent();
            this.viewModel = new SubTeamPageViewModel(this.RecipientPgCount);
            this.BindingContext = this.viewModel;
        }

        /// <summary>
        /// Each case flips between the Outward and Inward modes and sizes the matching grid rows.
        /// </summary>
        private void ToggleVisibility(Row options)
        {
            switch (options)
            {
                case Row.SearchBoxRow:
                    // Collapsing the search row also removes the active search filter; opening it
                    // gives it 55 units and focuses the entry.
                    if (this.tvPatientsScrollMode == ScrollMode.Outward)
                    {
                        this.tvPatientsScrollMode = ScrollMode.Inward;
                        this._searchBoxRow.Height = 0;
                        this._searchBarSeparator.HeightRequest = 0;
                        this.RemoveSearchFilter();
                    }
                    else if (this.tvPatientsScrollMode == ScrollMode.Inward)
                    {
                        this.tvPatientsScrollMode = ScrollMode.Outward;
                        this._searchBoxRow.Height = 55;
                        this._searchBarSeparator.HeightRequest = 1;
                        this.SearchEntry.Focus();
                    }
                    break;
                case Row.AddPatientButtonRow:
                    // Inward shows the remove row and a hidden header of two equal columns;
                    // Outward shows the add row and a header split 8 to 12, that is 40 and 60
                    // percent.
                    if (this.selectionScrollMode == ScrollMode.Outward)
                    {
                        this.selectionScrollMode = ScrollMode.Inward;
                        this._addPatientButtonRow.Height = 0;
                        this._removePatientButtonRow.Height = 45;
                        this._searchWatermark.Content.IsVisible = true;
                        this._lvHeader.ColumnDefinitions.Clear();
                        this._lvHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                        this._lvHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                        this._lvHeader.IsVisible = false;
                    }
                    else if (this.selectionScrollMode == ScrollMode.Inward)
                    {
                        this.selectionScrollMode = ScrollMode.Outward;
                        this._addPatientButtonRow.Height = 45;
                        this._removePatientButtonRow.Height = 0;
                        this._searchWatermark.Content.IsVisible = false;
                        this._lvHeader.ColumnDefinitions.Clear();
                        this._lvHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(8, GridUnitType.Star) });
                        this._lvHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(12, GridUnitType.Star) });
                        this._lvHeader.IsVisible = true;
                    }
                    break;
                case Row.RemovePatientButtonRow:
                    // Both branches leave the add row at 0 and the remove row at 45; only the
                    // watermark and header switch.
                    if (this.selectionScrollMode == ScrollMode.Outward)
                    {
                        this.selectionScrollMode = ScrollMode.Inward;
                        this._addPatientButtonRow.Height = 0;
                        this._removePatientButtonRow.Height = 45;
                        this._searchWatermark.Content.IsVisible = true;
                        this._lvHeader.ColumnDefinitions.Clear();
                        this._lvHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                        this._lvHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                        this._lvHeader.IsVisible = false;
                    }
                    else if (this.selectionScrollMode == ScrollMode.Inward)
                    {
                        this.selectionScrollMode = ScrollMode.Outward;
                        this._addPatientButtonRow.Height = 0;
                        this._removePatientButtonRow.Height = 45;
                        this._searchWatermark.Content.IsVisible = false;
                        this._lvHeader.ColumnDefinitions.Clear();
                        this._lvHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(8, GridUnitType.Star) });
                        this._lvHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(12, GridUnitType.Star) });
                        this._lvHeader.IsVisible = true;
                    }
                    break;
                default:
                    break;
            }
        }

        private void ToggleMainViewLayout()
        {
            // Marks the page state as 0, where the add-patient toggle uses 4.
            PageStatus.Current = 0;

            TokenField roleUsers;

            // With more than one recipient this swaps the add-patient and main views and uses the
            // main token field; otherwise it flips the role-edit view and uses its own token
            // field, leaving the main view's visibility as it was.
            if (this.RecipientPgCount > 1)
            {
                this._mainAddPatientLayout.IsVisible = !this._mainAddPatientLayout.IsVisible;
                this._mainAddPatientLayout.InputTransparent = !this._mainAddPatientLayout.IsVisible;
                this.MainAddPatientLayoutOpen = !this.mainAddPatientLayoutOpen;

                this._mainViewLayout.IsVisible = !this._mainViewLayout.IsVisible;
                this._mainViewLayout.InputTransparent = !this._mainViewLayout.IsVisible;
                this.MainViewLayoutOpen = !this.mainViewLayoutOpen;
                roleUsers = this._roleTokenField;
            }
            else
            {
                this._mainRoleEditLayout.IsVisible = !this._mainRoleEditLayout.IsVisible;
                this._mainRoleEditLayout.InputTransparent = !this._mainRoleEditLayout.IsVisible;
                this.MainViewLayoutOpen = !this.mainViewLayoutOpen;
                roleUsers = this._roleEditTokenField;
            }

            if (this.SearchEntry.IsFocused)
            {
                this.SearchEntry.Unfocus();
            }

            // The styling is posted twice to the main thread so it runs after work already queued
            // when the outer callback runs.
            if (this._mainViewLayout.IsVisible)
            {
                if (this._roleTokenField != null)
                {
                    double dynamicRowHeight = Convert.ToDouble(this.RoleRowDynamicHeight);
                    this.UpdatingHeightAndRows(Row.RoleRow, dynamicRowHeight);

                    Device.BeginInvokeOnMainThread(() =>
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // Scales the spacing by the row growth, for example a height of 72
                                // gives 72 / 45 = 1.6, so spacing 12.8, header 64 and footer -8; a
                                // height of 45 gives 8, 40 and -5.
                                double increment = dynamicRowHeight / Convert.ToDouble(RoleRowHeight);
                                this._teamRowSpacing.Height = 8 * increment;
                                this._tvPatientsHeader.HeightRequest = 40 * increment;
                                this._tvPatientsFooter.HeightRequest = -5 * increment;
                                this._tvPatients.BackgroundColor = ColorResources.WhiteBackground;
                                this._tvPatientsFooter.BackgroundColor = ColorResources.WhiteBackground;
                                this._tvPatients.SeparatorVisibility = SeparatorVisibility.Default;
                                this._roleTokenField.TokensBackGroundColor = ColorResources.WhiteBackground;
                                this._editEntryDivider.BackgroundColor = ColorResources.ListDividerColor;
                                this._editEntryDivider.HeightRequest = 1;
                            });
                        });
                }

                // Written to the field directly, so no debug log is produced here.
                this.mainViewLayoutOpen = true;
            }
            else if (roleUsers != null)
            {
                this.MainViewLayoutOpen = false;
                double dynamicRowHeight = Convert.ToDouble(this.RoleRowDynamicHeight);
                this.UpdatingHeightAndRows(Row.RoleRow, dynamicRowHeight);

                Device.BeginInvokeOnMainThread(() =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            roleUsers.TokensBackGroundColor = Color.Transparent;
                            this._editEntryDivider.BackgroundColor = Color.White;
                            this._editEntryDivider.HeightRequest = 2;
                            this._teamRowSpacing.Height = 0;
                            this._tvPatientsHeader.HeightRequest = 0;
                            this._tvPatientsFooter.HeightRequest = 0;
                            this._tvPatients.BackgroundColor = Color.Transparent;
                            this._addPatientLvHeaderFooterParent.BackgroundColor = Color.Transparent;
                            this._tvPatientsFooter.BackgroundColor = Color.Transparent;
                            this._tvPatients.SeparatorVisibility = SeparatorVisibility.None;
                        });
                    });
            }
        }

        private void ToggleMainAddPatientLayout()
        {
            PageStatus.Current = 4;

            if (this.SearchAddPatientEntry.IsFocused)
            {
                this.SearchAddPatientEntry.Unfocus();
            }

            // Swaps the add-patient and main views and their flags, clears the filter flag and
            // resizes the role row before scrolling the active tab to the top.
            this._mainAddPatientLayout.IsVisible = !this._mainAddPatientLayout.IsVisible;
            this._mainViewLayout.IsVisible = !this._mainViewLayout.IsVisible;
            this.MainAddPatientLayoutOpen = !this.mainAddPatientLayoutOpen;
            this.MainViewLayoutOpen = !this.mainViewLayoutOpen;
            this.UpdatingHeightAndRows(Row.RoleRow, this.RoleRowDynamicHeight);
            this.MainFilterLayoutOpen = false;
            this.UpdatingHeightAndRows(Row.RoleRow, this.RoleRowDynamicHeight);
            this.PatientAssignationScrollActiveTabToTop();
        }

        private void ToggleMainFilterLayout()
        {
            this.Logger.ForDebugEvent().Message("ToggleMainFilterLayout()").Log();
            this._mainFilterLayout.IsVisible = !this._mainFilterLayout.IsVisible;
            this._mainViewLayout.IsVisible = !this._mainViewLayout.IsVisible;
            this.MainViewLayoutOpen = !this.mainViewLayoutOpen;
            this.MainFilterLayoutOpen = !this.mainFilterLayoutOpen;

            // Managers, and users outside the edit-sub-team role, get separators on departments
            // only, provided both filter lists exist.
            if (this.viewModel.IsTeamCategoryManager || !this.viewModel.IsEditSubTeamRole)
            {
                if (this.tvFilterLocations != null && this.tvFilterDepartments != null)
                {
                    this.tvFilterDepartments.SeparatorVisibility = SeparatorVisibility.Default;
                    this.tvFilterLocations.SeparatorVisibility = SeparatorVisibility.None;
                }
            }

            this.PatientAssignationScrollActiveTabToTop();
        }

        private void OnInactiveUser(object sender, UserLoggingInArgs e)
        {
            // Makes later lifecycle handlers of this page return early.
            this.unregistered = true;
        }

        #region TokenEntry

        /// <summary>
        /// The label prefers "Assigned to:" over "All group members:" and is blank when no role
        /// user has either state.
        /// </summary>
        private void HandleTokenTextChanged(object searchText, bool isEntryEmpty)
        {
            if (isEntryEmpty)
            {
                if (this.viewModel.RoleUsers.Find(ru => ru.IsAssigned) != null)
                {
                    this._roleTokenField.Label = "Assigned to:";
                }
                else if (this.viewModel.RoleUsers.Find(ru => ru.IsGroupMember) != null)
                {
                    this._roleTokenField.Label = "All group members:";
                }
                else
                {
                    this._roleTokenField.Label = "";
                }
            }

            // With more than one recipient the label is always refreshed, even when the entry is
            // empty and the step above already set it.
            if (this.RecipientPgCount > 1)
            {
                if (this.viewModel.RoleUsers.Find(ru => ru.IsAssigned) != null)
                {
                    this._roleTokenField.Label = "Assigned to:";
                }
                else if (this.viewModel.RoleUsers.Find(ru => ru.IsGroupMember) != null)
                {
                    this._roleTokenField.Label = "All group members:";
                }
                else
                {
                    this._roleTokenField.Label = "";
                }

                // Resizes only when there is at least one token and the count did not grow, or the
                // field is focused. For example, going from 3 tokens to 2 resizes, while going
                // from 3 to 4 unfocused does not.
                if (this._roleTokenField.IsVisible && this._roleTokenField.Tokens.Count - 1 >= 0)
                {
                    if (this._roleTokenField.Tokens.Count <= this.PreviousNumberOfRows ||
                        this._roleTokenField.IsFocused)
                    {
                        if (this._roleTokenField.Tokens.Count - 1 >= 0)
                        {
                            double newVal = Convert.ToDouble(this.RoleRowDynamicHeight);
                            this.UpdatingHeightAndRows(Row.RoleRow, newVal);
                        }
                    }
                }

                if (this._roleTokenField.IsVisible && this._roleTokenField.Tokens.Count == 0)
                {
                    this.UpdatingHeightAndRows(Row.RoleRow, 45);
                }

                // Stored after the resize checks so the next change compares against this count.
                this.PreviousNumberOfRows = this._roleTokenField.Tokens.Count;
            }
        }

        private void HandleTokenDeleteAtIndex(object index)
        {
            // Ignores anything that is not a boxed int index.
            if (index is int i)
            {
                if (this.viewModel.RoleUsers.Find(ru => ru.IsAssigned) != null)
                {
                    this._roleTokenField.Label = "Assigned to:";
                }
                else if (this.viewModel.RoleUsers.Find(ru => ru.IsGroupMember) != null)
                {
                    this._roleTokenField.Label = "All group members:";
                }
                else
                {
                    this._roleTokenField.Label = "";
                }

                // Once the last role user is gone and at least one patient is selected, both
                // remove-patient buttons are enabled again.
                if (this.RecipientPgCount > 1)
                {
                    if (this.viewModel.RoleUsers.Count == 0)
                    {
                        if (this.viewModel.Patients.Where(p => p.IsSelected).ToList().Count > 0)
                        {
                            this.removePatientButton.IsEnabled = true;
                            this._removePatientButton.IsEnabled = true;
                        }
                    }
                }
            }
        }

        private void HandleTokenDeleteWithId(ITokenizable token)
        {
            // Only role-user tokens relabel the field; other token types leave it unchanged.
            if (token is RoleUser role)
            {
                if (this.viewModel.RoleUsers.Find(ru => ru.IsAssigned) != null)
                {
                    this._roleTokenField.Label = "Assigned to:";
                }
                else if (this.viewModel.RoleUsers.Find(ru => ru.IsGroupMember) != null)
                {
                    this._roleTokenField.Label = "All group members:";
                }
                else
                {
                    this._roleTokenField.Label = "";
                }
            }
        }

        #endregion
        #endregion
    }
}
