// Stand-in for Android.Media, Android.Hardware, Android.Webkit, Android.Transitions and Android.Opengl: the device's
// audio, camera, sensors and web view. Sounds "play" for their length in silence; the camera hands back a blank JPEG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Media
{
	public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }
	public enum Mode { Invalid = -2, Current = -1, Normal = 0, Ringtone = 1, InCall = 2, InCommunication = 3 }
	public enum Adjust { Lower = -1, Same = 0, Raise = 1 }
	[Flags] public enum VolumeNotificationFlags { ShowUi = 1, PlaySound = 4, Vibrate = 16 }
	public enum RingerMode { Silent = 0, Vibrate = 1, Normal = 2 }
	[Flags] public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4, All = 7 }
	public enum AudioUsageKind { Unknown = 0, Media = 1, VoiceCommunication = 2, Alarm = 4, Notification = 5, NotificationRingtone = 6 }
	public enum AudioContentType { Unknown = 0, Speech = 1, Music = 2, Movie = 3, Sonification = 4 }

	// The device's audio: volumes, mode and speaker are kept; what plays is logged.
	public class AudioManager : Java.Lang.Object
	{
		readonly Dictionary<Stream, int> volumes = new Dictionary<Stream, int> ();
		public Mode Mode { get; set; }
		public RingerMode RingerMode { get; set; } = RingerMode.Normal;
		public bool SpeakerphoneOn { get; set; }
		/// <summary>
		/// A stream never set reads 7 in this stub, whereas Android reports the device's real
		/// level.
		/// </summary>
		public int GetStreamVolume (Stream stream) => volumes.TryGetValue (stream, out var v) ? v : 7;
		/// <summary>
		/// This stub gives a fixed 15 for every stream, whereas Android gives each stream its own
		/// maximum.
		/// </summary>
		public int GetStreamMaxVolume (Stream stream) => 15;
		/// <summary>
		/// The flags are ignored here, so no volume UI or sound appears; the index is clamped to
		/// 0–15, so 20 becomes 15.
		/// </summary>
		public void SetStreamVolume (Stream stream, int index, VolumeNotificationFlags flags) => volumes [stream] = Math.Clamp (index, 0, 15);
		public void AdjustStreamVolume (Stream stream, Adjust direction, VolumeNotificationFlags flags) => SetStreamVolume (stream, GetStreamVolume (stream) + (int) direction, flags);
	}

	public class AudioAttributes : Java.Lang.Object
	{
		public AudioUsageKind Usage { get; private set; }
		public AudioContentType ContentType { get; private set; }
		public class Builder : Java.Lang.Object
		{
			readonly AudioAttributes a = new AudioAttributes ();
			public Builder SetUsage (AudioUsageKind usage) { a.Usage = usage; return this; }
			public Builder SetContentType (AudioContentType type) { a.ContentType = type; return this; }
			/// <summary>
			/// Hands back the builder's single instance, so later Set calls still change attributes
			/// already built; Android's Build makes a new object.
			/// </summary>
			public AudioAttributes Build () => a;
		}
	}

	public static class RingtoneManager
	{
		/// <summary>
		/// Notification and Alarm give .../notification and .../alarm here, where Android's
		/// defaults end in notification_sound and alarm_alert.
		/// </summary>
		public static Android.Net.Uri GetDefaultUri (RingtoneType type) => Android.Net.Uri.Parse ("content://settings/system/" + type.ToString ().ToLowerInvariant ());
		public static Ringtone GetRingtone (Context context, Android.Net.Uri uri) => new Ringtone (uri);
	}

	public class Ringtone : Java.Lang.Object
	{
		readonly Android.Net.Uri uri;
		internal Ringtone (Android.Net.Uri uri) { this.uri = uri; }
		public bool IsPlaying { get; private set; }
		public Stream StreamType { get; set; }
		public AudioAttributes AudioAttributes { get; set; }
		/// <summary>
		/// This only logs, and IsPlaying stays true until Stop; on Android it turns false once the
		/// sound ends.
		/// </summary>
		public void Play () { IsPlaying = true; Log.Info ("Ringtone", "play " + uri); }
		public void Stop () { IsPlaying = false; }
	}

	// A player: it "plays" a sound for the length of its file (a WAV's length is read from its header), without output.
	public class MediaPlayer : Java.Lang.Object
	{
		System.Threading.CancellationTokenSource playing;
		int duration_ms;
		string source;

		public MediaPlayer () { }
		public static MediaPlayer Create (Context context, int resid)
		{
			using var s = context.Resources.OpenRawResource (resid);
			var p = new MediaPlayer { source = context.Resources.GetResourceEntryName (resid) };
			p.duration_ms = WavDuration (s);
			return p;
		}
		public static MediaPlayer Create (Context context, Android.Net.Uri uri) => new MediaPlayer { source = uri?.ToString (), duration_ms = 1000 };

		public bool IsPlaying => playing != null && !playing.IsCancellationRequested;
		public bool Looping { get; set; }
		public int Duration => duration_ms;
		public event EventHandler Completion;
		public event EventHandler Prepared;
		public event EventHandler<ErrorEventArgs> Error;

		public void SetDataSource (string path) { source = path; duration_ms = File.Exists (path) ? WavDuration (File.OpenRead (path)) : 1000; }
		public void SetDataSource (Context context, Android.Net.Uri uri) { source = uri?.ToString (); duration_ms = 1000; }

		/// <summary>
		/// Calling Start while playing restarts the timer from zero here, where Android keeps
		/// playing; no prepare step is needed.
		/// </summary>
		public void Start ()
		{
			Stop ();
			var cts = playing = new System.Threading.CancellationTokenSource ();
			Log.Info ("MediaPlayer", $"play {source} ({duration_ms} ms{(Looping ? ", looping" : "")})");
			System.Threading.Tasks.Task.Run (async () => {
				do await System.Threading.Tasks.Task.Delay (Math.Max (1, duration_ms), cts.Token).ContinueWith (_ => { });
				while (Looping && !cts.IsCancellationRequested);
				// Completion is raised on a thread-pool thread here, not on the looper thread
				// Android uses.
				if (!cts.IsCancellationRequested) { cts.Cancel (); Completion?.Invoke (this, EventArgs.Empty); }
			});
		}

		/// <summary>
		/// Unlike Android, a stopped, reset or released player can be started again directly, with
		/// no prepare and no IllegalStateException.
		/// </summary>
		public void Stop () { playing?.Cancel (); playing = null; }
		public void Reset () => Stop ();
		public void Release () => Stop ();

		static int WavDuration (System.IO.Stream s)
		{
			var h = new byte [44];
			// Only a 44-byte canonical header is read, with the data length at offset 40: a byte
			// rate of 88200 and 176400 data bytes give 2000 ms.
			if (s.Read (h, 0, 44) < 44 || h [0] != 'R' || h [8] != 'W') return 1000;
			var byteRate = BitConverter.ToInt32 (h, 28);
			var dataLen = BitConverter.ToInt32 (h, 40);
			return byteRate > 0 ? (int) (dataLen * 1000L / byteRate) : 1000;
		}

		public class ErrorEventArgs : EventArgs { public bool Handled { get; set; } }
	}

}

