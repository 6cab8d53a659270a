/*
 * Drives page changes in the Xamarin.Forms app. It swaps Application.Current.MainPage between
 * standalone pages and a navigation page, pushes and pops pages on that navigation page, and
 * manages a modal layer on top of it. Push, pop and modal operations share a boolean pseudo-lock
 * so they run one after another, and they lift modals off before touching the navigation stack and
 * put them back afterwards. Each push or pop raises the navigation page's events, which dispose
 * popped pages and serialize the stack to storage, so ShowPreviousSavedLocation can rebuild it on
 * the next start through the type-to-delegate maps. Startup routing (org, login, PIN, wizard,
 * saved stack), call, notification and toast display, and per-page save states kept in memory and
 * through the user service also run through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Melvidex.Mobile.Constants;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Pages;
using Melvidex.Mobile.Pages.Directory;
using Melvidex.Mobile.Pages.PatientCensus;
using Melvidex.Mobile.Pages.Preferences;
using Melvidex.Mobile.Pages.WebRTC;
using Melvidex.Mobile.Pages.Wizard;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services.Navigation;
using Melvidex.Mobile.Services.SignalR;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;

namespace Melvidex.Mobile.Services
{
	public class NavigationService : INavigationService
	{
		/// <summary>
		/// Storage keys for the serialized navigation stack, for the user id that stack belongs to,
		/// and for the page type and key of the session last sent to the user service.
		/// </summary>
		private const string NavigationStackKey = "NavigationStackKey_a3641254-872d-4355-8692-2751d2dfe313";
		private const string NavigationStackUserIdKey = "NavigationStackUserIdKey_5d84b6de-7b7c-436d-bac2-83063337dce1";
		private const string NavigationRemoteSessionStoredUserIdKey = "NavigationRemoteSessionStoredUserIdKey_cc161cbd-a778-46a5-bfd6-f4b6a06e0cae";

		/// <summary>
		/// Signatures of the replay actions in the restore maps. A push action is awaited and a
		/// root action runs synchronously; both receive the saved constructor arguments.
		/// </summary>
		private delegate Task PushDelegate(List<Tuple<string, object>> param = null);
		private delegate void SetRootDelegate(List<Tuple<string, object>> param = null);
		/// <summary>
		/// Set from ShowFirstPage. When false, the routing in PopModal and HideWebRTCCallIfVisible
		/// sends the user to PIN entry even when no PIN is required.
		/// </summary>
		private bool HasDeviceLock = false;

		private readonly ICurrentUser _currentUser;
		private readonly IConversationService _conversationService;
		private readonly IAlertService _alertService;
		private readonly IStorageService _storageService;
		private readonly IUserService _userService;
		private readonly ILogService _logger;
		private readonly IDialogService _dialogService;
		private readonly IOrgService _orgService;
		private readonly IUrlService _urlService;
		/// <summary>
		/// Not set by the constructor. SetWebRTC supplies it, and DeRegisterSignalREvents needs it
		/// to have been set first.
		/// </summary>
		private IWebRTCService _webRTCService;
		private readonly IEventPublisher _eventPublisher;
		private readonly IHttpClientFactory _clientFactory;

		#region Debug

		/// <summary>
		/// Modal-stack count that the loops treat as empty. It evaluates to 0 on every platform, so
		/// those loops act on every modal present.
		/// </summary>
		private int _tempHackStackCountUntilXamarinFix => Device.OS == TargetPlatform.Android ? 0 : 0;
		/// <summary>
		/// Expected navigation-stack length, kept by hand: 1 after a navigation page becomes
		/// MainPage, plus one per push or inserted root, minus one per pop.
		/// DebugCheckNavigationStack logs whenever the real count differs.
		/// </summary>
		private int _debugNavigationStackCounter;

		#endregion

		/// <summary>
		/// Pseudo-lock flag, true while a push, pop or modal change is in progress. It is read and
		/// written only through PushPopAndPseudoLockIt.
		/// </summary>
		private bool _pushPopAndPseudoLockIt;
		/// <summary>
		/// True while RestoreStack replays saved pages. It stops SaveStack from writing a
		/// half-built stack, keeps HandlePushed from clearing sessions, turns off push animation
		/// and makes PushPage rethrow resolve failures.
		/// </summary>
		private bool _restoringStack = false;
		/// <summary>
		/// Resolved through DependencyService on every access, not cached.
		/// </summary>
		private IContainer MelvidexContainer => DependencyService.Get<IContainer>();

		/// <summary>
		/// User id that the in-memory page states belong to. When it differs from the current user,
		/// the dictionary is replaced on save and ignored on read.
		/// </summary>
		private Guid _savePageStateKey;
		/// <summary>
		/// In-memory page states, indexed first by page type and then by state key.
		/// </summary>
		private Dictionary<Type, Dictionary<string, object>> _savePageStateDictionary;

		private ILogService Logger => MelvidexContainer.Resolve<ILogService>();

		/// <summary>
		/// pushPopLock guards only each single read or write of the flag. GetPseudoLock's
		/// wait-then-set sequence spans awaits and is not held under it.
		/// </summary>
		public bool PushPopAndPseudoLockIt
		{
			get
			{
				lock (pushPopLock)
				{
					return _pushPopAndPseudoLockIt;
				}
			}
			set
			{
				lock (pushPopLock)
				{
					_pushPopAndPseudoLockIt = value;
				}
			}
		}

		object pushPopLock = new object();

		//When MainPage was last set to a non-blank page
		private DateTime _previousMainPageSet;
		/// <summary>
		/// Stack-restore maps from a saved page type to the action that recreates it, filled once
		/// by SetupStackRestoreDictionary. Root actions build a new navigation page; push actions
		/// push onto the current one.
		/// </summary>
		private Dictionary<Type, SetRootDelegate> _typeToRootActionMapping = new Dictionary<Type, SetRootDelegate>();
		private Dictionary<Type, PushDelegate> _typeToPushActionMapping = new Dictionary<Type, PushDelegate>();
		/// <summary>
		/// Records, per modal type, whether PushModal has a page of that type outstanding;
		/// PushModal skips a type flagged true. PopModal sets the flag to false, and ShowBlankPage
		/// and BackgroundingApp clear the whole dictionary.
		/// </summary>
		private Dictionary<Type, bool> _typeToHasModalPageDictionary = new Dictionary<Type, bool>();

		/// <summary>
		/// Null whenever MainPage is a standalone page (login, PIN, blank and so on), which turns
		/// most members here into no-ops.
		/// </summary>
		private PageNavigationPage _currentNavigationPage
		{
			get
			{
				return Application.Current.MainPage as PageNavigationPage;
			}
		}

		/// <summary>
		/// Bar colour changes apply only while a navigation page is MainPage.
		/// ClearNavigationBarBackgroundColor restores the default blue, and SetMainPage calls it
		/// before leaving a navigation page.
		/// </summary>
		public void ChangeNavigationBarBackgroundColor(Color color)
		{
			if (_currentNavigationPage != null)
			{
				_currentNavigationPage.BarBackgroundColor = color;
			}
		}

		public void ClearNavigationBarBackgroundColor()
		{
			if (_currentNavigationPage != null)
			{
				_currentNavigationPage.BarBackgroundColor = ColorResources.BackgroundBlue;
			}
		}

		/// <summary>
		/// Acts only when there is a page to go back to, that is, more than one page on the stack.
		/// A page implementing IOverrideBackBarButton handles the press itself. The
		/// delivery-preference page with delegate staff disabled shows a dialog and stays. Any
		/// other page is popped.
		/// </summary>
		public void BackButtonPressed()
		{
			if (_currentNavigationPage != null && _currentNavigationPage.Navigation.NavigationStack.Count > 1)
            {
				if (_currentNavigationPage.CurrentPage is IOverrideBackBarButton)
				{
					(_currentNavigationPage.CurrentPage as IOverrideBackBarButton).OnCloseButtonPressed();
				}
				else if (_currentNavigationPage.CurrentPage is ManageMessageDeliveryPreferencePage && _currentUser.Preferences.IsDelegateStaffDisabled)
				{
					this._dialogService.ShowMessage(ApplicationConstants.SendMyMessageToAlertHeader, ApplicationConstants.SendMyMessageToAlertMessage);
					return;
				}
				else
				{
					PopPageAsync();
				}
			}
		}

		public void ChangeBarButtonForComposePage(BackButtonType backButtonType)
		{
			if (this._currentNavigationPage != null)
			{
				_currentNavigationPage.ChangeBarButtonForComposePage(backButtonType);
			}
		}

		/// <summary>
		/// Returns a copy, so callers cannot change the live stack through it. The list is empty
		/// when no navigation page is shown.
		/// </summary>
		public List<Page> NavigationStack
		{
			get
			{
				if (this._currentNavigationPage != null)
				{
					return new List<Page>(_currentNavigationPage.Navigation.NavigationStack);
				}
				return new List<Page>();
			}
		}

		/// <summary>
		/// View model of the visible navigation page. It is null when no navigation page is shown
		/// or when the binding context is of another type.
		/// </summary>
		public MelvidexBaseViewModel CurrentNavigationViewModel
		{
			get
			{
				if (_currentNavigationPage != null && _currentNavigationPage.CurrentPage != null)
				{
					return _currentNavigationPage.CurrentPage.BindingContext as MelvidexBaseViewModel;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// The restore maps are filled at construction, so SaveStack and RestoreStack can look up
		/// page types from the first navigation on.
		/// </summary>
		public NavigationService(ICurrentUser currentUser,
								 IConversationService conversationService,
								 IAlertService alertService,
								 IStorageService storageService,
								 IUserService userService,
								 ILogService logger,
								 IDialogService dialogService,
								 IOrgService orgService,
								 IUrlService urlService,
								 IEventPublisher eventPublisher,
								 IHttpClientFactory clientFactory)
		{
			this._eventPublisher = eventPublisher;
			this._clientFactory = clientFactory;
			this._urlService = urlService;
			this._currentUser = currentUser;
			this._conversationService = conversationService;
			this._alertService = alertService;
			this._storageService = storageService;
			this._userService = userService;
			this._logger = logger;
			this._dialogService = dialogService;
			this._orgService = orgService;
			this.IsInCall = false;

			SetupStackRestoreDictionary();
		}

		/// <summary>
		/// Compares the real navigation-stack length with _debugNavigationStackCounter and logs the
		/// page types on a mismatch, e.g. "A, B, C" when the counter says 2. Any exception is
		/// swallowed, so the check cannot interrupt navigation.
		/// </summary>
		private void DebugCheckNavigationStack()
		{
			try
			{
				if (_currentNavigationPage != null && _currentNavigationPage.Navigation != null)
                {
					var persistedNavigationStack = this._currentNavigationPage.Navigation.NavigationStack;
					if (persistedNavigationStack.Count != _debugNavigationStackCounter)
					{
						IEnumerable<string> navStackList = persistedNavigationStack.Select(a => a.GetType().ToString());
						string navStack = "";
						if (navStackList.Any())
						{
							navStack = persistedNavigationStack.Select(a => a.GetType().ToString()).Aggregate((current, next) => current + ", " + next);
						}

						Logger.LogError("ERROR: NAVIGATIONSTACK: Navigation stack counter wrong. stack: " + navStack);
					}
				}
			}
			catch { }


		}

		/// <summary>
		/// Replaces MainPage after tearing down the old one. A page of the same type as the current
		/// MainPage is ignored, so calling ShowLogInPage twice builds only one login page.
		/// Otherwise each disposable page in the old navigation and modal stacks is disposed, the
		/// old navigation page's handlers are removed, and the new page is hooked up before it is
		/// shown.
		/// </summary>
		void SetMainPage(Page page)
		{
			Logger.LogInfo("SetMainPage() " + page.GetType()?.ToString());
			DebugCheckNavigationStack();

			var app = (App)Application.Current;
			if (app.MainPage != null && app.MainPage.GetType() == page.GetType())
			{
				return;
			}

			// Dispose of all disposable Pages in navigation stack
			INavigation navigation = Application.Current.MainPage?.Navigation;
			if (navigation != null)
            {
				if (_currentNavigationPage != null)
				{
					ClearNavigationBarBackgroundColor();
					foreach (Page navigationPage in navigation.NavigationStack)
					{
						if (navigationPage is IDisposable disposableNavigationPage)
						{
							disposableNavigationPage.Dispose();
						}
					}

					// Unhooking here keeps later events from the discarded navigation page from
					// reaching this service's handlers.
					this._currentNavigationPage.Popped -= HandlePopped;
					this._currentNavigationPage.Pushed -= HandlePushed;
					this._currentNavigationPage.PoppedToRoot -= HandlePoppedToRoot;

					// Fix Webview memory leak on Android
					if (Device.RuntimePlatform == Device.Android)
					{
						this._currentNavigationPage.CleanupAndroid();
					}
				}

				foreach (Page modalPage in navigation.ModalStack)
				{
					if (modalPage is IDisposable disposableModalPage)
					{
						disposableModalPage.Dispose();
					}
				}
			}

			// Dispose of MainPage if disposable
			if (app.MainPage is IDisposable disposableApp)
			{
				disposableApp.Dispose();
			}

			// Only a MelvidexNavigationPage gets the handlers, and its counter starts at 1 for its
			// root page. Any other page sets the counter to 0.
			MelvidexNavigationPage newNavPage = page as MelvidexNavigationPage;
			if (newNavPage != null)
			{
				newNavPage.Popped += HandlePopped;
				newNavPage.Pushed += HandlePushed;
				newNavPage.PoppedToRoot += HandlePoppedToRoot;
				_debugNavigationStackCounter = 1;
			}
			else
			{
				_debugNavigationStackCounter = 0;
			}

			// Set MainPage
			app.MainPage = page;
			// ModalFix waits on this timestamp. A blank page resets it to the default value, so
			// modals are held back until a real page is shown.
			if (!(page is BlankPage))
			{
				_previousMainPageSet = DateTime.Now;
			}
			else
			{
				_previousMainPageSet = new DateTime();
			}
		}

		/// <summary>
		/// Disposes the popped page unless it already reports IsDisposed, and logs any page type
		/// that does not implement IMelvidexDisposable. It then saves the shorter stack and drops
		/// both saved sessions, so a page state survives only until the next push or pop.
		/// </summary>
		void HandlePopped(object sender, NavigationEventArgs e)
		{
			Logger.LogInfo("HandlePopped() " + e.Page.GetType()?.ToString());
			IMelvidexDisposable disposableNavigationPage = e.Page as IMelvidexDisposable;
			if (disposableNavigationPage == null)
			{
				Logger.LogError("NavigationStack contained a non-IMelvidexDisposable: " + e.Page.GetType()?.ToString());
				if (e.Page is IDisposable)
				{
					((IDisposable)e.Page).Dispose();
				}
			}
			else if (!disposableNavigationPage.IsDisposed)
			{
				((IDisposable)e.Page).Dispose();
			}

			SaveStack();
			ClearUserSession();
			ClearLocalUserSession();
		}

		/// <summary>
		/// Saves the stack on every push; during a restore, SaveStack itself returns early.
		/// Sessions are kept while restoring, because the early return skips the clearing below.
		/// </summary>
		void HandlePushed(object sender, NavigationEventArgs e)
		{
			Logger.LogInfo("HandlePushed() " + e.Page.GetType()?.ToString());
			SaveStack();
			if (this._restoringStack)
			{
				return;
			}
			ClearUserSession();
			ClearLocalUserSession();
		}

		/// <summary>
		/// Any PoppedToRoot event ends in an exception. PopToRootAsync pops one page at a time
		/// instead, so each page goes through HandlePopped and is disposed.
		/// </summary>
		void HandlePoppedToRoot(object sender, NavigationEventArgs e)
		{
			throw new Exception("We don't handle pop to root because we won't be able to dispose all the controls, so don't do it.");
		}

		/// <summary>
		/// Waits while another operation holds the flag, polling every 100 ms up to 20 times (about
		/// 2 seconds), then sets the flag whether or not it was released. Each caller pairs this
		/// with ResetPseudoLock on every exit path; if it does not, the next operation waits the
		/// full 2 seconds.
		/// </summary>
		async Task GetPseudoLock()
		{
			if (PushPopAndPseudoLockIt)
			{
				for (int i=0; i<20; i++)
				{
					if (!PushPopAndPseudoLockIt)
					{
						break;
					}
					await Task.Delay(100);
				}
			}
			PushPopAndPseudoLockIt = true;
		}

		void ResetPseudoLock()
		{
			PushPopAndPseudoLockIt = false;
		}

		/// <summary>
		/// Lifts every modal off the navigation page without animation, top first, so the
		/// navigation stack underneath can change. Pushing each page onto a Stack reverses the
		/// order: with modals A (bottom) and B (top), B is popped first and A ends on top of the
		/// returned stack.
		/// </summary>
		async Task<Stack<Page>> PopAndSaveModalStack()
		{
			var modalStack = new Stack<Page>();
			while (this._currentNavigationPage != null && this._currentNavigationPage.Navigation.ModalStack.Count > this._tempHackStackCountUntilXamarinFix)
			{
				var nav = this._currentNavigationPage.Navigation;
				var modalPage = nav.ModalStack[nav.ModalStack.Count - 1];
				await nav.PopModalAsync(false);
				modalStack.Push(modalPage);
			}
			return modalStack;
		}

		/// <summary>
		/// Pushes the saved modals back without animation. Popping the Stack from
		/// PopAndSaveModalStack restores the original order, pushing A and then B in the example
		/// there.
		/// </summary>
		async Task RestoreSavedModalStack(Stack<Page> modalStack)
		{
			while (modalStack.Count > 0)
			{
				var modalPage = modalStack.Pop();
				await this._currentNavigationPage.Navigation.PushModalAsync(modalPage, false);
			}
		}

		/// <summary>
		/// Pushes a page while holding the pseudo-lock. Modals are lifted off, the navigation page
		/// is notified before and after the push, and the modals are put back. Nothing happens when
		/// no navigation page is shown.
		/// </summary>
		async Task PushPageAsync(Page page, bool animated = true)
		{
			if (this._currentNavigationPage != null)
			{
				Logger.LogInfo("PushPageAsync() " + page.GetType()?.ToString());
				await GetPseudoLock();

				this.DebugCheckNavigationStack();

				var modalStack = await PopAndSaveModalStack();

				this._currentNavigationPage.OnPagePushing(page);

				// On iOS, and for IChangeBackBarButtonIcon pages when IsLollipop is false, the
				// built-in back button is hidden. Elsewhere the back button and navigation bar are
				// set on explicitly.
				if (Device.RuntimePlatform == Device.iOS || (!DependencyService.Get<IInfoService>().IsLollipop && page is IChangeBackBarButtonIcon))
				{
					PageNavigationPage.SetHasBackButton(page, false);
				}
				else
				{
					PageNavigationPage.SetHasBackButton(page, true);
					PageNavigationPage.SetHasNavigationBar(page, true);
				}
				// A failed push is only logged. The counter still rises and the modals are
				// restored, so DebugCheckNavigationStack then reports the mismatch.
				try
				{
					await this._currentNavigationPage.PushAsync(page, animated);
				}
				catch (Exception ex)
				{
					this.Logger.LogFatal("Error in PushPageAsync - " + ex.Message);
				}

				_debugNavigationStackCounter++;

				this._currentNavigationPage.OnPagePushed(page);

				await RestoreSavedModalStack(modalStack);
				this.DebugCheckNavigationStack();
				this.ResetPseudoLock();
			}
		}

		public void HideBottomMenu()
		{
			if (this._currentNavigationPage != null)
			{
				this._currentNavigationPage.HideBottomMenu();
			}
		}

		public void ShowBottomMenu()
		{
			if (this._currentNavigationPage != null)
			{
				this._currentNavigationPage.ShowBottomMenu();
			}
		}

		/// <summary>
		/// Pops the top page under the pseudo-lock. With a single page there is nothing to go back
		/// to, so the lock is released and the method returns.
		/// </summary>
		public async Task PopPageAsync(bool animated = true)
		{
			if (this._currentNavigationPage != null)
            {
				Logger.LogInfo("PopPageAsync() " + _currentNavigationPage.CurrentPage.GetType()?.ToString());
				await GetPseudoLock();

                if (this._currentNavigationPage.Navigation.NavigationStack.Count == 1)
                {
					ResetPseudoLock();
					return;
                }

				this.DebugCheckNavigationStack();

                var modalStack = await PopAndSaveModalStack();

                // popToRoot is true when the pop leaves only the root, e.g. stack [root, A]
                // becomes [root]. newPage is the page that becomes visible, the one just below the
                // top.
                var popToRoot = this._currentNavigationPage.Navigation.NavigationStack.Count == 2;
                var oldPage = this._currentNavigationPage.CurrentPage;
                var newPage = this._currentNavigationPage.Navigation.NavigationStack[this._currentNavigationPage.Navigation.NavigationStack.Count - 2];

                this._currentNavigationPage.OnPagePopping(popToRoot, newPage, oldPage);

                await this._currentNavigationPage.PopAsync(animated);

				_debugNavigationStackCounter--;

                await RestoreSavedModalStack(modalStack);

                this.DebugCheckNavigationStack();
                this._currentNavigationPage.OnPagePopped(popToRoot, newPage, oldPage);
				ResetPseudoLock();
			}
		}

		/// <summary>
		/// Pops pages one at a time without animation until the root is current, so each page goes
		/// through HandlePopped. The navigation page is notified once before and once after. A
		/// navigation page must be shown, because the first lines dereference it.
		/// </summary>
		public async Task PopToRootAsync()
		{
			await GetPseudoLock();
			DebugCheckNavigationStack();

			var modalStack = await PopAndSaveModalStack();

			var oldPage = this._currentNavigationPage.CurrentPage;
			var newPage = this._currentNavigationPage.Navigation.NavigationStack[0];

			this._currentNavigationPage.OnPagePopping(true, newPage, oldPage);

			while (this._currentNavigationPage != null && this._currentNavigationPage.CurrentPage != this._currentNavigationPage.Navigation.NavigationStack[0])
			{

                Logger.LogInfo("PopToRootAsync() Popping page: " + _currentNavigationPage.CurrentPage.GetType()?.ToString());

                await this._currentNavigationPage.PopAsync(false);
				_debugNavigationStackCounter--;
			}
			Logger.LogInfo("PopToRootAsync() Root page: " + newPage.GetType()?.ToString());

			await RestoreSavedModalStack(modalStack);
			this.DebugCheckNavigationStack();
			this._currentNavigationPage.OnPagePopped(true, newPage, oldPage);
			ResetPseudoLock();
		}

		/// <summary>
		/// Inserts the new root below the old one and then pops everything above it, old root
		/// included. Example: [Old, A, B] becomes [New, Old, A, B] and then [New]. The lock is
		/// released before PopToRootAsync because that method takes it again.
		/// </summary>
		async Task ReplaceRoot(Page page)
		{
			await GetPseudoLock();
			DebugCheckNavigationStack();

			//insert new root and then pop to it
			var oldRoot = this._currentNavigationPage.Navigation.NavigationStack[0];
			Logger.LogInfo("ReplaceRoot() Old page: " + oldRoot.GetType()?.ToString() + " new page: " + page.GetType()?.ToString());

			this._currentNavigationPage.Navigation.InsertPageBefore(page, oldRoot);
			_debugNavigationStackCounter++;

			ResetPseudoLock();
			
			await PopToRootAsync();

			DebugCheckNavigationStack();
		}

		/// <summary>
		/// Rank that keeps some modals above others: the call page ranks 10 and every other type
		/// ranks 0.
		/// </summary>
		int GetModalOrder(Type type)
		{
			if (type == typeof(WebRTCCallPage))
			{
				return 10;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Pushes a modal below any modal of higher rank. Pushing a rank-0 modal while the call
		/// page (rank 10) is on top pops the call page, pushes the new modal without animation (it
		/// is animated only when nothing was lifted off), and then puts the call page back on top.
		/// </summary>
		async Task PushModalAsync(Page page, bool animated = true)
		{
			var navigation = Application.Current.MainPage.Navigation;
			if (navigation != null)
			{
				Logger.LogInfo("PushModalAsync() " + page.GetType()?.ToString());
				await GetPseudoLock();

				var myValue = GetModalOrder(page.GetType());

				var modalStack = new Stack<Page>();
				while (navigation.ModalStack.Count > _tempHackStackCountUntilXamarinFix && myValue < GetModalOrder(navigation.ModalStack[navigation.ModalStack.Count - 1].GetType()))
				{
					var modalPage = navigation.ModalStack[navigation.ModalStack.Count - 1];
					await navigation.PopModalAsync(false);

					modalStack.Push(modalPage);
				}

				// During a call the page is pushed even when ModalFix reports that no real page
				// appeared; outside a call the push is dropped in that case.
				bool fixNeeded = await ModalFix();
				if (IsInCall)
					fixNeeded = true;

				if (!fixNeeded)
				{
					ResetPseudoLock();
					return;
				}

				// Read again because MainPage may have been replaced during ModalFix's waits.
				navigation = Application.Current.MainPage.Navigation;
				await navigation.PushModalAsync(page, modalStack.Count == 0 & animated);

				await RestoreSavedModalStack(modalStack);
				ResetPseudoLock();
			}
		}

		/// <summary>
		/// Decides whether a modal may be shown now. While only a blank page has been set, it polls
		/// every 500 ms, adding 500 per pass up to 10000 (about 20 waits, or 10 s), and returns
		/// false if no real page arrives. On iOS it also waits until the real page has been shown
		/// for 500 ms: a page set 200 ms ago gives a delay of (500 − 200) + 1 = 301 ms. Elsewhere
		/// it returns true once a real page exists.
		/// </summary>
		private async Task<bool> ModalFix()
		{
			if (this._previousMainPageSet == default(DateTime))
			{
				int counter = 0;
				while (this._previousMainPageSet == default(DateTime) && counter<10000)
				{
					int msDelay = delayMSForModalShow;
					Logger.LogDebug($"delaying until non-blank page set for {msDelay}ms");

					await Task.Delay(msDelay);
					counter += msDelay;
                    Logger.LogDebug($"finished delaying");
				}

				if (this._previousMainPageSet == default(DateTime))
				{
					return false;
				}
			}


			if (Device.OS == TargetPlatform.iOS)
			{
				double ms = (DateTime.Now - this._previousMainPageSet).TotalMilliseconds;
				while (ms < delayMSForModalShow && this._previousMainPageSet != default(DateTime))
				{
					Logger.LogDebug($"delaying for {(int)(delayMSForModalShow-ms) + 1}ms");
					int msDelay = (int)(delayMSForModalShow-ms) + 1;
					await Task.Delay(msDelay);
					ms = (DateTime.Now - this._previousMainPageSet).TotalMilliseconds;
					Logger.LogDebug($"finished delaying");
				}

				return this._previousMainPageSet != default(DateTime);
			}
			return true;
		}

		async Task PopModalAsync<TPageType>(bool animated = true)
		{
			await PopModalAsync(typeof(TPageType), true);
		}

		/// <summary>
		/// Removes the top-most modal of exactly this type. Modals above it are lifted off without
		/// animation, the target is popped and disposed, and the others are put back. If no modal
		/// of the type exists, all modals are lifted off and put back unchanged.
		/// </summary>
		async Task PopModalAsync(Type modalPageType, bool animated = true)
		{
			var navigation = Application.Current.MainPage.Navigation;
			await GetPseudoLock();

			var modalStack = new Stack<Page>();
			while (navigation.ModalStack.Count > _tempHackStackCountUntilXamarinFix && navigation.ModalStack[navigation.ModalStack.Count - 1].GetType() != modalPageType)
			{
				var modalPage = navigation.ModalStack[navigation.ModalStack.Count - 1];
				await navigation.PopModalAsync(false);
				
				modalStack.Push(modalPage);
			}

			if (navigation.ModalStack.Count > _tempHackStackCountUntilXamarinFix)
			{
				var modalPage = navigation.ModalStack[navigation.ModalStack.Count - 1];

				if (modalPage != null)
				{
					Logger.LogInfo("PopModalAsync() " + modalPage.GetType()?.ToString());
					await navigation.PopModalAsync(animated);
				
					if (modalPage is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				else
				{
					Logger.LogInfo("PopModalAsync() MODAL NOT IN STACK");
				}

			}


			await RestoreSavedModalStack(modalStack);
			ResetPseudoLock();
		}

		/// <summary>
		/// Tests MainPage itself, not the page shown inside a navigation page.
		/// </summary>
		public bool IsCurrentPage<T>() where T : Page
		{
			return Application.Current.MainPage is T;
		}

		/// <summary>
		/// True when any modal is shown, since the threshold evaluates to 0.
		/// </summary>
		public bool IsModalPresent
		{
			get
			{
				return Application.Current.MainPage != null
					&& Application.Current.MainPage.Navigation != null
					&& Application.Current.MainPage.Navigation.ModalStack.Count > _tempHackStackCountUntilXamarinFix;
			}
		}

		public bool IsInCall { get; set; }

		/// <summary>
		/// Matches the exact type, while HasModal&lt;T&gt; below also matches subclasses through
		/// is.
		/// </summary>
		bool HasModal(Type modalPageType)
		{
			return Application.Current.MainPage.Navigation != null && Application.Current.MainPage.Navigation.ModalStack.Any(a => a.GetType() == modalPageType);
		}

		public bool HasModal<TModalPage>()
		{
			return Application.Current.MainPage.Navigation != null
				&& Application.Current.MainPage.Navigation.ModalStack.Any(a => a is TModalPage);
		}

		/// <summary>
		/// Returns the lowest matching modal in the stack, or null.
		/// </summary>
		public TModalPage GetModal<TModalPage>() where TModalPage : Page
		{
			if (Application.Current.MainPage.Navigation != null)
			{
				return Application.Current.MainPage.Navigation.ModalStack.FirstOrDefault(a => a is TModalPage) as TModalPage;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Pushes a modal unless one of this type is already flagged as shown. The flag is set
		/// before the push, so a second call made while the first is still waiting in
		/// PushModalAsync returns at once. A resolve failure is logged and leaves the flag
		/// unchanged.
		/// </summary>
		public async Task PushModal<TModalPage>(List<Tuple<string, object>> constructorArgs = null) where TModalPage : MelvidexModalContentPage
		{


			if (this._typeToHasModalPageDictionary.ContainsKey(typeof(TModalPage)) && this._typeToHasModalPageDictionary[typeof(TModalPage)])
			{
				return;
			}
			Page modalPage;
			try
			{
				if (constructorArgs == null)
				{
					modalPage = MelvidexContainer.Resolve<TModalPage>();
				}
				else
				{
					modalPage = MelvidexContainer.Resolve<TModalPage>(constructorArgs);
				}

			}
			catch (Exception e)
			{
				Logger.LogFatal("Failed to resolve page in Navigation Service.", e);
				return;
			}

			if (this._typeToHasModalPageDictionary.ContainsKey(typeof(TModalPage)))
			{
				this._typeToHasModalPageDictionary[typeof(TModalPage)] = true;
			}
			else
			{
				this._typeToHasModalPageDictionary.Add(typeof(TModalPage), true);
			}

			await PushModalAsync(modalPage, true);

		}

		public async Task<bool> PopModal<TModalPage>() where TModalPage : MelvidexModalContentPage
		{
			return await PopModal(typeof(TModalPage));
		}

		/// <summary>
		/// Returns false without popping when this service never recorded the type, even if such a
		/// modal is on screen. Otherwise it pops every modal of the type, clears the flag and
		/// reports whether anything was popped.
		/// </summary>
		async Task<bool> PopModal(Type modalPageType)
		{
			if (!this._typeToHasModalPageDictionary.ContainsKey(modalPageType) && !HasModal(modalPageType))
			{
				return false;
			}

			if (!this._typeToHasModalPageDictionary.ContainsKey(modalPageType))
			{
				return false;
			}

			bool poppedOff = false;
			while (HasModal(modalPageType))
			{
				await PopModalAsync(modalPageType, true);
				poppedOff = true;
			}

			if (this._typeToHasModalPageDictionary.ContainsKey(modalPageType))
			{
				this._typeToHasModalPageDictionary[modalPageType] = false;
			}
			else
			{
				this._typeToHasModalPageDictionary.Add(modalPageType, false);
			}

			// When no navigation page, or only a blank page, lies under the modal, the user is
			// routed: no user id goes to login, no PIN to PIN setup, a required PIN or no device
			// lock to PIN entry, and anything else to the saved location.
			if (_currentNavigationPage == null || _currentNavigationPage.CurrentPage is BlankPage)
			{
				if (_currentUser.UserId.Equals(Guid.Empty))
				{
					ShowLogInPage();
				}
				else if (_currentUser.UserPin == null)
				{
					ShowPinSetupPage();
				}
				else if (_currentUser.IsPinRequired || !HasDeviceLock)
				{
					ShowPinPage();
				}
				else
				{
					await ShowPreviousSavedLocation();
				}
			}

			return poppedOff;
		}

		/// <summary>
		/// Clears all modal flags, so later PushModal calls are not blocked by modals that went
		/// away with the old main page.
		/// </summary>
		public void ShowBlankPage()
		{
			var app = (App)Application.Current;
			if (!(app.MainPage is BlankPage))
			{
				this.SetMainPage(MelvidexContainer.Resolve<BlankPage>());
			}

			this._typeToHasModalPageDictionary.Clear();
		}

		/// <summary>
		/// When a blank page is already shown, it is reused, and its text is updated only for a
		/// non-empty message.
		/// </summary>
		public void ShowBlankPage(string loadingMessage)
		{
			var app = (App)Application.Current;
			if (!(app.MainPage is BlankPage))
			{
				this.SetMainPage(MelvidexContainer.Resolve<BlankPage>(new List<Tuple<string, object>>
				{
					new Tuple<string, object>("loadingMessage", loadingMessage),
				}));
			}
			else
			{
				if (!String.IsNullOrEmpty(loadingMessage))
				{
					(app.MainPage as BlankPage).UpdatingLoadingMessage(loadingMessage);
				}
			}

			this._typeToHasModalPageDictionary.Clear();
		}

		public void UpdateBlankPageLoadingMessage(string loadingMessage)
		{
			var blankPage = Application.Current.MainPage as BlankPage;
			if (blankPage != null)
			{
				blankPage.UpdatingLoadingMessage(loadingMessage);
			}
		}

		public void ShowOrgPage()
		{
			var app = (App)Application.Current;
			if (!(app.MainPage is OrgPage))
			{
				this.SetMainPage(MelvidexContainer.Resolve<OrgPage>());
			}
		}

		public void ShowLogInPage()
		{
			var app = (App)Application.Current;
			if (!(app.MainPage is LoginPage))
			{
				this.SetMainPage(MelvidexContainer.Resolve<LoginPage>());
			}
		}

		/// <summary>
		/// A pending call from a push notification takes precedence: the call is shown and the PIN
		/// page is skipped, as it also is while any call is active.
		/// </summary>
		void ShowPinPage()
		{
			bool showedSomething = this.ShowCallAtStartupIfNeeded();
			if (this.IsInCall || showedSomething)
				return;

			var app = (App)Application.Current;
			if (!(app.MainPage is PinPage))
			{
				List<Tuple<string, object>> constructorArgs = new List<Tuple<string, object>>
				{
					new Tuple<string, object>("pinPageMode", PinPageMode.PinEntry),
				};

				PinPage pinPage = MelvidexContainer.Resolve<PinPage>(constructorArgs);

				this.SetMainPage(pinPage);
			}
		}

		public void ShowPinSetupPage()
		{
			bool showedSomething = this.ShowCallAtStartupIfNeeded();
			if (this.IsInCall || showedSomething)
				return;

			var app = (App)Application.Current;
			if (!(app.MainPage is PinPage))
			{
				List<Tuple<string, object>> constructorArgs = new List<Tuple<string, object>>
				{
					new Tuple<string, object>("pinPageMode", PinPageMode.PinCreation),
				};

				PinPage pinPage = MelvidexContainer.Resolve<PinPage>(constructorArgs);

				this.SetMainPage(pinPage);

			}
	}

		void ShowWizard()
		{
			WizardPage wizardPage = MelvidexContainer.Resolve<WizardPage>();

			SetMainPage(wizardPage);
		}

		void ShowAppNeedsAppStoreUpdatePage()
		{

			var page = this.MelvidexContainer.Resolve<AppNeedsAppStoreUpdatePage>();

			SetMainPage(page);

		}

		/// <summary>
		/// Waits one second, then shows the update notice through the current page on the UI
		/// thread.
		/// </summary>
		public async Task ShowAppUpdateWarningInAppNotification()
		{
			//Add slight delay so the notification bar doesn't play on top of the splash screen or update page
            await Task.Delay(1000);

			Device.BeginInvokeOnMainThread(() =>
			{
				ShowNotification(new Models.Messages.UpdateAppMessageSummary(), null);
			});
		}

		public void ShowHydrateFailAlert(Action<bool> onFinished)
		{
			_logger.LogInfo("ShowHydrateFailAlert()");
			_dialogService.ShowMessage(null, "Could not contact MELVIDEX server. Please check your internet connection. Contact IT if problem persists.", "Retry", "Logout", onFinished);
		}

		/// <summary>
		/// Chooses the first screen after start, and the order of checks matters. No org leads to
		/// the org page; a stored PIN object with no value causes a full logout; a failed hydrate
		/// leads to login, with an expiry message when the token expired. After that, no PIN leads
		/// to setup, a required PIN or no device lock to PIN entry, and anything else to the saved
		/// location. Each of the last three first checks whether the account is disabled.
		/// </summary>
		public async Task ShowFirstPage(HydrateSessionResponse hydrateSuccess, bool hasDeviceLock = false)
		{
			HasDeviceLock = hasDeviceLock;

			if (!_orgService.HasOrg)
			{
				ShowOrgPage();
			}
			else if (_currentUser.UserPin != null && _currentUser.UserPin.Value == null)
			{
				//Erase user with broken pin - on this side we can assume this is a lost cause
				this.LogOut();
			}
			else if (!hydrateSuccess.HydrateSuccess)
			{
				ShowLogInPage();
				if (hydrateSuccess.AccessTokenExpired)
				{
					_logger.LogInfo("ShowFirstPage() Your credentials have expired. Showing alert on login page.");
					_dialogService.ShowMessage(null, ApplicationConstants.CredentialExpiredMessage);
				}
			}
			else if (_currentUser.UserPin == null)
			{
				if (await this.FetchIfUserIsDisabled())
				{
					LogOutAndDeRegister();
				}
				ShowPinSetupPage();
			}
			else if (_currentUser.IsPinRequired || !hasDeviceLock)
			{
				if (await this.FetchIfUserIsDisabled())
				{
					LogOutAndDeRegister();
				}
				ShowPinPage();
			}
			else
			{
				if (await this.FetchIfUserIsDisabled())
				{
					LogOutAndDeRegister();
				}
				await ShowPreviousSavedLocation();
			}
		}
		/// <summary>
		/// Returns the Data flag from the user service's response.
		/// </summary>
		private async Task<bool> FetchIfUserIsDisabled()
		{
			var resultData = await _userService.CheckIfUserIsDisabled();
			return resultData.Data;
		}

		/// <summary>
		/// Moves on from a finished startup page. After login the user-initialized event is
		/// published; a user with a PIN value then goes to the saved location, and one without goes
		/// to PIN setup. Org selection leads to login, and the PIN, PIN setup and wizard pages lead
		/// to the saved location. Other values do nothing.
		/// </summary>
		public async Task NavigateFrom(MelvidexPages current)
		{
			switch (current)
			{
				case MelvidexPages.LoginPage:

					if (_currentUser == null)
					{
						throw new Exception("Current User cannot be null while trying to leave the login page.");
					}

					_eventPublisher.Publish<UserInitializedEvent, ICurrentUser>(_currentUser);

					if (_currentUser.UserPin != null && _currentUser.UserPin.Value != null)
					{
						await ShowPreviousSavedLocation();
					}
					else
					{
						ShowPinSetupPage();
					}
					break;
				case MelvidexPages.CustomerOrgPage:
					ShowLogInPage();
					break;
				case MelvidexPages.PinPage:
				case MelvidexPages.PinSetupPage:
				case MelvidexPages.WizardPage:
					await ShowPreviousSavedLocation();
					break;
			}
		}

		/// <summary>
		/// Tears the session down in this order: server logout, remote page session cleared, DND
		/// turned off and published, token flag and API URLs cleared, local state and saved stack
		/// removed, HTTP clients disposed, user logged out, and finally the login page shown.
		/// </summary>
		public void LogOut()
		{
			_userService.LogoutUser(DependencyService.Get<IUniqueDeviceId>().UniqueDeviceId);
			// The remote session is cleared only while a messaging URL exists, and this runs
			// before ClearApiUrls below removes the URLs.
			if (!string.IsNullOrWhiteSpace(_urlService.MessagingApiUrl))
			{
				ClearUserSession();
			}

            if (_currentUser.Preferences != null)
            {
                _currentUser.Preferences.DND = false;
            }
            this._eventPublisher.Publish<DNDStateChangedEvent, bool>(false);

			_currentUser.IsTokenGenerated = false;
			_urlService.ClearApiUrls();
			ClearLocalUserSession();
			ClearStack();
			_clientFactory.Dispose();
			_currentUser.Logout();
			ShowLogInPage();
		}

		public void SetWebRTC(IWebRTCService webRTCService)
		{
			_webRTCService = webRTCService;
		}

		/// <summary>
		/// Deregisters the device and the call events, and deletes the stored PIN, before the
		/// normal logout.
		/// </summary>
		public async Task LogOutAndDeRegister()
		{
			await _userService.DeregisterDevice();
			DeRegisterSignalREvents();
			this._currentUser.DeleteCurrentUserPin();
			LogOut();
		}

		/// <summary>
		/// Logs out and shows the expiry message only when a navigation page is shown and its
		/// current page is not the login page.
		/// </summary>
		public async Task LogoutOnRefreshTokenExpire()
		{
			if (_currentNavigationPage != null)
			{
				var currentPage = _currentNavigationPage?.CurrentPage;

				if (!(currentPage is LoginPage))
				{
					LogOut();
					await _dialogService.ShowMessage(null, ApplicationConstants.CredentialExpiredMessage);
				}
			}
		}

		void DeRegisterSignalREvents()
		{
			_webRTCService.UnSubscribeEvents();
		}

		/// <summary>
		/// Runs before the app goes to the background: modal flags are cleared, the current page is
		/// told, and all dialogs are closed.
		/// </summary>
		public void BackgroundingApp()
		{
			this._typeToHasModalPageDictionary.Clear();
			if (this._currentNavigationPage != null)
			{
				var nextPage = this._currentNavigationPage.CurrentPage as MelvidexContentPage;
				if (nextPage != null)
				{
					nextPage.OnBackgroundingApp();
				}
			}

			this._dialogService.CloseAllDialogs();

		}

        /// <summary>
        /// Pops each modal by type while iterating over an array copy of the modal stack, because
        /// the stack changes as pages are removed.
        /// </summary>
        public void PopAllModals()
        {
			if (Application.Current.MainPage != null)
			{
				foreach (var modalPage in Application.Current.MainPage.Navigation.ModalStack.ToArray())
				{
					this.PopModalAsync(modalPage.GetType(), false);
				}
			}
        }

        /// <summary>
        /// Builds a new navigation page around a resolved root page, makes it MainPage and then
        /// saves the stack. If either resolve fails, the failure is logged and MainPage stays as it
        /// was. This method also serves as the root action in the restore map.
        /// </summary>
        void SetMainNavigationPage<TRootPage>(List<Tuple<string, object>> constructorArgs = null)
			where TRootPage : MelvidexContentPage
		{
			Logger.LogInfo("SetMainNavigationPage<TRootPage>() " + typeof(TRootPage)?.ToString());
			TRootPage rootPage;
			PageNavigationPage navPage;
			try
			{
				if (constructorArgs == null)
				{
					rootPage = MelvidexContainer.Resolve<TRootPage>();
				}
				else
				{
					rootPage = MelvidexContainer.Resolve<TRootPage>(constructorArgs);
				}

			}
			catch (Exception e)
			{
				Logger.LogFatal("Failed to resolve page in Navigation Service.", e);
				return;
			}

			try
			{
				List<Tuple<string, object>> constructorNavPageArgs = new List<Tuple<string, object>>
				{
					new Tuple<string, object>("rootPage", rootPage),
				};

				navPage = MelvidexContainer.Resolve<PageNavigationPage>(constructorNavPageArgs);
			}
			catch (Exception e)
			{
				Logger.LogFatal("Failed to resolve page in Navigation Service.", e);
				return;
			}

			SetMainPage(navPage);
			this.SaveStack();
		}

		/// <summary>
		/// Shows the main part of the app. An app-store update or the wizard takes precedence.
		/// Otherwise a conversation from a push notification opens over a new message list, or the
		/// saved stack is restored, with the message list as the fallback. An update warning may
		/// follow, and unless a call from a notification is shown, preferences are fetched and a
		/// DND prompt may appear.
		/// </summary>
		async Task ShowPreviousSavedLocation()
		{
			this._eventPublisher.Publish<UserInitializedEvent, ICurrentUser>(this._currentUser);

			Logger.LogInfo("ShowPreviousSavedLocation()");

			if (_urlService.NeedsAppStoreUpdate)
			{
				this.ShowAppNeedsAppStoreUpdatePage();
			}
			else if (_currentUser.NeedsToShowWizard)
			{
				ShowWizard();
			}
			else
			{
				this._logger.Track("First Page Login", new Dictionary<string, string>{
					{"SoftwareVersion", this._currentUser.SoftwareVersion.ToString() },
					{"SoftwareURL", this._urlService.AuthenticationApiUrl },
				});

				// The notification target wins over the saved stack. Its id is cleared afterwards
				// so it is used only once.
				if (this._currentUser.ConversationIdFromPushNotification != default(Guid))
                {
					Logger.LogInfo($"MessageList > ConversationId from push notification {_currentUser.ConversationIdFromPushNotification}");

					Guid convoId = _currentUser.ConversationIdFromPushNotification;
					Models.Enum.MessageType messageType = _currentUser.MessageTypeFromPushNotification;

					SetMainNavigationPage<MessageListPage>();
					switch (messageType)
					{
						case Models.Enum.MessageType.Patient:
							PushPatientConversationPage(convoId);
							break;
						case Models.Enum.MessageType.Direct:
							PushDirectMessageConversationPage(convoId);
							break;
						case Models.Enum.MessageType.MessageAnyone:
							PushMessageAnyoneConversationPage(convoId);
							break;
						case Models.Enum.MessageType.Alert:
							PushAlertDetailPage(convoId);
							break;
					}

					this._currentUser.ClearConversationIdFromPushNotification();
				}
				else if (this._storageService.ContainsKey(NavigationStackKey))
				{
					try
					{
						// RestoreStack returns false when the saved stack belongs to another user
						// or cannot be read; the message list is then shown instead.
						if (!await this.RestoreStack())
						{
							this.SetMainNavigationPage<MessageListPage>();
						}
					}
					catch (Exception e)
					{
						Logger.LogFatal("Failed to restore stack in Navigation Service.", e);
						this.SetMainNavigationPage<MessageListPage>();
					}
				}
				else
				{
					this.SetMainNavigationPage<MessageListPage>();
				}

				// Warns only when the server asks for it and the installed version is below the
				// latest one.
				if (this._urlService.NeedsToWarnUserToUpdate && this._currentUser.SoftwareVersion < this._currentUser.LatestVersion)
				{
					this.ShowAppUpdateWarningInAppNotification();
				}

				// if there was a notification waiting, take care of it first.
				if (!this.ShowCallAtStartupIfNeeded())
				{
					Logger.LogInfo("Fetching user preferences to check DND of user - " + _currentUser.Name);
					var userPreference = await _userService.GetPreferences();
					if (userPreference != null)
					{
						_currentUser.Preferences = userPreference;
                        // The fetched DND value replaces the false value set at logout and is
                        // published before the prompt is shown.
                        this._eventPublisher.Publish<DNDStateChangedEvent, bool>(_currentUser.Preferences.DND);
                        Logger.LogInfo("User preferences fetched of user - " + _currentUser.Name + " and DND value is - " + _currentUser.Preferences.DND);
                        this.ShowDNDCancelAtStartupIfNeeded();
					}
				}
			}
		}

		/// <summary>
		/// Serializes each page's PageStackReloadData from the root up. It stops at the first page
		/// that is not a MelvidexContentPage or has no restore action, so every page above that one
		/// is left out. Example: [MessageListPage, PatientConversationPage, MediaPage] saves only
		/// the first two, because MediaPage is in neither map. The user id is saved beside the
		/// stack, so RestoreStack replays it only for the same user.
		/// </summary>
		public void SaveStack()
		{
			if (this._restoringStack)
			{
				return;
			}

			if (this._currentNavigationPage != null)
			{
				INavigation nav = this._currentNavigationPage.Navigation;

				List<PageStackRestoreData> stackRestoreData = new List<PageStackRestoreData>();

				foreach (Page page in nav.NavigationStack)
				{
					MelvidexContentPage contentPage = page as MelvidexContentPage;
					if (contentPage != null)
					{
						Type pageType = contentPage.GetType();
						if (!_typeToRootActionMapping.ContainsKey(pageType) && !_typeToPushActionMapping.ContainsKey(pageType))
						{
							break; //This should happen the first time a page is added that isn't setup in the setup dictionary
						}

						stackRestoreData.Add(contentPage.PageStackReloadData);
					}
					else
					{
						Logger.LogWarning(page.GetType().FullName + " is not a MelvidexContentPage and cannot be saved as part of the stack");
						break;
					}
				}

				string serializedStack = JsonConvert.SerializeObject(stackRestoreData);

				this._storageService.Save(NavigationStackUserIdKey, _currentUser.UserId.ToString());
				this._storageService.Save(NavigationStackKey, serializedStack);
			}
		}

		/// <summary>
		/// Removes both stack keys; LogOut calls this.
		/// </summary>
		void ClearStack()
		{
			if (this._storageService.ContainsKey(NavigationStackUserIdKey))
			{
				this._storageService.Remove(NavigationStackUserIdKey);
			}

			if (this._storageService.ContainsKey(NavigationStackKey))
			{
				this._storageService.Remove(NavigationStackKey);
			}
		}

		/// <summary>
		/// Replays the saved stack only when it was saved for the current, non-empty user id. Each
		/// entry calls its root action, or awaits its push action, with the saved parameters,
		/// stopping at the first unknown type. Any exception, including a push that failed to
		/// resolve its page, removes the saved stack and makes the method return false.
		/// _restoringStack stays set for the whole replay.
		/// </summary>
		async Task<bool> RestoreStack()
		{
			bool success = false;

			this._restoringStack = true;

			string userIdString;
			if (this._storageService.TryGet(NavigationStackUserIdKey, out userIdString))
			{
				Guid userId;
				if (Guid.TryParse(userIdString, out userId) && userId != Guid.Empty && this._currentUser.UserId == userId)
				{

					if (_storageService.TryGet(NavigationStackKey, out string stringStack))
					{
						try
						{
							var stackRestoreData = JsonConvert.DeserializeObject<List<PageStackRestoreData>>(stringStack);

							//Fix deserialization type to Guid (otherwise it's string and the reflected method won't be found)
							FixData(stackRestoreData);

							// PreferencesPage is in both maps. The root map is checked first, so a
							// saved PreferencesPage entry is always rebuilt as a root.
							foreach (var page in stackRestoreData)
							{
								if (this._typeToRootActionMapping.ContainsKey(page.PageType))
								{
									SetRootDelegate action = this._typeToRootActionMapping[page.PageType];
									if (action != null)
									{
										action.Invoke(page.ParamData);
									}
									else
									{
										break;
									}
								}
								else if (_typeToPushActionMapping.ContainsKey(page.PageType))
								{
									PushDelegate action = this._typeToPushActionMapping[page.PageType];
									if (action != null)
									{
										await action.Invoke(page.ParamData);
									}
									else
									{
										break;
									}
								}
								else
								{
									break;
								}
							}

							// Counts as success once the data is deserialized and replayed, even
							// if the replay stopped early at an unknown type.
							success = true;
						}
						catch (Exception e)
						{
							this._storageService.Remove(NavigationStackKey);
							Logger.LogFatal("Failed to deserialize the stack. ", e);
							Logger.LogDebug("Failed to deserialize the stack: " + stringStack);
						}
					}
				}
			}

			this._restoringStack = false;

			return success;
		}

		/// <summary>
		/// Walks each parameter list over a copy and replaces entries by index in the original.
		/// Example: ("conversationId", a GUID string) becomes ("conversationId", Guid). Any string
		/// that parses as a Guid is converted, whatever its name.
		/// </summary>
		void FixData(List<PageStackRestoreData> pageStackReloadData)
		{
			foreach (var prd in pageStackReloadData)
			{
				int i = 0;

				if (prd.ParamData != null)
				{
					foreach (var pd in prd.ParamData.ToList())
					{
						Guid outvalue;

						if (pd.Item2 is string && Guid.TryParse((string)pd.Item2, out outvalue))
						{
							prd.ParamData[i] = new Tuple<string, object>(pd.Item1, outvalue);
						}

						i++;
					}
				}
			}
		}

		/// <summary>
		/// Only the page types listed here are kept by SaveStack and rebuilt by RestoreStack; a new
		/// page type must be added to a map to survive a restart. Dictionary.Add throws on a
		/// duplicate key within one map.
		/// </summary>
		void SetupStackRestoreDictionary()
		{
			//Root Pages
			this._typeToRootActionMapping.Add(typeof(MessageListPage), SetMainNavigationPage<MessageListPage>);
			this._typeToRootActionMapping.Add(typeof(DirectoryPage), SetMainNavigationPage<DirectoryPage>);
			this._typeToRootActionMapping.Add(typeof(PatientCensusPage), SetMainNavigationPage<PatientCensusPage>);
			this._typeToRootActionMapping.Add(typeof(PreferencesPage), SetMainNavigationPage<PreferencesPage>);

			//Push pages
			this._typeToPushActionMapping.Add(typeof(PatientConversationPage), this.PushPatientConversationPage);
			this._typeToPushActionMapping.Add(typeof(DirectMessageConversationPage), this.PushDirectMessageConversationPage);
			this._typeToPushActionMapping.Add(typeof(MessageAnyoneConversationPage), this.PushMessageAnyoneConversationPage);
			this._typeToPushActionMapping.Add(typeof(AlertDetailPage), PushAlertDetailPage);

			this._typeToPushActionMapping.Add(typeof(PatientConversationDetailPage), this.PushPatientConversationDetailPage);
			this._typeToPushActionMapping.Add(typeof(MessageAnyoneConversationDetailPage), this.PushMessageAnyoneConversationDetailPage);
			this._typeToPushActionMapping.Add(typeof(DirectMessageDetailPage), this.PushDirectMessageDetailPage);
			this._typeToPushActionMapping.Add(typeof(ComposeMessagePage), PushComposeMessagePage);

			this._typeToPushActionMapping.Add(typeof(PatientProfilePage), this.PushPatientProfilePage);

			this._typeToPushActionMapping.Add(typeof(PreferencesPage), this.PushPreferencesPage);
			this._typeToPushActionMapping.Add(typeof(AboutPage), this.PushAboutPage);
			this._typeToPushActionMapping.Add(typeof(PersonPage), this.PushPersonPage);
			this._typeToPushActionMapping.Add(typeof(EditSubTeamPage), this.PushEditSubTeamPage);
			this._typeToPushActionMapping.Add(typeof(JoinRolePage), this.PushJoinRolePage);
			this._typeToPushActionMapping.Add(typeof(ProfilePage), this.PushProfilePage);
		}

		/// <summary>
		/// Stores the page's type and state key locally as JSON and sends the serialized state to
		/// the user service. A null state saves nothing.
		/// </summary>
		public void SaveUserSession<T>(ISavePageState<T> page)
		{
			if (!(page is MelvidexContentPage))
			{
				throw new ArgumentException("page should be a MelvidexContentPage");
			}

			PageSaveState<T> pageSaveState = page.PageSaveState;
			if (pageSaveState.State == null)
			{
				return;
			}

			var userSessionPerPage = new Tuple<Type, string>(page.GetType(), pageSaveState.Key);
			string remoteUserSessionStoredUserId = JsonConvert.SerializeObject(userSessionPerPage);

			this._storageService.Save(NavigationRemoteSessionStoredUserIdKey, remoteUserSessionStoredUserId);
			this._userService.SaveUserSession(pageSaveState.SerializedPageSaveState);
		}

		/// <summary>
		/// True only when the locally stored type and key equal this page's. Missing or unreadable
		/// data gives false.
		/// </summary>
		public bool HasUserSession<T>(ISavePageState<T> page)
		{
			var pageSaveState = page.PageSaveState;
			string remoteUserSessionStoredUserId;
			var pageType = page.GetType();
			var key = pageSaveState.Key;

			if (this._storageService.TryGet(NavigationRemoteSessionStoredUserIdKey, out remoteUserSessionStoredUserId))
			{
				try
				{
					var userSessionPerPage = JsonConvert.DeserializeObject<Tuple<Type, string>>(remoteUserSessionStoredUserId);
					if (userSessionPerPage != null)
					{
						return pageType == userSessionPerPage.Item1 && key == userSessionPerPage.Item2;
					}
				}
				catch { }
			}

			return false;
		}

		/// <summary>
		/// Removes the local marker and sends an empty string to the user service. HandlePopped and
		/// HandlePushed call this on navigation.
		/// </summary>
		public void ClearUserSession()
		{
			this._storageService.Remove(NavigationRemoteSessionStoredUserIdKey);
			this._userService.SaveUserSession("");
		}

		/// <summary>
		/// Fetches the remote state. A null result is logged but still passed to
		/// PageSaveState.Create.
		/// </summary>
		public async Task<PageSaveState<T>> GetUserSession<T>()
		{
			string saveState = await this._userService.RetrieveUserSession();
			if (saveState == null)
			{
				Logger.LogError("_userService.RetrieveUserSession() returning null");
			}
			return PageSaveState<T>.Create(saveState);
		}

		/// <summary>
		/// Checks the in-memory store without comparing the user id, unlike GetLocalUserSession.
		/// </summary>
		public bool HasLocalUserSession<T>(ISavePageState<T> page)
		{
			if (this._savePageStateDictionary == null)
			{
				return false;
			}

			var pageSaveState = page.PageSaveState;
			var pageType = page.GetType();
			var key = pageSaveState.Key;

			return this._savePageStateDictionary.ContainsKey(pageType) && this._savePageStateDictionary[pageType].ContainsKey(key);
		}

		/// <summary>
		/// Starts a new store when none exists or the current one belongs to another user, then
		/// adds or replaces the state under its page type and key.
		/// </summary>
		public void SaveLocalUserSession<T>(ISavePageState<T> page)
		{
			if (page == null)
			{
				throw new ArgumentException("page cannot be null");
			}

			if (!(page is MelvidexContentPage))
			{
				throw new ArgumentException("page should be a MelvidexContentPage");
			}

			if (this._savePageStateDictionary == null || this._savePageStateKey != this._currentUser.UserId)
			{
				this._savePageStateKey = this._currentUser.UserId;
				this._savePageStateDictionary = new Dictionary<Type, Dictionary<string, object>>();
			}

			var pageType = page.GetType();
			var pageSaveState = page.PageSaveState;
			Dictionary<string, object> pageSaveStateDictionary;
			if (this._savePageStateDictionary.ContainsKey(pageType))
			{
				pageSaveStateDictionary = this._savePageStateDictionary[pageType];
			}
			else
			{
				pageSaveStateDictionary = new Dictionary<string, object>();
				this._savePageStateDictionary.Add(pageType, pageSaveStateDictionary);
			}

			if (pageSaveStateDictionary.ContainsKey(pageSaveState.Key))
			{
				pageSaveStateDictionary[pageSaveState.Key] = pageSaveState;
			}
			else
			{
				pageSaveStateDictionary.Add(pageSaveState.Key, pageSaveState);
			}
		}

		/// <summary>
		/// Returns null when the store belongs to another user, the page's own state is null,
		/// nothing is stored for the type and key, or the stored state has a different T.
		/// </summary>
		public PageSaveState<T> GetLocalUserSession<T>(ISavePageState<T> page)
		{
			if (this._savePageStateDictionary == null || this._savePageStateKey != this._currentUser.UserId)
			{
				return null;
			}

			PageSaveState<T> pageSaveState = page.PageSaveState;

			if (pageSaveState.State == null)
			{
				return null;
			}

			var pageType = page.GetType();
			var key = pageSaveState.Key;
			if (this._savePageStateDictionary.ContainsKey(pageType))
			{
				var savePageStateDictionary = this._savePageStateDictionary[pageType];
				if (savePageStateDictionary.ContainsKey(key))
				{
					try
					{
						return (PageSaveState<T>)savePageStateDictionary[key];
					}
					catch (InvalidCastException)
					{
						return null;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Empties the in-memory store and its user id. It runs on every pop, on every push except
		/// during a restore, and on logout.
		/// </summary>
		private void ClearLocalUserSession()
		{
			this._savePageStateKey = Guid.Empty;
			this._savePageStateDictionary = new Dictionary<Type, Dictionary<string, object>>();
		}

		#region NavigationAPI

		/// <summary>
		/// The four root setters below all go through NavigateRootTo, which replaces the root and
		/// drops every page above it.
		/// </summary>
		public async Task SetRootToMessageListPage()
		{
			await NavigateRootTo<MessageListPage>();
		}

		public async Task SetRootToDirectoryPage()
		{
			await NavigateRootTo<DirectoryPage>();
		}

		public async Task SetRootToPatientCensusPage()
		{
			await NavigateRootTo<PatientCensusPage>();
		}

		public async Task SetRootToPreferencesPage()
		{
			await NavigateRootTo<PreferencesPage>();
		}

		/// <summary>
		/// Makes TPage the root of the current navigation page. Nothing happens when TPage already
		/// is the root or no navigation page is shown.
		/// </summary>
		private async Task NavigateRootTo<TPage>()
			where TPage : MelvidexContentPage
		{
			if (this._currentNavigationPage != null
				&& this._currentNavigationPage.Navigation.NavigationStack.Count > 0
				&& this._currentNavigationPage.Navigation.NavigationStack[0] is TPage)
			{
				return;
			}

			if (this._currentNavigationPage != null)
			{
				Page page;

				try
				{
					page = MelvidexContainer.Resolve<TPage>();
				}
				catch (Exception e)
				{
					Logger.LogFatal("Failed to resolve page in Navigation Service.", e);
					return;
				}

				await ReplaceRoot(page);
			}
		}

		private async Task PushPage<TPage>()
			where TPage : MelvidexContentPage
		{
			await this.PushPage<TPage>(null);
		}

		/// <summary>
		/// Resolves a page and pushes it. When arguments are given, they, or
		/// saveStateConstructorArgsOverride if set, become the page's
		/// PageStackReloadData.ParamData, which SaveStack writes and RestoreStack replays. Pages
		/// built without arguments keep their own reload data. beforePushAction runs after
		/// resolving and before pushing.
		/// </summary>
		private async Task PushPage<TPage>(List<Tuple<string, object>> constructorArgs, bool animation = true, Action<TPage> beforePushAction = null, List<Tuple<string, object>> saveStateConstructorArgsOverride = null)
			where TPage : ContentPage
		{
			if (this._currentNavigationPage != null)
			{
				TPage page;

				try
				{
					if (constructorArgs == null)
					{
						page = MelvidexContainer.Resolve<TPage>();
					}
					else
					{
						page = MelvidexContainer.Resolve<TPage>(constructorArgs);
						MelvidexContentPage melvidexPage = page as MelvidexContentPage;
						if (melvidexPage != null)
						{
							melvidexPage.PageStackReloadData.ParamData = saveStateConstructorArgsOverride != null ? saveStateConstructorArgsOverride : constructorArgs;
						}
					}
				}
				catch (Exception e)
				{
					if (this._restoringStack)
					{
						// Throwing here will cause the stack to clear itself (safety measure so you don't
						// end up with a back button that doesn't work right).
						throw e;
					}
					Logger.LogFatal("Failed to resolve page in Navigation Service.", e);
					return;
				}

				if (beforePushAction != null)
				{
					beforePushAction(page);
				}

				// Restored pages are pushed without animation.
				await PushPageAsync(page, this._restoringStack ? false : animation);
			}
		}

		/// <summary>
		/// Logs the problem and returns true when the stack fails a check: no navigation page,
		/// fewer than two pages, or a top page that is not TPage.
		/// </summary>
		private bool VerifyNavigationStackAfterPush<TPage>()
		{
			if (_currentNavigationPage == null)
			{
				Logger.LogError("trying to push onto stack with no navigation page");
				return true;
			}
			INavigation navigation = _currentNavigationPage.CurrentPage.Navigation;

			if (navigation.NavigationStack.Count <= 0)
			{
				Logger.LogError("navigation stack is empty... what?!!");
				return true;
			}

			if (navigation.NavigationStack.Count <= 1)
			{
				Logger.LogError("navigation stack only has one element after pushing... what?!!");
				return true;
			}

			if (!(navigation.NavigationStack[navigation.NavigationStack.Count - 1] is TPage))
			{
				Logger.LogError("navigation stack does not have the page we just pushed!!");
				return true;
			}

			return false;
		}

		/// <summary>
		/// Also requires the page just below the top to be TParentPage, e.g. a
		/// PatientConversationDetailPage sitting over a PatientConversationPage.
		/// </summary>
		private bool VerifyNavigationStackAfterPush<TPage, TParentPage>()
		{
			if (this.VerifyNavigationStackAfterPush<TPage>())
			{
				return true;
			}

			INavigation navigation = _currentNavigationPage.CurrentPage.Navigation;

			if (!(navigation.NavigationStack[navigation.NavigationStack.Count - 2] is TParentPage))
			{
				Logger.LogError("navigation stack does not have the proper parent page!! Type should be: " + typeof(TParentPage).ToString() + " Type is: " + navigation.NavigationStack[navigation.NavigationStack.Count - 2].GetType()?.ToString());
				return true;
			}

			return false;
		}
		#region Push pages
		#region Push General

		/// <summary>
		/// The camera page is pushed without animation and receives the callback before the push.
		/// </summary>
		public async Task PushCameraPage(Action<byte[]> finishedCallback)
		{
			await this.PushPage<CameraPage>(null, false, (page) => page.SetFinishedCallback(finishedCallback));

			this.VerifyNavigationStackAfterPush<CameraPage>(); // since PushCamera is special, it will never have a parent page, so we don't call VerifyNavigationStackAfterPush<CameraPage, TParentPage>()
		}
		#endregion

		#region Push Conversation Pages

		/// <summary>
		/// Each public push wraps its arguments in the named list that the page's constructor
		/// takes, so a page rebuilt from the saved list receives the same names.
		/// </summary>
		public async Task PushPatientConversationPage(Guid conversationId)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("conversationId",conversationId),
			};
			await PushPatientConversationPage(param);
		}

		/// <summary>
		/// The private list-taking overloads have the PushDelegate shape. Those registered in
		/// SetupStackRestoreDictionary are the methods RestoreStack calls.
		/// </summary>
		private async Task PushPatientConversationPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<PatientConversationPage>(param);

			this.VerifyNavigationStackAfterPush<PatientConversationPage>();
		}

		public async Task PushDirectMessageConversationPage(Guid conversationId)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("conversationId",conversationId),
			};
			await PushDirectMessageConversationPage(param);
		}

		private async Task PushDirectMessageConversationPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<DirectMessageConversationPage>(param);

			this.VerifyNavigationStackAfterPush<DirectMessageConversationPage>();
		}

		public async Task PushMessageAnyoneConversationPage(Guid conversationId)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("conversationId",conversationId),
			};
			await PushMessageAnyoneConversationPage(param);
		}

		private async Task PushMessageAnyoneConversationPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<MessageAnyoneConversationPage>(param);

			this.VerifyNavigationStackAfterPush<MessageAnyoneConversationPage>();
		}

		public async Task PushAlertDetailPage(Guid alertId)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("alertId",alertId),
			};
			await PushAlertDetailPage(param);
		}

		private async Task PushAlertDetailPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<AlertDetailPage>(param);

			// An alert detail is expected directly above the message list.
			this.VerifyNavigationStackAfterPush<AlertDetailPage, MessageListPage>();
		}


		#endregion

		#region Push Detail Pages

		public async Task PushPatientConversationDetailPage(Guid conversationId)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("conversationId",conversationId),
			};
			await PushPatientConversationDetailPage(param);
		}

		private async Task PushPatientConversationDetailPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<PatientConversationDetailPage>(param);

			this.VerifyNavigationStackAfterPush<PatientConversationDetailPage, PatientConversationPage>();
		}

        /// <summary>
        /// The participant list is stored as a reload parameter, but this page type has no restore
        /// action, so SaveStack stops before it.
        /// </summary>
        public async Task PushAddParticipantPage(Guid conversationId, List<Guid> existingParticipants, Guid patientId)
        {
            List<Tuple<string, object>> param = new List<Tuple<string, object>>{
                new Tuple<string, object>("conversationId",conversationId),
                new Tuple<string, object>("existingParticipants",existingParticipants),
                new Tuple<string, object>("patientId",patientId),
            };
            await PushAddParticipantPage(param);
        }

        private async Task PushAddParticipantPage(List<Tuple<string, object>> param)
        {
            await this.PushPage<AddParticipantPage>(param);

            this.VerifyNavigationStackAfterPush<AddParticipantPage, PatientConversationDetailPage>();
        }


        public async Task PushDirectMessageDetailPage(Guid conversationId)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("conversationId",conversationId),
			};
			await PushDirectMessageDetailPage(param);
		}

		private async Task PushDirectMessageDetailPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<DirectMessageDetailPage>(param);

			this.VerifyNavigationStackAfterPush<DirectMessageDetailPage, DirectMessageConversationPage>();
		}

		public async Task PushMessageAnyoneConversationDetailPage(Guid conversationId)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("conversationId",conversationId),
			};
			await PushMessageAnyoneConversationDetailPage(param);
		}

		private async Task PushMessageAnyoneConversationDetailPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<MessageAnyoneConversationDetailPage>(param);

			this.VerifyNavigationStackAfterPush<MessageAnyoneConversationDetailPage, MessageAnyoneConversationPage>();
		}

		public async Task PushMediaPage(string url, string fileName)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("imageUrl", url),
				new Tuple<string, object>("fileName", fileName),
			};

			await this.PushMediaPage(param);
		}

		private async Task PushMediaPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<MediaPage>(param);

			this.VerifyNavigationStackAfterPush<MediaPage>();
		}
		#endregion

		#region Push Compose Pages
		public async Task PushComposeMessagePage(Guid userId = new Guid())
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>> {
				new Tuple<string, object>("userId", userId),
			};
			await PushComposeMessagePage(param);
		}

		private async Task PushComposeMessagePage(List<Tuple<string, object>> param)
		{
			await this.PushPage<ComposeMessagePage>(param);

			this.VerifyNavigationStackAfterPush<ComposeMessagePage>();
		}



		#endregion

		public async Task PushFilterMessagesPage(Melvidex.Mobile.ViewModels.MessageSummaryListViewModel messageSummaryListViewModel)
        {
            var param = new List<Tuple<string, object>>
            {
                new Tuple<string, object>("messageSummaryListViewModel", messageSummaryListViewModel),
            };
            await this.PushFilterMessagesPage(param);
        }

        private async Task PushFilterMessagesPage(List<Tuple<string, object>> param)
        {
            await this.PushPage<FilterMessagesPage>(param);

            this.VerifyNavigationStackAfterPush<FilterMessagesPage, MessageListPage>();
        }

		#region Push Directory Pages
		public async Task PushPersonPage(Guid userId)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("userId", userId),
			};
			await PushPersonPage(param);
		}

		private async Task PushPersonPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<PersonPage>(param);

			this.VerifyNavigationStackAfterPush<PersonPage>();
		}

		#endregion Push Directory Pages

		#region Push Census Pages

		public async Task PushPatientProfilePage(Guid patientId)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("patientId", patientId),
			};
			await PushPatientProfilePage(param);
		}

		private async Task PushPatientProfilePage(List<Tuple<string, object>> param)
		{
			await this.PushPage<PatientProfilePage>(param);

			this.VerifyNavigationStackAfterPush<PatientProfilePage>();
		}


		#region Push SubTeams
		/// <summary>
		/// Both sub-team entry points pass all three arguments, so the page always receives the
		/// same parameter set. The no-team form passes Guid.Empty as the sub-team id together with
		/// the role id.
		/// </summary>
		public async Task PushEditSubTeamPageNoTeam(Guid roleId)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("subTeamId", Guid.Empty),
                new Tuple<string, object>("noTeamRoleId", roleId),
                new Tuple<string, object>("noTeam", true),
			};
			await PushEditSubTeamPage(param);
		}

		public async Task PushEditSubTeamPage(Guid subTeamId)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("subTeamId", subTeamId),
                new Tuple<string, object>("noTeamRoleId", Guid.Empty),
                new Tuple<string, object>("noTeam", false),
			};
			await PushEditSubTeamPage(param);
		}

		private async Task PushEditSubTeamPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<EditSubTeamPage>(param);

			this.VerifyNavigationStackAfterPush<EditSubTeamPage>();
		}

		public async Task PushJoinRolePage()
		{
			await PushJoinRolePage(new List<Tuple<string, object>>());
		}

		private async Task PushJoinRolePage(List<Tuple<string, object>> param)
		{
			await this.PushPage<JoinRolePage>(param);

			this.VerifyNavigationStackAfterPush<JoinRolePage>();
		}

		#endregion Push SubTeams
		#endregion Push Census Pages

		#region Push Preferences Pages

		public async Task PushPreferencesPage()
		{
			await PushPreferencesPage(null);
		}

		/// <summary>
		/// Takes a list only to match PushDelegate for the restore map; the page itself is built
		/// without arguments.
		/// </summary>
		private async Task PushPreferencesPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<PreferencesPage>();

			this.VerifyNavigationStackAfterPush<PreferencesPage, MessageListPage>();
		}

		public async Task PushDNDPage()
        {
            await PushDNDPreferencePage(null);
        }

		private async Task PushDNDPreferencePage(List<Tuple<string, object>> param)
        {
			await this.PushPage<DoNotDisturbSettingsPage>();

			this.VerifyNavigationStackAfterPush<DoNotDisturbSettingsPage, PreferencesPage>();
		}

		public async Task PushManageMessageDeliveryPreferencePage()
		{
			await PushManageMessageDeliveryPreferencePage(null);
		}

		private async Task PushManageMessageDeliveryPreferencePage(List<Tuple<string, object>> param)
		{
			await this.PushPage<ManageMessageDeliveryPreferencePage>();

			this.VerifyNavigationStackAfterPush<ManageMessageDeliveryPreferencePage, PreferencesPage>();
		}

		public async Task PushPreferencesViewContactMethodPage()
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>
			{
				new Tuple<string, object>("mode", Models.Enum.ManagePreferenceMode.ViewContactMethod),
			};
			await PushPreferenceDetailPage(param);
		}

		private async Task PushPreferenceDetailPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<PreferenceDetailPage>(param);

			this.VerifyNavigationStackAfterPush<PreferenceDetailPage, PreferencesPage>();
		}

		public async Task PushPreferencesChangeSecondCallModalityPage()
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>
			{
				new Tuple<string, object>("mode", Models.Enum.ManagePreferenceMode.ChangeSecondCallModality),
			};
			await PushManageCallModalityPreferencePage(param);
		}

		public async Task PushPreferencesChangeMassNotificationOrderPage()
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>
			{
				new Tuple<string, object>("mode", Models.Enum.ManagePreferenceMode.ChangeMassNotificationOrder),
			};
			await PushManageCallModalityPreferencePage(param);
		}

		private async Task PushManageCallModalityPreferencePage(List<Tuple<string, object>> param)
		{
			await this.PushPage<ManageCallModalityPreferencePage>(param);

			this.VerifyNavigationStackAfterPush<ManageCallModalityPreferencePage, PreferencesPage>();
		}

		public async Task PushAboutPage()
		{
			await PushAboutPage(null);
		}

		private async Task PushAboutPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<AboutPage>();

			this.VerifyNavigationStackAfterPush<AboutPage, PreferencesPage>();
		}


		public async Task PushProfilePage()
		{
			await PushProfilePage(null);
		}

		private async Task PushProfilePage(List<Tuple<string, object>> param)
		{
			await this.PushPage<ProfilePage>();

			this.VerifyNavigationStackAfterPush<ProfilePage, PreferencesPage>();
		}

		#endregion

		#region Misc

		public async Task PushWebViewPage(string title, string url)
		{
			List<Tuple<string, object>> param = new List<Tuple<string, object>>{
				new Tuple<string, object>("title", title),
				new Tuple<string, object>("url", url),
			};
			await PushWebViewPage(param);
		}

		private async Task PushWebViewPage(List<Tuple<string, object>> param)
		{
			await this.PushPage<WebViewPage>(param);

			this.VerifyNavigationStackAfterPush<WebViewPage>();
		}

		#endregion

		#endregion

		#endregion

		#region Super Special Pages

		/// <summary>
		/// Static, so this switch is shared by every instance.
		/// </summary>
		public static bool IsNoInternetPageToBeShown = true;

		/// <summary>
		/// Does nothing while IsNoInternetPageToBeShown is false. Otherwise the page is shown only
		/// when it is not already MainPage.
		/// </summary>
		public void ShowNoInternetPage()
		{
			if (IsNoInternetPageToBeShown)
			{
				if (!(((App)Application.Current).MainPage is NoInternetPage))
				{
					this.SetMainPage(MelvidexContainer.Resolve<NoInternetPage>());
				}
			}
		}

		public void ShowMelvidexServerDownPage()
		{
			if (!(((App)Application.Current).MainPage is MelvidexServerDownPage))
			{
				this.SetMainPage(MelvidexContainer.Resolve<MelvidexServerDownPage>());
			}
		}

		/// <summary>
		/// Marks the call as active at once, so a second incoming or outgoing call request returns
		/// early, then shows the call page on the UI thread. HideWebRTCCallIfVisible clears
		/// IsInCall.
		/// </summary>
		public async Task ShowWebRTCCallIncoming(UserInCall userInCall, bool isVoiceOnly)
		{
			if (this.IsInCall)
				return;

			this.IsInCall = true;

			Device.BeginInvokeOnMainThread(() =>
			{
				this.ShowWebRTCCallIncomingInternal(userInCall, isVoiceOnly);
			});
		}

		public async Task ShowWebRTCCallOutgoing(Guid theirUserId, string theirName, bool isVoiceOnly)
		{
			if (this.IsInCall)
				return;

			this.IsInCall = true;

			Device.BeginInvokeOnMainThread(() =>
			{
				this.ShowWebRTCCallOutgoingInternal(theirUserId, theirName, isVoiceOnly);
			});
		}

		/// <summary>
		/// Removes any call page this service pushed before, then pushes a fresh one with the
		/// call's details.
		/// </summary>
		private async Task ShowWebRTCCallIncomingInternal(UserInCall userInCall, bool isVoiceOnly)
		{
			await PopModal<WebRTCCallPage>();

			await PushModal<WebRTCCallPage>(
				new List<Tuple<string, object>>
				{
					new Tuple<string, object>("isIncoming", true),
					new Tuple<string, object>("userInCall", userInCall),
					new Tuple<string, object>("theirUserId", userInCall.Id),
					new Tuple<string, object>("theirName", userInCall.Name),
					new Tuple<string, object>("isVoiceOnly", isVoiceOnly),
				});
		}

		private async Task ShowWebRTCCallOutgoingInternal(Guid theirUserId, string theirName, bool isVoiceOnly)
		{
			await PopModal<WebRTCCallPage>();

			await PushModal<WebRTCCallPage>(
				new List<Tuple<string, object>>
				{
					new Tuple<string, object>("isIncoming", false),
					new Tuple<string, object>("userInCall", null),
					new Tuple<string, object>("theirUserId", theirUserId),
					new Tuple<string, object>("theirName", theirName),
					new Tuple<string, object>("isVoiceOnly", isVoiceOnly),
				});
		}

		/// <summary>
		/// Clears IsInCall and pops the call page. If PopModal found nothing it had recorded but a
		/// call page is still the top modal, the user is routed to login, PIN setup, PIN entry or
		/// the saved location, as in PopModal.
		/// </summary>
		public async Task HideWebRTCCallIfVisible()
		{
			this.IsInCall = false;

			if (!await this.PopModal<WebRTCCallPage>())
			{
				if (Application.Current.MainPage.Navigation.ModalStack.Count > 0
					&& Application.Current.MainPage.Navigation.ModalStack[Application.Current.MainPage.Navigation.ModalStack.Count - 1] is WebRTCCallPage)
				{

					if (_currentUser.UserId.Equals(Guid.Empty))
					{
						ShowLogInPage();
					}
					else if (_currentUser.UserPin == null)
					{
						ShowPinSetupPage();
					}
					else if (_currentUser.IsPinRequired || !HasDeviceLock)
					{
						ShowPinPage();
					}
					else
					{
						await ShowPreviousSavedLocation();
					}
				}
			}
		}

		/// <summary>
		/// Milliseconds that ModalFix uses both as its polling step and as the minimum time a real
		/// page must have been shown on iOS.
		/// </summary>
		private const int delayMSForModalShow = 500;


		/// <summary>
		/// Shows a call carried by a push notification and clears it so it is shown only once.
		/// Returns true when a call was shown.
		/// </summary>
		private bool ShowCallAtStartupIfNeeded()
		{
			_logger.LogInfo("ShowCallAtStartupIfNeeded()");
			if (_currentUser.UserCallFromPushNotification != null)
			{
				_logger.LogInfo("ShowCallAtStartupIfNeeded()");
				ShowWebRTCCallIncoming(_currentUser.UserCallFromPushNotification, _currentUser.VoiceOnlyFromPushNotification);
				_currentUser.ClearCallUserFromPushNotification();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Acts only when the fetched preferences have DND on, and asks whether to turn it off.
		/// When an end is set, the message includes its time in "hh:mm tt" form (e.g. "03:05 PM"),
		/// the user's time zone and the date. Confirming updates the preference and publishes
		/// "Off".
		/// </summary>
		private void ShowDNDCancelAtStartupIfNeeded()
        {
			_logger.LogInfo("ShowDNDCancelAtStartupIfNeeded()");
			if (_currentUser.Preferences != null)
			{
				if (_currentUser.Preferences.DND)
				{
					String message = "";
					if (!_currentUser.Preferences.DNDEndDate.HasValue)
					{
						message = "You are in do not disturb (DND) mode. Other users will see you as unavailable and you will not receive notifications about new messages unless you click \"Disable DND\" below.";
					}
					else
					{
						DateTime localEnd = _currentUser.Preferences.DNDEndDate.Value;
						string time = localEnd.ToString("hh:mm tt");
						string date = localEnd.ToString("MM/dd/yyyy");
						message = "You are in do not disturb (DND) mode and are scheduled to stay in DND mode until " + time + " " + _currentUser.CurrentTimeZone + " on " + date + ". Other users will see you as unavailable and you will not receive notifications about new messages unless you click \"Disable DND\" below.";
					}

					// Ask to turn off
					this._dialogService.ShowMessage("Do Not Distrub", message, "Disable DND", "Stay in DND", async (confirm) =>
					{
						if (confirm == true)
						{
							this._userService.UpdateDNDPreference(false, null);
							this._eventPublisher.Publish<DNDValueChangedEvent, string>("Off");
						}
					});
				}
			}
		}

		/// <summary>
		/// Fetches the summary first, and nothing is shown when none is found. The notification is
		/// then shown on the UI thread.
		/// </summary>
		public async Task ShowConversationNotification(Guid conversationID, string tone)
		{
			Models.Messages.MessageSummary convoSummary = await this._conversationService.GetConversationForPushNotification(conversationID);
			if (convoSummary != null)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					ShowNotification(convoSummary, tone);
				});
			}
		}

		/// <summary>
		/// The summary is built locally with no lookup, and the priority string is converted by the
		/// helper.
		/// </summary>
		public async Task ShowAddUserNotification(string summary, Guid conversationID, string tone, string priority)
		{
			Models.Messages.AddUserMessageSummary convoSummary = new Models.Messages.AddUserMessageSummary(summary,"Melvidex Notification")
			{
				ConversationId = conversationID,
				MessagePriority = Services.Helpers.PatientMessagePriorityHelper.ConvertPriority(priority)
            };

			if (convoSummary != null)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					ShowNotification(convoSummary, tone);
				});
			}
		}

		public async Task ShowMessageAnyoneConversationNotification(Guid conversationID, string tone)
		{
			Models.Messages.MessageAnyoneMessageSummary convoSummary = await this._conversationService.GetMessageAnyoneConversationForPushNotification(conversationID);
			if (convoSummary != null)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					ShowNotification(convoSummary, tone);
				});
			}
		}

		/// <summary>
		/// Shows a fixed sample patient summary as an in-app notification.
		/// </summary>
		void TestNotifications()
		{
			Models.Messages.PatientMessageSummary testData = new Models.Messages.PatientMessageSummary()
			{
				LastSender = "X.X.",
				Subject = "subject",
				LastSenderMessageSummary = "summary",
				MessagePriority = Models.Messages.MessagePriority.ASAP,
				MessageState = Models.Messages.PatientMessageState.Normal,
				Title = "Title",
				Unread = true,
			};

			Device.BeginInvokeOnMainThread(() =>
			{
				ShowNotification(testData, "");
			});
		}

		public async Task ShowAlertNotification(Guid alertID, string tone)
		{
			Models.Messages.AlertMessageSummary alertSummary = await this._alertService.GetAlertSummaryForPushNotification(alertID);
			if (alertSummary != null)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					ShowNotification(alertSummary, tone);
				});
			}
		}

		/// <summary>
		/// Guid.Parse throws on a conversationId that is not a GUID, before anything is shown. The
		/// page is captured now, and the notification is shown on it later on the UI thread.
		/// </summary>
		public async Task ShowCustomNotification(string title, string message, string conversationId, string tone, string priority)
		{
			if (this._currentNavigationPage != null)
			{
				MelvidexContentPage page = this._currentNavigationPage.CurrentPage as MelvidexContentPage;
				if (page != null)
				{
					Models.Messages.CustomMessageSummary customMessage = new Models.Messages.CustomMessageSummary(title,message);
					customMessage.MessagePriority = Services.Helpers.PatientMessagePriorityHelper.ConvertPriority(priority);
					customMessage.ConversationId = Guid.Parse(conversationId);


					Device.BeginInvokeOnMainThread(() =>
					{
						page.ShowInAppNotification(this, customMessage, tone);
					});
				}
				else
				{
					Logger.LogError("Trying to show in app notification, but page is not a MelvidexContentPage " + this._currentNavigationPage.CurrentPage?.ToString());
				}
			}
		}

		/// <summary>
		/// In-app notifications and toasts are drawn by the current page. Nothing shows when
		/// MainPage is not a navigation page, and only an error is logged when the current page is
		/// not a MelvidexContentPage.
		/// </summary>
		private void ShowNotification(Models.Messages.MessageSummary summary, string tone)
		{
			if (this._currentNavigationPage != null)
			{
				MelvidexContentPage page = this._currentNavigationPage.CurrentPage as MelvidexContentPage;
				if (page != null)
				{
					page.ShowInAppNotification(this, summary, tone);
				}
				else
				{
					Logger.LogError("Trying to show in app notification, but page is not a MelvidexContentPage " + this._currentNavigationPage.CurrentPage?.ToString());
				}
			}
		}

		/// <summary>
		/// Requires at least one id, and the text counts them: 1 gives "Message Deleted", 3 gives
		/// "3 Messages Deleted".
		/// </summary>
		public void ShowUndoDeleteMessageToast(List<Guid> messageGuids, bool groupDelete, Func<Task> undoAction)
		{
			if (messageGuids == null)
			{
				throw new ArgumentNullException("guids cannot be null");
			}
			else if (messageGuids.Count == 0)
			{
				throw new ArgumentException("guids must have more than");
			}

			var status = messageGuids.Count == 1 ? "Message Deleted" : $"{messageGuids.Count.ToString()} Messages Deleted";
			var toastData = new Views.Notifications.ToastData(status, "UNDO", "", groupDelete, undoAction);

			ShowToast(toastData);
		}

		/// <summary>
		/// Plain toast with no undo action and no group-delete flag.
		/// </summary>
		public void ShowToast(string message, string title, string smallFontText)
		{
			var toastData = new Views.Notifications.ToastData(message, title, smallFontText, false, null);

			if (_currentNavigationPage != null)
			{
				MelvidexContentPage page = _currentNavigationPage.CurrentPage as MelvidexContentPage;
				if (page != null)
				{
					page.ShowToast(this, toastData);
				}
				else
				{
					Logger.LogError("Trying to show toast, but page is not a MelvidexContentPage " + this._currentNavigationPage.CurrentPage?.ToString());
				}
			}
		}

		private void ShowToast(Views.Notifications.ToastData toastData)
		{
			if (_currentNavigationPage != null)
			{
				MelvidexContentPage page = _currentNavigationPage.CurrentPage as MelvidexContentPage;
				if (page != null)
				{
					page.ShowToast(this, toastData);
				}
				else
				{
					Logger.LogError("Trying to show toast, but page is not a MelvidexContentPage " + this._currentNavigationPage.CurrentPage?.ToString());
				}
			}
		}

		#endregion
		#region Jump Pages

		/// <summary>
		/// Each notification jump pops to the root and then pushes the target page, so the back
		/// button leads straight to the root.
		/// </summary>
		public async Task OpenPatientMessageFromNotification(Guid conversationId)
		{
			await PopToRootAsync();
			await PushPatientConversationPage(conversationId);
		}

		public async Task OpenDirectMessageFromNotification(Guid conversationId)
		{
			await PopToRootAsync();
			await PushDirectMessageConversationPage(conversationId);
		}

		public async Task OpenMessageAnyoneMessageFromNotification(Guid conversationId)
		{
			await PopToRootAsync();
			await PushMessageAnyoneConversationPage(conversationId);
		}

		public async Task OpenAlertFromNotification(Guid alertId)
		{
			await PopToRootAsync();
			await PushAlertDetailPage(alertId);
		}

		#endregion
	}
}
