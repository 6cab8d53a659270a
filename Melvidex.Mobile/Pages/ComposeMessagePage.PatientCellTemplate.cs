/*
 * Builds the row cell for the compose-message patient list, with the patient name on one line and
 * date of birth, location and MRN side by side beneath it. Each label binds to a property of the
 * row's binding context, and the three detail labels pass their values through converters first.
 * Binding-context changes on the cell's root layout are forwarded to
 * root.CellBindingContextChanged.
 */
namespace Melvidex.Mobile.Pages {
	#region Using
	using Melvidex.Mobile.Contracts;
	using Melvidex.Mobile.Resources;
	using Melvidex.Mobile.Views.Converters;
	using Melvidex.Mobile.Views.CustomRenderers;
	using Xamarin.Forms;
	using Xamarin.Forms.Internals;
	#endregion
	public partial class ComposeMessagePage : MelvidexContentPage, IOverrideBackBarButton, IChangeBackBarButtonIcon, ISavePageState<ComposeMessagePage.ComposeMessageSaveData> {
		private sealed partial class PatientCellTemplate {
			/// <summary>
			/// Each call creates a new, separate set of controls, so no two rows share a view.
			/// </summary>
			internal object LoadDataTemplate () {
				ViewCell viewCell = new ViewCell ();
				AbsoluteLayout absoluteLayout = new AbsoluteLayout ();
				RelativeLayout relativeLayout = new RelativeLayout ();
				Label nameLabel = new Label ();
				Label dobLabel = new Label ();
				Label locationLabel = new Label ();
				Label mrnLabel = new Label ();

				// The scope is attached to the cell, so the registered labels can be found by name
				// only within this row; nameLabel is not registered.
				INameScope nameScope = new NameScope ();
				NameScope.SetNameScope (viewCell, nameScope);
				nameScope.RegisterName ("dobLabel", dobLabel);
				// StyleId is filled with the same name only when nothing has set it yet.
				if (dobLabel.StyleId == null)
					dobLabel.StyleId = "dobLabel";
				nameScope.RegisterName ("locationLabel", locationLabel);
				if (locationLabel.StyleId == null)
					locationLabel.StyleId = "locationLabel";
				nameScope.RegisterName ("mrnLabel", mrnLabel);
				if (mrnLabel.StyleId == null)
					mrnLabel.StyleId = "mrnLabel";

				absoluteLayout.Padding = new Thickness (5, 5, 5, 5);
				absoluteLayout.AutomationId = "patientList";
				// The handler is attached to the layout, not the ViewCell, so it fires when the
				// context reaches the layout.
				absoluteLayout.BindingContextChanged += root.CellBindingContextChanged;

				nameLabel.SetBinding (Label.TextProperty, "Name");
				nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
				nameLabel.TextColor = ColorResources.DarkThemeText;
				nameLabel.Font = FontResources.ComposeMessageListFont;
				// Only width is proportional, so the 1 means the full layout width; x 5, y 0 and
				// height 25 stay in absolute units.
				AbsoluteLayout.SetLayoutBounds (nameLabel, new Rectangle (5, 0, 1, 25));
				AbsoluteLayout.SetLayoutFlags (nameLabel, AbsoluteLayoutFlags.WidthProportional);
				absoluteLayout.Children.Add (nameLabel);

				// Starts at y 25, directly below the 25-unit name row.
				AbsoluteLayout.SetLayoutBounds (relativeLayout, new Rectangle (5, 25, 1, 25));
				AbsoluteLayout.SetLayoutFlags (relativeLayout, AbsoluteLayoutFlags.WidthProportional);

				dobLabel.SetBinding (Label.TextProperty, "DateOfBirth", converter: DOBLabelConverter.Instance);
				dobLabel.LineBreakMode = LineBreakMode.TailTruncation;
				dobLabel.TextColor = ColorResources.LighterGreyText;
				dobLabel.Font = FontResources.ComposeMessageListFontSmall;
				relativeLayout.Children.Add (dobLabel,
					Constraint.Constant (0),
					Constraint.Constant (5));

				locationLabel.SetBinding (Label.TextProperty, "Location", converter: LocationLabelConverter.Instance);
				locationLabel.LineBreakMode = LineBreakMode.TailTruncation;
				locationLabel.TextColor = ColorResources.LighterGreyText;
				locationLabel.Font = FontResources.ComposeMessageListFontSmall;
				// Starts at 35% of the relative layout's width, so a 300-unit width puts it at x
				// 105.
				relativeLayout.Children.Add (locationLabel,
					Constraint.RelativeToParent (parent => parent.Width * 0.35 + 0),
					Constraint.Constant (5));

				mrnLabel.SetBinding (Label.TextProperty, "Mrn", converter: MrnLabelConverter.Instance);
				mrnLabel.LineBreakMode = LineBreakMode.TailTruncation;
				mrnLabel.TextColor = ColorResources.LighterGreyText;
				mrnLabel.Font = FontResources.ComposeMessageListFontSmall;
				// Starts at 60% of the width, which is x 180 for a 300-unit width.
				relativeLayout.Children.Add (mrnLabel,
					Constraint.RelativeToParent (parent => parent.Width * 0.6 + 0),
					Constraint.Constant (5));

				absoluteLayout.Children.Add (relativeLayout);
				viewCell.View = absoluteLayout;
				return viewCell;
			}
		}
	}
}
