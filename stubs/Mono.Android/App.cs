// Stand-in for Android's application framework (Android.App, Android.Content, Android.OS, Android.Content.PM, Android.Provider):
// a plain device OS. Activities and services run their lifecycle when the device host (DeviceHost) or StartActivity/StartService asks.
using System;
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
using DeviceHost = Android.App.DeviceHost;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string AudioService = "audio";
		public const string SensorService = "sensor";
		public const string KeyguardService = "keyguard";
		public const string NotificationService = "notification";
		public const string InputMethodService = "input_method";
		public const string ConnectivityService = "connectivity";
		public const string VibratorService = "vibrator";

		protected Context () { }
		protected Context (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual Context ApplicationContext => Android.App.Application.Context;
		public virtual string PackageName => DeviceHost.PackageName;
		public virtual PackageManager PackageManager => DeviceHost.PackageManager;
		public virtual Res.Resources Resources => Res.Resources.System;
		public virtual ContentResolver ContentResolver => ContentResolver.Instance;
		public virtual Java.IO.File FilesDir => Dir ("files");
		public virtual Res.AssetManager Assets => Res.AssetManager.Instance;
		public virtual Res.Resources.Theme Theme => null;
		public virtual Java.IO.File GetExternalFilesDir (string type) => Dir ("external" + (type == null ? "" : "/" + type));

		static Java.IO.File Dir (string name)
		{
			var f = new Java.IO.File (Path.Combine (DeviceHost.DataDir, name));
			f.Mkdirs ();
			return f;
		}

		public virtual Java.Lang.Object GetSystemService (string name) => DeviceHost.GetSystemService (name, this);
		public virtual string GetString (int resId) => Resources.GetString (resId);

		public virtual void StartActivity (Intent intent) => DeviceHost.StartActivity (this, intent);
		public virtual void StartActivity (Type type) => StartActivity (new Intent (this, type));
		public virtual ComponentName StartService (Intent service) => DeviceHost.StartService (this, service);
		public virtual bool StopService (Intent service) => DeviceHost.StopService (service);
		public virtual void SendBroadcast (Intent intent) => DeviceHost.SendBroadcast (this, intent);
		/// <summary>
		/// Registration always returns null, even for an action that has a sticky broadcast on
		/// Android.
		/// </summary>
		public virtual Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter) { DeviceHost.RegisterReceiver (receiver, filter); return null; }
		public virtual void UnregisterReceiver (BroadcastReceiver receiver) => DeviceHost.UnregisterReceiver (receiver);
		public virtual Permission CheckSelfPermission (string permission) => DeviceHost.CheckPermission (permission);
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper () { }
		protected ContextWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}


	public sealed class ComponentName : Java.Lang.Object
	{
		public ComponentName (Context context, Type type) { PackageName = context?.PackageName; ClassName = type.FullName; Type = type; }
		public string PackageName { get; }
		public string ClassName { get; }
		internal Type Type { get; }
	}

	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x04000000, SingleTop = 0x20000000, ClearTask = 0x00008000, NoHistory = 0x40000000, ReorderToFront = 0x00020000, IncludeStoppedPackages = 0x20, GrantReadUriPermission = 0x1 }

	public class Intent : Java.Lang.Object, Java.IO.ISerializable
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
		public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
		public const string ActionUserPresent = "android.intent.action.USER_PRESENT";
		readonly Bundle extras = new Bundle ();

		public Intent () { }
		public Intent (string action) { Action = action; }
		public Intent (string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent (Context packageContext, Type type) { Component = new ComponentName (packageContext, type); }
		public Intent (Context packageContext, Java.Lang.Class cls) : this (packageContext, cls.Type) { }
		/// <summary>
		/// Type is not copied here, unlike Android's copy constructor, which copies it too.
		/// </summary>
		public Intent (Intent o) { Action = o.Action; Component = o.Component; Flags = o.Flags; Data = o.Data; extras.PutAll (o.extras); }

		public string Action { get; set; }
		public ComponentName Component { get; set; }
		public ActivityFlags Flags { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		public Intent SetDataAndType (Android.Net.Uri data, string type) { Data = data; Type = type; return this; }

		public Intent AddFlags (ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetFlags (ActivityFlags flags) { Flags = flags; return this; }
		public Intent PutExtra (string name, string value) { extras.PutString (name, value); return this; }
		public Intent PutExtra (string name, bool value) { extras.PutBoolean (name, value); return this; }
		public Intent PutExtra (string name, int value) { extras.PutInt (name, value); return this; }
		public Intent PutExtra (string name, long value) { extras.PutLong (name, value); return this; }
		public string GetStringExtra (string name) => extras.GetString (name);
		public void RemoveExtra (string name) => extras.Remove (name);
	}

	public class IntentFilter : Java.Lang.Object
	{
		readonly List<string> actions = new List<string> ();
		public IntentFilter () { }
		public IntentFilter (string action) { actions.Add (action); }
		public int Priority { get; set; }
		public bool HasAction (string action) => actions.Contains (action);
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver () { }
		protected BroadcastReceiver (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public abstract void OnReceive (Context context, Intent intent);
	}

	public class ContentResolver : Java.Lang.Object
	{
		internal static readonly ContentResolver Instance = new ContentResolver ();
	}

	public interface ISharedPreferences : IJavaObject
	{
		string GetString (string key, string defValue);
		bool GetBoolean (string key, bool defValue);
		bool Contains (string key);
		ISharedPreferencesEditor Edit ();
	}

	public interface ISharedPreferencesEditor : IJavaObject
	{
		ISharedPreferencesEditor PutString (string key, string value);
		ISharedPreferencesEditor PutBoolean (string key, bool value);
		ISharedPreferencesEditor Remove (string key);
		ISharedPreferencesEditor Clear ();
		bool Commit ();
		void Apply ();
	}

	// SharedPreferences kept as a JSON file in the app's shared_prefs folder.
	sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
	{
		static readonly Dictionary<string, SharedPreferences> all = new Dictionary<string, SharedPreferences> ();
		readonly string path;
		Dictionary<string, string> values;

		SharedPreferences (string name)
		{
			path = Path.Combine (DeviceHost.DataDir, "shared_prefs", name + ".json");
			values = File.Exists (path) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (path)) : new Dictionary<string, string> ();
		}

		internal static SharedPreferences Get (string name)
		{
			lock (all) {
				if (!all.TryGetValue (name, out var p))
					all [name] = p = new SharedPreferences (name);
				return p;
			}
		}

		public string GetString (string key, string defValue) { lock (this) return values.TryGetValue (key, out var v) ? v : defValue; }
		/// <summary>
		/// A boolean is stored as its text, so GetString on a boolean key returns "True" or "False"
		/// here, where Android throws ClassCastException.
		/// </summary>
		public bool GetBoolean (string key, bool defValue) => bool.TryParse (GetString (key, null), out var b) ? b : defValue;
		public bool Contains (string key) { lock (this) return values.ContainsKey (key); }
		/// <summary>
		/// The editor is the preferences object itself, so Put and Remove are visible to readers at
		/// once, before Commit; Android buffers them until commit or apply. Apply also writes at
		/// once here.
		/// </summary>
		public ISharedPreferencesEditor Edit () => this;
		public ISharedPreferencesEditor PutString (string key, string value) { lock (this) values [key] = value; return this; }
		public ISharedPreferencesEditor PutBoolean (string key, bool value) => PutString (key, value.ToString ());
		public ISharedPreferencesEditor Remove (string key) { lock (this) values.Remove (key); return this; }
		public ISharedPreferencesEditor Clear () { lock (this) values.Clear (); return this; }
		public void Apply () => Commit ();
		public bool Commit ()
		{
			lock (this) {
				Directory.CreateDirectory (Path.GetDirectoryName (path));
				File.WriteAllText (path, System.Text.Json.JsonSerializer.Serialize (values));
			}
			return true;
		}
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;
		Uri (string text) { this.text = text; }
		public static Uri Parse (string uriString) => new Uri (uriString);
		public static Uri FromFile (Java.IO.File file) => new Uri ("file://" + file.AbsolutePath);
		public override string ToString () => text;
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		/// <summary>
		/// This is never null, unlike Android, which returns null when there is no active network.
		/// </summary>
		public NetworkInfo ActiveNetworkInfo => new NetworkInfo ();
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable ();
		public string TypeName => "ETHERNET";
		public override string ToString () => $"type: {TypeName}, state: {(IsConnected ? "CONNECTED" : "DISCONNECTED")}";
	}
}

namespace Android.Content.PM
{
	public enum Permission { Granted = 0, Denied = -1 }
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4 }
	[Flags] public enum ConfigChanges { Orientation = 128, ScreenSize = 1024, KeyboardHidden = 32, Keyboard = 16, UiMode = 512 }
	[Flags] public enum PackageInfoFlags { MetaData = 128 }
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public string VersionName { get; set; }
		public int VersionCode { get; set; }
	}

	public class PackageManager : Java.Lang.Object
	{
		public const string FeatureCamera = "android.hardware.camera";
		public const string FeatureCameraFlash = "android.hardware.camera.flash";
		public const string FeatureCameraAutofocus = "android.hardware.camera.autofocus";
		readonly PackageInfo info;
		readonly HashSet<string> features;
		internal PackageManager (PackageInfo info, IEnumerable<string> features) { this.info = info; this.features = new HashSet<string> (features); }
		public PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags) => packageName == info.PackageName ? info : throw new NameNotFoundException (packageName);
		public PackageInfo GetPackageInfo (string packageName, int flags) => GetPackageInfo (packageName, (PackageInfoFlags) flags);
		public bool HasSystemFeature (string name) => features.Contains (name);

		public class NameNotFoundException : Java.Lang.Exception
		{
			public NameNotFoundException (string message) : base (message) { }
		}
	}
}

