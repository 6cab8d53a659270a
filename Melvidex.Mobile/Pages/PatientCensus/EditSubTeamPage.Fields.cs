/*
 * Holds the controls and view state for editing a sub-team, and builds the template cell for its
 * team-member list. The fields mirror the patient page's groups: main view, role editing,
 * add-patient search and filter panels. CreateTeamMemberCell returns one cell layout that serves
 * several row kinds. Each row kind is selected by boolean bindings on the bound item (IsNone,
 * IsTitle, IsMember, IsAddTeamMember, IsNotNone), which show or hide individual children. The grid
 * also hooks CellBindingContextChanged, so that handler runs whenever a row's item is bound.
 */
using Xamarin.Forms;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Utilities;
using Melvidex.Mobile.Controllers;
using Melvidex.Mobile.Core.Models;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Shared.Controls;
using Melvidex.Mobile.Permissions;
using Welnera.Shared.Dto.PatientCensus;
using Melvidex.Shared.Lib.Dto;
using Welnera.Shared.Dto;
using Melvidex.Mobile.Utilities.Analytics;
using Xamarin.Welnera.Resources;
using Welnera.Api.Contract.Constants;

namespace Melvidex.Mobile.Pages.PatientCensus
{
    public partial class EditSubTeamPage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon
    {
        WelneraActivityIndicator _activityIndicator;

        AbsoluteLayout _rootAbsoluteLayout;

        /// <summary>
        /// Typed as AbsoluteLayout despite its name, unlike the Grid of the same name on the
        /// patient page.
        /// </summary>
        AbsoluteLayout _rootGrid;

        double? _headerPortraitRotatedHeight;
        double? _headerLandscapeRotatedHeight;
        double? _lastKeyboardHeight;

        ListView _patientListView;

        ListView _teamListView;


        // MainView

        Grid _mainViewLayout;

        RowDefinition _searchBoxRow;

        RowDefinition _addPatientButtonRow;

        RowDefinition _removePatientButtonRow;

        BoxView _teamMembersMenuBackground;

        BoxView _patientsMenuBackground;

        AbsoluteLayout _searchBar;

        /// <summary>
        /// A BaseEntry here, whereas the patient page uses a MelvidexSearchbar for the matching
        /// field.
        /// </summary>
        BaseEntry _searchEntry;

        ContentView _searchWatermark;

        Xamarin.Forms.Button _searchButton;

        BoxView _searchBarSeparator;

        Xamarin.Forms.Button _addPatientButton;

        Xamarin.Forms.Button _removePatientButton;

        BoxView _addPatientButtonDivider;

        BoxView _removePatientButtonDivider;


        // EditRole

        AbsoluteLayout _mainRoleEditLayout;

        TokenField _roleTokenField;

        BoxView _editEntryDivider;

        // AddPatient

        AbsoluteLayout _mainAddPatientLayout;

        AbsoluteLayout _searchAddPatientBar;

        BaseEntry _searchAddPatientEntry;

        ContentView _searchAddPatientWatermark;

        Xamarin.Forms.Button _searchAddPatientButton;

        MelvidexButton _filterButton;

        BoxView _searchAddPatientBarSeparator;

        Grid _addPatientListViewHeader;


        // Filter

        AbsoluteLayout _mainFilterLayout;

        Grid _filterListViewHeader;

        // Filter Main Page

        Switch _hideUnassignedPatients;

        AbsoluteLayout _mainFilterDetailLayout;

        // Team member list cell

