/*
 * Wraps a NavigationPage so a platform renderer can draw a bottom menu and react to navigation.
 * The page holds bindable state (online status, do-not-disturb, badge count, overlay) and raises
 * Renderer* events, which the renderer subscribes to. Root switches and pops go through the
 * injected navigation service, whose stack also decides which bottom-menu tab counts as current.
 * The On* push and pop hooks hide the menu when a page is pushed and show it again on a pop to
 * root. They then forward the details in PushEventArgs or PopEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Pages;
using Melvidex.Mobile.Pages.Directory;
using Melvidex.Mobile.Pages.PatientCensus;
using Melvidex.Mobile.Pages.Preferences;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class MelvidexNavigationPage : NavigationPage, IDisposable
    {
        /// <summary>
        /// Supplies the stack read by CurrentRootPageBottomMenu and carries out every root switch,
        /// pop and bar-colour reset this page asks for.
        /// </summary>
        readonly INavigationService _navigationService;
        /// <summary>
        /// Read only by the constructor, to choose which tabs the bottom menu offers.
        /// </summary>
        readonly ICurrentUser _currentUser;

        /// <summary>
        /// A plain public field rather than a bindable property, so replacing the list raises no
        /// change notification. The constructor fills it once, pairing each tab with its label
        /// text.
        /// </summary>
        public List<Tuple<BottomMenu, string>> BottomMenuItems;

        /// <summary>
        /// Defaults to false. Like the other bindable properties here, it is only stored on this
        /// page for bindings and the renderer to read.
        /// </summary>
        public static readonly BindableProperty OnlineStatusProperty =
            BindableProperty.Create(nameof(OnlineStatus), typeof(bool), typeof(MelvidexNavigationPage), false);

        public bool IsDNDEnabled
        {
            get { return (bool)GetValue(IsDNDEnabledProperty); }
            set { SetValue(IsDNDEnabledProperty, value); }
        }

        public static readonly BindableProperty IsDNDEnabledProperty =
            BindableProperty.Create(nameof(IsDNDEnabled), typeof(bool), typeof(MelvidexNavigationPage), false);

        /// <summary>
        /// Starts at 0. Nothing in this class changes it.
        /// </summary>
        public static readonly BindableProperty BadgeCountProperty =
            BindableProperty.Create(nameof(BadgeCount), typeof(int), typeof(MelvidexNavigationPage), 0);

        public static readonly BindableProperty OverlayVisibleProperty = BindableProperty.Create(
            nameof(OverlayVisible),
            typeof(bool),
            typeof(MelvidexNavigationPage),
            false);


        public bool OnlineStatus
        {
            get { return (bool)GetValue(OnlineStatusProperty); }
            set { SetValue(OnlineStatusProperty, value); }
        }

        public int BadgeCount
        {
            get { return (int)GetValue(BadgeCountProperty); }
            set { SetValue(BadgeCountProperty, value); }
        }

        public bool OverlayVisible
        {
            get { return (bool)GetValue(OverlayVisibleProperty); }
            set { SetValue(OverlayVisibleProperty, value); }
        }

        /// <summary>
        /// Maps the root page (index 0 of the stack) to its tab. An empty stack and an unrecognised
        /// root type both fall back to Messages. For example, a stack of [DirectoryPage,
        /// SomeDetailPage] gives Directory whatever is pushed on top.
        /// </summary>
        public BottomMenu CurrentRootPageBottomMenu
        {
            get
            {
                if (_navigationService.NavigationStack.Count <= 0)
                    return BottomMenu.Messages;

                if (_navigationService.NavigationStack[0] is MessageListPage)
                    return BottomMenu.Messages;
                if (_navigationService.NavigationStack[0] is DirectoryPage)
                    return BottomMenu.Directory;
                if (_navigationService.NavigationStack[0] is PatientCensusPage)
                    return BottomMenu.Patients;
                if (_navigationService.NavigationStack[0] is PreferencesPage)
                    return BottomMenu.Preferences;

                return BottomMenu.Messages;
            }
        }

        public const int MenuHeight = 46;
        public const int MenuHeightTablet = 51;

        /// <summary>
        /// The start page goes to NavigationPage. With the PatientMessaging license the menu gets
        /// four tabs; without it, only Messages and Preferences.
        /// </summary>
        public MelvidexNavigationPage(Page page, 
            INavigationService navigationService,
            ICurrentUser currentUser
        ) : base(page)
        {
            _navigationService = navigationService;
            _currentUser = currentUser;

            if (_currentUser.HasLicense(LicenseType.PatientMessaging))
            {
                BottomMenuItems = new List<Tuple<BottomMenu, string>>()
                {
                    new Tuple<BottomMenu, string>(BottomMenu.Messages, "Messages"),
                    new Tuple<BottomMenu, string>(BottomMenu.Directory, "Directory"),
                    new Tuple<BottomMenu, string>(BottomMenu.Patients, "Patients"),
                    new Tuple<BottomMenu, string>(BottomMenu.Preferences, "Preferences"),
                };
            }
            else
            {
                BottomMenuItems = new List<Tuple<BottomMenu, string>>()
                {
                    new Tuple<BottomMenu, string>(BottomMenu.Messages, "Messages"),
                    new Tuple<BottomMenu, string>(BottomMenu.Preferences, "Preferences")
                };
            }
        }

        /// <summary>
        /// Shows the menu once the renderer reports it is ready. If nothing has subscribed to
        /// RendererShowBottomMenu yet, the call has no effect.
        /// </summary>
        public void RendererInitialized()
        {
            ShowBottomMenu();
        }


        /// <summary>
        /// Raised with empty args; the renderer subscribed to them does the actual showing and
        /// hiding.
        /// </summary>
        public event EventHandler<EventArgs> RendererShowBottomMenu;
        public event EventHandler<EventArgs> RendererHideBottomMenu;

        public void ShowBottomMenu()
        {
            InvokeShowMenu();
        }

        public void HideBottomMenu()
        {
            InvokeHideMenu();
        }

        void InvokeShowMenu()
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot cause a null reference.
            var handler = RendererShowBottomMenu;
            handler?.Invoke(this, EventArgs.Empty);
        }

        void InvokeHideMenu()
        {
            var handler = RendererHideBottomMenu;
            handler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The GoTo* methods replace the stack's root through the service instead of pushing, so
        /// CurrentRootPageBottomMenu changes to match.
        /// </summary>
        public void GoToMessagePage()
        {
            _navigationService.SetRootToMessageListPage();
        }

        public void GoToDirectoryPage()
        {
            _navigationService.SetRootToDirectoryPage();
        }

        public void GoToPatientCensusPage()
        {
            _navigationService.SetRootToPatientCensusPage();
        }

        public void GoToPreferencePage()
        {
            _navigationService.SetRootToPreferencesPage();
        }

        /// <summary>
        /// Always pops with animation.
        /// </summary>
        public async Task RequestNavigationAsyncPop()
        {
            await _navigationService.PopPageAsync(true);
        }

        /// <summary>
        /// Lets a renderer's custom close button reach the page. Pages that don't implement
        /// IOverrideBackBarButton ignore it.
        /// </summary>
        public void OnOverrideBackCloseButtonPressed()
        {
            if (CurrentPage is IOverrideBackBarButton overridePageBack)
                overridePageBack.OnCloseButtonPressed();
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so the base pop is skipped and
        /// the page decides what closing means.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage is IOverrideBackBarButton overridePageBack)
            {
                overridePageBack.OnCloseButtonPressed();
                return true;
            }


            return base.OnBackButtonPressed();
        }


#region IMelvidexNavigationService
        /// <summary>
        /// Order matters here: the bar colour is reset and the menu hidden before subscribers hear
        /// of the push. They therefore see the cleared state.
        /// </summary>
        public void OnPagePushing(Page page)
        {
            // Set default color.
            _navigationService.ClearNavigationBarBackgroundColor();
            HideBottomMenu();
            InvokeRendererOnPagePushing(page);
        }

        public event EventHandler<PushEventArgs> RendererOnPagePushing;

        void InvokeRendererOnPagePushing(Page page)
        {
            RendererOnPagePushing?.Invoke(this, new PushEventArgs(page));
        }

        public void OnPagePushed(Page page)
        {
            InvokeRendererOnPagePushed(page);
        }

        public event EventHandler<PushEventArgs> RendererOnPagePushed;
        void InvokeRendererOnPagePushed(Page page)
        {
            RendererOnPagePushed?.Invoke(this, new PushEventArgs(page));
        }

        /// <summary>
        /// Only a pop to root brings the menu back. A pop to an intermediate page leaves it hidden,
        /// as the push left it.
        /// </summary>
        public void OnPagePopping(bool popToRoot, Page newPage, Page oldPage)
        {
            if (popToRoot)
            {
                ShowBottomMenu();
            }

            InvokeRendererOnPagePopping(popToRoot, newPage, oldPage);
        }

        public event EventHandler<PopEventArgs> RendererOnPagePopping;
        void InvokeRendererOnPagePopping(bool popToRoot, Page newPage, Page oldPage)
        {
            RendererOnPagePopping?.Invoke(this, new PopEventArgs(popToRoot, newPage, oldPage));
        }

        /// <summary>
        /// Unlike OnPagePopping, this changes no menu state and only forwards the arguments.
        /// </summary>
        public void OnPagePopped(bool popToRoot, Page newPage, Page oldPage)
        {
            InvokeRendererOnPagePopped(popToRoot, newPage, oldPage);
        }


        public event EventHandler<PopEventArgs> RendererOnPagePopped;
        void InvokeRendererOnPagePopped(bool popToRoot, Page newPage, Page oldPage)
        {
            RendererOnPagePopped?.Invoke(this, new PopEventArgs(popToRoot, newPage, oldPage));
        }


        public event EventHandler<ChangeBarButtonEventArgs> RendererChangeBarButtonForComposePage;
        /// <summary>
        /// Passes the requested back-button style to the renderer subscribed to this event.
        /// </summary>
        public void ChangeBarButtonForComposePage(BackButtonType backButtonType)
        {
            RendererChangeBarButtonForComposePage?.Invoke(this, new ChangeBarButtonEventArgs(backButtonType));
        }


        public event EventHandler<EventArgs> RendererOnCleanupAndroid;
        /// <summary>
        /// Only raises an event; whatever cleanup happens is done by its subscriber.
        /// </summary>
        public void CleanupAndroid()
        {
            RendererOnCleanupAndroid?.Invoke(this, EventArgs.Empty);
        }

#endregion

        /// <summary>
        /// Holds nothing to release; the navigation service and user are not disposed here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Carries a colour for a top-bar change; no event in this class raises it.
    /// </summary>
    public class ChangeTopBarEventArgs : EventArgs
    {
        public Color Color { get; set; }

        public ChangeTopBarEventArgs(Color color)
        {
            Color = color;
        }
    }

    public class ChangeBarButtonEventArgs : EventArgs
    {
        public BackButtonType BackButtonType { get; set; }

        public ChangeBarButtonEventArgs(BackButtonType backButtonType)
        {
            BackButtonType = backButtonType;
        }
    }

    /// <summary>
    /// The parameterless constructor leaves Page null.
    /// </summary>
    public class PushEventArgs : EventArgs
    {
        public Page Page { get; set; }

        public PushEventArgs()
        {
        }

        public PushEventArgs(Page page)
        {
            Page = page;
        }
    }

    /// <summary>
    /// Carries the same three values that OnPagePopping and OnPagePopped received, so subscribers
    /// can compare the outgoing and incoming pages.
    /// </summary>
    public class PopEventArgs : EventArgs
    {
        public bool PopToRoot { get; set; }
        public Page NewPage { get; set; }
        public Page OldPage { get; set; }

        public PopEventArgs()
        {
        }

        public PopEventArgs(bool popToRoot, Page newPage, Page oldPage)
        {
            PopToRoot = popToRoot;
            OldPage = oldPage;
            NewPage = newPage;
        }
    }
}
