/*
 * Builds the row template for a list whose items are headers, cells or sub-cells, and declares
 * enums naming the page's right bar button kinds and its sections. Each call to LoadDataTemplate
 * returns a new DataTemplate whose factory builds a fresh ViewCell for every row. Each view in a
 * row binds to the item's Content, IsHeader, IsCell and IsSubCell properties, so the item's flags
 * decide which layout appears.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.PatientCensus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditSubTeamPage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon
    {
        private enum RightButtonBarType
        {
            None,
            Save
        }

        public enum EditSubTeamSection
        {
            None,
            TeamMembers,
            Patients,
            EditAddRole,
            AddPatients,
            Filter,
            FilterDetail,
            List
        }

        /// <summary>
        /// Static, so it reads no page state; every label binds the same Content path and differs
        /// only in colour, font and padding.
        /// </summary>
        private static DataTemplate LoadDataTemplate()
        {
            var header =
                new DataTemplate(() =>
                {
                    var divider = new ContentView
                    {
                        BackgroundColor = ColorResources.BackgroundGrey,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                    // The divider shares the IsHeader binding with headerView, so header rows get
                    // a grey fill under their text while other rows show the grid's white
                    // background.
                    divider.SetBinding(VisualElement.IsVisibleProperty, "IsHeader");

                    var headerLabel = new Label
                    {
                        InputTransparent = true,
                        TextColor = ColorResources.LighterGreyText,
                        Font = FontResources.PatientCensusHeader,
                        YAlign = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                    headerLabel.SetBinding(Label.TextProperty, "Content");

                    // A header gets 10 units of vertical padding against 5 for a cell, so header
                    // rows come out taller.
                    var headerView = new ContentView
                    {
                        Padding = new Thickness(15, 10, 10, 10),
                        IsClippedToBounds = true,
                        Content = headerLabel
                    };
                    headerView.SetBinding(VisualElement.IsVisibleProperty, "IsHeader");

                    var cellLabel = new Label
                    {
                        InputTransparent = true,
                        TextColor = ColorResources.DarkText,
                        Font = FontResources.Standard,
                        YAlign = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                    cellLabel.SetBinding(Label.TextProperty, "Content");

                    var cellView = new ContentView
                    {
                        Padding = new Thickness(15, 5, 10, 5),
                        IsClippedToBounds = true,
                        Content = cellLabel
                    };
                    cellView.SetBinding(VisualElement.IsVisibleProperty, "IsCell");

                    var subCellLabel = new Label
                    {
                        InputTransparent = true,
                        TextColor = ColorResources.DarkText,
                        Font = FontResources.Standard,
                        YAlign = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                    subCellLabel.SetBinding(Label.TextProperty, "Content");

                    // A left padding of 25 against 15 for cellView indents sub-cells by 10 units
                    // under their cell, with no top padding so they sit close to it.
                    var subCellView = new ContentView
                    {
                        Padding = new Thickness(25, 0, 10, 5),
                        IsClippedToBounds = true,
                        Content = subCellLabel
                    };
                    subCellView.SetBinding(VisualElement.IsVisibleProperty, "IsSubCell");

                    // With no row or column definitions, all four children share the single cell
                    // and overlap, and the bound visibility flags choose which ones show. If an
                    // item sets none of the flags, only the white background shows. If it sets
                    // several, their labels draw over each other.
                    var grid = new Grid
                    {
                        Padding = new Thickness(0, 0, 0, 0),
                        IsClippedToBounds = true,
                        ColumnSpacing = 0d,
                        RowSpacing = 0d,
                        BackgroundColor = ColorResources.White,
                        Children =
                        {
                            divider,
                            headerView,
                            cellView,
                            subCellView
                        }
                    };

                    // The grid is wrapped in a ViewCell so the template can supply rows to a list.
                    return new ViewCell
                    {
                        View = grid
                    };
                });

            return header;
        }
    }
}