        ViewCell CreateTeamMemberCell()
        {
            // Zero padding lets the 8-unit margin columns below set the edges, and clipping keeps
            // truncated or oversized children inside the row.
            var grid = new Grid
            {
                Padding = new Thickness(0, 0, 0, 0),
                IsClippedToBounds = true
            };
            // Subscribed once per created grid, so the handler fires each time this grid receives
            // a different bound item.
            grid.BindingContextChanged += CellBindingContextChanged;
            // Five columns: an 8-unit margin, the avatar, a star column for the text that takes
            // the leftover width, the Edit label, and another 8-unit margin. For example, a
            // 320-wide row with a 27-wide avatar and a 30-wide Edit label leaves 320 - 8 - 27 - 30
            // - 8 = 247 for column 2.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });

            // With no column set it sits in column 0. Shown only for IsNone items, it gives an
            // otherwise empty row a 10-unit height.
            var spacer = new BoxView
            {
                HeightRequest = 10,
                WidthRequest = 1,
                BackgroundColor = Color.Transparent
            };
            spacer.SetBinding(VisualElement.IsVisibleProperty, "IsNone");
            grid.Children.Add(spacer);

            var avatar = new Image
            {
                WidthRequest = 27,
                HeightRequest = 27
            };
            // The image comes from the item's GravatarUri. Column 1 is Auto, so the 27-unit width
            // request sets that column's width.
            avatar.SetBinding(Image.SourceProperty, "GravatarUri");
            Grid.SetColumn(avatar, 1);
            AbsoluteLayout.SetLayoutBounds(avatar, new Rectangle(5, 13, 27, 27));
            AbsoluteLayout.SetLayoutFlags(avatar, AbsoluteLayoutFlags.None);
            grid.Children.Add(avatar);

            // Shares column 2 with the user-name label; IsTitle and IsMember decide which one
            // shows, and if both were true the two would overlap.
            var titleLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Melvidex.Mobile.Resources.ColorResources.LighterGreyText,
                Font = Melvidex.Mobile.Resources.FontResources.EditSubTeamTeamMembersListFont,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 40
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            titleLabel.SetBinding(VisualElement.IsVisibleProperty, "IsTitle");
            Grid.SetColumn(titleLabel, 2);
            grid.Children.Add(titleLabel);

            var userNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Melvidex.Mobile.Resources.ColorResources.DarkThemeText,
                Font = Melvidex.Mobile.Resources.FontResources.EditSubTeamTeamMembersListFont,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 40
            };
            userNameLabel.SetBinding(Label.TextProperty, "UserName");
            userNameLabel.SetBinding(VisualElement.IsVisibleProperty, "IsMember");
            Grid.SetColumn(userNameLabel, 2);
            grid.Children.Add(userNameLabel);

            // StyleId "EditRole" names this label, so code handling the row can tell it apart from
            // the other children.
            var editRoleLabel = new Label
            {
                Text = "Edit",
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Melvidex.Mobile.Resources.ColorResources.StandardBlueText,
                Font = Melvidex.Mobile.Resources.FontResources.EditSubTeamTeamMembersListFont,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 40,
                StyleId = "EditRole"
            };
            // Bound to the same IsMember flag as the user name, so Edit appears only on member
            // rows.
            editRoleLabel.SetBinding(VisualElement.IsVisibleProperty, "IsMember");
            Grid.SetColumn(editRoleLabel, 3);
            grid.Children.Add(editRoleLabel);

            var addTeamMemberLabel = new Label
            {
                Text = "+ Add Team Member",
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Melvidex.Mobile.Resources.ColorResources.StandardBlueText,
                Font = Melvidex.Mobile.Resources.FontResources.EditSubTeamTeamMembersListFont,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 40
            };
            // Starting at column 2 and spanning three columns, it covers columns 2, 3 and 4,
            // reaching past the empty Edit column to the right margin.
            addTeamMemberLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAddTeamMember");
            Grid.SetColumn(addTeamMemberLabel, 2);
            Grid.SetColumnSpan(addTeamMemberLabel, 3);
            grid.Children.Add(addTeamMemberLabel);

            var divider = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Melvidex.Mobile.Resources.ColorResources.ListDividerColor
            };
            // Hidden for IsNone rows. Spanning all five columns with VerticalOptions End draws a
            // full-width 1-unit line along the bottom of the row.
            divider.SetBinding(VisualElement.IsVisibleProperty, "IsNotNone");
            Grid.SetColumnSpan(divider, 5);
            grid.Children.Add(divider);

            // Each call builds a new grid with its own bindings and handler subscription, so cells
            // share no controls.
            return new ViewCell { View = grid };
        }
    }
}
