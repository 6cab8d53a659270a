/*
 * Exposes a Java tokenizer class to managed code as a MultiAutoCompleteTextView.ITokenizer, with
 * calls going in both directions. Managed callers use the string overloads, which wrap the text in
 * a temporary Java string and forward it to the ICharSequence overloads. Java callers reach
 * managed overrides through the n_ methods. Each Get...Handler method wraps its n_ method in a
 * delegate that it creates once and caches in a static field. The Java class reference is also
 * looked up once and kept in java_class_handle.
 */
using System;
using Android.Runtime;
using Android.Widget;
using Java.Interop;
using Java.Lang;

namespace TokenAutoComplete
{
	[global::Android.Runtime.RegisterAttribute("com/tokenautocomplete/CharacterTokenizer", DoNotGenerateAcw=true)]
	public partial class CharacterTokenizer : global::Java.Lang.Object, global::Android.Widget.MultiAutoCompleteTextView.ITokenizer {
		/// <summary>
		/// Cached JNI reference to the Java class; it stays zero until class_ref first looks it up.
		/// </summary>
		internal static global::System.IntPtr java_class_handle;

		/// <summary>
		/// FindClass fills java_class_handle by ref on the first call and returns the cached value
		/// on later calls.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/tokenautocomplete/CharacterTokenizer", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType give the base class this binding's Java class and
		/// managed type, so it can tell when an instance belongs to a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (CharacterTokenizer); }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer says whether this wrapper takes over
		/// the JNI reference or leaves it with the caller.
		/// </summary>
		protected CharacterTokenizer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static Delegate cb_findTokenEnd_Ljava_lang_CharSequence_I;
		static IntPtr id_findTokenEnd_Ljava_lang_CharSequence_I;
#pragma warning disable 0169

		/// <summary>
		/// Creates the findTokenEnd callback delegate on the first call and returns the same
		/// instance on every later call.
		/// </summary>
		static Delegate GetFindTokenEnd_Ljava_lang_CharSequence_IHandler ()
		{
			if (cb_findTokenEnd_Ljava_lang_CharSequence_I == null)
				cb_findTokenEnd_Ljava_lang_CharSequence_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, int>) n_FindTokenEnd_Ljava_lang_CharSequence_I);
			return cb_findTokenEnd_Ljava_lang_CharSequence_I;
		}

		private static int n_FindTokenEnd_Ljava_lang_CharSequence_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			// DoNotTransfer leaves both incoming references owned by the Java caller, so this
			// method releases neither of them.
			var __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.CharacterTokenizer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_p0, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.FindTokenEnd (p0, p1);
			return __ret;
		}

#pragma warning restore 0169

		/// <summary>
		/// A null string is passed on as null. Otherwise the temporary Java string is disposed once
		/// the call returns, which releases its handle.
		/// </summary>
		public int FindTokenEnd (string p0, int p1)
		{
			global::Java.Lang.String native_p0 = p0 == null ? null : new global::Java.Lang.String (p0);
			int __ret = FindTokenEnd (native_p0, p1);
			if (native_p0 != null)
				native_p0.Dispose ();
			return __ret;
		}

		static Delegate cb_findTokenStart_Ljava_lang_CharSequence_I;
		static IntPtr id_findTokenStart_Ljava_lang_CharSequence_I;
#pragma warning disable 0169

		/// <summary>
		/// Works the same way as the findTokenEnd handler, but for findTokenStart.
		/// </summary>
		static Delegate GetFindTokenStart_Ljava_lang_CharSequence_IHandler ()
		{
			if (cb_findTokenStart_Ljava_lang_CharSequence_I == null)
				cb_findTokenStart_Ljava_lang_CharSequence_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, int>) n_FindTokenStart_Ljava_lang_CharSequence_I);
			return cb_findTokenStart_Ljava_lang_CharSequence_I;
		}

		private static int n_FindTokenStart_Ljava_lang_CharSequence_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.CharacterTokenizer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_p0, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.FindTokenStart (p0, p1);
			return __ret;
		}

#pragma warning restore 0169

		public int FindTokenStart (string p0, int p1)
		{
			global::Java.Lang.String native_p0 = p0 == null ? null : new global::Java.Lang.String (p0);
			int __ret = FindTokenStart (native_p0, p1);
			if (native_p0 != null)
				native_p0.Dispose ();
			return __ret;
		}

		static Delegate cb_terminateToken_Ljava_lang_CharSequence_;
		static IntPtr id_terminateToken_Ljava_lang_CharSequence_;
#pragma warning disable 0169

		static Delegate GetTerminateToken_Ljava_lang_CharSequence_Handler ()
		{
			if (cb_terminateToken_Ljava_lang_CharSequence_ == null)
				cb_terminateToken_Ljava_lang_CharSequence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_TerminateToken_Ljava_lang_CharSequence_);
			return cb_terminateToken_Ljava_lang_CharSequence_;
		}

		private static IntPtr n_TerminateToken_Ljava_lang_CharSequence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.CharacterTokenizer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Java receives a raw handle, so the managed result is converted into a new local JNI
			// reference before it is returned.
			IntPtr __ret = Android.Runtime.CharSequence.ToLocalJniHandle (__this.TerminateTokenFormatted (p0));
			return __ret;
		}

#pragma warning restore 0169

		/// <summary>
		/// Wraps the string the same way as FindTokenEnd. The ICharSequence result is turned back
		/// into a string with ToString, and a null result stays null.
		/// </summary>
		public string TerminateToken (string p0)
		{
			global::Java.Lang.String native_p0 = p0 == null ? null : new global::Java.Lang.String (p0);
			global::Java.Lang.ICharSequence __ret = TerminateTokenFormatted (native_p0);
			if (native_p0 != null)
				native_p0.Dispose ();
			return __ret == null ? null : __ret.ToString ();
		}
	}
}
