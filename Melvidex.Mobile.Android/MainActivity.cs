/*
 * Hosts the Xamarin.Forms app on Android and supplies its platform services. The constructor fills
 * the shared dependency container with Android implementations and registers this activity as the
 * camera service. OnCreate starts Forms, loads App, wires App's page-switch events, stores the
 * package version on the current user, starts analytics and the Firebase token lookup, and handles
 * any notification that launched the activity. StartApp (from OnStart) restores the session,
 * navigates, and starts two timers: one polls server reachability and moves between the failure
 * pages and recovery, the other refreshes SignalR. OnStop and Dispose undo these. The activity
 * also turns notification extras into navigation, forwards proximity readings, and handles the
 * volume and back keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Plugin.Iconize;
using Plugin.Iconize.Fonts;
using System.Threading.Tasks;
using System.Timers;
using Android;
using Android.Media;
using Firebase.Iid;
using Melvidex.Mobile;
using Melvidex.Mobile.Android.Services;
using Melvidex.Mobile.Android.Views.CustomRenderers;
using Melvidex.Mobile.Bootstraper;
using Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Pages;
using Melvidex.Mobile.Pages.Preferences;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.Services.SignalR;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Settings = Android.Provider.Settings;
using Flurry.Analytics.Portable;
using Melvidex.Infrastructure;
using Melvidex.Infrastructure.WebRTC;
using Melvidex.Infrastructure.WebRTC.Contracts;

namespace Melvidex.Mobile.Android
{
	/// <summary>
	/// Declaring Orientation and ScreenSize as handled configuration changes means a size or
	/// orientation change does not recreate the activity, so timers, subscriptions and
	/// _startedCount are kept; MainLauncher is false, so this is not the launcher entry.
	/// </summary>
	[Activity (MainLauncher = false, Icon = "@drawable/MELVIDEX_app_icon_android", Label = "MELVIDEX", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize, ExcludeFromRecents = false)]
	public class MainActivity : Xamarin.Forms.Platform.Android.FormsApplicationActivity, ICameraService, ISensorEventListener
	{
		/// <summary>
		/// Incremented in OnStart and decremented in OnStop; IsBackgrounded reports true when it is
		/// back at zero.
		/// </summary>
		private int _startedCount;
		/// <summary>
		/// Fires CheckReachableElasped on a thread-pool thread; the interval is 15000 in normal
		/// use, drops to 1000 in ShowNoConnectionPage while a failure page is shown, and is set
		/// back to 15000 in ReHydrateAfterNoInternet.
		/// </summary>
		private Timer _isMelvidexServerReachableTimer = new Timer(15000); //15 seconds
        /// <summary>
        /// Every 5000 ms triggers CheckSignalRConnectionAsync, which stops this timer for the
        /// duration of the refresh.
        /// </summary>
        private Timer _signalRConnectionTimer = new Timer(5000);
		private MelvidexOrientationListener _orientationListener;
		/// <summary>
		/// Set on the first Bootstrap call so the container is configured only once per activity
		/// instance.
		/// </summary>
		private bool _bootstrapped;
		/// <summary>
		/// True while the camera page is open; TakePicture ignores calls until the page callback or
		/// a failure clears it.
		/// </summary>
		private bool _takingPicture;

		public int StatusBarHeight
		{
			get
			{
				var result = 0;
				// GetIdentifier returns 0 when no such dimension exists, and the property then
				// reports 0 pixels.
				var resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
				if (resourceId > 0) {
					result = Resources.GetDimensionPixelSize(resourceId);
				}
				return result;
			}
		}

		public bool IsBackgrounded
		{
			get { return _startedCount == 0; }
		}

		#region resolved services
		/// <summary>
		/// Each service property below resolves through DependencyService and the container on
		/// every access rather than caching, so it reflects whatever the container holds at call
		/// time.
		/// </summary>
		private IContainer MelvidexContainer
		{
			get { return DependencyService.Get<IContainer>(); }
		}

		private IEventSubscriber EventSubscriber
		{
			get { return MelvidexContainer.Resolve<IEventSubscriber>(); }
		}

		private IEventPublisher EventPublisher
		{
			get { return MelvidexContainer.Resolve<IEventPublisher>(); }
		}

        private ILogService Logger
		{
			get { return MelvidexContainer.Resolve<ILogService>(); }
		}

		private ICurrentUser CurrentUser
		{
			get { return MelvidexContainer.Resolve<ICurrentUser>(); }
		}

		/// <summary>
		/// A property, not a field, despite its leading underscore; like the others it resolves
		/// anew on each use.
		/// </summary>
		private INavigationService _navigationService
		{
			get { return MelvidexContainer.Resolve<INavigationService>(); }
		}

		private IUrlService UrlService
		{
			get { return MelvidexContainer.Resolve<IUrlService>(); }
		}


		#endregion resolved services

		/// <summary>
		/// Bootstrap runs in the constructor, before OnCreate, so the registrations exist before
		/// Forms.Init, App construction and the service properties resolve anything.
		/// </summary>
		public MainActivity()
		{
			Bootstrap();
		}

		/// <summary>
		/// Configure takes a registration callback and a message callback; the second sends the
		/// container's own diagnostic messages to logcat.
		/// </summary>
		void Bootstrap()
		{
			if (_bootstrapped)
			{
				return;
			}
			_bootstrapped = true;
			global::Android.Util.Log.Debug("MELVIDEX", "Bootstrap() Start");
			Container.Configure(
				c=>
                    {
                        global::Android.Util.Log.Debug("MELVIDEX", "Container.Configure() Start");
                        c.Register<ISecureStorage, SecureStorage>();
                        c.Register<ISQLite, SQLite_Android>();
                        c.Register<ILogService, LogService>();
                        // Registers this activity instance rather than a type, so anything
                        // resolving ICameraService receives this object and calls TakePicture,
                        // CanTakePicture and the proximity members below.
                        c.Register<ICameraService>(this);
                        c.Register<IPlatformUpdateService, PlatformUpdateService>();
                        c.Register<IWebRTCPlatformService, WebRTCPlatformService>();
                        c.Register<IConnectionManager, ConnectionManager>();
                        c.Register<IPlatformDialogService, PlatformDialogService>();
                        c.Register<IAudioPlatformService, AudioPlatformService>();
                        c.Register<IPlatformLogService, AndroidLogService>();
                        c.Register<IImageLoaderService, ImageLoaderService>();
                        c.Register<IFontManager, FontManager>();
                        global::Android.Util.Log.Debug("MELVIDEX", "Container.Configure() End");
						
					},
				message => 
                    {
						global::Android.Util.Log.Debug("MELVIDEX", message);
					});

			global::Android.Util.Log.Debug("MELVIDEX", "Bootstrap() End");
		}

		/// <summary>
		/// Subscribed in StartApp; on each user initialization it records the login with the device
		/// name and schedules another Firebase token lookup so the token is published for the
		/// signed-in user.
		/// </summary>
		void HandleUserInitializedEvent(ICurrentUser currentUser)
		{
			Logger?.Track("Logged In with Android Device", new Dictionary<string, string>
			{
				{"Device", CurrentUser.Device.Name}
			});
			RegisterDeviceWithGoogleCloudMessaging();
		}

		protected override void OnCreate(Bundle bundle)
		{
			// Order matters here: Forms.Init must precede both the container lookup for
			// MediaUrlResolver and creating App, and App's events are attached only after
			// LoadApplication.
			base.OnCreate(bundle);

			Iconize.With(new FontAwesomeModule());

			Forms.Init(this, bundle);
		    MediaUrlResolver.Container = DependencyService.Get<IContainer>();

            // Copies every Forms view's StyleId into the native ContentDescription, so native
            // tooling can find elements by that id; views without a StyleId are left unchanged.
            Forms.ViewInitialized += (sender, e) => {
				if (!string.IsNullOrWhiteSpace(e.View.StyleId))
				{
					e.NativeView.ContentDescription = e.View.StyleId;
				}
			};

            var app = new App();

			LoadApplication(app);

		    app.ShowOrgPage += App_ShowOrgPage;
            app.ShowNoInternetPage += App_ShowNoInternetPage;
			app.ShowMelvidexServerDownPage += App_ShowMelvidexServerDownPage;

			// Created once here; StartApp and OnResume enable it, OnPause and OnStop disable it,
			// and Dispose releases it.
			_orientationListener = new MelvidexOrientationListener(this);

			var packageInfo = ApplicationContext.PackageManager.GetPackageInfo(ApplicationContext.PackageName, 0);
			var softwareVersionString = packageInfo?.VersionCode != null ? $"{packageInfo?.VersionName}.{packageInfo?.VersionCode}" : $"{packageInfo?.VersionName}";

            try
            {
                // System.Version accepts two to four numeric parts, so a four-part VersionName
                // plus the code (five parts) or a non-numeric name throws and falls back to
                // 0.0.0.0.
                CurrentUser.SoftwareVersion = new Version(softwareVersionString);
            }
            catch
            {
                CurrentUser.SoftwareVersion = new Version(0, 0, 0, 0);
            }

			Logger?.Track("Got Software Version", new Dictionary<string, string>
			{
                { "Software Version", CurrentUser.SoftwareVersion.ToString() },
                {"Software URL", UrlService.AuthenticationApiUrl }
			});

			// Runs after SoftwareVersion is set because InitializeLogging reports that version to
			// analytics.
			InitializeLogging();

			// If this app was started with a notification intent, handle it accordingly
			HandleNotificationIntent(Intent);

			// Initialize the Google FCM SDK.
			Firebase.FirebaseApp.InitializeApp(this);
			// The token read runs on the thread pool, after InitializeApp has set up Firebase for
			// this context.
			Task.Run(() =>
			{
				SetFirebaseToken();
			});

			// Runtime permission prompts exist from API 23 (M); only permissions currently denied
			// are collected, and no request is made when none are.
			if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
			{
				var permissions = new List<string>();

				if (CheckSelfPermission(Manifest.Permission.Camera) == Permission.Denied)
				{
					permissions.Add(Manifest.Permission.Camera);
				}
				if (CheckSelfPermission(Manifest.Permission.RecordAudio) == Permission.Denied)
				{
					permissions.Add(Manifest.Permission.RecordAudio);
				}

				if (permissions.Count > 0)
				{
					// The same id that OnRequestPermissionsResult checks for.
					const int requestId = 1;
					RequestPermissions(permissions.ToArray(), requestId);
				}
			}

            try
            {
                //start audio service
                var audioServiceDependency = DependencyService.Get<IAudioPlatformService>();
                // The resolved service is cast to the concrete AudioPlatformService to get its
                // Class for the service intent; a failed cast or start is caught and only logged.
                this.StartService(new Intent(this.ApplicationContext, ((AudioPlatformService)audioServiceDependency).Class));
            }
            catch (Exception)
            {
                this.Logger.LogInfo("audioService is not starting in background.");
            }
        }

        public override void OnActionModeStarted(ActionMode mode)
        {
            // When the root of the navigation stack is PreferencesPage, the action mode's menu
            // items are cleared before base handling; for any other root the base handler is not
            // invoked.
            if (_navigationService.NavigationStack.Count > 0 && _navigationService.NavigationStack[0] is PreferencesPage)
            {
                mode.Menu.Clear();

                base.OnActionModeStarted(mode);
            }
        }

        /// <summary>
        /// Pairs the device's ANDROID_ID with the current FCM token and publishes
        /// FoundDeviceTokenEvent only when a token is already available and the publisher resolves;
        /// otherwise nothing is sent until a later call.
        /// </summary>
        async void SetFirebaseToken()
		{
            var uniqueId = Settings.Secure.GetString(global::Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);
            var deviceToken = FirebaseInstanceId.Instance.Token;
			if (!string.IsNullOrEmpty(deviceToken) && EventPublisher != null)
			{
				var tokenDetail = new DeviceTokenDetail
                {
                    DeviceToken = deviceToken,
                    UniqueDeviceId = uniqueId
                };
				EventPublisher.Publish<FoundDeviceTokenEvent, DeviceTokenDetail>(tokenDetail);
			}
		}

		void InitializeLogging()
		{
			// The version is set before Init so the session started next is tagged with it.
			AnalyticsApi.SetAppVersion(CurrentUser.SoftwareVersion.ToString());
			AnalyticsApi.Init(this, ApplicationSettings.FlurryAndroidApiKey);
			AnalyticsApi.StartSession(this);
			AnalyticsApi.SetSessionContinueTimeout(10);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
			if (requestCode == 1 && grantResults.Length > 0)
			{
				var cameraPermission = grantResults[0];
			}
		}

		/// <summary>
		/// The timer handlers start the async check and do not wait for the returned Task.
		/// </summary>
		void CheckReachableElasped(System.Object sender, ElapsedEventArgs e)
		{
			CheckReachableElaspedAsync();
		}

        void CheckSignalRConnection(System.Object sender, ElapsedEventArgs e)
        {
            CheckSignalRConnectionAsync();
        }

        /// <summary>
        /// Stopping before the await and restarting after means the next refresh is scheduled 5
        /// seconds after this one finishes, so refreshes never overlap.
        /// </summary>
        async Task CheckSignalRConnectionAsync()
        {
            _signalRConnectionTimer.Stop();
            await ((App)Xamarin.Forms.Application.Current).RefreshSignalRConnection();
            _signalRConnectionTimer.Start();
        }

		/// <summary>
		/// Leaves the timer running but does nothing on BlankPage or OrgPage. On a failure page it
		/// probes the matching endpoint and either recovers on the main thread or restarts the
		/// timer. On any other page it checks the server and, if that fails, checks Google to tell
		/// "server down" (Google reachable) from "no internet" (Google also failing).
		/// </summary>
		async Task CheckReachableElaspedAsync()
		{
            if (_navigationService.IsCurrentPage<BlankPage>() || _navigationService.IsCurrentPage<OrgPage>())
                return;

			//Don't let the next task fire until this one is done
			_isMelvidexServerReachableTimer.Stop();

			//If we are on either of the fail screens then we are expected to fail, no need to log
			//Let's do a quick google check instead...  We dont care to log in any of these situations, we just want to check
			if (_navigationService.IsCurrentPage<NoInternetPage>())
			{
                var googleExceptionWhileInNoInternetPageMode = await Melvidex.Mobile.Services.ReachabilityService.HeartbeatGoogle();
                // The heartbeat methods return null on success and the exception on failure.
                if (googleExceptionWhileInNoInternetPageMode == null)
				{
					//Everything is probably fine, since we are in internet down mode, I am just going to navigate somewhere else for simplicity
					Device.BeginInvokeOnMainThread(() => ReHydrateAfterNoInternet());
				}
				else
				{
                    Logger.LogNetworkIssue(false, googleExceptionWhileInNoInternetPageMode);
					_isMelvidexServerReachableTimer.Start();
				}
				return;
			}
			if (_navigationService.IsCurrentPage<MelvidexServerDownPage>())
			{
                var melvidexExceptionWhileInMelvidexDownPageMode = await Melvidex.Mobile.Services.ReachabilityService.HeartbeatMelvidex(UrlService);
                if (melvidexExceptionWhileInMelvidexDownPageMode == null)
				{
					//Everything is probably fine, since we are in melvidex down mode, I am just going to navigate somewhere else for simplicity
					Device.BeginInvokeOnMainThread(() => ReHydrateAfterNoInternet());
				}
				else
				{
                    Logger.LogNetworkIssue(true, melvidexExceptionWhileInMelvidexDownPageMode);
					_isMelvidexServerReachableTimer.Start();
                }
                return;
			}

            // Normal-page check: a null result just restarts the timer for the next 15-second
            // poll.
            var httpException = await Melvidex.Mobile.Services.ReachabilityService.HeartbeatMelvidex(UrlService);
			if (httpException != null)
			{
                // Google serves as a control target: if it answers, the fault is on the server
                // side.
                var googleHeartbeatException = await Melvidex.Mobile.Services.ReachabilityService.HeartbeatGoogle();
                if (googleHeartbeatException == null)
				{
                    // The first argument is true when the server, not the general connection, is
                    // at fault.
                    Logger.LogNetworkIssue(true, httpException);
					// The timer stays stopped here; ShowNoConnectionPage restarts it at the
					// shorter interval.
					ShowNoConnectionPage(false);
				}
				else
				{
                    Logger.LogNetworkIssue(false, googleHeartbeatException);
					ShowNoConnectionPage(true);
				}
			}
			else
			{
				_isMelvidexServerReachableTimer.Start();
			}
		}

		#region // app.ShowOrgPage
		void App_ShowOrgPage(object sender, EventArgs e)
		{
			// Page changes must happen on the UI thread, while App may raise this event from
			// another thread.
			Device.BeginInvokeOnMainThread(() => _navigationService.ShowOrgPage());
		}
		#endregion

		#region // app.ShowNoInternetPage
		void App_ShowNoInternetPage(object sender, EventArgs e)
		{
			ShowNoConnectionPage(true);
		}
		#endregion

		#region // app.ShowMelvidexServerDownPage
		void App_ShowMelvidexServerDownPage(object sender, EventArgs e)
		{
			ShowNoConnectionPage(false);
		}
		#endregion

		/// <summary>
		/// Stops SignalR refreshes and stops the conversation hub in the background without
		/// waiting. On the main thread it then shows the page for the failure type and restarts
		/// reachability polling every 1000 ms, so recovery is noticed within about a second.
		/// </summary>
		async Task ShowNoConnectionPage(bool internetDown)
		{
            _signalRConnectionTimer.Stop();
			Task.Run(() => MelvidexContainer.Resolve<IConversationHub>().Stop()); // this is async we don't care to wait
			Device.BeginInvokeOnMainThread(() =>
			{
				if (internetDown)
				{
					_navigationService.ShowNoInternetPage();
					_isMelvidexServerReachableTimer.Interval = 1000;
				}
				else
				{
					_navigationService.ShowMelvidexServerDownPage();
					_isMelvidexServerReachableTimer.Interval = 1000;
				}
				_isMelvidexServerReachableTimer.Start();
			});
		}

		async Task ReHydrateAfterNoInternet()
		{
			// With no authentication URL there is nothing to reconnect to; it returns without
			// restarting either timer.
			if (string.IsNullOrEmpty(UrlService.AuthenticationApiUrl))
			{
				return;
			}
			// Restores the session and SignalR, navigates as at startup, then returns the poll to
			// 15000 ms and resumes both timers.
			var result = await ((App)Xamarin.Forms.Application.Current).TryHydrateAndConnectSignalR();
			var hasDevicePasscode = DetectIfPasscodeIsSet();
			await ((App)Xamarin.Forms.Application.Current).NavigateAfterHydrate(result, hasDevicePasscode);

			_isMelvidexServerReachableTimer.Interval = 15000;
			_isMelvidexServerReachableTimer.Start();
			_signalRConnectionTimer.Start();
		}

		// This method will detect if the device has a PIN/pattern set in System Settings 
		bool DetectIfPasscodeIsSet()
		{
			try
            {
                // KeyguardManager.IsKeyguardSecure is used only from API 16 (JellyBean); older
                // versions and any exception report no passcode.
                if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)BuildVersionCodes.JellyBean)
                {
                    var myKeyguardManager = (global::Android.App.KeyguardManager)GetSystemService(global::Android.Content.Context.KeyguardService);
                    return myKeyguardManager.IsKeyguardSecure;
                }
                return false;
            }
			catch (Exception ex)
			{
				Logger.LogWarning($"Error detecting device passcode. {ex}");
                return false;
			}
		}

		protected override async void OnStart()
		{
			//Android 5.0 (Lollipop - API 21) introduced the interactive state. Fragment and activity called are called while both app and the service are killed when the screen (phone) is locked. This is a smart battery/memory optimization. 
			//As a result, this gets called the next time the app is opened, right after OnCreate() is called.
			_startedCount++;
			base.OnStart();
			await StartApp();
			this.Logger.LogInfo("OnStart() called, App is active.");		
		}

		/// <summary>
		/// Hydrates first, then attaches the timer handlers and the user subscription, navigates,
		/// and only after navigation starts both timers and the proximity listener.
		/// </summary>
		private async Task StartApp()
		{
            this.Logger.LogInfo($"StartApp...");

            var hydrateResponse = await ((App)Xamarin.Forms.Application.Current).TryHydrateAndConnectSignalR();

            // Detaching before attaching keeps exactly one handler per timer even when OnStart
            // runs again without a Dispose in between.
            _isMelvidexServerReachableTimer.Elapsed -= CheckReachableElasped;
            _isMelvidexServerReachableTimer.Elapsed += CheckReachableElasped;

            _signalRConnectionTimer.Elapsed -= CheckSignalRConnection;
            _signalRConnectionTimer.Elapsed += CheckSignalRConnection;

			EventSubscriber.SubscribesTo<UserInitializedEvent, ICurrentUser>(
				this,
				HandleUserInitializedEvent);

			_orientationListener.Enable();

			var hasDevicePasscode = DetectIfPasscodeIsSet();
			await ((App)Xamarin.Forms.Application.Current).NavigateAfterHydrate(hydrateResponse, hasDevicePasscode);
			_isMelvidexServerReachableTimer.Start();
            _signalRConnectionTimer.Start();

			var sensMgr = (SensorManager)GetSystemService(Context.SensorService);
			var proxSensor = sensMgr.GetDefaultSensor(SensorType.Proximity);
			// Fastest delay delivers proximity changes as quickly as the sensor allows; OnStop and
			// Dispose unregister it.
			sensMgr.RegisterListener(this, proxSensor, SensorDelay.Fastest);
		}

		/// <summary>
		/// Mirrors StartApp: stops and detaches both timers, stops the hub, drops event
		/// subscriptions, clears modals and shows the blank page, then releases the sensor,
		/// orientation listener and keep-screen-on flag.
		/// </summary>
		protected override void OnStop()
		{
			//Android 5.0 (Lollipop - API 21) introduced the interactive state. Fragment and activity called are called while both app and the service are killed when locked. This is smart battery/memory optimization. 
			//As a result, these are not called when the screen (phone) is locked.
			_startedCount--;
			base.OnStop();

            if (_isMelvidexServerReachableTimer != null)
            {
                _isMelvidexServerReachableTimer.Stop();
                _isMelvidexServerReachableTimer.Elapsed -= CheckReachableElasped;
            }

            if (_signalRConnectionTimer != null)
            {
                _signalRConnectionTimer.Stop();
                _signalRConnectionTimer.Elapsed -= CheckSignalRConnection;
            }

            MelvidexContainer.Resolve<IConversationHub>().Stop();
			EventSubscriber.Unsubscribe(this);
            _navigationService.BackgroundingApp();
			_navigationService.PopAllModals();
			// While BlankPage is current, CheckReachableElaspedAsync returns immediately, so no
			// failure page can replace it.
			_navigationService.ShowBlankPage();

			var sensMgr = (SensorManager)GetSystemService(Context.SensorService);
			sensMgr.UnregisterListener(this);
			_orientationListener.Disable();
			KeepScreenOnDisabled();
		}

		/// <summary>
		/// Each extra is removed once read so a re-delivered intent does not navigate again.
		/// Enum.Parse and Guid.Parse expect the extras to hold valid names and GUIDs and throw
		/// otherwise.
		/// </summary>
		void HandleNotificationIntent(Intent intent)
		{
			// Click on notification
			string notificationType = intent.GetStringExtra("notificationType");

			if (string.IsNullOrWhiteSpace(notificationType))
				return;

			// Stop the extras from hanging around and getting used to navigate again
			intent.RemoveExtra("notificationType");

			var type = (NotificationType)Enum.Parse(typeof(NotificationType), notificationType);
			var currentUser = MelvidexContainer.Resolve<ICurrentUser>();
			Logger.LogInfo("HandleNotificationIntent() notificationType from GetStringExtra(): " + type);

			switch (type)
			{
				case NotificationType.PatientConversation:
				case NotificationType.DirectConversation:
				case NotificationType.GroupConversation:
				case NotificationType.CareTeamConversation:
				case NotificationType.AddUserNotification:
					var conversationId = Guid.Parse(intent.GetStringExtra("conversationId"));
					intent.RemoveExtra("conversationId");
					var messageType =
						(MessageType) Enum.Parse(typeof (MessageType), intent.GetStringExtra("messageType"));
					intent.RemoveExtra("messageType");
					Logger.LogInfo("HandleNotificationIntent() ConversationId from GetStringExtra(): {" + conversationId +
					               "}");
					Logger.LogInfo("HandleNotificationIntent() priority from GetStringExtra(): " + messageType);

					// When the main navigation page is up, it navigates at once: reset to the
					// message list, then push the conversation page that fits the type. Otherwise
					// the id and message type are stored on the current user for later use.
					if (_navigationService.IsCurrentPage<PageNavigationPage>())
					{
						_navigationService.SetRootToMessageListPage();
						if (type == NotificationType.PatientConversation || type == NotificationType.AddUserNotification)
						{
							_navigationService.PushPatientConversationPage(conversationId);
						}
						else if (type == NotificationType.DirectConversation)
						{
							_navigationService.PushDirectMessageConversationPage(conversationId);
						}
						else
						{
							_navigationService.PushMessageAnyoneConversationPage(conversationId);
						}
					}
					else
					{
						currentUser.ConversationIdFromPushNotification = conversationId;
						currentUser.MessageTypeFromPushNotification = messageType;
					}
					break;
				case NotificationType.Alert:
					// Alerts reuse the conversation slot on the current user, marked
					// HighImportance, when they cannot be shown at once.
					var massNotificationId = Guid.Parse(intent.GetStringExtra("massNotificationId"));
					intent.RemoveExtra("massNotificationId");
					Logger.LogInfo("HandleNotificationIntent() massNotificationId from GetStringExtra(): {" +
					               massNotificationId + "}");

					if (_navigationService.IsCurrentPage<PageNavigationPage>())
					{
						_navigationService.PushAlertDetailPage(massNotificationId);
					}
					else
					{
						currentUser.ConversationIdFromPushNotification = massNotificationId;
						currentUser.MessageTypeFromPushNotification = MessageType.HighImportance;
					}
					break;
				case NotificationType.Call:
					var callerId = Guid.Parse(intent.GetStringExtra("callerId"));
					intent.RemoveExtra("callerId");
					var callerName = intent.GetStringExtra("callerName");
					intent.RemoveExtra("callerName");
					// bool.Parse accepts only "True" or "False" (any case); video is the inverse
					// of voiceOnly when building UserInCall.
					var voiceOnly = bool.Parse(intent.GetStringExtra("voiceOnly"));
					intent.RemoveExtra("voiceOnly");
					var connectionId = intent.GetStringExtra("connectionId");
					intent.RemoveExtra("connectionId");
					Logger.LogInfo("HandleNotificationIntent() callerId from GetStringExtra(): {" + callerId + "}");
					Logger.LogInfo("HandleNotificationIntent() callerName from GetStringExtra(): {" + callerName + "}");
					Logger.LogInfo("HandleNotificationIntent() voiceOnly from GetStringExtra(): {" + voiceOnly + "}");
					Logger.LogInfo("HandleNotificationIntent() connectionId from GetStringExtra(): {" + connectionId + "}");

					var userCall = new UserInCall(callerId, connectionId, callerName, true, !voiceOnly);

					// Set for every call notification, whether or not the incoming-call page is
					// shown.
					currentUser.IsCallComingFromPushNotification = true;

					if (!_navigationService.IsCurrentPage<LoginPage>())
					{
						try
						{
							// Away from the login page, the incoming-call page is shown only while
							// the view model still reports the call as ringing; any exception
							// while showing it is swallowed.
							if (WebRTCCallViewModel.IsCallIncomingStillInProgress)
							{
								_navigationService.ShowWebRTCCallIncoming(userCall, voiceOnly);
							}
						}
						catch { }
					}
					else if (UrlService.MessagingApiVersion < 3)
					{
						// On the login page with messaging API version below 3, the call is stored
						// on the current user instead of being shown.
						currentUser.UserCallFromPushNotification = userCall;
						currentUser.VoiceOnlyFromPushNotification = voiceOnly;
					}
					break;
			}
		}

		/// <summary>
		/// An already running activity receives later notification taps here and handles them like
		/// the launch intent.
		/// </summary>
		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			HandleNotificationIntent(intent);
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Clears any keep-screen-on flag left from earlier use each time the activity returns
			// to the foreground.
			KeepScreenOnDisabled();
			_orientationListener.Enable();

			var pushReceiverIntentFilter = new IntentFilter("welnera.melvidex.messaging.android.GOT_PUSH");
			pushReceiverIntentFilter.Priority = 2;
		}

        public void KeepScreenOnEnabled()
		{
			// The flag keeps the display on only while this window is visible; OnResume, OnPause
			// and OnStop all clear it.
			this.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
		}

        public void KeepScreenOnDisabled()
		{
			this.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
		}

		protected override void OnPause()
		{
			base.OnPause();

			// Releases the camera so other apps can use it while this activity is paused.
			CameraPreview.ReleaseCamera();
			KeyboardService.StaticHideKeyboard();
			_orientationListener.Disable();
			KeepScreenOnDisabled();
		}

		/// <summary>
		/// On disposal it detaches App's network-page events, releases the sensor and orientation
		/// listener, and disposes both timers, setting fields to null so the null checks in OnStop
		/// tolerate a later call.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				var app = (App)Xamarin.Forms.Application.Current;
                app.ShowNoInternetPage -= App_ShowNoInternetPage;
				app.ShowMelvidexServerDownPage -= App_ShowMelvidexServerDownPage;

				var sensMgr = (SensorManager)GetSystemService(Context.SensorService);
				sensMgr.UnregisterListener(this);
				if(_orientationListener != null)
				{
					_orientationListener.Disable();
					_orientationListener.Dispose();
					_orientationListener = null;					
				}
               
                if (_signalRConnectionTimer != null)
                {
                    _signalRConnectionTimer.Stop();
                    _signalRConnectionTimer.Elapsed -= CheckSignalRConnection;
                    _signalRConnectionTimer.Dispose();
                    _signalRConnectionTimer = null;
                }

                if (_isMelvidexServerReachableTimer != null)
                {
                    _isMelvidexServerReachableTimer.Stop();
                    _isMelvidexServerReachableTimer.Elapsed -= CheckReachableElasped;

					_isMelvidexServerReachableTimer.Dispose();
					_isMelvidexServerReachableTimer = null;
				}
			}
			base.Dispose(disposing);
		}

		public void OnSensorChanged(SensorEvent e)
		{
			if (e.Sensor.Type == SensorType.Proximity)
			{
				if (e.Values.Count > 0) {
					// A reading below the sensor's maximum range counts as near: with MaximumRange
					// 5, a value of 0 is near and 5 is far.
					bool isNear = e.Values [0] < e.Sensor.MaximumRange;
					ProximitySensorState = isNear;
					InvokeProximitySensorValueChanged (isNear);
				}
			}
		}

		public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
		{
		}

		#region Device Orientation
		public int DeviceOrientationDegrees { get; set; }
		#endregion

		#region Proximity Sensor
		public bool ProximitySensorState { get; set; }
		public event EventHandler<ProximitySensorValueChangedEventArgs> ProximitySensorValueChanged;

		/// <summary>
		/// Raises the event only when a handler is attached, passing the new near or far state.
		/// </summary>
		private void InvokeProximitySensorValueChanged (bool state)
		{
			if (ProximitySensorValueChanged != null) {
				ProximitySensorValueChanged (this, new ProximitySensorValueChangedEventArgs (state));
			}
		}

		#endregion

		/// <summary>
		/// Only scheduling and logging are inside the try; the token lookup runs on the thread
		/// pool, so its own errors are not caught here.
		/// </summary>
		private void RegisterDeviceWithGoogleCloudMessaging()
		{
			try
			{
				//Run this task in background thread to get a new token
				Task.Run(() =>
				{
					SetFirebaseToken();
				});

				Logger.LogInfo("Registering this device with FCM.");
				Logger.LogDebug($"Google Project Number is {ApplicationSettings.GoogleProjectNumber}");
			}
			catch(Exception ex)
			{
				Logger.LogWarning($"Error registering this Android device with GCM. {ex}");
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Routes the action bar Home (up) button through the same back handling as the
			// hardware key.
			if (item.ItemId == global::Android.Resource.Id.Home)
			{
				OnBackPressed();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		public event EventHandler<EventArgs> MelvidexBackPressed;

		/// <summary>
		/// Back is ignored while a modal is shown; otherwise the navigation service handles it and
		/// MelvidexBackPressed subscribers are told. base.OnBackPressed is never called, so the
		/// back key does not finish the activity here.
		/// </summary>
		public override void OnBackPressed()
		{
			if (_navigationService.IsModalPresent)
				return;

			this._navigationService.BackButtonPressed();
			this.MelvidexBackPressed?.Invoke(this, EventArgs.Empty);
		}

		public void TakePicture(Guid conversationId)
		{
			if (_takingPicture)
			{
				return;
			}

			// Set before pushing the page so a second tap during the push is ignored.
			_takingPicture = true;

			try
			{
				var app = (App)Xamarin.Forms.Application.Current;
				// The callback receives null when no picture is returned; the event is published
				// only for real bytes, and the guard is cleared either way.
				_navigationService.PushCameraPage((imageBytes) =>
				{
					if (imageBytes != null)
					{
						EventPublisher.Publish<PictureTakenEvent, PictureTakenResult>(
							new PictureTakenResult
							{
								Picture = imageBytes,
								ConversationId = conversationId
							});
					}
					_takingPicture = false;
				});
			}
			catch
			{
				_takingPicture = false;
			}
		}

		public bool RequestPermissionIfNeeded(Guid conversationId)
		{
			return false;
		}

		public bool HasCameraPermission()
		{
			return true;
		}

		public bool CanTakePicture()
		{
			var packageManager = ApplicationContext.PackageManager;
			// FeatureCamera reports whether the device has a back-facing camera.
			return packageManager.HasSystemFeature(PackageManager.FeatureCamera);
		}

		public bool ShouldControlMediaVolume { get; set; }

	    public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
	    {
            // When media volume control is on, the volume keys adjust the music stream with the
            // system volume UI and consume the event, while other keys go to base. Otherwise the
            // hardware volume keys are pointed at the ringer stream and every key goes to base.
            if (ShouldControlMediaVolume)
			{
				var audio = (AudioManager)GetSystemService(Context.AudioService);

	            switch (keyCode)
	            {
                    case Keycode.VolumeDown:
						audio.AdjustStreamVolume(Stream.Music, Adjust.Lower, VolumeNotificationFlags.ShowUi);
						return true;
                    case Keycode.VolumeUp:
						audio.AdjustStreamVolume(Stream.Music, Adjust.Raise, VolumeNotificationFlags.ShowUi);
						return true;
	            }
            }
            else
            {
    			VolumeControlStream = global::Android.Media.Stream.Ring;
            }
            return base.OnKeyDown(keyCode, e);
	    }

	}
}
