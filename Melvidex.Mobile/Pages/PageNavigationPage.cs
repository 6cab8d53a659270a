/*
 * Wraps a root content page in a navigation page with a blue bar and white bar text, taking its
 * online status, IsDNDEnabled flag and badge count from the PageNavigationViewModel. The view
 * model is the binding context. Each of the three bindable properties is first seeded from the
 * view model and then bound to the view model property of the same name, so later changes reach
 * the bar. Dispose releases the view model before the base page.
 */
using System.Diagnostics.CodeAnalysis;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;

namespace Melvidex.Mobile.Pages
{
    /// <summary>
    /// The root navigation page for any customer facing content pages.
    /// </summary>
    /// <seealso cref="MelvidexNavigationPage" />
    public class PageNavigationPage : MelvidexNavigationPage
    {
        private readonly PageNavigationViewModel _pageNavigationViewModel;

        [SuppressMessage("ReSharper", "UnusedMember.Local", Justification = "Used by data binding.")]
        private PageNavigationViewModel ViewModel => _pageNavigationViewModel;

        private INavigationService _navigationService;

        public PageNavigationPage(
            PageNavigationViewModel pageNavigationViewModel,
            INavigationService navigationService,
            ICurrentUser currentUser,
            MelvidexContentPage rootPage) : base(rootPage, navigationService, currentUser)
        {
            _navigationService = navigationService;

            BindingContext = pageNavigationViewModel;
            _pageNavigationViewModel = pageNavigationViewModel;

            BarBackgroundColor = Melvidex.Mobile.Resources.ColorResources.BackgroundBlue;
            this.BarTextColor = Melvidex.Mobile.Resources.ColorResources.WhiteText;

            OnlineStatus = ViewModel.OnlineStatus;
            // The binding path reuses the bindable property's name, so the view model must expose
            // a property with exactly that name for the binding to resolve.
            SetBinding(OnlineStatusProperty, new Binding { Path = OnlineStatusProperty.PropertyName });

            IsDNDEnabled = ViewModel.IsDNDEnabled;
            SetBinding(IsDNDEnabledProperty, new Binding { Path = IsDNDEnabledProperty.PropertyName });

            BadgeCount = ViewModel.BadgeCount;
            SetBinding(BadgeCountProperty, new Binding { Path = BadgeCountProperty.PropertyName });
        }

        /// <summary>
        /// Declared with new, so it hides rather than overrides the base Dispose and runs only when
        /// called through a PageNavigationPage reference.
        /// </summary>
        public new void Dispose()
        {
            _pageNavigationViewModel?.Dispose();
            base.Dispose();
        }
    }
}
