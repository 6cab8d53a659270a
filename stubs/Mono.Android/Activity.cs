// Stand-in for Android.App (activities, services, the application, notifications, dialogs) and the device that runs them.
// DeviceHost is the device side: it launches the MainLauncher activity and pumps activity/service lifecycles.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	/// <summary>
	/// Every property on these attributes only stores its value, and among them the shown code
	/// reads only MainLauncher and NoHistory; Android turns these attributes into manifest entries
	/// at build time.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public string Label { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public bool ExcludeFromRecents { get; set; }
		public LaunchMode LaunchMode { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
		public string Permission { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string [] actions) { Actions = actions; }
		public string [] Actions { get; }
		public int Priority { get; set; }
	}


	public class Application : ContextWrapper
	{
		internal static Application current;
		public Application () { }
		protected Application (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		/// <summary>
		/// This makes a plain Application on first use, and OnCreate is never run on it, unlike
		/// Android, which creates the app's declared application class and calls its OnCreate
		/// before any activity or service.
		/// </summary>
		public static Context Context => current ??= new Application ();
		public virtual void OnCreate () { }
	}

	public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }
	[Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

	public abstract class Service : ContextWrapper
	{
		protected Service () { }
		protected Service (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public virtual void OnCreate () { }
		public virtual StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
		public abstract IBinder OnBind (Intent intent);
		public virtual void OnDestroy () { }
	}

	public abstract class IntentService : Service
	{
		protected IntentService () { }
		protected IntentService (string name) { }
		protected abstract void OnHandleIntent (Intent intent);
		public override IBinder OnBind (Intent intent) => null;
		/// <summary>
		/// OnHandleIntent runs at once on the calling thread, and the service is never stopped
		/// afterwards, unlike Android, which queues each intent to a worker thread and stops the
		/// service after the last one.
		/// </summary>
		public override StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId)
		{
			OnHandleIntent (intent);
			return StartCommandResult.NotSticky;
		}
	}

	[Flags] public enum SoftInput { AdjustResize = 16, AdjustPan = 32, StateHidden = 2, StateAlwaysHidden = 3 }

	public class Activity : ContextThemeWrapper
	{
		internal ActivityState State;
		Intent intent;
		Window window;

		public Activity () { }
		protected Activity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual Intent Intent { get => intent; set => intent = value; }
		public virtual Window Window => window ??= new Window (this);
		public override Context ApplicationContext => Application.Context;
		public virtual bool IsFinishing { get; private set; }
		public Android.Media.Stream VolumeControlStream { get; set; }
		public virtual LayoutInflater LayoutInflater => new LayoutInflater (this);
		public virtual View CurrentFocus => Window.DecorView.FindFocus ();
		public FragmentManager FragmentManager => new FragmentManager ();
		/// <summary>
		/// This is always null, unlike Android, where it is the window's action bar whenever the
		/// theme provides one.
		/// </summary>
		public ActionBar ActionBar => null;

		protected virtual void OnCreate (Bundle savedInstanceState) => State = ActivityState.Created;
		protected virtual void OnStart () => State = ActivityState.Started;
		protected virtual void OnResume () => State = ActivityState.Resumed;
		protected virtual void OnPostCreate (Bundle savedInstanceState) { }
		protected virtual void OnPause () => State = ActivityState.Paused;
		protected virtual void OnStop () => State = ActivityState.Stopped;
		protected virtual void OnRestart () { }
		protected virtual void OnDestroy () => State = ActivityState.Destroyed;
		protected virtual void OnNewIntent (Intent intent) { }
		protected virtual void OnSaveInstanceState (Bundle outState) { }
		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		public virtual void OnBackPressed () => Finish ();
		public virtual void OnActionModeStarted (ActionMode mode) { }
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;
		public virtual bool OnKeyDown (Keycode keyCode, KeyEvent e) => false;
		public virtual bool DispatchTouchEvent (MotionEvent ev) => Window.DecorView.DispatchTouchEvent (ev);
		public virtual void OnRequestPermissionsResult (int requestCode, string [] permissions, Permission [] grantResults) { }

		public virtual void SetContentView (View view) => Window.SetContentView (view);
		public virtual void SetContentView (int layoutResId) => Window.SetContentView (LayoutInflater.Inflate (layoutResId, null));
		public virtual T FindViewById<T> (int id) where T : View => Window.DecorView.FindViewById<T> (id);
		public virtual View FindViewById (int id) => Window.DecorView.FindViewById (id);
		public void RunOnUiThread (Action action) => DeviceHost.RunOnMainThread (action);
		public virtual void Finish () { IsFinishing = true; DeviceHost.Finish (this); }
		public void RequestPermissions (string [] permissions, int requestCode) => DeviceHost.RequestPermissions (this, permissions, requestCode);

		internal void PerformCreate (Bundle b) => OnCreate (b);
		internal void PerformStart () => OnStart ();
		internal void PerformRestart () => OnRestart ();
		internal void PerformResume () => OnResume ();
		internal void PerformPause () => OnPause ();
		internal void PerformStop () => OnStop ();
		internal void PerformDestroy () => OnDestroy ();
		internal void PerformNewIntent (Intent i) => OnNewIntent (i);
		internal void PerformBack () => OnBackPressed ();
	}

	internal enum ActivityState { None, Created, Started, Resumed, Paused, Stopped, Destroyed }

	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

	public class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper () { }
		protected ContextThemeWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public class ActionBar : Java.Lang.Object { }
	public class FragmentManager : Java.Lang.Object { }

	public class KeyguardManager : Java.Lang.Object
	{
		public bool IsKeyguardSecure => DeviceHost.HasDeviceLock;
	}

	[Flags] public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

	public sealed class PendingIntent : Java.Lang.Object
	{
		PendingIntent (Context context, Intent intent, bool service) { Context = context; Intent = intent; IsService = service; }
		internal Context Context { get; }
		internal Intent Intent { get; }
		internal bool IsService { get; }
		/// <summary>
		/// The request code and the flags are ignored here, so two pending intents are never
		/// matched, updated or cancelled against each other as they are on Android.
		/// </summary>
		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent (context, intent, false);
		public static PendingIntent GetService (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent (context, intent, true);
		// What the device does when the user taps the notification.
		public void Send ()
		{
			if (IsService) Context.StartService (Intent);
			else Context.StartActivity (Intent);
		}
	}

	[Flags] public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }
	public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

	public class Notification : Java.Lang.Object
	{
		public string ChannelId { get; internal set; }
		public string ContentTitle { get; internal set; }
		public string ContentText { get; internal set; }
		public PendingIntent ContentIntent { get; internal set; }
		public Android.Net.Uri Sound { get; internal set; }
		public NotificationDefaults Defaults { get; set; }
		public bool AutoCancel { get; internal set; }

		public abstract class Style : Java.Lang.Object { }

		public class BigTextStyle : Style
		{
			public string Text { get; private set; }
			public BigTextStyle BigText (string text) { Text = text; return this; }
		}

		public class Builder : Java.Lang.Object
		{
			readonly Notification n = new Notification ();
			public Builder (Context context) { }
			public Builder (Context context, string channelId) { n.ChannelId = channelId; }
			public Builder SetContentTitle (string title) { n.ContentTitle = title; return this; }
			public Builder SetContentText (string text) { n.ContentText = text; return this; }
			/// <summary>
			/// SetSmallIcon, SetLargeIcon, SetPriority, SetColor, SetLights, SetStyle and
			/// SetVibrate keep nothing, so a notification posted without a small icon is accepted
			/// here, whereas Android rejects it.
			/// </summary>
			public Builder SetSmallIcon (int icon) => this;
			public Builder SetLargeIcon (Android.Graphics.Bitmap icon) => this;
			public Builder SetAutoCancel (bool autoCancel) { n.AutoCancel = autoCancel; return this; }
			public Builder SetContentIntent (PendingIntent intent) { n.ContentIntent = intent; return this; }
			public Builder SetSound (Android.Net.Uri sound) { n.Sound = sound; return this; }
			public Builder SetSound (Android.Net.Uri sound, Android.Media.Stream streamType) { n.Sound = sound; return this; }
			public Builder SetDefaults (NotificationDefaults defaults) { n.Defaults = defaults; return this; }
			public Builder SetPriority (int priority) => this;
			public Builder SetColor (int argb) => this;
			public Builder SetLights (int argb, int onMs, int offMs) => this;
			public Builder SetStyle (Style style) => this;
			public Builder SetVibrate (long [] pattern) => this;
			public Builder SetChannelId (string channelId) { n.ChannelId = channelId; return this; }
			/// <summary>
			/// Every call returns the same instance, so a later setter call also changes
			/// notifications built earlier; Android builds a new Notification each time.
			/// </summary>
			public Notification Build () => n;
		}
	}

	public class NotificationChannel : Java.Lang.Object
	{
		public NotificationChannel (string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
		public string Id { get; }
		public string Name { get; }
		public NotificationImportance Importance { get; }
		public string Description { get; set; }
		public Android.Net.Uri Sound { get; private set; }
		public void SetSound (Android.Net.Uri sound, Android.Media.AudioAttributes attributes) => Sound = sound;
		public void EnableVibration (bool vibration) { }
	}

	// The status bar: notifications are kept and shown by the device host.
	public class NotificationManager : Java.Lang.Object
	{
		readonly ConcurrentDictionary<int, Notification> active = new ConcurrentDictionary<int, Notification> ();
		// What the status bar shows now (the device host reads it; a tap is ContentIntent.Send ()).
		public IReadOnlyDictionary<int, Notification> Active => active;
		/// <summary>
		/// Channels are not recorded, so Notify accepts any channel id or none; on Android 8 and
		/// later, a notification whose channel was not created is dropped.
		/// </summary>
		public void CreateNotificationChannel (NotificationChannel channel) { }
		public void Notify (int id, Notification notification)
		{
			active [id] = notification;
			Android.Util.Log.Info ("Notification", $"#{id} {notification.ContentTitle}: {notification.ContentText}");
			DeviceHost.OnNotification?.Invoke (id, notification);
		}
		public void Cancel (int id) => active.TryRemove (id, out _);
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog (Context context) { Context = context; }
		public Context Context { get; }
		public bool IsShowing { get; private set; }
		public virtual void Show () { IsShowing = true; DeviceHost.ShowDialog (this); }
		public virtual void Dismiss ()
		{
			var wasShowing = IsShowing;
			IsShowing = false;
			DeviceHost.DismissDialog (this);
			if (wasShowing)
				DismissEvent?.Invoke (this, EventArgs.Empty);
		}
		public event EventHandler DismissEvent;
		public void Cancel () => Dismiss ();
		public void SetCancelable (bool flag) { }
		public void SetContentView (View view) { }
	}

	public interface IDialogInterface : IJavaObject
	{
		void Dismiss ();
		void Cancel ();
	}

	// An alert dialog: the device host shows it and presses one of its buttons.
	public class AlertDialog : Dialog
	{
		internal string Title, Message;
		internal readonly List<(string text, EventHandler<DialogClickEventArgs> handler)> Buttons = new List<(string, EventHandler<DialogClickEventArgs>)> ();
		AlertDialog (Context context) : base (context) { }

		// Presses the button with this text, as the user would: its handler runs, then the dialog is dismissed.
		public bool Press (string text)
		{
			var i = Buttons.FindIndex (b => string.Equals (b.text, text, StringComparison.OrdinalIgnoreCase));
			if (i < 0)
				return false;
			// Which comes from the order the buttons were added: the first button gets -1 and the
			// second gets -2, whichever setter added them. Android uses fixed values for the
			// positive, negative and neutral buttons.
			Buttons [i].handler?.Invoke (this, new DialogClickEventArgs (-1 - i));
			Dismiss ();
			return true;
		}

		public override string ToString () => $"[{Title}] {Message} " + string.Join (" ", Buttons.Select (b => $"<{b.text}>"));

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog d;
			public Builder (Context context) { d = new AlertDialog (context); }
			public Builder SetTitle (string title) { d.Title = title; return this; }
			public Builder SetMessage (string message) { d.Message = message; return this; }
			public Builder SetCancelable (bool cancelable) => this;
			/// <summary>
			/// A second SetPositiveButton or SetNegativeButton adds another button here, while on
			/// Android it replaces the earlier one.
			/// </summary>
			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) { d.Buttons.Add ((text, handler)); return this; }
			public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) { d.Buttons.Add ((text, handler)); return this; }
			public AlertDialog Create () => d;
			public AlertDialog Show () { d.Show (); return d; }
		}
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs (int which) { Which = which; }
		public int Which { get; }
	}

	// The device: it launches the app's activities and pumps their lifecycle, starts services, delivers broadcasts,
	// holds the app's data folder, shows notifications and dialogs. The device host program (stubs/Device) and tests drive it.
	public static class DeviceHost
	{
		static readonly List<Activity> stack = new List<Activity> ();
		static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service> ();
		static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)> ();
		static readonly Dictionary<string, Java.Lang.Object> system_services = new Dictionary<string, Java.Lang.Object> ();
		static readonly List<Dialog> dialogs = new List<Dialog> ();
		static bool foreground = true;
		static int start_id;

		public static string DataDir { get; set; } = Path.Combine (Path.GetTempPath (), "melvidex-device");
		public static string PackageName { get; set; } = "welnera.melvidex.messaging.android";
		public static string VersionName { get; set; } = "1.0";
		public static int VersionCode { get; set; } = 1;
		// Settings.Secure.ANDROID_ID: 64 random bits, made once per device (kept in its data folder) unless the host sets one.
		public static string AndroidId {
			get {
				if (android_id != null) return android_id;
				var file = Path.Combine (DataDir, "android_id");
				if (!File.Exists (file)) {
					Directory.CreateDirectory (DataDir);
					File.WriteAllText (file, Convert.ToHexString (System.Security.Cryptography.RandomNumberGenerator.GetBytes (8)).ToLowerInvariant ());
				}
				return File.ReadAllText (file);
			}
			set => android_id = value;
		}
		static string android_id;
		public static bool HasDeviceLock { get; set; } = true;
		public static bool GrantPermissions { get; set; } = true;
		public static PackageManager PackageManager { get; private set; } = NewPackageManager ();
		// Runs work on the app's main thread; the host sets it to its dispatcher (default: run at once).
		public static Action<Action> MainThread { get; set; } = a => a ();
		public static Action<int, Notification> OnNotification { get; set; }
		public static Action<string> Output { get; set; } = Console.WriteLine;

		public static IReadOnlyList<Service> Services { get { lock (services) return services.Values.ToList (); } }
		public static IReadOnlyList<Activity> Activities { get { lock (stack) return stack.ToList (); } }
		public static Activity CurrentActivity { get { lock (stack) return stack.LastOrDefault (a => a.State != ActivityState.Destroyed); } }
		public static IReadOnlyList<Dialog> Dialogs { get { lock (dialogs) return dialogs.ToList (); } }
		public static Service GetService (Type type) { lock (services) return services.TryGetValue (type, out var s) ? s : null; }

		static PackageManager NewPackageManager () => new PackageManager (new PackageInfo { PackageName = PackageName, VersionName = VersionName, VersionCode = VersionCode }, new [] { PackageManager.FeatureCamera, PackageManager.FeatureCameraFlash, PackageManager.FeatureCameraAutofocus });

		// The installed app (its manifest: activities, services, receivers, resources).
		public static Assembly App { get; private set; }

		// All the app's types, or every loaded type when no app was installed.
		public static IEnumerable<Type> AppTypes => (App != null ? new [] { App } : AppDomain.CurrentDomain.GetAssemblies ().Where (a => !a.IsDynamic))
			.SelectMany (a => { try { return a.GetTypes (); } catch (ReflectionTypeLoadException) { return new Type [0]; } });

		// Prepares a fresh device with the app installed: its data folder and package.
		public static void Install (string dataDir, Assembly app = null, string packageName = null, string versionName = null, int versionCode = 0)
		{
			DataDir = dataDir;
			App = app ?? App;
			android_id = null;
			Android.Content.Res.LayoutLoader.Reset ();
			Directory.CreateDirectory (dataDir);
			if (packageName != null) PackageName = packageName;
			if (versionName != null) VersionName = versionName;
			if (versionCode != 0) VersionCode = versionCode;
			PackageManager = NewPackageManager ();
			lock (system_services) system_services.Clear ();
			lock (stack) stack.Clear ();
			lock (services) services.Clear ();
			Application.current = null;
			foreground = true;
			Store = null;
		}

		// Launches the activity marked MainLauncher in the app's assembly, as the launcher does.
		public static Activity Launch (Assembly app, Intent intent = null)
		{
			App = app;
			var type = app.GetTypes ().First (t => t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true);
			intent ??= new Intent (Application.Context, type);
			intent.Component = new ComponentName (Application.Context, type);
			StartActivity (Application.Context, intent);
			return CurrentActivity;
		}

		// The store app: it takes market: links and shows what was asked, the app behind it until the back key.
		public static string Store { get; private set; }

		internal static void StartActivity (Context from, Intent intent)
		{
			if (intent.Component == null && intent.Data?.ToString ().StartsWith ("market:") == true) {
				Background ();
				RunOnMainThread (() => Store = intent.Data.ToString ());
				return;
			}
			// Any intent that has no component and is not a market: link throws here, while
			// Android resolves implicit intents against the filters of installed apps.
			var type = intent.Component?.Type ?? throw new ActivityNotFoundException (intent.Action);
			RunOnMainThread (() => Transition (() => {
				var top = CurrentActivity;
				var existing = Activities.LastOrDefault (a => a.GetType () == type && a.State != ActivityState.Destroyed);
				// Any of these flags reuses the newest live instance wherever it sits in the
				// stack, and nothing above it is finished. On Android, SingleTop reuses an
				// instance only if it is on top, and ClearTop finishes the activities above it.
				if (existing != null && (intent.Flags & (ActivityFlags.SingleTop | ActivityFlags.ClearTop | ActivityFlags.ReorderToFront)) != 0) {
					existing.Intent = intent;
					existing.PerformNewIntent (intent);
					return;
				}
				var activity = (Activity) Activator.CreateInstance (type);
				activity.Intent = intent;
				lock (stack) stack.Add (activity);
				activity.PerformCreate (null);
				if (activity.IsFinishing) {
					Destroy (activity);
					return;
				}
				if (top != null && top != activity)
					top.PerformPause ();
				if (foreground) {
					activity.PerformStart ();
					activity.PerformResume ();
				}
				if (top != null && top != activity) {
					top.PerformStop ();
					if (top.GetType ().GetCustomAttribute<ActivityAttribute> ()?.NoHistory == true)
						Destroy (top);
				}
			}));
		}

		static int transitions;
		static readonly Queue<Action> pending = new Queue<Action> ();

		// An activity started from a lifecycle callback starts once the running transition is over, as on Android.
		static void Transition (Action transition)
		{
			if (transitions > 0) {
				pending.Enqueue (transition);
				return;
			}
			transitions++;
			try {
				transition ();
			} finally {
				transitions--;
			}
			if (pending.Count > 0)
				Transition (pending.Dequeue ());
		}

		internal static void Finish (Activity activity)
		{
			if (activity.State == ActivityState.Created || activity.State == ActivityState.None)
				return; // finished inside OnCreate: StartActivity destroys it
			RunOnMainThread (() => {
				var wasTop = CurrentActivity == activity;
				if (activity.State == ActivityState.Resumed) activity.PerformPause ();
				if (activity.State == ActivityState.Paused) activity.PerformStop ();
				Destroy (activity);
				var next = CurrentActivity;
				if (wasTop && next != null && foreground) {
					next.PerformRestart ();
					next.PerformStart ();
					next.PerformResume ();
				}
			});
		}

		static void Destroy (Activity activity)
		{
			activity.PerformDestroy ();
			lock (stack) stack.Remove (activity);
		}

		// The app goes to the background (home button) and comes back.
		public static void Background ()
		{
			RunOnMainThread (() => {
				var a = CurrentActivity;
				if (!foreground || a == null) return;
				foreground = false;
				a.PerformPause ();
				a.PerformStop ();
			});
		}

		public static void Foreground ()
		{
			RunOnMainThread (() => {
				var a = CurrentActivity;
				if (foreground || a == null) return;
				foreground = true;
				a.PerformRestart ();
				a.PerformStart ();
				a.PerformResume ();
			});
		}

		public static void Back () => RunOnMainThread (() => {
			if (Store == null) {
				CurrentActivity?.PerformBack ();
				return;
			}
			Store = null;
			Foreground ();
		});

		// Shuts the app down: every activity and service is destroyed.
		public static void Shutdown ()
		{
			RunOnMainThread (() => {
				foreach (var a in Activities.AsEnumerable ().Reverse ()) {
					if (a.State == ActivityState.Resumed) a.PerformPause ();
					if (a.State == ActivityState.Paused) a.PerformStop ();
					Destroy (a);
				}
				foreach (var s in Services)
					StopService (new Intent (Application.Context, s.GetType ()));
			});
		}

		internal static ComponentName StartService (Context from, Intent intent)
		{
			var type = intent.Component?.Type;
			if (type == null)
				return null;
			RunOnMainThread (() => {
				Service s;
				bool created = false;
				lock (services) {
					if (!services.TryGetValue (type, out s)) {
						s = (Service) Activator.CreateInstance (type, true);
						services [type] = s;
						created = true;
					}
				}
				if (created) s.OnCreate ();
				s.OnStartCommand (intent, 0, Interlocked.Increment (ref start_id));
			});
			return intent.Component;
		}

		internal static bool StopService (Intent intent)
		{
			var type = intent.Component?.Type;
			Service s;
			lock (services) {
				if (type == null || !services.TryGetValue (type, out s))
					return false;
				services.Remove (type);
			}
			RunOnMainThread (s.OnDestroy);
			return true;
		}

		internal static void RegisterReceiver (BroadcastReceiver r, IntentFilter f) { lock (receivers) receivers.Add ((r, f)); }
		/// <summary>
		/// Unregistering a receiver that was never registered does nothing here, while Android
		/// throws IllegalArgumentException.
		/// </summary>
		internal static void UnregisterReceiver (BroadcastReceiver r) { lock (receivers) receivers.RemoveAll (x => x.receiver == r); }

		// To the receivers registered at run time and to those the app declares ([BroadcastReceiver] with an [IntentFilter]).
		internal static void SendBroadcast (Context from, Intent intent)
		{
			List<BroadcastReceiver> targets;
			lock (receivers) targets = receivers.Where (x => x.filter.HasAction (intent.Action)).Select (x => x.receiver).ToList ();
			targets.AddRange (AppTypes
				.Where (t => typeof (BroadcastReceiver).IsAssignableFrom (t) && !t.IsAbstract && t.IsDefined (typeof (BroadcastReceiverAttribute), false)
					&& t.GetCustomAttributes<IntentFilterAttribute> ().Any (f => f.Actions.Contains (intent.Action)))
				.Select (t => (BroadcastReceiver) Activator.CreateInstance (t)));
			foreach (var r in targets)
				RunOnMainThread (() => r.OnReceive (from, intent));
		}

		internal static Java.Lang.Object GetSystemService (string name, Context context)
		{
			lock (system_services) {
				if (!system_services.TryGetValue (name, out var s)) {
					s = name switch {
						Context.AudioService => new Android.Media.AudioManager (),
						Context.SensorService => new Android.Hardware.SensorManager (),
						Context.KeyguardService => new KeyguardManager (),
						Context.NotificationService => new NotificationManager (),
						Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager (),
						Context.ConnectivityService => new Android.Net.ConnectivityManager (),
						Context.VibratorService => new Vibrator (),
						_ => null,
					};
					if (s == null)
						return null;
					system_services [name] = s;
				}
				return s;
			}
		}

		public static NotificationManager Notifications => (NotificationManager) GetSystemService (Context.NotificationService, Application.Context);

		/// <summary>
		/// Every permission gets the same answer, taken from the single GrantPermissions setting.
		/// </summary>
		internal static Permission CheckPermission (string permission) => GrantPermissions ? Permission.Granted : Permission.Denied;

		internal static void RequestPermissions (Activity activity, string [] permissions, int requestCode)
		{
			var results = permissions.Select (CheckPermission).ToArray ();
			Post (() => activity.OnRequestPermissionsResult (requestCode, permissions, results));
		}

		internal static void ShowDialog (Dialog d) { lock (dialogs) dialogs.Add (d); Output?.Invoke ("[dialog] " + d); }
		internal static void DismissDialog (Dialog d) { lock (dialogs) dialogs.Remove (d); }

		public static void RunOnMainThread (Action action) => MainThread (action);
		/// <summary>
		/// With the default MainThread, the action runs on a thread-pool thread, unlike Android's
		/// Handler, which runs it on its looper thread. The result here is always true.
		/// </summary>
		internal static bool Post (Action action) { ThreadPool.QueueUserWorkItem (_ => MainThread (action)); return true; }
		internal static bool PostDelayed (Action action, long delayMillis)
		{
			System.Threading.Tasks.Task.Delay ((int) delayMillis).ContinueWith (_ => MainThread (action));
			return true;
		}
	}

	public class ActivityNotFoundException : Java.Lang.RuntimeException
	{
		public ActivityNotFoundException (string message) : base (message) { }
	}
}
