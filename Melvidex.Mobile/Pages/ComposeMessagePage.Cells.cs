/*
 * Builds the three kinds of list cell for the compose-message page: one showing an issue's name,
 * one showing a contact's avatar, name and roles, and one showing a recipient's avatar and name.
 * Each factory creates a fresh view tree and returns it in a ViewCell, so a ListView can call it
 * once per cell it creates. The labels and images bind to the item's Name, GravatarUri and
 * RolesText properties. The issue and contact cells also subscribe the page's
 * CellBindingContextChanged handler.
 */
using Microsoft.AspNet.SignalR.Client;

using Newtonsoft.Json;

using Plugin.DeviceInfo;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Pages
{
    public partial class ComposeMessagePage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon, ISavePageState<ComposeMessagePage.ComposeMessageSaveData>
    {

        /// <summary>
        /// None comes first, so it is the value 0 and the default for any field of this type.
        /// </summary>
        private enum ComposeButtonBarType
        {
            None,
            Send,
            Check
        }

        /// <summary>
        /// As with the button-bar enum, None is 0 and is the default for an unset field.
        /// </summary>
        private enum ComposeSection
        {
            None,
            Patient,
            Issue,
            RecipientsAdd,
            Message
        }

        private sealed partial class PatientCellTemplate
        {
            /// <summary>
            /// Internal, so code elsewhere in the assembly can set which page this template belongs
            /// to.
            /// </summary>
            internal ComposeMessagePage root;
        }

        private ViewCell CreateIssueCell()
        {
            var content = new ContentView
            {
                Padding = new Thickness(5),
                AutomationId = "issueList"
            };
            // The handler is attached to the content view, so it runs each time the cell is given
            // a different item.
            content.BindingContextChanged += CellBindingContextChanged;

            // WordWrap lets a long issue name span several lines instead of being cut off.
            var nameLabel = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                XAlign = TextAlignment.Start,
                YAlign = TextAlignment.Center,
                TextColor = ColorResources.DarkThemeText,
                Font = FontResources.ComposeMessageFont
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            content.Content = nameLabel;

            return new ViewCell { View = content };
        }

        private ViewCell CreateContactCell()
        {
            var layout = new AbsoluteLayout
            {
                Padding = new Thickness(5),
                IsClippedToBounds = true
            };
            // Hooked up for this cell as well, just as for the issue cell.
            layout.BindingContextChanged += CellBindingContextChanged;

            var gravatar = new Image
            {
                WidthRequest = 27,
                HeightRequest = 27
            };
            gravatar.SetBinding(Image.SourceProperty, "GravatarUri");
            // The avatar is placed in absolute units with a fixed 27×27 size, so its position does
            // not depend on the row's width.
            AbsoluteLayout.SetLayoutBounds(gravatar, new Rectangle(5, 13, 27, 27));
            AbsoluteLayout.SetLayoutFlags(gravatar, AbsoluteLayoutFlags.None);
            layout.Children.Add(gravatar);

            var nameGrid = new Grid();
            // The name row starts at x = 42 (5 margin + 27 avatar + 10 gap). With
            // WidthProportional, width 1 means the full layout width. This row therefore runs past
            // the right edge, and IsClippedToBounds cuts off the overflow.
            AbsoluteLayout.SetLayoutBounds(nameGrid, new Rectangle(42, 0, 1, 25));
            AbsoluteLayout.SetLayoutFlags(nameGrid, AbsoluteLayoutFlags.WidthProportional);
            nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = ColorResources.DarkThemeText,
                Font = FontResources.ComposeMessageBoldFont
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            Grid.SetColumn(nameLabel, 0);
            nameGrid.Children.Add(nameLabel);
            layout.Children.Add(nameGrid);

            var rolesLabel = new MultiLineLabel
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                Font = FontResources.ComposeMessageListFont
            };
            rolesLabel.SetBinding(Label.FormattedTextProperty, "RolesText");
            // Limited to two lines, which fit the 50-unit height given below.
            rolesLabel.SetValue(MultiLineLabel.LinesProperty, 2);
            AbsoluteLayout.SetLayoutFlags(rolesLabel, AbsoluteLayoutFlags.WidthProportional);
            // The roles line sits at y = 25, directly under the 25-high name row. Its width is 85%
            // of the cell on iOS and 90% on Android.
            var rolesBounds = new OnPlatform<Rectangle>
            {
                iOS = new Rectangle(42, 25, 0.85, 50),
                Android = new Rectangle(42, 25, 0.9, 50)
            };
            AbsoluteLayout.SetLayoutBounds(rolesLabel, (Rectangle)rolesBounds);
            layout.Children.Add(rolesLabel);

            return new ViewCell { View = layout };
        }

        private ViewCell CreateRecipientCell()
        {
            var layout = new AbsoluteLayout
            {
                Padding = new Thickness(5),
                IsClippedToBounds = true
            };

            // A horizontal stack places the avatar and the name side by side. The stack, not the
            // absolute layout, decides their positions.
            var stack = new StackLayout { Orientation = StackOrientation.Horizontal };

            var gravatar = new Image
            {
                WidthRequest = 27,
                HeightRequest = 27
            };
            gravatar.SetBinding(Image.SourceProperty, "GravatarUri");
            AbsoluteLayout.SetLayoutBounds(gravatar, new Rectangle(5, 13, 27, 27));
            AbsoluteLayout.SetLayoutFlags(gravatar, AbsoluteLayoutFlags.None);
            stack.Children.Add(gravatar);

            // FillAndExpand gives the name the stack's full height, so it lines up with the
            // avatar.
            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = ColorResources.LighterGreyText,
                Font = FontResources.ComposeMessageFont
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            stack.Children.Add(nameLabel);

            layout.Children.Add(stack);

            return new ViewCell { View = layout };
        }
    }
}