namespace Android.OS
{
	public enum BuildVersionCodes { JellyBean = 16, JellyBeanMr1 = 17, JellyBeanMr2 = 18, Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29 }

	public static class Build
	{
		public static string Model => "Stand-in device";
		public static string Device => "standin";
		public static string CpuAbi => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture == System.Runtime.InteropServices.Architecture.Arm64 ? "arm64-v8a" : "x86_64";

		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
			public static string Release => "9";
		}
	}

	// A key/value bundle.
	public class Bundle : Java.Lang.Object, IParcelable
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();
		public Bundle () { }
		public bool IsEmpty { get { lock (values) return values.Count == 0; } }
		public bool ContainsKey (string key) { lock (values) return values.ContainsKey (key); }
		public void Remove (string key) { lock (values) values.Remove (key); }
		public void PutAll (Bundle b) { if (b == null) return; lock (b.values) lock (values) foreach (var kv in b.values) values [kv.Key] = kv.Value; }
		void Put (string key, object value) { lock (values) values [key] = value; }
		T Get<T> (string key, T defaultValue) { lock (values) return values.TryGetValue (key, out var v) && v is T t ? t : defaultValue; }
		public void PutString (string key, string value) => Put (key, value);
		public void PutBoolean (string key, bool value) => Put (key, value);
		public void PutInt (string key, int value) => Put (key, value);
		public void PutLong (string key, long value) => Put (key, value);
		public string GetString (string key) => Get<string> (key, null);
		public string GetString (string key, string defaultValue) => Get (key, defaultValue);
		public bool GetBoolean (string key, bool defaultValue = false) => Get (key, defaultValue);
		public int GetInt (string key, int defaultValue = 0) => Get (key, defaultValue);
		public long GetLong (string key, long defaultValue = 0) => Get (key, defaultValue);
		/// <summary>
		/// A value that is not a Java object comes back as Java.Lang.String here, so an int or a
		/// bool put in the bundle is read back as its text rather than as a boxed number or
		/// boolean.
		/// </summary>
		public Java.Lang.Object Get (string key) => Get<object> (key, null) switch { null => null, Java.Lang.Object o => o, var o => new Java.Lang.String (o.ToString ()) };
	}

	public interface IParcelable : IJavaObject { }
	public interface IParcelableCreator : IJavaObject { }
	public interface IBinder : IJavaObject { }


	public class Handler : Java.Lang.Object
	{
		public Handler () { }
		public bool Post (Action action) => DeviceHost.Post (action);
		public bool PostDelayed (Action action, long delayMillis) => DeviceHost.PostDelayed (action, delayMillis);
	}

	public class Vibrator : Java.Lang.Object
	{
		public void Vibrate (long milliseconds) => Android.Util.Log.Debug ("Vibrator", $"vibrate {milliseconds} ms");
		public void Vibrate (long [] pattern, int repeat) => Android.Util.Log.Debug ("Vibrator", $"vibrate {string.Join (",", pattern)}");
		public void Cancel () { }
	}

	public static class Environment
	{
		public static string DirectoryDownloads => "Download";
	}
}

namespace Android.Provider
{
	public static class Settings
	{
		public static class Secure
		{
			public const string AndroidId = "android_id";
			public static string GetString (ContentResolver resolver, string name) => name == AndroidId ? DeviceHost.AndroidId : null;
		}
	}
}

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string Camera = "android.permission.CAMERA";
			public const string RecordAudio = "android.permission.RECORD_AUDIO";
		}
	}
}
