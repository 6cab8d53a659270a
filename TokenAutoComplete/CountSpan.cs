/*
 * Wraps a Java span class derived from ViewSpan. It gives managed code read and write access to
 * the Java text field through JNI and lets Java calls to setCount reach a managed SetCount.
 */
using System;
using Android.Content;
using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace TokenAutoComplete
{
	[global::Android.Runtime.RegisterAttribute("com/tokenautocomplete/CountSpan", DoNotGenerateAcw=true)]
	public partial class CountSpan : global::TokenAutoComplete.ViewSpan {
		internal static global::System.IntPtr java_class_handle;

		static IntPtr text_jfieldId;
		[global::Android.Runtime.RegisterAttribute ("text")]
		public string Text {
			get {
				// The field ID is looked up once and shared by the getter and the setter.
				if (text_jfieldId == IntPtr.Zero)
					text_jfieldId = JNIEnv.GetFieldID (class_ref, "text", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, text_jfieldId);
				// TransferLocalRef releases the local reference after the Java string has been
				// copied into a managed string.
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			} 
			set {
				if (text_jfieldId == IntPtr.Zero)
					text_jfieldId = JNIEnv.GetFieldID (class_ref, "text", "Ljava/lang/String;");
				// NewString creates a local reference that only this setter uses.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, text_jfieldId, native_value);
				} finally {
					// The local reference is deleted in finally even if SetField throws; the Java
					// field keeps its own reference to the string.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/tokenautocomplete/CountSpan", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (CountSpan); }
		}

		protected CountSpan (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor_ILandroid_content_Context_III;

		static Delegate cb_setCount_I;
#pragma warning disable 0169

		static Delegate GetSetCount_IHandler ()
		{
			if (cb_setCount_I == null)
				cb_setCount_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetCount_I);
			return cb_setCount_I;
		}

		/// <summary>
		/// Entry point for Java calls to setCount. It finds the managed wrapper for the Java object
		/// and passes the count through unchanged.
		/// </summary>
		private static void n_SetCount_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.CountSpan> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetCount (p0);
		}

#pragma warning restore 0169
		static IntPtr id_setCount_I;
	}
}
