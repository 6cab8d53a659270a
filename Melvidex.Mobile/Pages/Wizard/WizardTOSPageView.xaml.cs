/*
 * Lays out a page view by placing four XAML-defined regions with fixed heights each time layout
 * runs. From the top, a logo band takes 80 units and a title band the next 60, while a footer
 * takes the bottom 50. The content area fills the height left between the title band and the
 * footer. Disposal does nothing.
 */
using System;
using Plugin.DeviceInfo;
using Xamarin.Forms;
using WelneRa.Api.Contract;

namespace Melvidex.Mobile.Pages.Wizard
{
    public partial class WizardTOSPageView : Views.CustomRenderers.MelvidexContentView
    {
        
        //RootLayout is a XAML-defined child control
        protected override AbsoluteLayout RootLayout { get { return _rootAbsoluteLayout; } }

        #region Constructors and Methods

        public WizardTOSPageView() : 
                base() {
            // Creates the XAML-named controls that RootLayout and LayoutChildren use, so it must
            // run before any layout pass.
            InitializeComponent();
        }

        #endregion

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            // The base pass runs first, then the bounds set below override absolute positions for
            // this pass.
            base.LayoutChildren(x, y, width, height);

            //--------------- Header Data ---------------

            //Header Logo Content
            int headerLogoControlHeight = 80;
            AbsoluteLayout.SetLayoutFlags(_headerLogoContent, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_headerLogoContent, new Rectangle(0, 0, width, headerLogoControlHeight));
            //Header Title                                    
            int _titleHeaderControlHeight = 60;
            int titleLeftMargin = 15;
            AbsoluteLayout.SetLayoutFlags(_titleHeader, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_titleHeader, new Rectangle(0, headerLogoControlHeight, width, _titleHeaderControlHeight));
            AbsoluteLayout.SetLayoutFlags(_headerContent, AbsoluteLayoutFlags.None);
            // The width is reduced by the margin so the right edge stays at the full width; for
            // width 360 the bounds are x 15 and width 345.
            AbsoluteLayout.SetLayoutBounds(_headerContent, new Rectangle(titleLeftMargin, 0, width - titleLeftMargin, _titleHeaderControlHeight));

            //--------------- Footer Data ---------------
            
            int footerHeight = 50;
            _bottomSection.HeightRequest = footerHeight;
            AbsoluteLayout.SetLayoutFlags(_bottomSection, AbsoluteLayoutFlags.None);
            // Pinned to the bottom: for height 640, y is 590.
            AbsoluteLayout.SetLayoutBounds(_bottomSection, new Rectangle(0, height - footerHeight, width, footerHeight));

            //--------------- Content Data ---------------
            var contentHeight = Math.Ceiling(height - _titleHeaderControlHeight - headerLogoControlHeight - footerHeight);
            // With height 640 this gives 640 - 60 - 80 - 50 = 450, rounded up if fractional,
            // starting at y 140 and ending where the footer begins.
            _contentSection.HeightRequest = contentHeight;
            _contentSection.WidthRequest = width;
            AbsoluteLayout.SetLayoutFlags(_contentSection, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_contentSection, new Rectangle(0, 
                                                                              _titleHeaderControlHeight + headerLogoControlHeight, 
                                                                              width, 
                                                                              contentHeight));


        }

        #region IDisposable

        /// <summary>
        /// Empty override: disposing this view releases nothing.
        /// </summary>
        public override void Dispose()
        {
        }

        #endregion
    }
}
