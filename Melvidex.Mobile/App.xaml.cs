/*
 * The application root sets up Android keyboard resizing, App Center analytics and crash
 * reporting, and a blank loading page shown on start and resume. Services are looked up from the
 * dependency container each time a property is read. At startup, TryHydrateAndConnectSignalR
 * restores the session and starts the conversation hub. NavigateAfterHydrate then takes that
 * result and chooses one of four outcomes: the org page, the no-internet or server-down page
 * (raised as events for subscribers to show), a retry alert, or the first page.
 * RefreshSignalRConnection reconnects the hub and publishes its status.
 */
using System;
using Microsoft.Azure.Mobile;
using Microsoft.Azure.Mobile.Analytics;
using Microsoft.Azure.Mobile.Crashes;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using System.Collections.Generic;
using Melvidex.Mobile.Models.Events;
using System.Threading.Tasks;

namespace Melvidex.Mobile
{
	public partial class App : Xamarin.Forms.Application
	{
		/// <summary>
		/// Raised by NavigateAfterHydrate when it is given no hydrate result.
		/// </summary>
		public event EventHandler ShowOrgPage;
		private void InvokeShowOrgPage()
		{
			// With no subscribers the event is null, and invoking it would throw
			// NullReferenceException.
			if (ShowOrgPage != null)
				ShowOrgPage(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raised when the Google heartbeat returns an exception.
		/// </summary>
		public event EventHandler ShowNoInternetPage;
		private void InvokeShowNoInternetPage()
		{
			if (ShowNoInternetPage != null)
				ShowNoInternetPage(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raised when Google is reachable but the Melvidex heartbeat returns an exception.
		/// </summary>
		public event EventHandler ShowMelvidexServerDownPage;
		private void InvokeShowMelvidexServerDownPage()
		{
			if (ShowMelvidexServerDownPage != null)
				ShowMelvidexServerDownPage(this, EventArgs.Empty);
		}

		public App()
		{
			// Resize shrinks the window when the soft keyboard opens, so focused inputs stay
			// visible.
			Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);

			InitializeComponent();

			Device.SetFlags(new[] { "SwipeView_Experimental" });

			// Gives the app a page to display before any session or navigation decision is made.
			_navigationService.ShowBlankPage();
		}

		/// <summary>
		/// Nothing is cached, so every read calls DependencyService.Get and then Resolve again.
		/// </summary>
		IContainer MelvidexContainer { get { return DependencyService.Get<IContainer>(); } }
		INavigationService _navigationService { get { return MelvidexContainer.Resolve<INavigationService>(); } }
		ICurrentUser CurrentUser { get { return MelvidexContainer.Resolve<ICurrentUser>(); } }
		ILogService Logger { get { return MelvidexContainer.Resolve<ILogService>(); } }
		IUrlService UrlService { get { return MelvidexContainer.Resolve<IUrlService>(); } }

		protected override void OnStart()
		{
			// Both platform keys are joined into one string, and the SDK picks the one for the
			// running platform.
			MobileCenter.Start($"android={ApplicationSettings.AzureMobileAndroidApiKey};ios={ApplicationSettings.AzureMobileIOSApiKey}",
				   typeof(Analytics), typeof(Crashes));

			// Called when a crash report is sent, so the text reflects the user and navigation
			// state at that moment.
			Crashes.GetErrorAttachments = (ErrorReport report) =>
			{
				var attachments = new List<ErrorAttachmentLog>();

				string debugInfo = "";

				if (Device.OS == TargetPlatform.iOS)
				{
					debugInfo += "iOS " + DependencyService.Get<IPlatformService>().OSVersion + "\n";
				}
				else
				{
					debugInfo += "Android " + DependencyService.Get<IPlatformService>().OSVersion + "\n";
				}

				if (CurrentUser != null)
				{
					debugInfo += "UserID: " + CurrentUser.UserId + "\n";
					debugInfo += "SoftwareVersion: " + CurrentUser.SoftwareVersion + "\n";
					debugInfo += "AuthenticationApiUrl: " + CurrentUser.AuthenticationApiUrl + "\n";
					debugInfo += "MessagingApiUrl: " + CurrentUser.MessagingApiUrl + "\n";
					debugInfo += "HandoffApiUrl: " + CurrentUser.HandoffApiUrl + "\n";

					if (CurrentUser.Device != null)
					{
						debugInfo += "Device: " + CurrentUser.Device + "\n";
					}

					if (CurrentUser.Licenses != null)
					{
						debugInfo += "Licenses: " + String.Join(",", CurrentUser.Licenses) + "\n";
					}

					if (CurrentUser.Permissions != null)
					{
						debugInfo += "Permissions: " + String.Join(",", CurrentUser.Permissions) + "\n";
					}
				}

				// Records the navigation stack as one comma-separated line.
				if(_navigationService != null && _navigationService.NavigationStack != null)
				{
					debugInfo += String.Join(",", _navigationService.NavigationStack) + "\n";					
				}

				// debugInfo always holds at least the OS line, so an attachment is always added.
				if (!String.IsNullOrEmpty(debugInfo))
				{
					attachments.Add(ErrorAttachmentLog.AttachmentWithText(debugInfo, "debuginfo.txt"));
				}

				return attachments;
			};
			_navigationService.ShowBlankPage("Starting App...");

			base.OnStart();
		}
		protected override void OnSleep()
		{
			base.OnSleep();
		}

		protected override void OnResume()
		{
			_navigationService.ShowBlankPage("Resuming App...");

			base.OnResume();
		}

		/// <summary>
		/// Returns null without hydrating when no authentication URL is set, and
		/// NavigateAfterHydrate treats null as "no org selected". The hub starts only when
		/// hydration succeeds, but the response is returned in every case so the caller can act on
		/// it.
		/// </summary>
		public async Task<HydrateSessionResponse> TryHydrateAndConnectSignalR()
		{
			if (String.IsNullOrEmpty(UrlService.AuthenticationApiUrl))
			{
				return null;
			}

			Logger.Track("TryHydrateAndConnectSignalR()");

			_navigationService.ShowBlankPage("Refreshing Credentials...");

			HydrateSessionResponse hydrateInfo = await CurrentUser.TryHydrateSession();

			if (hydrateInfo.HydrateSuccess)
			{
				_navigationService.UpdateBlankPageLoadingMessage("Connecting...");
				// The timer ends when the using block is left, after Start has completed.
				using (Logger.TrackTime("Time to Connect to SignalR"))
				{
					await MelvidexContainer.Resolve<IConversationHub>().Start();
				}
			}

			return hydrateInfo;
		}

		public async Task NavigateAfterHydrate(HydrateSessionResponse hydrateInfo, bool hasDeviceLock = false)
		{
			if (hydrateInfo == null)
			{
				// No org selected. Show org page
				Logger.LogInfo("NavigateAfterHydrate() NO ORG SELECTED. SHOW Org Page");
				InvokeShowOrgPage();
				return;
			}

			Logger.LogInfo("NavigateAfterHydrate() " + hydrateInfo.RefreshTokenExisted + " " + hydrateInfo.HydrateSuccess + " " + hydrateInfo.AccessTokenExpired + " " + hasDeviceLock);

			// Heartbeats run before the alert only when hydration failed, the access token had not
			// expired and a refresh token existed. For example, HydrateSuccess=false,
			// AccessTokenExpired=false, RefreshTokenExisted=true enters the check branch. Any
			// other combination goes straight to the first page.
			if (NavigationService.IsNoInternetPageToBeShown)
			{
				// We could not refresh. Check Google and Melvidex Heartbeat
				if (!hydrateInfo.HydrateSuccess && !hydrateInfo.AccessTokenExpired && hydrateInfo.RefreshTokenExisted)
				{
					_navigationService.UpdateBlankPageLoadingMessage("Checking Internet Connection");
					// Google is checked first, so a general outage shows the no-internet page
					// rather than the server-down page.
					Exception googleException = await ReachabilityService.HeartbeatGoogle();

					if (googleException != null)
					{
						InvokeShowNoInternetPage();
						Logger.LogNetworkIssue(false, googleException);
						return;
					}
					else
					{
						Exception melvidexServerException = await ReachabilityService.HeartbeatMelvidex(UrlService);

						if (melvidexServerException != null)
						{
							InvokeShowMelvidexServerDownPage();
							Logger.LogNetworkIssue(true, melvidexServerException);
							return;
						}
					}

					// Both heartbeats passed. Retry hydrates again and re-enters this method,
					// while declining shows the first page and then re-checks reachability.
					_navigationService.ShowHydrateFailAlert(async (bool retry) =>
					{
						if (retry)
						{
							HydrateSessionResponse newHydrateInfo = await TryHydrateAndConnectSignalR();
							NavigateAfterHydrate(newHydrateInfo, hasDeviceLock);
						}
						else
						{
							await _navigationService.ShowFirstPage(hydrateInfo, hasDeviceLock);
							InstantReachabilityCheck();
						}
					});
				}
				else
				{
					await _navigationService.ShowFirstPage(hydrateInfo, hasDeviceLock);

					// Check their internet connection for an instant kickout
					InstantReachabilityCheck();
				}
			}
			else
			{
				// ignore checking internet connection
				await _navigationService.ShowFirstPage(hydrateInfo, hasDeviceLock);
			}
		}

		/// <summary>
		/// Runs the same Google-then-Melvidex order, but hangs up any active call before raising
		/// the page event.
		/// </summary>
		private async Task InstantReachabilityCheck()
		{
			Exception googleException = await ReachabilityService.HeartbeatGoogle();

			if (googleException != null)
			{
				if (_navigationService.IsInCall)
				{
					DependencyService.Get<IContainer>().Resolve<IWebRTCHub>().HangUp();
				}
				InvokeShowNoInternetPage();
				Logger.LogNetworkIssue(false, googleException);
				return;
			}
			else
			{
				Exception melvidexServerException = await ReachabilityService.HeartbeatMelvidex(UrlService);

				if (melvidexServerException != null)
				{
					if (_navigationService.IsInCall)
					{
						DependencyService.Get<IContainer>().Resolve<IWebRTCHub>().HangUp();
					}
					InvokeShowMelvidexServerDownPage();
					Logger.LogNetworkIssue(true, melvidexServerException);
					return;
				}
			}

			return;
		}

		public async Task RefreshSignalRConnection()
		{
			// Without a refresh token there is no session, so nothing is reconnected or published.
			if (CurrentUser.RefreshToken != null)
			{
				var hub = MelvidexContainer.Resolve<IConversationHub>();
				var publisher = MelvidexContainer.Resolve<IEventPublisher>();

				// if already connected, try reconnection. This will hit the websocket server
				// and give them new acl data
				if (hub.ConnectionStatus != HubConnectionStatus.Disconnected)
				{
					await hub.Reconnect();
				}

				// Also publishes when the hub is disconnected, in which case no reconnect was
				// attempted, so subscribers always receive the current status.
				publisher.Publish<HubStateChangedEvent, HubConnectionStatus>(hub.ConnectionStatus);
			}
		}

		/// <summary>
		/// A screen height of 480 dp counts as small, and 520 dp or more does not.
		/// </summary>
		public static bool IsSmallScreen => DependencyService.Get<IPlatformService>().ScreenHeightDP < 520;
	}
}
