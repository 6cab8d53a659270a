/*
 * Supplies the managed halves of Xamarin.Android bindings to com.tokenautocomplete classes. Every
 * method follows one pattern. On first use it asks JNI for the Java method ID by name and
 * signature and keeps it in its id_ field, where IntPtr.Zero means not yet looked up. It then
 * calls that method on the Java object behind the wrapper, with each argument wrapped in a JValue.
 * The [Register] attributes tie each virtual method to its Java name, signature and connector,
 * which is how Java calls reach managed overrides.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace TokenAutoComplete
{
	// The watcher and invoker methods whose JNI callbacks (n_*) stand in ApiDefinition.cs.
	public abstract partial class TokenCompleteTextView
	{
		internal partial class ITokenListenerInvoker
		{
			/// <summary>
			/// Forwards to onTokenAdded on the Java object this invoker wraps; the managed side
			/// does nothing besides the lookup and the call.
			/// </summary>
			public unsafe void OnTokenAdded (global::Java.Lang.Object token)
			{
				// The signature (Ljava/lang/Object;)V means one Object parameter and a void
				// result; it has to match the Java declaration exactly, or the lookup fails.
				if (id_onTokenAdded_Ljava_lang_Object_ == IntPtr.Zero)
					id_onTokenAdded_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "onTokenAdded", "(Ljava/lang/Object;)V");
				// The cast to Java.Lang.Object selects that base class's Handle, the JNI reference
				// of this wrapper, as the call target.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onTokenAdded_Ljava_lang_Object_, new JValue (token));
			}

			public unsafe void OnTokenRemoved (global::Java.Lang.Object token)
			{
				// OnTokenRemoved keeps its own ID field, so looking up one method never fills the
				// slot of another.
				if (id_onTokenRemoved_Ljava_lang_Object_ == IntPtr.Zero)
					id_onTokenRemoved_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "onTokenRemoved", "(Ljava/lang/Object;)V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onTokenRemoved_Ljava_lang_Object_, new JValue (token));
			}
		}

		public partial class TokenSpanWatcher
		{
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenSpanWatcher']/method[@name='onSpanAdded' and count(parameter)=4]"
			[Register ("onSpanAdded", "(Landroid/text/Spannable;Ljava/lang/Object;II)V", "GetOnSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_IIHandler")]
			public virtual unsafe void OnSpanAdded (global::Android.Text.ISpannable p0, global::Java.Lang.Object p1, int p2, int p3)
			{
				// (Landroid/text/Spannable;Ljava/lang/Object;II)V reads as a Spannable, an Object
				// and two ints, with no result.
				if (id_onSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_II == IntPtr.Zero)
					id_onSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_II = JNIEnv.GetMethodID (class_ref, "onSpanAdded", "(Landroid/text/Spannable;Ljava/lang/Object;II)V");
				// The four arguments reach the Java onSpanAdded in the same order, with p2 and p3
				// as plain int values.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_II, new JValue (p0), new JValue (p1), new JValue (p2), new JValue (p3));
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenSpanWatcher']/method[@name='onSpanChanged' and count(parameter)=6]"
			[Register ("onSpanChanged", "(Landroid/text/Spannable;Ljava/lang/Object;IIII)V", "GetOnSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIIIHandler")]
			public virtual unsafe void OnSpanChanged (global::Android.Text.ISpannable p0, global::Java.Lang.Object p1, int p2, int p3, int p4, int p5)
			{
				// Six parameters here: the Spannable, the span object and four ints, the IIII of
				// the signature.
				if (id_onSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIII == IntPtr.Zero)
					id_onSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIII = JNIEnv.GetMethodID (class_ref, "onSpanChanged", "(Landroid/text/Spannable;Ljava/lang/Object;IIII)V");
				// Each int is forwarded unchanged; no range is checked on the managed side before
				// the call.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIII, new JValue (p0), new JValue (p1), new JValue (p2), new JValue (p3), new JValue (p4), new JValue (p5));
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenSpanWatcher']/method[@name='onSpanRemoved' and count(parameter)=4]"
			[Register ("onSpanRemoved", "(Landroid/text/Spannable;Ljava/lang/Object;II)V", "GetOnSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_IIHandler")]
			public virtual unsafe void OnSpanRemoved (global::Android.Text.ISpannable p0, global::Java.Lang.Object p1, int p2, int p3)
			{
				// Same shape as onSpanAdded, with its own cached ID and the Java name
				// onSpanRemoved.
				if (id_onSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_II == IntPtr.Zero)
					id_onSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_II = JNIEnv.GetMethodID (class_ref, "onSpanRemoved", "(Landroid/text/Spannable;Ljava/lang/Object;II)V");
				// Unlike OnSpanChanged, it takes two ints, the II of the signature.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_II, new JValue (p0), new JValue (p1), new JValue (p2), new JValue (p3));
			}
		}

		public partial class TokenTextWatcher
		{
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenTextWatcher']/method[@name='afterTextChanged' and count(parameter)=1]"
			[Register ("afterTextChanged", "(Landroid/text/Editable;)V", "GetAfterTextChanged_Landroid_text_Editable_Handler")]
			public virtual unsafe void AfterTextChanged (global::Android.Text.IEditable p0)
			{
				// (Landroid/text/Editable;)V: one Editable, no result; the lookup is made on
				// class_ref.
				if (id_afterTextChanged_Landroid_text_Editable_ == IntPtr.Zero)
					id_afterTextChanged_Landroid_text_Editable_ = JNIEnv.GetMethodID (class_ref, "afterTextChanged", "(Landroid/text/Editable;)V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_afterTextChanged_Landroid_text_Editable_, new JValue (p0));
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenTextWatcher']/method[@name='beforeTextChanged' and count(parameter)=4]"
			[Register ("beforeTextChanged", "(Ljava/lang/CharSequence;III)V", "GetBeforeTextChanged_Ljava_lang_CharSequence_IIIHandler")]
			public virtual unsafe void BeforeTextChanged (global::Java.Lang.ICharSequence p0, int p1, int p2, int p3)
			{
				// (Ljava/lang/CharSequence;III)V: a CharSequence followed by the three ints of
				// Android's TextWatcher beforeTextChanged, forwarded in order.
				if (id_beforeTextChanged_Ljava_lang_CharSequence_III == IntPtr.Zero)
					id_beforeTextChanged_Ljava_lang_CharSequence_III = JNIEnv.GetMethodID (class_ref, "beforeTextChanged", "(Ljava/lang/CharSequence;III)V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_beforeTextChanged_Ljava_lang_CharSequence_III, new JValue (p0), new JValue (p1), new JValue (p2), new JValue (p3));
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenTextWatcher']/method[@name='onTextChanged' and count(parameter)=4]"
			[Register ("onTextChanged", "(Ljava/lang/CharSequence;III)V", "GetOnTextChanged_Ljava_lang_CharSequence_IIIHandler")]
			public virtual unsafe void OnTextChanged (global::Java.Lang.ICharSequence p0, int p1, int p2, int p3)
			{
				// Same signature as beforeTextChanged but a different Java name, so it needs a
				// separate ID field.
				if (id_onTextChanged_Ljava_lang_CharSequence_III == IntPtr.Zero)
					id_onTextChanged_Ljava_lang_CharSequence_III = JNIEnv.GetMethodID (class_ref, "onTextChanged", "(Ljava/lang/CharSequence;III)V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onTextChanged_Ljava_lang_CharSequence_III, new JValue (p0), new JValue (p1), new JValue (p2), new JValue (p3));
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenTextWatcher']/method[@name='removeToken' and count(parameter)=2]"
			[Register ("removeToken", "(Lcom/tokenautocomplete/TokenCompleteTextView$TokenImageSpan;Landroid/text/Editable;)V", "GetRemoveToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_Handler")]
			protected virtual unsafe void RemoveToken (global::TokenAutoComplete.TokenCompleteTextView.TokenImageSpan p0, global::Android.Text.IEditable p1)
			{
				// The $ in Lcom/tokenautocomplete/TokenCompleteTextView$TokenImageSpan; is JNI's
				// form for TokenImageSpan nested inside TokenCompleteTextView.
				if (id_removeToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_ == IntPtr.Zero)
					id_removeToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_ = JNIEnv.GetMethodID (class_ref, "removeToken", "(Lcom/tokenautocomplete/TokenCompleteTextView$TokenImageSpan;Landroid/text/Editable;)V");
				// Protected, so only subclasses can reach this call; it passes the span and the
				// Editable to the Java removeToken.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_removeToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_, new JValue (p0), new JValue (p1));
			}
		}
	}

	public partial class CharacterTokenizer
	{
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='CharacterTokenizer']/method[@name='findTokenEnd' and count(parameter)=2]"
		[Register ("findTokenEnd", "(Ljava/lang/CharSequence;I)I", "GetFindTokenEnd_Ljava_lang_CharSequence_IHandler")]
		public virtual unsafe int FindTokenEnd (global::Java.Lang.ICharSequence p0, int p1)
		{
			if (id_findTokenEnd_Ljava_lang_CharSequence_I == IntPtr.Zero)
				id_findTokenEnd_Ljava_lang_CharSequence_I = JNIEnv.GetMethodID (class_ref, "findTokenEnd", "(Ljava/lang/CharSequence;I)I");
			// Called on Handle directly, without the cast the nested invokers use.
			return JNIEnv.CallIntMethod (Handle, id_findTokenEnd_Ljava_lang_CharSequence_I, new JValue (p0), new JValue (p1));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='CharacterTokenizer']/method[@name='findTokenStart' and count(parameter)=2]"
		[Register ("findTokenStart", "(Ljava/lang/CharSequence;I)I", "GetFindTokenStart_Ljava_lang_CharSequence_IHandler")]
		public virtual unsafe int FindTokenStart (global::Java.Lang.ICharSequence p0, int p1)
		{
			// Shares the (CharSequence, int) to int shape of findTokenEnd but keeps a separate
			// cached ID.
			if (id_findTokenStart_Ljava_lang_CharSequence_I == IntPtr.Zero)
				id_findTokenStart_Ljava_lang_CharSequence_I = JNIEnv.GetMethodID (class_ref, "findTokenStart", "(Ljava/lang/CharSequence;I)I");
			return JNIEnv.CallIntMethod (Handle, id_findTokenStart_Ljava_lang_CharSequence_I, new JValue (p0), new JValue (p1));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='CharacterTokenizer']/method[@name='terminateToken' and count(parameter)=1]"
		[Register ("terminateToken", "(Ljava/lang/CharSequence;)Ljava/lang/CharSequence;", "GetTerminateToken_Ljava_lang_CharSequence_Handler")]
		public virtual unsafe global::Java.Lang.ICharSequence TerminateTokenFormatted (global::Java.Lang.ICharSequence p0)
		{
			// The managed name TerminateTokenFormatted maps to the Java terminateToken, whose
			// result is a CharSequence object.
			if (id_terminateToken_Ljava_lang_CharSequence_ == IntPtr.Zero)
				id_terminateToken_Ljava_lang_CharSequence_ = JNIEnv.GetMethodID (class_ref, "terminateToken", "(Ljava/lang/CharSequence;)Ljava/lang/CharSequence;");
			// TransferLocalRef gives the JNI local reference returned by CallObjectMethod to the
			// new wrapper, which then owns and releases it; a null Java result comes back as null.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallObjectMethod (Handle, id_terminateToken_Ljava_lang_CharSequence_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}
	}

	public abstract partial class FilteredArrayAdapter
	{
		public partial class AppFilter
		{
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='FilteredArrayAdapter.AppFilter']/method[@name='performFiltering' and count(parameter)=1]"
			[Register ("performFiltering", "(Ljava/lang/CharSequence;)Landroid/widget/Filter$FilterResults;", "GetPerformFiltering_Ljava_lang_CharSequence_Handler")]
			protected override unsafe global::Android.Widget.Filter.FilterResults PerformFiltering (global::Java.Lang.ICharSequence p0)
			{
				// Overrides Android.Widget.Filter's PerformFiltering, so filtering calls made
				// through the managed Filter go to the Java AppFilter's performFiltering.
				if (id_performFiltering_Ljava_lang_CharSequence_ == IntPtr.Zero)
					id_performFiltering_Ljava_lang_CharSequence_ = JNIEnv.GetMethodID (class_ref, "performFiltering", "(Ljava/lang/CharSequence;)Landroid/widget/Filter$FilterResults;");
				// The returned FilterResults wrapper takes over the local reference, as in
				// TerminateTokenFormatted.
				return global::Java.Lang.Object.GetObject<global::Android.Widget.Filter.FilterResults> (JNIEnv.CallObjectMethod (Handle, id_performFiltering_Ljava_lang_CharSequence_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='FilteredArrayAdapter.AppFilter']/method[@name='publishResults' and count(parameter)=2]"
			[Register ("publishResults", "(Ljava/lang/CharSequence;Landroid/widget/Filter$FilterResults;)V", "GetPublishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_Handler")]
			protected override unsafe void PublishResults (global::Java.Lang.ICharSequence p0, global::Android.Widget.Filter.FilterResults p1)
			{
				// Two object parameters, a CharSequence and a Filter$FilterResults, with the
				// nested FilterResults written with $; void result.
				if (id_publishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_ == IntPtr.Zero)
					id_publishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_ = JNIEnv.GetMethodID (class_ref, "publishResults", "(Ljava/lang/CharSequence;Landroid/widget/Filter$FilterResults;)V");
				// Both arguments are passed as they are, and nothing is returned to the managed
				// caller.
				JNIEnv.CallVoidMethod (Handle, id_publishResults_Ljava_lang_CharSequence_Landroid_widget_Filter_FilterResults_, new JValue (p0), new JValue (p1));
			}
		}
	}

	internal partial class FilteredArrayAdapterInvoker
	{
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='FilteredArrayAdapter']/method[@name='keepObject' and count(parameter)=2]"
		[Register ("keepObject", "(Ljava/lang/Object;Ljava/lang/String;)Z", "GetKeepObject_Ljava_lang_Object_Ljava_lang_String_Handler")]
		protected override unsafe bool KeepObject (global::Java.Lang.Object p0, string p1)
		{
			// Z at the end of (Ljava/lang/Object;Ljava/lang/String;)Z is JNI's boolean result
			// type.
			if (id_keepObject_Ljava_lang_Object_Ljava_lang_String_ == IntPtr.Zero)
				id_keepObject_Ljava_lang_Object_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "keepObject", "(Ljava/lang/Object;Ljava/lang/String;)Z");
			// A C# string is not a Java object, so it is first copied into a new Java string,
			// which creates a local reference.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				return JNIEnv.CallBooleanMethod (Handle, id_keepObject_Ljava_lang_Object_Ljava_lang_String_, new JValue (p0), new JValue (native_p1));
			} finally {
				// Deleted in finally so that the local reference is freed whether the call returns
				// or throws.
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}
	}
}

namespace TokenAutoComplete
{
	public partial class CountSpan
	{
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='CountSpan']/method[@name='setCount' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setCount", "(I)V", "GetSetCount_IHandler")]
		public virtual unsafe void SetCount (int p0)
		{
			// (I)V: one int parameter, no result.
			if (id_setCount_I == IntPtr.Zero)
				id_setCount_I = JNIEnv.GetMethodID (class_ref, "setCount", "(I)V");
			// The count goes to the Java setCount unchanged; no check is made on it here.
			JNIEnv.CallVoidMethod (Handle, id_setCount_I, new JValue (p0));
		}
	}
}
