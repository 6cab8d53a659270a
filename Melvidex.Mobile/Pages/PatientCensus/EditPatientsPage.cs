/*
 * Holds the controls and view state for a page that edits patients. The controls fall into groups:
 * a main view with search, add and remove rows, a role-editing panel built on a token field, an
 * add-patient panel with its own search bar and filter button, and a filter panel with a switch
 * and a detail layout. Separate fields keep header heights for portrait and landscape, the last
 * keyboard height and the last removed patient. Every field is private by default and has no
 * initializer, so each stays null until assigned.
 */
using Xamarin.Forms;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Utilities;
using Melvidex.Mobile.Controllers;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Core.Models;
using Melvidex.Mobile.Permissions;
using Melvidex.Mobile.Utilities.Analytics;
using Xamarin.Welnera.Resources;
using Welnera.Api.Contract.Constants;

namespace Melvidex.Mobile.Pages.PatientCensus
{
    public class EditPatientsPage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon
    {
        WelneraActivityIndicator _activityIndicator;

        AbsoluteLayout _rootAbsoluteLayout;

        Grid _rootGrid;

        /// <summary>
        /// Nullable, so a height that was never recorded stays distinct from a measured height of
        /// zero.
        /// </summary>
        double? _headerPortraitRotatedHeight;
        double? _headerLandscapeRotatedHeight;
        double? _lastKeyboardHeight;

        ListView _patientListView;

        ListView _teamListView;

        /// <summary>
        /// Holds a single patient, so a later removal would replace the earlier one held here.
        /// </summary>
        CensusPatient _lastRemovedPatient;


        // MainView

        Grid _mainViewLayout;

        RowDefinition _searchBoxRow;

        RowDefinition _addPatientButtonRow;

        RowDefinition _removePatientButtonRow;

        BoxView _teamMembersMenuBackground;

        BoxView _patientsMenuBackground;

        AbsoluteLayout _searchBar;

        MelvidexSearchbar _searchEntry;

        ContentView _searchWatermark;

        Xamarin.Forms.Button _searchButton;

        BoxView _searchBarSeparator;

        Xamarin.Forms.Button _addPatientButton;

        /// <summary>
        /// Unlike the add button above, this one is an UnderlineExpandButton rather than a plain
        /// Xamarin.Forms.Button.
        /// </summary>
        UnderlineExpandButton _removePatientButton;

        BoxView _addPatientButtonDivider;

        BoxView _removePatientButtonDivider;

        // EditRole

        AbsoluteLayout _mainRoleEditLayout;

        TokenField _roleTokenField;

        BoxView _editEntryDivider;

        // AddPatient

        AbsoluteLayout _mainAddPatientLayout;

        AbsoluteLayout _searchAddPatientBar;

        MelvidexSearchbar _searchAddPatientEntry;

        ContentView _searchAddPatientWatermark;

        Xamarin.Forms.Button _searchAddPatientButton;

        MelvidexButton _filterButton;

        BoxView _searchAddPatientBarSeparator;

        Grid _addPatientListViewHeader;

        // Filter

        AbsoluteLayout _mainFilterLayout;

        Grid _filterListViewHeader;

        AbsoluteLayout _mainFilterDetailLayout;

        // Filter Main Page

        Switch _hideUnassignedPatients;
    }
}
