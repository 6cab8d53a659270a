/*
 * Lays out the wizard's front page by hand on every layout pass. After the base layout runs, the
 * top section fills the upper half of the height. The background image and the lower polygon are
 * then sized to the remaining height plus a fixed overlap. RootLayout passes the XAML root to the
 * base class.
 */
using Melvidex.Mobile.Views.CustomRenderers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.Wizard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WizardFrontPageView : MelvidexContentView
    {
        protected override AbsoluteLayout RootLayout
        {
            get
            {
                return _rootAbsoluteLayout;
            }
        }

        public ViewModels.WizardViewModel ViewModel => BindingContext as ViewModels.WizardViewModel;

        public WizardFrontPageView()
        {
            // Runs first because it creates _rootAbsoluteLayout, which RootLayout returns.
            InitializeComponent();

            AddLoadingView();
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            // top section of the app
            var firstPageTopSectionHeight = Math.Floor(height / 2);
            AbsoluteLayout.SetLayoutFlags(_firstPageTopSection, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_firstPageTopSection, new Rectangle(0, 0, width, firstPageTopSectionHeight));

            // lower section of the app with cool background image
            var extraHeightForBackgroundImage = 20;
            // For example, a height of 801 gives a top section of 400, an image height of
            // ceil(401)+20=421, and an image start of y=380, so the image reaches 20 units under
            // the top section.
            var backgroundImageHeight = Math.Ceiling(height - firstPageTopSectionHeight) + extraHeightForBackgroundImage;
            var backgroundImageYStart = firstPageTopSectionHeight - extraHeightForBackgroundImage;
            _firstPageBackgroundImage.HeightRequest = backgroundImageHeight;
            _firstPageBackgroundImage.WidthRequest = width;
            AbsoluteLayout.SetLayoutFlags(_firstPageBackgroundImage, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_firstPageBackgroundImage, new Rectangle(0, backgroundImageYStart, width, backgroundImageHeight));

            _firstPageLowerPolygon.HeightRequest = backgroundImageHeight;
            _firstPageLowerPolygon.WidthRequest = width;
            AbsoluteLayout.SetLayoutFlags(_firstPageLowerPolygon, AbsoluteLayoutFlags.None);
            // The polygon gets the image's height but is placed at the origin.
            AbsoluteLayout.SetLayoutBounds(_firstPageLowerPolygon, new Rectangle(0, 0, width, backgroundImageHeight));

        }

        public override void Dispose()
        {
        }
    }
}
