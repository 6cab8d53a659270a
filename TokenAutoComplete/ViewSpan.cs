/*
 * Wraps the Java span com.tokenautocomplete.ViewSpan, a ReplacementSpan, so managed code can
 * construct it, read and write its view field, and call its draw and getSize over JNI. class_ref
 * resolves the Java class once. The View property and the methods cache their JNI field or method
 * IDs in static fields on first use. ThresholdType and ThresholdClass decide whether Draw and
 * GetSize make a virtual or a nonvirtual Java call.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Text.Style;
using Android.Views;
using Java.Interop;
using Java.Lang;

namespace TokenAutoComplete
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='ViewSpan']"
	[global::Android.Runtime.RegisterAttribute("com/tokenautocomplete/ViewSpan", DoNotGenerateAcw=true)]
	public partial class ViewSpan : global::Android.Text.Style.ReplacementSpan {
		/// <summary>
		/// Holds the Java class reference that FindClass fills through ref, so the class is
		/// searched for only while this is zero.
		/// </summary>
		internal static global::System.IntPtr java_class_handle;

		/// <summary>
		/// Field ID for the Java field view, shared by the getter and setter and resolved by
		/// whichever runs first.
		/// </summary>
		static IntPtr view_jfieldId;
		[global::Android.Runtime.RegisterAttribute ("view")]
		protected global::Android.Views.View View {
			get {
				if (view_jfieldId == IntPtr.Zero)
					view_jfieldId = JNIEnv.GetFieldID (class_ref, "view", "Landroid/view/View;");
				// GetObjectField yields a local reference; TransferLocalRef hands it to the
				// returned View wrapper.
				IntPtr __ret = JNIEnv.GetObjectField (Handle, view_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Android.Views.View> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (view_jfieldId == IntPtr.Zero)
					view_jfieldId = JNIEnv.GetFieldID (class_ref, "view", "Landroid/view/View;");
				// The value gets a local reference of its own for the call. That reference is
				// deleted in finally once SetField has stored the object in the Java field, and
				// also when SetField throws.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, view_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		internal static IntPtr class_ref {
			get {
				// Passing java_class_handle by ref lets FindClass store the class reference there
				// on the first call and return it afterwards.
				return JNIEnv.FindClass ("com/tokenautocomplete/ViewSpan", ref java_class_handle);
			}
		}

		/// <summary>
		/// ViewSpan's own Java class, the target of the nonvirtual calls in Draw and GetSize.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Draw and GetSize compare GetType() with this; only an exact ViewSpan makes a virtual
		/// Java call.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (ViewSpan); }
		}

		/// <summary>
		/// Wraps an existing Java ViewSpan from its handle; no Java object is created.
		/// </summary>
		protected ViewSpan (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor_Landroid_view_View_I;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='ViewSpan']/constructor[@name='ViewSpan' and count(parameter)=2 and parameter[1][@type='android.view.View'] and parameter[2][@type='int']]"
		[global::Android.Runtime.RegisterAttribute (".ctor", "(Landroid/view/View;I)V", "")]
		public unsafe ViewSpan (global::Android.Views.View v, int maxWidth) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same two-phase build as TokenCompleteTextView's constructors: v and maxWidth go to
			// the Java constructor (View;I)V, and for a subclass the Java class comes from
			// GetType().
			if (Handle != IntPtr.Zero)
				return;

			try {
				if (GetType () != typeof (ViewSpan)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "(Landroid/view/View;I)V", new JValue (v), new JValue (maxWidth)),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(Landroid/view/View;I)V", new JValue (v), new JValue (maxWidth));
					return;
				}

				if (id_ctor_Landroid_view_View_I == IntPtr.Zero)
					id_ctor_Landroid_view_View_I = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/view/View;I)V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_view_View_I, new JValue (v), new JValue (maxWidth)),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_view_View_I, new JValue (v), new JValue (maxWidth));
			} finally {
			}
		}

		static IntPtr id_draw_Landroid_graphics_Canvas_Ljava_lang_CharSequence_IIFIIILandroid_graphics_Paint_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='ViewSpan']/method[@name='draw' and count(parameter)=9]"
		[Register ("draw", "(Landroid/graphics/Canvas;Ljava/lang/CharSequence;IIFIIILandroid/graphics/Paint;)V", "GetDraw_Landroid_graphics_Canvas_Ljava_lang_CharSequence_IIFIIILandroid_graphics_Paint_Handler")]
		public override unsafe void Draw (global::Android.Graphics.Canvas canvas, global::Java.Lang.ICharSequence text, int start, int end, float x, int top, int y, int bottom, global::Android.Graphics.Paint paint)
		{
			if (id_draw_Landroid_graphics_Canvas_Ljava_lang_CharSequence_IIFIIILandroid_graphics_Paint_ == IntPtr.Zero)
				id_draw_Landroid_graphics_Canvas_Ljava_lang_CharSequence_IIFIIILandroid_graphics_Paint_ = JNIEnv.GetMethodID (class_ref, "draw", "(Landroid/graphics/Canvas;Ljava/lang/CharSequence;IIFIIILandroid/graphics/Paint;)V");
			try {
				// Both branches use the ID cached from class_ref, which is the same class as
				// ThresholdClass here; the nine arguments follow the signature in order, with x as
				// the only float.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_draw_Landroid_graphics_Canvas_Ljava_lang_CharSequence_IIFIIILandroid_graphics_Paint_, new JValue (canvas), new JValue (text), new JValue (start), new JValue (end), new JValue (x), new JValue (top), new JValue (y), new JValue (bottom), new JValue (paint));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_draw_Landroid_graphics_Canvas_Ljava_lang_CharSequence_IIFIIILandroid_graphics_Paint_, new JValue (canvas), new JValue (text), new JValue (start), new JValue (end), new JValue (x), new JValue (top), new JValue (y), new JValue (bottom), new JValue (paint));
			} finally {
			}
		}

		static IntPtr id_getSize_Landroid_graphics_Paint_Ljava_lang_CharSequence_IILandroid_graphics_Paint_FontMetricsInt_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='ViewSpan']/method[@name='getSize' and count(parameter)=5]"
		[Register ("getSize", "(Landroid/graphics/Paint;Ljava/lang/CharSequence;IILandroid/graphics/Paint$FontMetricsInt;)I", "GetGetSize_Landroid_graphics_Paint_Ljava_lang_CharSequence_IILandroid_graphics_Paint_FontMetricsInt_Handler")]
		public override unsafe int GetSize (global::Android.Graphics.Paint paint, global::Java.Lang.ICharSequence text, int start, int end, global::Android.Graphics.Paint.FontMetricsInt fm)
		{
			if (id_getSize_Landroid_graphics_Paint_Ljava_lang_CharSequence_IILandroid_graphics_Paint_FontMetricsInt_ == IntPtr.Zero)
				id_getSize_Landroid_graphics_Paint_Ljava_lang_CharSequence_IILandroid_graphics_Paint_FontMetricsInt_ = JNIEnv.GetMethodID (class_ref, "getSize", "(Landroid/graphics/Paint;Ljava/lang/CharSequence;IILandroid/graphics/Paint$FontMetricsInt;)I");
			try {
				// The int returned by Java is the span's width, as ReplacementSpan.getSize defines
				// it; fm is passed so the Java method can fill in font metrics.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getSize_Landroid_graphics_Paint_Ljava_lang_CharSequence_IILandroid_graphics_Paint_FontMetricsInt_, new JValue (paint), new JValue (text), new JValue (start), new JValue (end), new JValue (fm));
				else
					return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, id_getSize_Landroid_graphics_Paint_Ljava_lang_CharSequence_IILandroid_graphics_Paint_FontMetricsInt_, new JValue (paint), new JValue (text), new JValue (start), new JValue (end), new JValue (fm));
			} finally {
			}
		}
	}
}
