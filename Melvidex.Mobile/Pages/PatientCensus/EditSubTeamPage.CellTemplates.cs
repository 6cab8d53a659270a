/*
 * Builds the row templates for this page's lists: one for a patient row with a routing-template
 * check box, and one for a named filter with an on/off switch. Each DataTemplate wraps a factory
 * lambda, so the list builds a fresh ViewCell with its own controls each time it needs a cell.
 * Every visual binds by property name to whatever item becomes the cell's binding context. Both
 * root grids report context changes to CellBindingContextChanged, and filter switches report
 * toggles to HandleFilterToggled.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;

namespace Melvidex.Mobile.Pages.PatientCensus
{
    public partial class EditSubTeamPage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon
    {
        /// <summary>
        /// Makes a patient row with two equal star columns: the left one holds the name, the VIP
        /// star, the "C" marker and the location, and the right one holds the routing template name
        /// and a check box.
        /// </summary>
        private DataTemplate CreateAddPatientCellTemplate()
        {
            // This lambda runs once for each cell the list creates, so the handler added below
            // goes onto each new grid and not onto one shared grid.
            return new DataTemplate(() =>
            {
                var cellGrid = new Grid
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    IsClippedToBounds = true
                };
                // The handler is subscribed before any item is assigned, so it sees every binding
                // context this grid receives.
                cellGrid.BindingContextChanged += CellBindingContextChanged;
                // Zero spacing keeps both star columns exactly half the width each, and lets the
                // spanned background and divider reach edge to edge with no gaps.
                cellGrid.ColumnSpacing = 0;
                cellGrid.RowSpacing = 0;
                cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // This is added first because Grid draws children in the order they are added.
                // That keeps the highlight behind everything that follows.
                var selectionBackground = new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = ColorResources.LightBlueBackground
                };
                // The light blue highlight shows only while the item's IsSelected is true.
                selectionBackground.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
                Grid.SetColumnSpan(selectionBackground, 2);
                cellGrid.Children.Add(selectionBackground);

                var patientStack = new StackLayout
                {
                    Padding = new Thickness(12, 8, 0, 0),
                    HeightRequest = 50
                };
                Grid.SetColumn(patientStack, 0);
                // When IsPatientCell is false, only this left stack hides. The routing column,
                // highlight and divider keep their own bindings.
                patientStack.SetBinding(VisualElement.IsVisibleProperty, "IsPatientCell");

                var nameStack = new StackLayout { Orientation = StackOrientation.Horizontal };

                var nameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Font = FontResources.PatientCensusDarkThemeFont,
                    TextColor = ColorResources.DarkThemeGreyText
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameStack.Children.Add(nameLabel);

                // The star and the "C" marker sit right after the name in a horizontal stack. Each
                // one is shown by its own boolean, so either, both or neither can appear.
                var vipImage = new Image { Source = "patient_vip_star" };
                vipImage.SetBinding(VisualElement.IsVisibleProperty, "IsVIP");
                nameStack.Children.Add(vipImage);

                var confidentialLabel = new Label
                {
                    Text = "C",
                    Font = FontResources.PatientCensusNameQOSpecialFont,
                    TextColor = ColorResources.StandardBlueText
                };
                confidentialLabel.SetBinding(VisualElement.IsVisibleProperty, "IsConfidential");
                nameStack.Children.Add(confidentialLabel);

                patientStack.Children.Add(nameStack);

                var locationLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = ColorResources.LighterGreyText
                };
                locationLabel.SetBinding(Label.TextProperty, "Location");
                patientStack.Children.Add(locationLabel);

                cellGrid.Children.Add(patientStack);

                var routingGrid = new Grid
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true
                };
                Grid.SetColumn(routingGrid, 1);
                routingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // The fixed 30-unit column holds the check box, and the rest of the width goes to
                // the template name. The name is aligned to the end, so it finishes beside the
                // box.
                routingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

                var routingTemplateLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.End,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = ColorResources.GreyText,
                    Font = FontResources.EditSubTeamTeamMembersListFont
                };
                routingTemplateLabel.SetBinding(Label.TextProperty, "RoutingTemplateName");
                Grid.SetColumn(routingTemplateLabel, 0);
                routingGrid.Children.Add(routingTemplateLabel);

                var emptySelectBox = new ImageCentered
                {
                    Source = "select_box_empty",
                    WidthRequest = 20,
                    HeightRequest = 40
                };
                Grid.SetColumn(emptySelectBox, 1);
                // Both box images share column 1. The checked one is added later, so it draws
                // above this one whenever both are visible.
                emptySelectBox.SetBinding(VisualElement.IsVisibleProperty, "IsNotActiveRoutingTemplate");
                routingGrid.Children.Add(emptySelectBox);

                var checkedSelectBox = new ImageCentered
                {
                    Source = "select_box_checked",
                    WidthRequest = 20,
                    HeightRequest = 40
                };
                Grid.SetColumn(checkedSelectBox, 1);
                checkedSelectBox.SetBinding(VisualElement.IsVisibleProperty, "IsActiveRoutingTemplate");
                routingGrid.Children.Add(checkedSelectBox);

                cellGrid.Children.Add(routingGrid);

                // This is a 1-unit line pinned to the bottom of the row by LayoutOptions.End. It
                // spans both columns and is shown per item through ShowDivider.
                var divider = new BoxView
                {
                    HeightRequest = 1,
                    VerticalOptions = LayoutOptions.End,
                    BackgroundColor = ColorResources.ListDividerColor
                };
                Grid.SetColumnSpan(divider, 2);
                divider.SetBinding(VisualElement.IsVisibleProperty, "ShowDivider");
                cellGrid.Children.Add(divider);

                return new ViewCell { View = cellGrid };
            });
        }

        /// <summary>
        /// Makes a filter row: the name fills the star column and a switch is centered in a fixed
        /// 80-unit column. The 10-unit left padding insets the whole row.
        /// </summary>
        private DataTemplate CreateFilterCellTemplate()
        {
            return new DataTemplate(() =>
            {
                var cellGrid = new Grid
                {
                    Padding = new Thickness(10, 0, 0, 0),
                    IsClippedToBounds = true
                };
                cellGrid.BindingContextChanged += CellBindingContextChanged;
                cellGrid.ColumnSpacing = 0;
                cellGrid.RowSpacing = 0;
                cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });

                // InputTransparent lets taps on the label pass through to the cell instead of
                // stopping at the label.
                var nameLabel = new Label
                {
                    InputTransparent = true,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = ColorResources.StandardBlueText,
                    Font = FontResources.Standard,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                Grid.SetColumn(nameLabel, 0);
                cellGrid.Children.Add(nameLabel);

                var filterSwitch = new Switch();
                Grid.SetColumn(filterSwitch, 1);
                // Toggled fires on any change to IsToggled. That includes the value the binding
                // pushes when the cell gets an item, so HandleFilterToggled receives those changes
                // as well as user taps.
                filterSwitch.Toggled += HandleFilterToggled;
                // With OneWay, the switch never writes IsFilterEnabled back to the item. Any model
                // change from a tap has to come through the Toggled handler.
                filterSwitch.SetBinding(Switch.IsToggledProperty, "IsFilterEnabled", BindingMode.OneWay);
                filterSwitch.HorizontalOptions = LayoutOptions.Center;
                filterSwitch.VerticalOptions = LayoutOptions.Center;
                cellGrid.Children.Add(filterSwitch);

                // The cell has no binding of its own. All bindings live on the grid's children and
                // follow the grid's binding context.
                return new ViewCell { View = cellGrid };
            });
        }
    }
}
