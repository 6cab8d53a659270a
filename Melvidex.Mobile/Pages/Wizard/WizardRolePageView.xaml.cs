/*
 * Wizard view for picking roles: a header, content and bottom screen that can switch into an edit
 * overlay with a token field above a filterable list of roles. ShowView switches between the
 * resting state and the role picker; for Role it builds a fresh list, fills it from
 * ViewModel.AllRoles and focuses the token field. Text changes re-filter the list, a selected row
 * adds that role to the view model, and token deletions remove it by index or id. LayoutChildren
 * places the regions with absolute bounds on each pass and sets a top padding for loading in the
 * view model. _currentSection and _listView are the shared state, and _listView is non-null only
 * while the overlay is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

using Melvidex.Mobile.Models.Wizard;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Pages.Wizard
{
    public partial class WizardRolePageView : MelvidexContentView
    {
        /// <summary>
        /// Which edit section is open; None means the edit overlay is hidden and the header is
        /// shown.
        /// </summary>
        enum SelectSection
        {
            None,
            Role
        }

        ToolbarItem _toolbarItemCheck;
        /// <summary>
        /// Read by the text-change, selection and layout handlers to choose their behaviour, so it
        /// must be set before the overlay is built.
        /// </summary>
        SelectSection _currentSection;

        const int EntryLeftRightMargin = 5;
        const int EntryTopBottomMargin = 4;
        /// <summary>
        /// Minimum height of the token field row, and the list offset and loading padding used when
        /// no measured entry height applies.
        /// </summary>
        const int CommonRowHeight = 45;

        /// <summary>
        /// Rebuilt on every ShowEditMode and dropped in HideEditMode, so handlers check it for null
        /// before touching the list.
        /// </summary>
        ListView _listView;

        /// <summary>
        /// Makes the full-size bounds for the main and edit layouts get set on the first layout
        /// pass only.
        /// </summary>
        bool _init;

        protected override AbsoluteLayout RootLayout
        {
            get { return _rootAbsoluteLayout; }
        }

        /// <summary>
        /// Null whenever BindingContext is not a WizardViewModel; only SetLoadingPadding guards
        /// against that.
        /// </summary>
        public WizardViewModel ViewModel
        {
            get { return BindingContext as WizardViewModel; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Melvidex.Mobile.Pages.Wizard.WizardRolePageView"/> class.
        /// </summary>
        public WizardRolePageView()
        {
            InitializeComponent();

            if (Device.OS == TargetPlatform.iOS) {
                _editTopBackground.Color = Color.White;
            }

            // Start in the resting state, which also hides the keyboard.
            ShowView(SelectSection.None);

            AddLoadingView();
        }

        #region Business


        void DoneClicked(object sender, EventArgs args)
        {
            ShowView(SelectSection.None);
        }

        void SelectRoleClicked(object sender, EventArgs args)
        {
            ShowView(SelectSection.Role);
        }

        void EditEntryHandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // A change from null to empty is the field being set up rather than a user edit, so
            // the list is not rebuilt.
            if (e.OldTextValue == null && e.NewTextValue == "") {
                return;
            }

            // Update the list source
            if (_listView == null) {
                return;
            }
            switch (_currentSection) {
            case SelectSection.Role:
                UpdateRoleSource(e.NewTextValue);
                break;
            }
        }

        void HandleOnRefreshSize(object sender, EventArgs e)
        {
            // On iOS the token field can change height as tokens are added or removed; remeasuring
            // and relaying out lets LayoutChildren move the list below the new entry height.
            if (Device.OS == TargetPlatform.iOS) {
                _editTokenField.Remeasure();
                UpdateChildrenLayout();
                _mainEditLayout.ForceLayout();
            }
        }

        /// <summary>
        /// Tokens can be deleted by position or by id; both go to the matching RemoveRole overload.
        /// </summary>
        void HandleDeleteAtIndex(object sender, DeleteTokenEventArgs e) 
        {
            ViewModel.RemoveRole (e.IndexToDelete);
        }

        void HandleDeleteWithId(object sender, DeleteTokenIdEventArgs e) 
        {
            ViewModel.RemoveRole (e.IdToDelete);
        }

        #endregion


        #region Edit Views

        void UpdateRoleSource(string filter)
        {
            if (_listView == null) {
                return;
            }
            // The source is cleared first so the list rebinds even when the new source is the same
            // collection.
            _listView.ItemsSource = null;
            if (String.IsNullOrEmpty (filter)) {
                _listView.ItemsSource = ViewModel.AllRoles;
                return;
            }
            // Case-insensitive substring match, so the filter "Ad" keeps names such as "Admin" and
            // "Head". Where is lazy, so the filter runs when the list enumerates it.
            filter = filter.ToLowerInvariant();
            _listView.ItemsSource = ViewModel.AllRoles.Where (a => a.Name.ToLowerInvariant().Contains(filter));        
        }


        void ShowView(SelectSection section)
        {
            _currentSection = section;
            // Hiding first removes any previous list and its handler before a new one is built.
            HideEditMode();

            switch (section) {
            case SelectSection.Role:
                _editTokenField.Label = "Role(s) ";
                // Device.OnPlatform(60,60,60) gives 60 on every platform; passing true selects the
                // token-field mode of ShowEditMode.
                ShowEditMode("Role(s) ", "roleListDataTemplate", Device.OnPlatform(60,60,60), true);
                UpdateRoleSource (null);
                break;
            }

            // Leaving edit mode dismisses the keyboard through the platform keyboard service.
            if (section == SelectSection.None) {
                DependencyService.Get<IKeyboardService>().HideKeyboard();
            }
        }

        /// <summary>
        /// With tag set, the Done button replaces the header and the token field is shown and
        /// focused; otherwise a plain label shows entryLabel. Either way a new list view is created
        /// with the given template and row height.
        /// </summary>
        private void ShowEditMode(string entryLabel, string listViewDataTemplateKey, int rowHeight, bool tag = false)
        {
            _mainEditLayout.IsVisible = true;
            if (tag) {
                _doneButtonGrid.IsVisible = true;
                _headerContent.IsVisible = false;
                _editLabel.Text = "";
                _editTokenField.IsVisible = true;

                _editTokenField.ForceFocus();
                if (Device.OS == TargetPlatform.iOS) {
                    // On iOS focusing alone is not relied on, so the keyboard is also shown
                    // explicitly.
                    DependencyService.Get<IKeyboardService>().ShowKeyboard();
                }
            } else {
                _editLabel.Text = entryLabel;
                _editTokenField.IsVisible = false;

                _editTokenField.ForceUnfocus();
            }

            // The old list is removed and unhooked so it no longer sends selections to this view.
            if (_listView != null) {
                _mainEditLayout.Children.Remove (_listView);
                _listView.ItemSelected -= HandleItemSelected;
                _listView = null;
            }

            _listView = new ListViewWithDivider ();
            _listView.ItemSelected += HandleItemSelected;
            _mainEditLayout.Children.Add (_listView);
            // The key must exist in this view's Resources, or the lookup fails.
            _listView.ItemTemplate = (DataTemplate)Resources[listViewDataTemplateKey];
            _listView.RowHeight = rowHeight;
        
            // Reruns LayoutChildren so the new list gets its bounds right away.
            ForceLayout();
        }

        void HideEditMode()
        {
            _doneButtonGrid.IsVisible = false;
            _headerContent.IsVisible = true;

            _mainEditLayout.IsVisible = false;
            _editTokenField.ForceUnfocus();

            if (_listView != null) {
                _mainEditLayout.Children.Remove (_listView);
                _listView.ItemSelected -= HandleItemSelected;
                _listView = null;
            }
        }

        void HandleItemSelected (object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) {
                return;
            }
            switch (_currentSection) {
            case SelectSection.Role:
                // Clearing the selection lets the same row be picked again; that clear re-enters
                // this handler with a null item, which returns at the top.
                RoleItemReadModel read = (RoleItemReadModel)e.SelectedItem;
                ((ListView)sender).SelectedItem = null;
                ViewModel.AddRole (read);
                // Adding a token can make the token field taller, so the layout is rerun to move
                // the list down.
                UpdateChildrenLayout ();
                break;
            }
        }

        #endregion

        #region iOS Keyboard

        /// <summary>
        /// Bottom padding equal to the keyboard height keeps the content above the keyboard.
        /// </summary>
        public void OnKeyboardAppeared_iOS(KeyboardEventArgs args)
        {
            _rootAbsoluteLayout.Padding = new Thickness (0, 0, 0, args.Height);
        }

        public void OnKeyboardChangedFrame_iOS(KeyboardEventArgs args)
        {
            _rootAbsoluteLayout.Padding = new Thickness (0, 0, 0, args.Height);
        }

        public void OnKeyboardDisappeared_iOS()
        {
            // Padding is reset to zero once the keyboard is gone.
            _rootAbsoluteLayout.Padding = new Thickness (0, 0, 0, 0);
        }
        #endregion

        /// <summary>
        /// For a section other than None the padding is the height on top only, for example Role
        /// with an entry height of 45 gives Thickness(0, 45, 0, 0). The view model is written only
        /// when Top really differs, so unchanged values are not reassigned on every layout pass.
        /// </summary>
        void SetLoadingPadding(SelectSection section, double height = CommonRowHeight)
        {
            Thickness padding;

            if (section == SelectSection.None) {
                padding = new Thickness(0, 0, 0, 0);
            } else {
                padding = new Thickness (0, height, 0, 0);
            }

            if (ViewModel != null) {
                if (Math.Abs (ViewModel.LoadingPadding.Top - padding.Top) > Double.Epsilon) {
                    ViewModel.LoadingPadding = padding;
                }
            }
        }

        // Add layout constraints
        protected override void LayoutChildren (double x, double y, double width, double height)
        {
            // The base layout runs first so the children have been laid out once before their
            // bounds are overridden.
            base.LayoutChildren (x, y, width, height);

            if (!_init) {
                AbsoluteLayout.SetLayoutFlags (_mainLayout, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds (_mainLayout, new Rectangle (0, 0, width, height));

                AbsoluteLayout.SetLayoutFlags (_mainEditLayout, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds (_mainEditLayout, new Rectangle (0, 0, width, height));
                _init = true;
            }


            // The header starts 30 units down and is 60 tall, so header-related content begins at
            // 90.
            int topMargin = 30;
            int headerHeight = 60;
            int titleLeftMargin = 15;


            // Header
            AbsoluteLayout.SetLayoutFlags (_titleHeader, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds (_titleHeader, new Rectangle (0, topMargin, width, headerHeight));

            AbsoluteLayout.SetLayoutFlags (_headerContent, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds (_headerContent, new Rectangle (titleLeftMargin, 0, width - titleLeftMargin, headerHeight));

            // The Done button is measured without limits and right-aligned, taking exactly its
            // requested width.
            double doneButtonWidth = _doneButtonGrid.GetSizeRequest (Double.PositiveInfinity, Double.PositiveInfinity).Request.Width; 
            AbsoluteLayout.SetLayoutFlags (_doneButtonGrid, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds (_doneButtonGrid, new Rectangle (width - doneButtonWidth, 0, doneButtonWidth, headerHeight));


            // Bottom
            const int bottomHeight = 50;
            _bottomSection.HeightRequest = bottomHeight;
            AbsoluteLayout.SetLayoutFlags (_bottomSection, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds (_bottomSection, new Rectangle (0, height - bottomHeight, width, bottomHeight));

            // For a height of 640 the content area is 640 - 60 - 30 - 50 = 500; Ceiling rounds a
            // fractional result up.
            double contentHeight = Math.Ceiling (height - headerHeight - topMargin - bottomHeight);
            _contentSection.HeightRequest = contentHeight;
            _contentSection.WidthRequest = width;
            AbsoluteLayout.SetLayoutFlags (_contentSection, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds (_contentSection, new Rectangle (0, headerHeight + topMargin, width, contentHeight));

            // The edit overlay starts below the 90-unit header band and fills the rest of the
            // height.
            int navHeight = topMargin + headerHeight;

            // Edit Mode
            AbsoluteLayout.SetLayoutFlags (_mainEditLayout, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds (_mainEditLayout, new Rectangle (0, navHeight, width, height - navHeight));

            double entryHeight = _editTokenField.GetSizeRequest (Double.PositiveInfinity, Double.PositiveInfinity).Request.Height;
            // The token field is at least one common row tall, even if it measures smaller.
            entryHeight = Math.Max (entryHeight, CommonRowHeight);
            _editTokenField.WidthRequest = width;
            AbsoluteLayout.SetLayoutFlags (_editTokenField, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds (_editTokenField, new Rectangle (0, 0, width, entryHeight));

            if (_listView != null) {

                if (_currentSection == SelectSection.Role) {

                    AbsoluteLayout.SetLayoutFlags (_listView, AbsoluteLayoutFlags.WidthProportional);
                    // Width is proportional (1 means full width); the list starts under the entry
                    // and its height subtracts the entry and header band from _mainLayout.Height,
                    // so 640 with a 45 entry gives 505.
                    AbsoluteLayout.SetLayoutBounds (_listView, new Rectangle (0, entryHeight, 1, _mainLayout.Height - entryHeight - navHeight));

                    AbsoluteLayout.SetLayoutFlags (_editEntryDivider, AbsoluteLayoutFlags.WidthProportional);
                    // A one-unit divider sits on the bottom edge of the entry row.
                    AbsoluteLayout.SetLayoutBounds (_editEntryDivider, new Rectangle (0, entryHeight - 1, 1, 1));

                    AbsoluteLayout.SetLayoutFlags (_editEntryDivider, AbsoluteLayoutFlags.WidthProportional);
                    // The top background covers the entry row, behind the token field.
                    AbsoluteLayout.SetLayoutBounds (_editTopBackground, new Rectangle (0, 0, 1, entryHeight));

                    // Loading content is pushed down by the measured entry height so it appears
                    // under the token field.
                    SetLoadingPadding (_currentSection, entryHeight);

                } else {
                    AbsoluteLayout.SetLayoutFlags (_listView, AbsoluteLayoutFlags.WidthProportional);
                    // Here the list is placed under a fixed common row instead of the measured
                    // entry height.
                    AbsoluteLayout.SetLayoutBounds (_listView, new Rectangle (0, CommonRowHeight, 1, _mainLayout.Height - CommonRowHeight));

                    AbsoluteLayout.SetLayoutFlags (_editEntryDivider, AbsoluteLayoutFlags.WidthProportional);
                    AbsoluteLayout.SetLayoutBounds (_editEntryDivider, new Rectangle (0, CommonRowHeight - 1, 1, 1));

                    SetLoadingPadding (_currentSection, CommonRowHeight);

                }
            } else {
                // With no list the padding uses the common row height, and for None it becomes
                // zero.
                SetLoadingPadding (_currentSection, CommonRowHeight);
            }
        }
            

        // Cleanup
        public override void Dispose ()
        {
        }

    }
}