namespace Android.Hardware
{
	public enum SensorType { Accelerometer = 1, MagneticField = 2, Orientation = 3, Gyroscope = 4, Light = 5, Proximity = 8 }
	public enum SensorDelay { Fastest = 0, Game = 1, Ui = 2, Normal = 3 }
	public enum SensorStatus { Unreliable = 0, AccuracyLow = 1, AccuracyMedium = 2, AccuracyHigh = 3 }

	public class Sensor : Java.Lang.Object
	{
		internal Sensor (SensorType type) { Type = type; }
		public SensorType Type { get; }
		// The largest reading: a proximity sensor reads it when nothing is near (5 cm), less when something is.
		public float MaximumRange { get; } = 5f;
	}

	public class SensorEvent : Java.Lang.Object
	{
		public SensorEvent (Sensor sensor, IList<float> values) { Sensor = sensor; Values = values; }
		public Sensor Sensor { get; }
		public IList<float> Values { get; }
	}

	public interface ISensorEventListener : IJavaObject
	{
		void OnAccuracyChanged (Sensor sensor, SensorStatus accuracy);
		void OnSensorChanged (SensorEvent e);
	}

	// The device's sensors; the host reports readings with Report.
	public class SensorManager : Java.Lang.Object
	{
		readonly List<(ISensorEventListener listener, Sensor sensor)> listeners = new List<(ISensorEventListener, Sensor)> ();
		readonly Dictionary<SensorType, Sensor> sensors = new Dictionary<SensorType, Sensor> ();
		/// <summary>
		/// Any type yields a sensor here, whereas Android returns null when the device lacks it.
		/// </summary>
		public Sensor GetDefaultSensor (SensorType type) { lock (sensors) return sensors.TryGetValue (type, out var s) ? s : sensors [type] = new Sensor (type); }
		/// <summary>
		/// The rate is ignored, and OnAccuracyChanged is never called in this stub.
		/// </summary>
		public bool RegisterListener (ISensorEventListener listener, Sensor sensor, SensorDelay rate) { lock (listeners) listeners.Add ((listener, sensor)); return sensor != null; }
		public void UnregisterListener (ISensorEventListener listener) { lock (listeners) listeners.RemoveAll (l => l.listener == listener); }
		public void Report (SensorType type, params float [] values)
		{
			var s = GetDefaultSensor (type);
			List<ISensorEventListener> ls;
			lock (listeners) ls = listeners.Where (l => l.sensor == s).Select (l => l.listener).ToList ();
			foreach (var l in ls) l.OnSensorChanged (new SensorEvent (s, values));
		}
	}

