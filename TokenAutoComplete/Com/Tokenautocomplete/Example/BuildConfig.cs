/*
 * Gives managed code the build constants of a Java BuildConfig class as C# constants, together
 * with a wrapper that can create a Java instance of that class or adopt an existing one.
 */
using System;
using Android.Runtime;

namespace Com.Tokenautocomplete.Example
{
	[global::Android.Runtime.RegisterAttribute("com/tokenautocomplete/example/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {
		internal static global::System.IntPtr java_class_handle;

		/// <summary>The value of BuildConfig.APPLICATION_ID.</summary>
		[global::Android.Runtime.RegisterAttribute("APPLICATION_ID")]
		public const string ApplicationId = "com.tokenautocomplete.example";
		/// <summary>The value of BuildConfig.BUILD_TYPE.</summary>
		[global::Android.Runtime.RegisterAttribute("BUILD_TYPE")]
		public const string BuildType = "release";
		/// <summary>The value of BuildConfig.DEBUG.</summary>
		[global::Android.Runtime.RegisterAttribute("DEBUG")]
		public const bool Debug = false;
		/// <summary>The value of BuildConfig.FLAVOR.</summary>
		[global::Android.Runtime.RegisterAttribute("FLAVOR")]
		public const string Flavor = "";
		/// <summary>The value of BuildConfig.VERSION_CODE.</summary>
		[global::Android.Runtime.RegisterAttribute("VERSION_CODE")]
		public const int VersionCode = 14;
		/// <summary>The value of BuildConfig.VERSION_NAME.</summary>
		[global::Android.Runtime.RegisterAttribute("VERSION_NAME")]
		public const string VersionName = "2.0.8";

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/tokenautocomplete/example/BuildConfig", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (BuildConfig); }
		}

		/// <summary>
		/// Method ID of the no-argument Java constructor, which the public constructor looks up
		/// only once.
		/// </summary>
		static IntPtr id_ctor;

		/// <summary>
		/// Adopts an existing Java object; transfer decides who owns the JNI reference.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already set, the Java object exists and no new one is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass is created from its own Java type, using its type and
				// signature rather than this class's constructor ID.
				if (GetType () != typeof (BuildConfig)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// The constructor ID is cached after the first lookup and reused by every later
				// construction.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// Creation happens in two steps. StartCreateInstance returns the new object,
				// SetHandle stores its handle with TransferLocalRef so the wrapper owns the
				// reference, and only then does FinishCreateInstance run the Java constructor.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}
	}
}
