/*
 * Binds an abstract Java ArrayAdapter with type parameter T, which decides item by item whether to
 * keep each object through KeepObject, a method managed subclasses implement. When Java asks about
 * an item, n_KeepObject converts the item and the filter text into managed values and calls the
 * override. The nested AppFilter binding sends Java's performFiltering and publishResults calls to
 * managed code in the same way. FilteredArrayAdapterInvoker is a concrete subclass, so a Java
 * instance of the abstract adapter can still be wrapped.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace TokenAutoComplete
{
	[global::Android.Runtime.RegisterAttribute("com/tokenautocomplete/FilteredArrayAdapter", DoNotGenerateAcw=true)]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public abstract partial class FilteredArrayAdapter : global::Android.Widget.ArrayAdapter {
		internal static global::System.IntPtr java_class_handle;

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/tokenautocomplete/FilteredArrayAdapter", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (FilteredArrayAdapter); }
		}

		protected FilteredArrayAdapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Constructor method IDs, one for each Java constructor signature: a Context with one or
		// two ints, followed by either a List or an object array.
		static IntPtr id_ctor_Landroid_content_Context_IILjava_util_List_;
		static IntPtr id_ctor_Landroid_content_Context_ILjava_util_List_;
		static IntPtr id_ctor_Landroid_content_Context_IIarrayLjava_lang_Object_;
		static IntPtr id_ctor_Landroid_content_Context_IarrayLjava_lang_Object_;

		static Delegate cb_keepObject_Ljava_lang_Object_Ljava_lang_String_;
#pragma warning disable 0169

		// Creates the keepObject callback delegate on the first call and returns the cached one
		// afterwards; the RegisterAttribute on KeepObject names this method as its connector.
		static Delegate GetKeepObject_Ljava_lang_Object_Ljava_lang_String_Handler ()
		{
			if (cb_keepObject_Ljava_lang_Object_Ljava_lang_String_ == null)
				cb_keepObject_Ljava_lang_Object_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_KeepObject_Ljava_lang_Object_Ljava_lang_String_);
			return cb_keepObject_Ljava_lang_Object_Ljava_lang_String_;
		}

		private static bool n_KeepObject_Ljava_lang_Object_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// The adapter, the item and the text all stay owned by the Java caller because of
			// DoNotTransfer.
			var __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.FilteredArrayAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The filter text arrives as a Java string handle and is copied into a managed string.
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			// The bool result goes straight back to Java as the answer for this one item.
			bool __ret = __this.KeepObject (p0, p1);
			return __ret;
		}

#pragma warning restore 0169
	
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='FilteredArrayAdapter']/method[@name='keepObject' and count(parameter)=2 and parameter[1][@type='java.lang.Object'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.RegisterAttribute ("keepObject", "(Ljava/lang/Object;Ljava/lang/String;)Z", "GetKeepObject_Ljava_lang_Object_Ljava_lang_String_Handler")]
		protected abstract bool KeepObject (Java.Lang.Object p0, string p1);

		[global::Android.Runtime.RegisterAttribute("com/tokenautocomplete/FilteredArrayAdapter$AppFilter", DoNotGenerateAcw=true)]
		public partial class AppFilter : global::Android.Widget.Filter {
			/// <summary>
			/// The nested class keeps its own class handle, separate from the outer adapter's field
			/// of the same name.
			/// </summary>
			internal static global::System.IntPtr java_class_handle;

			internal static IntPtr class_ref {
				get {
					// The $ in the Java name marks AppFilter as a class nested inside
					// FilteredArrayAdapter.
					return JNIEnv.FindClass ("com/tokenautocomplete/FilteredArrayAdapter$AppFilter", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (FilteredArrayAdapter.AppFilter); }
			}

			protected AppFilter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}
	
			static Delegate cb_performFiltering_Ljava_lang_CharSequence_;
			static IntPtr id_performFiltering_Ljava_lang_CharSequence_;
#pragma warning disable 0169

			/// <summary>
			/// Creates the performFiltering delegate on the first call and then returns the cached
			/// instance.
			/// </summary>
			static Delegate GetPerformFiltering_Ljava_lang_CharSequence_Handler ()
			{
				if (cb_performFiltering_Ljava_lang_CharSequence_ == null)
					cb_performFiltering_Ljava_lang_CharSequence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_PerformFiltering_Ljava_lang_CharSequence_);
				return cb_performFiltering_Ljava_lang_CharSequence_;
			}

			private static IntPtr n_PerformFiltering_Ljava_lang_CharSequence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				var __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.FilteredArrayAdapter.AppFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				var p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_p0, JniHandleOwnership.DoNotTransfer);
				// The managed filtering result is handed back to Java as a new local JNI
				// reference.
				IntPtr __ret = JNIEnv.ToLocalJniHandle ( __this.PerformFiltering (p0));
				return __ret;
			}

#pragma warning restore 0169

			static Delegate cb_publishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_;
			static IntPtr id_publishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_;
#pragma warning disable 0169

			/// <summary>
			/// Creates the publishResults delegate once and returns the cached instance on later
			/// calls.
			/// </summary>
			static Delegate GetPublishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_Handler ()
			{
				if (cb_publishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_ == null)
					cb_publishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_PublishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_);
				return cb_publishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_;
			}

			private static void n_PublishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				// The constraint text and the FilterResults are both looked up as managed wrappers
				// of the existing Java objects before PublishResults runs, and nothing is returned
				// to Java.
				var __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.FilteredArrayAdapter.AppFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				var p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_p0, JniHandleOwnership.DoNotTransfer);
				var p1 = global::Java.Lang.Object.GetObject<global::Android.Widget.Filter.FilterResults> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.PublishResults (p0, p1);
			}

#pragma warning restore 0169
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='FilteredArrayAdapter']"
	[global::Android.Runtime.Register ("com/tokenautocomplete/FilteredArrayAdapter", DoNotGenerateAcw=true)]
	internal partial class FilteredArrayAdapterInvoker : FilteredArrayAdapter {

		/// <summary>
		/// Gives a Java adapter object a concrete managed type to be wrapped in, since the abstract
		/// class itself cannot be instantiated.
		/// </summary>
		public FilteredArrayAdapterInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}
		static IntPtr id_keepObject_Ljava_lang_Object_Ljava_lang_String_;

		/// <summary>
		/// Reports the invoker's own type, not FilteredArrayAdapter, as the threshold type.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (FilteredArrayAdapterInvoker); }
		}
	}
}