	// The camera: parameters are kept; a picture is a blank JPEG of the picture size.
	public class Camera : Java.Lang.Object
	{
		readonly Parameters parameters = new Parameters ();
		Camera () { }
		public static Camera Open () => new Camera ();
		public static Camera Open (int cameraId) => new Camera ();
		public Parameters GetParameters () => parameters;
		/// <summary>
		/// Ignored here; because GetParameters returns the live object, edits apply at once, while
		/// Android applies a copy only through SetParameters.
		/// </summary>
		public void SetParameters (Parameters p) { }
		public void SetDisplayOrientation (int degrees) { }
		public void SetPreviewDisplay (ISurfaceHolder holder) { }
		public void StartPreview () { }
		public void StopPreview () { }
		public void Release () { }
		public void CancelAutoFocus () { }
		/// <summary>
		/// Reports success at once on the caller's thread, whereas Android focuses asynchronously.
		/// </summary>
		public void AutoFocus (IAutoFocusCallback cb) => cb?.OnAutoFocus (true, this);
		public void TakePicture (IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
		{
			shutter?.OnShutter ();
			// Passes the same BlankJpeg array every time, whatever PictureSize says; the raw
			// callback is never called.
			jpeg?.OnPictureTaken (BlankJpeg, this);
		}

		// The smallest valid JPEG (1x1 grey).
		static readonly byte [] BlankJpeg = Convert.FromBase64String (
			"/9j/4AAQSkZJRgABAQEASABIAAD/2wBDAP//////////////////////////////////////////////////////////////////////////////////////wgALCAABAAEBAREA/8QAFBABAAAAAAAAAAAAAAAAAAAAAP/aAAgBAQABPxA=");

		public interface IAutoFocusCallback : IJavaObject { void OnAutoFocus (bool success, Camera camera); }
		public interface IShutterCallback : IJavaObject { void OnShutter (); }
		public interface IPictureCallback : IJavaObject { void OnPictureTaken (byte [] data, Camera camera); }

		public class Size : Java.Lang.Object
		{
			public Size (int width, int height) { Width = width; Height = height; }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class Area : Java.Lang.Object
		{
			public Area (Rect rect, int weight) { Rect = rect; Weight = weight; }
			public Rect Rect { get; }
			public int Weight { get; }
		}

		public class Parameters : Java.Lang.Object
		{
			public const string FocusModeAuto = "auto";
			public const string FocusModeContinuousPicture = "continuous-picture";
			public const string FlashModeOff = "off";
			public const string FlashModeOn = "on";
			public const string FlashModeAuto = "auto";
			public string FocusMode { get; set; } = FocusModeAuto;
			public string FlashMode { get; set; } = FlashModeOff;
			public IList<string> SupportedFocusModes { get; } = new List<string> { FocusModeAuto, FocusModeContinuousPicture };
			public IList<string> SupportedFlashModes { get; } = new List<string> { FlashModeOff, FlashModeOn, FlashModeAuto };
			public IList<Size> SupportedPreviewSizes { get; } = new List<Size> { new Size (1280, 720), new Size (640, 480) };
			public IList<Java.Lang.Integer> SupportedPictureFormats { get; } = new List<Java.Lang.Integer> { new Java.Lang.Integer ((int) ImageFormatType.Jpeg) };
			public IList<Area> MeteringAreas { get; set; }
			public int MaxNumMeteringAreas => 1;
			public Size PreviewSize { get; private set; } = new Size (1280, 720);
			public Size PictureSize { get; private set; } = new Size (1280, 720);
			public ImageFormatType PictureFormat { get; set; } = ImageFormatType.Jpeg;
			public int Rotation { get; private set; }
			public void SetPreviewSize (int width, int height) => PreviewSize = new Size (width, height);
			public void Set (string key, string value) { }
		}
	}
}

namespace Android.Content.PM
{
}

namespace Android.Webkit
{
	// A web view: it keeps the URL it was asked to load and tells its client; it fetches and draws nothing.
	public class WebView : Android.Widget.FrameLayout
	{
		public WebView (Context context) : base (context) { }
		public WebView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public WebSettings Settings { get; } = new WebSettings ();
		public string Url { get; private set; }
		public WebViewClient Client { get; private set; }
		public WebChromeClient ChromeClient { get; private set; }
		/// <summary>
		/// Both callbacks run at once on the caller's thread with a null favicon, and nothing is
		/// fetched.
		/// </summary>
		public void LoadUrl (string url)
		{
			Url = url;
			Client?.OnPageStarted (this, url, null);
			Client?.OnPageFinished (this, url);
		}
		public void Reload () => LoadUrl (Url);
	}


	public class WebSettings : Java.Lang.Object
	{
		public bool LoadWithOverviewMode { get; set; }
		public bool UseWideViewPort { get; set; }
		public bool BuiltInZoomControls { get; set; }
		public int TextZoom { get; set; } = 100;
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted (WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished (WebView view, string url) { }
	}

	public class WebChromeClient : Java.Lang.Object { }
}

namespace Android.Transitions
{
	public abstract class Transition : Java.Lang.Object { }
	public class AutoTransition : Transition
	{
		public Transition ExcludeChildren (Android.Views.View target, bool exclude) => this;
	}
	public static class TransitionManager
	{
		public static void BeginDelayedTransition (ViewGroup sceneRoot) { }
		public static void BeginDelayedTransition (ViewGroup sceneRoot, Transition transition) { }
	}
}

namespace Android.Opengl
{
	public class GLSurfaceView : SurfaceView
	{
		public GLSurfaceView (Context context) : base (context) { }
	}
}
