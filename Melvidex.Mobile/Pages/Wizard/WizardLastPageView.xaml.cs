/*
 * Shows the wizard's final page. The constructor builds a description line with one italic word.
 * Each layout pass gives the top 40% of the height to the top section and the rest to a bottom
 * background placed directly beneath it.
 */
using Melvidex.Mobile.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Helpers;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.Wizard
{
	public partial class WizardLastPageView : MelvidexContentView
	{
		protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

		/// <summary>
		/// Null whenever the binding context is not a WizardViewModel.
		/// </summary>
		public WizardViewModel ViewModel => BindingContext as WizardViewModel;

		public WizardLastPageView()
		{
			InitializeComponent();

			var formattedString = new FormattedString();
			formattedString.Spans.Add(new Span { Text = "You can update contact info again from the " });
			formattedString.Spans.Add(new Span { Text = "Preferences", FontAttributes = FontAttributes.Italic });
			formattedString.Spans.Add(new Span { Text = " page." });

			// The spans must be attached after InitializeComponent, because it creates the named
			// label.
			_textMoreDescription.FormattedText = formattedString;
		}

		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			base.LayoutChildren(x, y, width, height);

			// Floor on the top and ceiling on the bottom leave no gap: height 100.5 gives top 40
			// and bottom 61, with the bottom starting at 40.
			var topSectionHeight = Math.Floor(height * 0.4);
			// Flags None make the bounds absolute units rather than proportions.
			AbsoluteLayout.SetLayoutFlags(_firstPageTopSection, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(_firstPageTopSection, new Rectangle(0, 0, width, topSectionHeight));

			var bottomSectionHeight = Math.Ceiling(height - topSectionHeight);
			var bottomSectionTopSpace = topSectionHeight;
			_bottomBackground.HeightRequest = bottomSectionHeight;
			_bottomBackground.WidthRequest = width;
			AbsoluteLayout.SetLayoutFlags(_bottomBackground, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(_bottomBackground, new Rectangle(0, bottomSectionTopSpace, width, bottomSectionHeight));
		}

		public override void Dispose()
		{ }
	}
}
