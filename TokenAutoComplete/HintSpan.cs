/*
 * Wraps a Java span class built on TextAppearanceSpan. It adds only the JNI plumbing needed to
 * find its Java class and to adopt existing Java instances.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text.Style;
using Android.Text;
using Java.Interop;
using Java.Lang;

namespace TokenAutoComplete
{
	[global::Android.Runtime.RegisterAttribute("com/tokenautocomplete/HintSpan", DoNotGenerateAcw=true)]
	public class HintSpan : global::Android.Text.Style.TextAppearanceSpan {
		internal static global::System.IntPtr java_class_handle;

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/tokenautocomplete/HintSpan", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (HintSpan); }
		}

		/// <summary>
		/// Adopts an existing Java HintSpan; transfer decides who owns the reference.
		/// </summary>
		protected HintSpan (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Method ID for the Java constructor that takes a string, two ints and two ColorStateList
		/// values.
		/// </summary>
		static IntPtr id_ctor_Ljava_lang_String_IILandroid_content_res_ColorStateList_Landroid_content_res_ColorStateList_;
	}
}
