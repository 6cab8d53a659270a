/*
 * Lets the user pick a sub-team and a role from two drop-down lists and then join that role
 * through the view model. The constructor builds two "Done" toolbar items, one enabled and one
 * disabled, and the view model's PropertyChanged events swap between them according to whether
 * both a sub-team and a role are selected. Each drop-down grows from its header row to fill the
 * page over 100 ms and collapses at once. One shared flag stops a show or hide from starting while
 * another is still running. LayoutChildren computes the rectangles those animations use, so they
 * hold real sizes only after the first layout pass.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melvidex.Mobile.Models.Team;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.ViewModels;

namespace Melvidex.Mobile.Pages.PatientCensus
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class JoinRolePage : MelvidexContentPage, IChangeBackBarButtonIcon, IOverrideBackBarButton
    {
        #region RightButtonBarButton
        /// <summary>
        /// Picks which of the two Done items SetToolbarItem shows: Done when a sub-team and a role
        /// are both selected, DoneDisabled otherwise.
        /// </summary>
        public enum RightButtonBarType
        {
            Done = 0,
            DoneDisabled = 1
        }

        /// <summary>
        /// Both items are created once in the constructor, and SetToolbarItem only adds and removes
        /// these same two instances.
        /// </summary>
        ToolbarItem _toolbarItemDone;
        ToolbarItem _toolbarItemDoneDisabled;
        #endregion RightButtonBarButton

        readonly INavigationService _navigationService;
        readonly ILogService _logger;
        readonly IDialogService _dialogService;

        /// <summary>
        /// Set once a pop of this page has begun, so repeated close or Done presses do not pop a
        /// second time; JoinRoleAsync clears it after its pop finishes, while the close path leaves
        /// it set.
        /// </summary>
        bool _closing;
        /// <summary>
        /// Shared by the sub-team and role selectors, so while either one is expanding, neither can
        /// start to show or hide.
        /// </summary>
        bool _isAnimatingComboSelector;

        const int TeamMemberRowHeight = 45;
        const int PatientRowHeight = 60;
        const int EntryLeftRightMargin = 5;
        const int EntryTopBottomMargin = 4;
        /// <summary>
        /// Height of each header row: the sub-team header sits at y 0 and the role header at y 45,
        /// and LayoutChildren places the animation start rectangles there.
        /// </summary>
        const int CommonRowHeight = 45;
        /// <summary>
        /// Height given to each entry in a drop-down list; a list's height is its entry count times
        /// 40, capped at the page height.
        /// </summary>
        const int FilterComboRowHeight = 40;

        //Used for Filter animation
        Rectangle _subTeamHeaderRect;
        Rectangle _myRolesHeaderRect;
        /// <summary>
        /// All three are empty rectangles until LayoutChildren has run; _fullRect always starts at
        /// the origin and covers the whole page.
        /// </summary>
        Rectangle _fullRect;

        public BackButtonType BackButtonType { get { return BackButtonType.Cancel; } }

        public bool StartsWithOverride { get { return true; } }

        protected override AbsoluteLayout RootLayout { get { return _rootAbsoluteLayout; } }

        /// <summary>
        /// Yields null if BindingContext is later replaced by anything other than a
        /// JoinRoleViewModel.
        /// </summary>
        public JoinRoleViewModel ViewModel { get { return BindingContext as JoinRoleViewModel; } }

        public JoinRolePage (JoinRoleViewModel viewModel, INavigationService navigationService, 
                             IDialogService dialogService, ILogService logger)
        {
            _logger = logger;
            _navigationService = navigationService;
            _dialogService = dialogService;

            // Must be set before the subscription and the load below, because ViewModel reads the
            // view model back out of BindingContext.
            BindingContext = viewModel;

            //Right MenuBar
            _toolbarItemDone = new ToolbarItem ("Done", null, MenuBarDoneButtonPressed, ToolbarItemOrder.Default, 0);
            _toolbarItemDoneDisabled = new ToolbarItem ("Done", null, MenuBarDoneDisabledButtonPressed, 
                                                        ToolbarItemOrder.Default, 0);
            // Looks up the IsEnabled property declared on MenuItem by name and sets it to false on
            // the disabled copy only, so the two items differ only in their enabled state and
            // their handler.
            typeof(MenuItem).GetTypeInfo ().GetDeclaredProperty ("IsEnabled")
                            .SetValue (_toolbarItemDoneDisabled, false);
            // Nothing is selected yet, so the page starts with the disabled Done.
            SetToolbarItem (RightButtonBarType.DoneDisabled);

            ViewModel.PropertyChanged += HandleViewModelPropertyChanged;

            Title = "Create Assignment";

            InitializeComponent ();
            // Has to follow InitializeComponent, since _teamInfoListView is created there; the
            // effect is resolved by its registered name.
            _teamInfoListView.Effects.Add (Effect.Resolve ("Melvidex.NoDividerListViewEffect"));

            AddLoadingView ();

            // Started without awaiting, so the constructor returns while the view model is still
            // loading.
            LoadSubTeamsAndRoles ();
        }

        async Task LoadSubTeamsAndRoles ()
        {
            await ViewModel.GetSubTeamsAndMyRoles ();

            // When there is no sub-team to join, an error is shown, and tapping Ok pops this page.
            if (ViewModel.SubTeamsICanJoin.Count == 0) {
                _dialogService.ShowError (null, "No SubTeams available to join.", "Ok", () => {
                    _navigationService.PopPageAsync (true);
                });
            }
        }

        void HandleViewModelPropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            // A change to either selection re-checks IsSubTeamAndRoleSelected, so the Done item
            // follows the current selection state.
            if (e.PropertyName == "SelectedRole" || e.PropertyName == "SelectedSubTeam") {

                if (ViewModel.IsSubTeamAndRoleSelected) {

                    SetToolbarItem (RightButtonBarType.Done);
                } else {

                    SetToolbarItem (RightButtonBarType.DoneDisabled);
                }
            } else if (e.PropertyName == "MyRolesFiltered") {

                // A new filtered role list changes the role drop-down's height, which only
                // LayoutChildren recomputes.
                ForceLayout ();
            }
        }

        /// <summary>
        /// Removes the other Done item if it is present, then adds the requested one only if it is
        /// missing, so calling this twice with the same type leaves a single copy.
        /// </summary>
        void SetToolbarItem (RightButtonBarType type)
        {
            List<ToolbarItem> itemsToRemove = new List<ToolbarItem> ();
            ToolbarItem addedItem = null;

            if (type == RightButtonBarType.Done) {
                addedItem = _toolbarItemDone;
                itemsToRemove.Add (_toolbarItemDoneDisabled);
            } else {
                addedItem = _toolbarItemDoneDisabled;
                itemsToRemove.Add (_toolbarItemDone);
            }

            foreach (var item in itemsToRemove) {
                if (ToolbarItems.Contains (item)) {
                    ToolbarItems.Remove (item);
                }
            }

            if ((addedItem != null) && (!ToolbarItems.Contains (addedItem))) {
                ToolbarItems.Add (addedItem);
            }
        }

        public void OnCloseButtonPressed ()
        {
            // Fire-and-forget: the returned task is not awaited.
            OnCloseButtonPressedAsync ();
        }

        async Task OnCloseButtonPressedAsync ()
        {
            if (_closing) {
                return;
            }
            _closing = true;

            await _navigationService.PopPageAsync (true);
        }

        void MenuBarDoneDisabledButtonPressed ()
        {
            //Do nothing, just to make buttons line up evenly since there is a 
            //top left back button that requires space to be incorporated 
            //evenly. https://developer.xamarin.com/guides/android/application_fundamentals/notifications/action_bar/

            //Normally Done is grayed out when pressed but we don't support reactivated disabled
            //toolbarItems, don't want to recreate the object because it breaks the button alignment
        }

        void MenuBarDoneButtonPressed ()
        {
            JoinRoleAsync ();
        }

        /// <summary>
        /// Waits for the view model's join to finish before popping the page, so the page stays
        /// open until JoinRole completes.
        /// </summary>
        async Task JoinRoleAsync ()
        {
            if (_closing) {
                return;
            }
            _closing = true;

            await ViewModel.JoinRole ();

            await _navigationService.PopPageAsync (true);

            _closing = false;
        }

        /// <summary>
        /// Clears the list's selection so the same row can be tapped again. Only header rows act:
        /// each tap flips IsCollapsed, and the view model then rebuilds the rows shown beneath the
        /// header.
        /// </summary>
        void HandleItemSelected (object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) {
                return;
            }

            if (e.SelectedItem is JoinRoleCellViewModel) {

                var item = (JoinRoleCellViewModel)e.SelectedItem;
                ((ListView)sender).SelectedItem = null;

                if (item.IsHeader) {

                    item.IsCollapsed = !item.IsCollapsed; //Toggle
                    ViewModel.RefreshPatientsAndTeamMembers ();
                }
            }
        }

        /// <summary>
        /// Clears the tapped highlight, stores the sub-team in the view model, then collapses the
        /// list.
        /// </summary>
        void OnSubTeamSelected (object sender, ItemTappedEventArgs e)
        {
            _comboListViewSubTeam.SelectedItem = null;
            ViewModel.SetSelectedSubTeam ((SubTeamReadModel)e.Item);
            HideExpandedComboFilterSubTeam ();
        }

        void OnRoleSelected (object sender, ItemTappedEventArgs e)
        {
            _comboListViewRole.SelectedItem = null;

            // Tapping the role that is already selected only closes the list, without calling
            // SetRole.
            if (ViewModel.SelectedRole == (RoleUserMembership)e.Item) {

                HideExpandedComboFilterRole ();
                return;
            }

            ViewModel.SetRole ((RoleUserMembership)e.Item);

            HideExpandedComboFilterRole ();
        }
    
        /// <summary>
        /// Gives sub-team, role and header rows their display name as StyleId. Non-header
        /// JoinRoleCellViewModel rows keep whatever StyleId they had, and any other view has it
        /// cleared.
        /// </summary>
        void CellBindingContextChanged (object sender, EventArgs e)
        {
            View v = sender as View;

            if (v.BindingContext is SubTeamReadModel) {

                v.StyleId = ((SubTeamReadModel)(v.BindingContext)).SubTeamName;

            } else if (v.BindingContext is RoleUserMembership) {

                v.StyleId = ((RoleUserMembership)(v.BindingContext)).RoleName;

            } else if (v.BindingContext is JoinRoleCellViewModel) {

                if (((JoinRoleCellViewModel)(v.BindingContext)).IsHeader) {
                    v.StyleId = ((JoinRoleCellViewModel)(v.BindingContext)).HeaderTitle;
                }
            } else if (v != null) {

                v.StyleId = null;
            }

        }

        void SubTeamDropDown_Clicked (object sender, EventArgs e)
        {
            ShowExpandedComboFilterSubTeam ();
        }

        void _collapseButtonSubTeam_Clicked (object sender, System.EventArgs e)
        {
            HideExpandedComboFilterSubTeam ();
        }

        /// <summary>
        /// Snaps the background to the sub-team header row, shows the selector and animates it to
        /// the full page linearly over 100 ms. It then records the full rectangle as the layout
        /// bounds, so the AbsoluteLayout matches the animated position.
        /// </summary>
        async Task ShowExpandedComboFilterSubTeam ()
        {
            if (_isAnimatingComboSelector) {
                return;
            }
            _isAnimatingComboSelector = true;

            AbsoluteLayout.SetLayoutBounds (_innerBackgroundSubTeam, _subTeamHeaderRect);
            AbsoluteLayout.SetLayoutFlags (_innerBackgroundSubTeam, AbsoluteLayoutFlags.None);
            _expandedComboBoxSelectorSubTeam.IsVisible = true;
            _innerBackgroundSubTeam.Layout (_subTeamHeaderRect);

            await _innerBackgroundSubTeam.LayoutTo (_fullRect, 100, Easing.Linear);

            AbsoluteLayout.SetLayoutBounds (_innerBackgroundSubTeam, _fullRect);
            AbsoluteLayout.SetLayoutFlags (_innerBackgroundSubTeam, AbsoluteLayoutFlags.None);
            _isAnimatingComboSelector = false;
        }

        /// <summary>
        /// Collapses without animation by snapping back to the header rectangle and hiding the
        /// selector; a tap made during the 100 ms show animation is ignored.
        /// </summary>
        void HideExpandedComboFilterSubTeam ()
        {
            if (_isAnimatingComboSelector) {
                return;
            }
            _isAnimatingComboSelector = true;
            AbsoluteLayout.SetLayoutBounds (_innerBackgroundSubTeam, _subTeamHeaderRect);
            AbsoluteLayout.SetLayoutFlags (_innerBackgroundSubTeam, AbsoluteLayoutFlags.None);
            _innerBackgroundSubTeam.Layout (_subTeamHeaderRect);
            _expandedComboBoxSelectorSubTeam.IsVisible = false;
            _isAnimatingComboSelector = false;
        }

        void RoleDropDown_Clicked (object sender, EventArgs e)
        {
            ShowExpandedComboFilterRole ();
        }

        void _collapseButtonRole_Clicked (object sender, System.EventArgs e)
        {
            HideExpandedComboFilterRole ();
        }

        /// <summary>
        /// Works the same way as the sub-team version, but starts from the role header rectangle
        /// one row down.
        /// </summary>
        async Task ShowExpandedComboFilterRole ()
        {
            if (_isAnimatingComboSelector) {
                return;
            }
            _isAnimatingComboSelector = true;

            AbsoluteLayout.SetLayoutBounds (_innerBackgroundRole, _myRolesHeaderRect);
            AbsoluteLayout.SetLayoutFlags (_innerBackgroundRole, AbsoluteLayoutFlags.None);
            _expandedComboBoxSelectorRole.IsVisible = true;
            _innerBackgroundRole.Layout (_myRolesHeaderRect);

            await _innerBackgroundRole.LayoutTo (_fullRect, 100, Easing.Linear);

            AbsoluteLayout.SetLayoutBounds (_innerBackgroundRole, _fullRect);
            AbsoluteLayout.SetLayoutFlags (_innerBackgroundRole, AbsoluteLayoutFlags.None);
            _isAnimatingComboSelector = false;
        }

        /// <summary>
        /// Collapses at once to the role header row; this is also ignored while any show animation
        /// is running.
        /// </summary>
        void HideExpandedComboFilterRole ()
        {
            if (_isAnimatingComboSelector) {
                return;
            }
            _isAnimatingComboSelector = true;
            AbsoluteLayout.SetLayoutBounds (_innerBackgroundRole, _myRolesHeaderRect);
            AbsoluteLayout.SetLayoutFlags (_innerBackgroundRole, AbsoluteLayoutFlags.None);
            _innerBackgroundRole.Layout (_myRolesHeaderRect);
            _expandedComboBoxSelectorRole.IsVisible = false;
            _isAnimatingComboSelector = false;
        }

        /// <summary>
        /// With width 320 and height 480: _fullRect is (0,0,320,480), the sub-team header is
        /// (0,0,320,45) and the role header is (0,45,320,45). Three filtered roles give a list
        /// height of min(480, 120) = 120, while 20 sub-teams give min(480, 800) = 480.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren (x, y, width, height);

            _fullRect = new Rectangle (0, 0, width, height);

            _subTeamHeaderRect = new Rectangle (0, 0, width, CommonRowHeight);
            _myRolesHeaderRect = new Rectangle (0, CommonRowHeight, width, CommonRowHeight);

            AbsoluteLayout.SetLayoutBounds (_mainViewLayout, _fullRect);
            AbsoluteLayout.SetLayoutFlags (_mainViewLayout, AbsoluteLayoutFlags.None);
           
            AbsoluteLayout.SetLayoutBounds (_expandedComboBoxSelectorSubTeam, _fullRect);
            AbsoluteLayout.SetLayoutFlags (_expandedComboBoxSelectorSubTeam, AbsoluteLayoutFlags.None);
            var height1 = Math.Min (_fullRect.Height, ViewModel.SubTeamsICanJoin.Count * FilterComboRowHeight);
            _comboListViewSubTeam.HeightRequest = height1;
            AbsoluteLayout.SetLayoutBounds (_innerBackgroundSubTeam, new Rectangle (0, 0, width, height1));
            AbsoluteLayout.SetLayoutFlags (_innerBackgroundSubTeam, AbsoluteLayoutFlags.None);

            AbsoluteLayout.SetLayoutBounds (_expandedComboBoxSelectorRole, _fullRect);
            AbsoluteLayout.SetLayoutFlags (_expandedComboBoxSelectorRole, AbsoluteLayoutFlags.None);
            var height2 = Math.Min (_fullRect.Height, ViewModel.MyRolesFiltered.Count * FilterComboRowHeight);
            _comboListViewRole.HeightRequest = height2;
            AbsoluteLayout.SetLayoutBounds (_innerBackgroundRole, new Rectangle (0, 0, width, height2));
            AbsoluteLayout.SetLayoutFlags (_innerBackgroundRole, AbsoluteLayoutFlags.None);
        }

        bool _disposed;

        /// <summary>
        /// Records disposal in _disposed, then runs MelvidexContentPage's own Dispose.
        /// </summary>
        public override void Dispose()
        {
            _disposed = true;

            base.Dispose ();
        }
    }
}
