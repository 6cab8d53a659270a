/*
 * Builds the row templates for the sub-team edit page's lists. Each row is a ViewCell holding an
 * AbsoluteLayout, and its children sit at fixed rectangles, some with widths proportional to the
 * row. Both templates subscribe the layout's BindingContextChanged to CellBindingContextChanged
 * and bind child properties by name to whatever item the list assigns to the row. The first shows
 * an avatar and a name. The second shows a selectable two-line row with a selection overlay,
 * circle markers, VIP and confidential markers, routing text and a divider.
 */
using WelneRa.Api.Contract.Models.TeamCommunication;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Pages.Initiate;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.Utilities;
using System.Linq;
using Xamarin.Forms;
using Melvidex.Mobile.Views.CustomRenderers.CellRenderers;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Pages.PatientCensus
{
	public partial class EditSubTeamPage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon
	{
		private DataTemplate LoadDataTemplate()
		{
			// The factory runs once for each cell the list creates, so every row gets its own
			// views and its own handler subscription.
			DataTemplate data = new DataTemplate(() =>
			{
				var cell = new ViewCell();
				var cellGrid = new AbsoluteLayout
				{
					Padding = new Thickness(5, 5, 5, 5),
					IsClippedToBounds = true
				};

				cellGrid.BindingContextChanged += CellBindingContextChanged;

				//MemberImage
				var memberImage = new Image
				{
					WidthRequest = 27,
					HeightRequest = 27
				};
				memberImage.SetBinding(Image.SourceProperty, "GravatarUri");

				// With no flags the rectangle is absolute: x 5, y 11, 27 by 27, matching the
				// requested image size.
				cellGrid.Children.Add(
					memberImage,
					new Rectangle(5, 11, 27, 27),
					AbsoluteLayoutFlags.None);

				//Name
				var memberName = new Label
				{
					LineBreakMode = LineBreakMode.TailTruncation,
					TextColor = ColorResources.DarkThemeText,
					Font = FontResources.ComposeMessageListFont
				};
				memberName.SetBinding(Label.TextProperty, "Name");
				// WidthProportional reads width 1 as the full layout width, while x 42 and height
				// 25 stay absolute. The label therefore starts 10 units past the image's right
				// edge (5 + 27 = 32).
				cellGrid.Children.Add(
					memberName,
					new Rectangle(42, 0, 1, 25),
					AbsoluteLayoutFlags.WidthProportional);

				cell.View = cellGrid;
				return cell;
			});

			return data;
		}

		private DataTemplate LoadEditSubTeamDataTemplate()
		{
			DataTemplate data = new DataTemplate(() =>
			{
				var cell = new ViewCell();
				var cellGrid = new AbsoluteLayout
				{
					Padding = new Thickness(0),
					IsClippedToBounds = true
				};
				cellGrid.BindingContextChanged += CellBindingContextChanged;
				// The fixed height of 60 frames the bands placed below: the name band covers 0–30,
				// the routing band covers 30–60, and the divider sits at y 59.
				cellGrid.HeightRequest = 60;
				//Provider Image Circle Select

				var overlayColor = ColorResources.LightRedBackground;
				var overlay = new BoxView
				{
					BackgroundColor = overlayColor
				};
				overlay.SetBinding(IsVisibleProperty, "IsSelected");
				// Flags All make (0, 0, 1, 1) cover the whole cell. The overlay is added first, so
				// later children draw on top of it.
				cellGrid.Children.Add(overlay, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

				var circleDeselected = new Image
				{
					Source = ImageSource.FromFile("circle_deselected"),
					WidthRequest = 12,
					HeightRequest = 12
				};
				cellGrid.Children.Add(
					circleDeselected,
					new Rectangle(10, 24, 12, 12),
					AbsoluteLayoutFlags.None);

				// This circle uses the same rectangle as the deselected one but is added after it.
				// When IsSelected is true it covers the always-visible deselected circle.
				var circleSelected = new Image
				{
					Source = ImageSource.FromFile("circle_selected"),
					WidthRequest = 12,
					HeightRequest = 12
				};
				circleSelected.SetBinding(IsVisibleProperty, "IsSelected");
				cellGrid.Children.Add(
					circleSelected,
					new Rectangle(10, 24, 12, 12),
					AbsoluteLayoutFlags.None);

				//Member Name

				var stackLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal
				};

				var memberName = new Label
				{
					LineBreakMode = LineBreakMode.TailTruncation,
					TextColor = ColorResources.DarkThemeGreyText,
					Font = FontResources.EditSubTeamTeamMembersListFont,
					YAlign = TextAlignment.Center
				};
				// The binding targets FormattedText, so the bound value is applied as formatted
				// text rather than plain text.
				memberName.SetBinding(Label.FormattedTextProperty, "NameLocation");
				stackLayout.Children.Add(memberName);

				var starImage = new Image
				{
					Source = ImageSource.FromFile("patient_vip_star")
				};
				starImage.SetBinding(IsVisibleProperty, "IsVIP");
				stackLayout.Children.Add(starImage);

				// The fixed "C" marker is visible only when the item's IsConfidential is true.
				var confidentialLabel = new Label
				{
					Text = "C",
					Font = FontResources.PatientCensusNameQOSpecialFont,
					TextColor = ColorResources.StandardBlueText
				};
				confidentialLabel.SetBinding(IsVisibleProperty, "IsConfidential");
				stackLayout.Children.Add(confidentialLabel);

				var memberNameContentView = new ContentView()
				{
					Padding = new Thickness(0, 4, 0, 0),
					Content = stackLayout
				};

				cellGrid.Children.Add(
					memberNameContentView,
					new Rectangle(42, 0, 1, 30),
					AbsoluteLayoutFlags.WidthProportional);

				//Member Routing

				var memberRoutingContentView = new ContentView
				{
					Padding = new Thickness(0, 0, 0, 4)
				};

				var memberRouting = new Label
				{
					LineBreakMode = LineBreakMode.TailTruncation,
					TextColor = ColorResources.LighterGreyText,
					Font = FontResources.EditSubTeamTeamMembersListFont,
					YAlign = TextAlignment.Center
				};
				memberRouting.SetBinding(Label.TextProperty, "RoutingTemplates");
				memberRoutingContentView.Content = memberRouting;
				// The routing line fills the lower band (y 30, height 30). Its bottom padding of 4
				// mirrors the name band's top padding.
				cellGrid.Children.Add(
					memberRoutingContentView,
					new Rectangle(42, 30, 1, 30),
					AbsoluteLayoutFlags.WidthProportional);

				//Horizontal Separator

				var lineColor = ColorResources.ListDividerColor;
				var horizontalSeparator = new BoxView()
				{
					BackgroundColor = lineColor
				};
				// The divider is one unit high at y 59, so it occupies the last row of the 60-high
				// cell across its full width.
				cellGrid.Children.Add(horizontalSeparator, new Rectangle(0, 59, 1, 1), AbsoluteLayoutFlags.WidthProportional);

				cell.View = cellGrid;
				return cell;
			});

			return data;
		}
	}
}
