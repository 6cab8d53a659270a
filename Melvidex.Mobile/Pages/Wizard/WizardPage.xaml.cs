/*
 * Hosts a multi-step wizard in Xamarin.Forms, showing one step view at a time inside _container
 * and sliding between steps. The view model raises GoNextPage or GoPreviousPage with the target
 * step. The page then wraps a freshly resolved step view in its own AbsoluteLayout, slides it in
 * while sliding the previous wrapper out over 150 ms, and afterwards removes the old wrapper and
 * disposes its views and view model. Step requests that arrive while a transition is running are
 * dropped. Keyboard callbacks pad the bottom of the root layout and forward the event to the
 * contact-info step when it is showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.Wizard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WizardPage : MelvidexContentPage
    {
        private ILogService _logger;
        private INavigationService _navigationService;
        /// <summary>
        /// Set while a transition runs. It is cleared by FinishedAnimating only once both
        /// animatingIn and animatingOut are false, and while it is set SetCurrentContent ignores
        /// new requests.
        /// </summary>
        private bool changingSection;
        private bool animatingOut;
        private bool animatingIn;
        /// <summary>
        /// The wrapper AbsoluteLayout built by GetNewContent for the visible step. Its first child
        /// is the step view.
        /// </summary>
        private Layout _currentContent;
        private Rectangle _headerRect;
        private Rectangle _fullRect;

        protected override AbsoluteLayout RootLayout => null;

        private WizardViewModel ViewModel => (WizardViewModel)BindingContext;
        private IContainer MelvidexContainer => DependencyService.Get<IContainer>();

        public WizardPage(WizardViewModel wizardViewModel, ILogService logger, INavigationService navigationService)
        {
            _logger = logger;
            BindingContext = wizardViewModel;
            _navigationService = navigationService;

            // Next requests pass animateRight as true and previous requests leave it false. That
            // choice is the only thing that sets the slide direction.
            ViewModel.GoNextPage += OnGoNextPage;
            ViewModel.GoPreviousPage += OnGoPreviousPage;

            // Must run before SetCurrentContent, because _container and the other named layouts
            // come from the XAML and are null until then.
            InitializeComponent();

            // initial view
            SetCurrentContent(WizardPageType.FirstPage);
        }

        private void OnGoPreviousPage(object sender, WizardPageEventArgs e)
        {
            SetCurrentContent(e.WizardPageType);
        }

        private void OnGoNextPage(object sender, WizardPageEventArgs e)
        {
            SetCurrentContent(e.WizardPageType, true);
        }

        public void FinishAndClose()
        {
            _navigationService.NavigateFrom(MelvidexPages.WizardPage);
        }

        private void SetCurrentContent(WizardPageType wizardPageType, bool animateRight = false)
        {
            // Drops the request entirely, including the tracking call, if a transition is still in
            // progress.
            if (changingSection) return;

            changingSection = true;

            _logger.Track("Wizard Page View Changed", new Dictionary<string, string>() { { "wizardPageType", wizardPageType.ToString() } });

            // make sure that we've been measured, otherwise our math will fail.
            if (_container.Width < 0)
                ForceLayout();

            var w = _container.Width;
            var h = _container.Height;

            var newContent = GetNewContent(wizardPageType);

            // container is not sized yet, so just add the first page to the container
            if (w < 0 || h < 0)
            {
                AbsoluteLayout.SetLayoutBounds(newContent, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(newContent, AbsoluteLayoutFlags.All);
                _container.Children.Add(newContent);
                _currentContent = newContent;
                changingSection = false;
                return;
            }

            animatingIn = true;

            var layoutBounds = new Rectangle(0, 0, w, h);
            // The names do not match how these values are used. newContentStartBounds is where the
            // old content slides to, and oldContentEndBounds is where the new content starts. With
            // w = 400 and animateRight true, the new wrapper starts at x = 400 and the old one
            // moves to x = -400. With animateRight false, the new wrapper starts at x = -400 and
            // the old one moves to x = 400.
            var newContentStartBounds = layoutBounds.Offset(new Point((animateRight ? -1 : 1) * w, 0));
            var oldContentEndBounds = layoutBounds.Offset(new Point((animateRight ? 1 : -1) * w, 0));

            AbsoluteLayout.SetLayoutBounds(newContent, new Rectangle(0, 0, w, h));
            AbsoluteLayout.SetLayoutFlags(newContent, AbsoluteLayoutFlags.None);
            _container.Children.Add(newContent);
            // Places the new wrapper off-screen immediately, so it is not drawn at x = 0 before
            // its slide begins.
            newContent.Layout(oldContentEndBounds);

            if (_currentContent != null)
            {
                var oldContent = _currentContent;
                // Raised only when there is old content to remove. On a first animated display,
                // only animatingIn gates the busy flag.
                animatingOut = true;
                oldContent.LayoutTo(newContentStartBounds, 150, Easing.Linear).ContinueWith((a) =>
                {
                    // The continuation may run off the UI thread, so removal and disposal are
                    // posted to the main thread. If the page is already disposed, cleanup is
                    // skipped but the flags are still reset.
                    if (!IsDisposed)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _container.Children.Remove(oldContent);
                            var absoluteLayout = oldContent as AbsoluteLayout;
                            if (absoluteLayout != null)
                            {
                                // Disposes the step views directly inside the old wrapper, then
                                // the wrapper's binding context if it is a MelvidexBaseViewModel.
                                foreach (MelvidexContentView view in absoluteLayout.Children.OfType<MelvidexContentView>())
                                {
                                    view.Dispose();
                                }
                            }
                            var vm = oldContent.BindingContext as MelvidexBaseViewModel;
                            if (vm != null)
                            {
                                vm.Dispose();
                            }
                        });
                    }
                    animatingOut = false;
                    FinishedAnimating();
                });
            }

            // Updated before the slide-in finishes, so layout passes and keyboard callbacks during
            // the animation already target the incoming step.
            _currentContent = newContent;
            newContent.LayoutTo(layoutBounds, 150, Easing.Linear).ContinueWith((a) =>
            {
                animatingIn = false;
                FinishedAnimating();
            });
        }

        private Layout GetNewContent(WizardPageType wizardPageType)
        {
            // Each step view is resolved fresh from the dependency container, set to fill the
            // wrapper proportionally, and clipped so nothing shows outside it during the slide. A
            // step type not handled below throws InvalidOperationException.
            AbsoluteLayout layout = new AbsoluteLayout();
            if (wizardPageType == WizardPageType.FirstPage)
            {
                ContentView content = MelvidexContainer.Resolve<WizardFrontPageView>();
                AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(content, AbsoluteLayoutFlags.All);
                content.IsClippedToBounds = true;
                layout.Children.Add(content);
            }
            else if (wizardPageType == WizardPageType.TOSPage)
            {
                ContentView content = MelvidexContainer.Resolve<WizardTOSPageView>();
                AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(content, AbsoluteLayoutFlags.All);
                content.IsClippedToBounds = true;
                layout.Children.Add(content);
            }
            else if (wizardPageType == WizardPageType.ContactPage)
            {
                ContentView content = MelvidexContainer.Resolve<WizardContactInfoPageView>();
                AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(content, AbsoluteLayoutFlags.All);
                content.IsClippedToBounds = true;
                layout.Children.Add(content);
            }
            else if (wizardPageType == WizardPageType.TagsPage)
            {
                ContentView content = MelvidexContainer.Resolve<WizardTagsPageView>();
                AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(content, AbsoluteLayoutFlags.All);
                content.IsClippedToBounds = true;
                layout.Children.Add(content);
            }
            else if (wizardPageType == WizardPageType.RolePage)
            {
                ContentView content = MelvidexContainer.Resolve<WizardRolePageView>();
                AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(content, AbsoluteLayoutFlags.All);
                content.IsClippedToBounds = true;
                layout.Children.Add(content);
            }
            else if (wizardPageType == WizardPageType.LastPage)
            {
                ContentView content = MelvidexContainer.Resolve<WizardLastPageView>();
                AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(content, AbsoluteLayoutFlags.All);
                content.IsClippedToBounds = true;
                layout.Children.Add(content);
            }
            else
            {
                throw new InvalidOperationException("Bad...");
            }

            return layout;
        }

        private void FinishedAnimating()
        {
            // Both slide continuations call this method. Whichever finishes last clears
            // changingSection and lets the next step request through.
            if (!animatingIn && !animatingOut) changingSection = false;
        }

        public override void OnKeyboardAppeared_iOS(KeyboardEventArgs args)
        {
            // Adds bottom padding equal to the keyboard height, so the root layout's content stays
            // above the keyboard.
            _rootAbsoluteLayout.Padding = new Thickness(0, 0, 0, args.Height);

            AbsoluteLayout currentContent = _currentContent as AbsoluteLayout;
            if (currentContent != null && currentContent.Children.Count > 0)
            {
                // The step view is always the wrapper's only child, so checking Children[0] is
                // enough to tell whether the contact-info step is showing. Other steps get no
                // keyboard notification.
                WizardContactInfoPageView wizardContactInfoPageView = currentContent.Children[0] as WizardContactInfoPageView;
                if (wizardContactInfoPageView != null)
                {
                    wizardContactInfoPageView.OnKeyboardAppeared_iOS(args);
                }
            }
        }

        public override void OnKeyboardChangedFrame_iOS(KeyboardEventArgs args)
        {
            // Same handling as when the keyboard appears, so the padding follows keyboard frame
            // changes.
            _rootAbsoluteLayout.Padding = new Thickness(0, 0, 0, args.Height);           

            AbsoluteLayout currentContent = _currentContent as AbsoluteLayout;
            if (currentContent != null && currentContent.Children.Count > 0)
            {
                WizardContactInfoPageView wizardContactInfoPageView = currentContent.Children[0] as WizardContactInfoPageView;
                if (wizardContactInfoPageView != null)
                {
                    wizardContactInfoPageView.OnKeyboardChangedFrame_iOS(args);
                }
            }
        }

        public override void OnKeyboardDisappeared_iOS()
        {
            // Removes the keyboard padding, then lets the contact-info step restore its own
            // layout.
            _rootAbsoluteLayout.Padding = new Thickness(0, 0, 0, 0);

            AbsoluteLayout currentContent = _currentContent as AbsoluteLayout;
            if (currentContent != null && currentContent.Children.Count > 0)
            {
                WizardContactInfoPageView wizardContactInfoPageView = currentContent.Children[0] as WizardContactInfoPageView;
                if (wizardContactInfoPageView != null)
                {
                    wizardContactInfoPageView.OnKeyboardDisappeared_iOS();
                }
            }
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            // Stored on every layout pass so it always matches the page's current size.
            _fullRect = new Rectangle(0, 0, width, height);

            // Uses absolute bounds with no flags, sized from the width and height passed to this
            // method. On each pass the main layout and the container are resized to the full page.
            AbsoluteLayout.SetLayoutBounds(_mainLayout, _fullRect);
            AbsoluteLayout.SetLayoutFlags(_mainLayout, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_container, new Rectangle(0, 0, width, height));
            AbsoluteLayout.SetLayoutFlags(_container, AbsoluteLayoutFlags.None);

            if (_currentContent != null)
            {
                // Replaces the proportional bounds set on first display, or the bounds from a
                // finished slide, with absolute full-size bounds. This keeps the visible step
                // filling the container when the page size changes.
                AbsoluteLayout.SetLayoutFlags(_currentContent, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(_currentContent, new Rectangle(0, 0, width, height));
            }
        }
    }
}
