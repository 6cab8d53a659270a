/*
 * Forwards the constructors and members of the Java view
 * com.tokenautocomplete.TokenCompleteTextView from managed code over JNI, so each C# call runs the
 * Java implementation. A constructor first checks for an existing Java peer, then allocates the
 * Java object, attaches its handle to this instance, and only then runs the Java constructor. Each
 * method resolves its JNI method ID once into its id_ field. It then compares the runtime type
 * with ThresholdType to choose between a virtual call and a nonvirtual call against
 * ThresholdClass.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace TokenAutoComplete
{
	// The constructors and methods of TokenCompleteTextView whose JNI callbacks (n_*) stand in ApiDefinition.cs.
	public abstract partial class TokenCompleteTextView
	{
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/constructor[@name='TokenCompleteTextView' and count(parameter)=1]"
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe TokenCompleteTextView (global::Android.Content.Context context)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already set when the runtime builds this managed object for a Java
			// instance that was created first; returning then keeps that one Java object instead
			// of creating a second.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass the Java object is created from the Java class registered
				// for GetType(), not from class_ref, so Java-side calls to overridden methods
				// reach the managed overrides; the signature string picks which Java constructor
				// runs.
				if (((object) this).GetType () != typeof (TokenCompleteTextView)) {
					// SetHandle must come before FinishCreateInstance, because the Java
					// constructor runs in the finish step and any method it calls back into
					// managed code has to find this instance by its handle; TransferLocalRef gives
					// this object ownership of the local reference from StartCreateInstance.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (((object) this).GetType (), "(Landroid/content/Context;)V", new JValue (context)),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Landroid/content/Context;)V", new JValue (context));
					// Returning here stops the class_ref path below from building a second Java
					// object.
					return;
				}

				// The constructor ID is looked up once against class_ref and reused by later
				// constructions with the same signature.
				if (id_ctor_Landroid_content_Context_ == IntPtr.Zero)
					id_ctor_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;)V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_, new JValue (context)),
						JniHandleOwnership.TransferLocalRef);
				// As in the subclass path, the Java constructor runs only after the handle is
				// attached.
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Landroid_content_Context_, new JValue (context));
			} finally {
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/constructor[@name='TokenCompleteTextView' and count(parameter)=2]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe TokenCompleteTextView (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same peer check as the one-argument constructor; attrs is the attribute set Android
			// passes when the view is inflated from a layout, and it is forwarded unchanged.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				// The signature string must match the JValue list in order and type, context first
				// and attrs second, or the wrong Java constructor, or none, is found.
				if (((object) this).GetType () != typeof (TokenCompleteTextView)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (((object) this).GetType (), "(Landroid/content/Context;Landroid/util/AttributeSet;)V", new JValue (context), new JValue (attrs)),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;)V", new JValue (context), new JValue (attrs));
					return;
				}

				// Cached separately from the one-argument ID, since JNI identifies a constructor
				// by its full signature.
				if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ == IntPtr.Zero)
					id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;)V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, new JValue (context), new JValue (attrs)),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, new JValue (context), new JValue (attrs));
			} finally {
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/constructor[@name='TokenCompleteTextView' and count(parameter)=3]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public unsafe TokenCompleteTextView (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyle)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				if (((object) this).GetType () != typeof (TokenCompleteTextView)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (((object) this).GetType (), "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", new JValue (context), new JValue (attrs), new JValue (defStyle)),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", new JValue (context), new JValue (attrs), new JValue (defStyle));
					return;
				}

				// Third constructor ID, again resolved once and reused.
				if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I == IntPtr.Zero)
					id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I, new JValue (context), new JValue (attrs), new JValue (defStyle)),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I, new JValue (context), new JValue (attrs), new JValue (defStyle));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='addObject']"
		[Register ("addObject", "(Ljava/lang/Object;)V", "GetAddObject_Ljava_lang_Object_Handler")]
		public virtual unsafe void AddObject (global::Java.Lang.Object token)
		{
			// The ID is resolved on the first call and reused afterwards; a name or signature that
			// does not match the Java class fails at this lookup at run time, not at build time.
			if (id_addObject_Ljava_lang_Object_ == IntPtr.Zero)
				id_addObject_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "addObject", "(Ljava/lang/Object;)V");
			try {

				// An exact-type instance uses a virtual Java call. Take a managed subclass that
				// overrides AddObject and calls base.AddObject(token): its GetType() differs from
				// ThresholdType, so the nonvirtual call runs the Java
				// TokenCompleteTextView.addObject directly. A virtual call there would dispatch to
				// the subclass's Java class, back into the managed override, and recurse.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_addObject_Ljava_lang_Object_, new JValue (token));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addObject", "(Ljava/lang/Object;)V"), new JValue (token));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='addObject']"
		[Register ("addObject", "(Ljava/lang/Object;Ljava/lang/CharSequence;)V", "GetAddObject_Ljava_lang_Object_Ljava_lang_CharSequence_Handler")]
		public virtual unsafe void AddObject (global::Java.Lang.Object token, global::Java.Lang.ICharSequence sourceText)
		{
			// This overload keeps its own ID because JNI tells the two addObject methods apart
			// only by signature.
			if (id_addObject_Ljava_lang_Object_Ljava_lang_CharSequence_ == IntPtr.Zero)
				id_addObject_Ljava_lang_Object_Ljava_lang_CharSequence_ = JNIEnv.GetMethodID (class_ref, "addObject", "(Ljava/lang/Object;Ljava/lang/CharSequence;)V");
			try {

				// token and sourceText are both passed as Java object references, in signature
				// order.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_addObject_Ljava_lang_Object_Ljava_lang_CharSequence_, new JValue (token), new JValue (sourceText));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addObject", "(Ljava/lang/Object;Ljava/lang/CharSequence;)V"), new JValue (token), new JValue (sourceText));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='allowCollapse']"
		[Register ("allowCollapse", "(Z)V", "GetAllowCollapse_ZHandler")]
		public virtual unsafe void AllowCollapse (bool p0)
		{
			// (Z) is the JNI boolean; JValue(bool) carries p0 as that type.
			if (id_allowCollapse_Z == IntPtr.Zero)
				id_allowCollapse_Z = JNIEnv.GetMethodID (class_ref, "allowCollapse", "(Z)V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_allowCollapse_Z, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "allowCollapse", "(Z)V"), new JValue (p0));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='allowDuplicates']"
		[Register ("allowDuplicates", "(Z)V", "GetAllowDuplicates_ZHandler")]
		public virtual unsafe void AllowDuplicates (bool p0)
		{
			if (id_allowDuplicates_Z == IntPtr.Zero)
				id_allowDuplicates_Z = JNIEnv.GetMethodID (class_ref, "allowDuplicates", "(Z)V");
			try {

				// In the nonvirtual branch the method ID is looked up against ThresholdClass on
				// each call instead of being taken from id_allowDuplicates_Z.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_allowDuplicates_Z, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "allowDuplicates", "(Z)V"), new JValue (p0));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='buildSpanForObject']"
		[Register ("buildSpanForObject", "(Ljava/lang/Object;)Lcom/tokenautocomplete/TokenCompleteTextView$TokenImageSpan;", "GetBuildSpanForObject_Ljava_lang_Object_Handler")]
		protected virtual unsafe global::TokenAutoComplete.TokenCompleteTextView.TokenImageSpan BuildSpanForObject (global::Java.Lang.Object p0)
		{
			// Protected virtual with a connector named in Register, so a managed subclass can
			// override how a token object becomes a span and Java will call that override.
			if (id_buildSpanForObject_Ljava_lang_Object_ == IntPtr.Zero)
				id_buildSpanForObject_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "buildSpanForObject", "(Ljava/lang/Object;)Lcom/tokenautocomplete/TokenCompleteTextView$TokenImageSpan;");
			try {

				// The Java call returns a local reference to the span; GetObject with
				// TransferLocalRef takes it over and returns the managed TokenImageSpan for it.
				if (((object) this).GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenImageSpan> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_buildSpanForObject_Ljava_lang_Object_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenImageSpan> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "buildSpanForObject", "(Ljava/lang/Object;)Lcom/tokenautocomplete/TokenCompleteTextView$TokenImageSpan;"), new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='canDeleteSelection']"
		[Register ("canDeleteSelection", "(I)Z", "GetCanDeleteSelection_IHandler")]
		public virtual unsafe bool CanDeleteSelection (int p0)
		{
			// p0 goes across as a JNI int, and the Java boolean result is returned directly as a
			// C# bool.
			if (id_canDeleteSelection_I == IntPtr.Zero)
				id_canDeleteSelection_I = JNIEnv.GetMethodID (class_ref, "canDeleteSelection", "(I)Z");
			try {

				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_canDeleteSelection_I, new JValue (p0));
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "canDeleteSelection", "(I)Z"), new JValue (p0));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='convertSerializableArrayToObjectArray']"
		[Register ("convertSerializableArrayToObjectArray", "(Ljava/util/ArrayList;)Ljava/util/ArrayList;", "GetConvertSerializableArrayToObjectArray_Ljava_util_ArrayList_Handler")]
		protected virtual unsafe global::System.Collections.IList ConvertSerializableArrayToObjectArray (global::System.Collections.Generic.IList<global::Java.IO.ISerializable> p0)
		{
			// The Java signature takes and returns java.util.ArrayList, which is why p0 is wrapped
			// in a new JavaList<ISerializable> before the call.
			if (id_convertSerializableArrayToObjectArray_Ljava_util_ArrayList_ == IntPtr.Zero)
				id_convertSerializableArrayToObjectArray_Ljava_util_ArrayList_ = JNIEnv.GetMethodID (class_ref, "convertSerializableArrayToObjectArray", "(Ljava/util/ArrayList;)Ljava/util/ArrayList;");
			try {

				// JavaList.FromJniHandle takes ownership of the returned local reference and
				// exposes the Java list as a non-generic IList, so callers read its items as
				// object and must cast them.
				if (((object) this).GetType () == ThresholdType)
					return global::Android.Runtime.JavaList.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_convertSerializableArrayToObjectArray_Ljava_util_ArrayList_, new JValue (new global::Android.Runtime.JavaList<global::Java.IO.ISerializable> (p0))), JniHandleOwnership.TransferLocalRef);
				else
					return global::Android.Runtime.JavaList.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "convertSerializableArrayToObjectArray", "(Ljava/util/ArrayList;)Ljava/util/ArrayList;"), new JValue (new global::Android.Runtime.JavaList<global::Java.IO.ISerializable> (p0))), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='isTokenRemovable']"
		[Register ("isTokenRemovable", "(Ljava/lang/Object;)Z", "GetIsTokenRemovable_Ljava_lang_Object_Handler")]
		protected virtual unsafe bool IsTokenRemovable (global::Java.Lang.Object token)
		{
			// Protected virtual, so a managed subclass can decide per token whether it may be
			// removed; the result is the Java boolean.
			if (id_isTokenRemovable_Ljava_lang_Object_ == IntPtr.Zero)
				id_isTokenRemovable_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "isTokenRemovable", "(Ljava/lang/Object;)Z");
			try {

				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isTokenRemovable_Ljava_lang_Object_, new JValue (token));
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isTokenRemovable", "(Ljava/lang/Object;)Z"), new JValue (token));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='onEditorAction']"
		[Register ("onEditorAction", "(Landroid/widget/TextView;ILandroid/view/KeyEvent;)Z", "GetOnEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_Handler")]
		public virtual unsafe bool OnEditorAction (global::Android.Widget.TextView p0, [global::Android.Runtime.GeneratedEnum] global::Android.Views.InputMethods.ImeAction p1, global::Android.Views.KeyEvent p2)
		{
			if (id_onEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_ == IntPtr.Zero)
				id_onEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_ = JNIEnv.GetMethodID (class_ref, "onEditorAction", "(Landroid/widget/TextView;ILandroid/view/KeyEvent;)Z");
			try {

				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_onEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_, new JValue (p0), new JValue ((int) p1), new JValue (p2));
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onEditorAction", "(Landroid/widget/TextView;ILandroid/view/KeyEvent;)Z"), new JValue (p0), new JValue ((int) p1), new JValue (p2));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='onFocusChanged']"
		[Register ("onFocusChanged", "(ZILandroid/graphics/Rect;)V", "GetOnFocusChanged_ZILandroid_graphics_Rect_Handler")]
		protected override unsafe void OnFocusChanged (bool p0, [global::Android.Runtime.GeneratedEnum] global::Android.Views.FocusSearchDirection p1, global::Android.Graphics.Rect p2)
		{
			// Declared override because View already has OnFocusChanged; a managed subclass
			// calling base.OnFocusChanged takes the nonvirtual branch and reaches the Java
			// TokenCompleteTextView version.
			if (id_onFocusChanged_ZILandroid_graphics_Rect_ == IntPtr.Zero)
				id_onFocusChanged_ZILandroid_graphics_Rect_ = JNIEnv.GetMethodID (class_ref, "onFocusChanged", "(ZILandroid/graphics/Rect;)V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onFocusChanged_ZILandroid_graphics_Rect_, new JValue (p0), new JValue ((int) p1), new JValue (p2));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onFocusChanged", "(ZILandroid/graphics/Rect;)V"), new JValue (p0), new JValue ((int) p1), new JValue (p2));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='performBestGuess']"
		[Register ("performBestGuess", "(Z)V", "GetPerformBestGuess_ZHandler")]
		public virtual unsafe void PerformBestGuess (bool p0)
		{
			// p0 crosses as a JNI boolean through JValue(bool).
			if (id_performBestGuess_Z == IntPtr.Zero)
				id_performBestGuess_Z = JNIEnv.GetMethodID (class_ref, "performBestGuess", "(Z)V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_performBestGuess_Z, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "performBestGuess", "(Z)V"), new JValue (p0));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='performCollapse']"
		[Register ("performCollapse", "(Z)V", "GetPerformCollapse_ZHandler")]
		public virtual unsafe void PerformCollapse (bool p0)
		{
			// Same (Z)V shape as PerformBestGuess, with its own cached ID keyed by the name
			// performCollapse.
			if (id_performCollapse_Z == IntPtr.Zero)
				id_performCollapse_Z = JNIEnv.GetMethodID (class_ref, "performCollapse", "(Z)V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_performCollapse_Z, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "performCollapse", "(Z)V"), new JValue (p0));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='removeObject']"
		[Register ("removeObject", "(Ljava/lang/Object;)V", "GetRemoveObject_Ljava_lang_Object_Handler")]
		public virtual unsafe void RemoveObject (global::Java.Lang.Object token)
		{
			// token is passed by its Java handle, so the Java method receives the same object the
			// caller holds.
			if (id_removeObject_Ljava_lang_Object_ == IntPtr.Zero)
				id_removeObject_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "removeObject", "(Ljava/lang/Object;)V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_removeObject_Ljava_lang_Object_, new JValue (token));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "removeObject", "(Ljava/lang/Object;)V"), new JValue (token));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='setDeletionStyle']"
		[Register ("setDeletionStyle", "(Lcom/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle;)V", "GetSetDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_Handler")]
		public virtual unsafe void SetDeletionStyle (global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle tokenDeleteStyle)
		{
			// TokenDeleteStyle appears in the signature as an L...; type, so it is a Java enum
			// object passed by reference, unlike ImeAction and FocusSearchDirection, which are
			// cast to int.
			if (id_setDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_ == IntPtr.Zero)
				id_setDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_ = JNIEnv.GetMethodID (class_ref, "setDeletionStyle", "(Lcom/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle;)V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_, new JValue (tokenDeleteStyle));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDeletionStyle", "(Lcom/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle;)V"), new JValue (tokenDeleteStyle));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='setPrefix']"
		[Register ("setPrefix", "(Ljava/lang/CharSequence;)V", "GetSetPrefix_Ljava_lang_CharSequence_Handler")]
		public virtual unsafe void SetPrefix (global::Java.Lang.ICharSequence prefix)
		{
			// prefix is an ICharSequence, so a C# string needs wrapping, for example in
			// Java.Lang.String, before it can be passed.
			if (id_setPrefix_Ljava_lang_CharSequence_ == IntPtr.Zero)
				id_setPrefix_Ljava_lang_CharSequence_ = JNIEnv.GetMethodID (class_ref, "setPrefix", "(Ljava/lang/CharSequence;)V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setPrefix_Ljava_lang_CharSequence_, new JValue (prefix));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPrefix", "(Ljava/lang/CharSequence;)V"), new JValue (prefix));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='setSplitChar']"
		[Register ("setSplitChar", "(C)V", "GetSetSplitChar_CHandler")]
		public virtual unsafe void SetSplitChar (char p0)
		{
			// C# char and Java char are both 16-bit UTF-16 code units, so p0 fills the C slot with
			// no conversion.
			if (id_setSplitChar_C == IntPtr.Zero)
				id_setSplitChar_C = JNIEnv.GetMethodID (class_ref, "setSplitChar", "(C)V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setSplitChar_C, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setSplitChar", "(C)V"), new JValue (p0));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='setSplitChar']"
		[Register ("setSplitChar", "([C)V", "GetSetSplitChar_arrayCHandler")]
		public virtual unsafe void SetSplitChar (char[] p0)
		{
			// Separate ID from the single-char overload, since ([C)V and (C)V are different JNI
			// signatures.
			if (id_setSplitChar_arrayC == IntPtr.Zero)
				id_setSplitChar_arrayC = JNIEnv.GetMethodID (class_ref, "setSplitChar", "([C)V");
			try {

				// JNIEnv.NewArray builds a Java char[] from p0, and that Java array, not the
				// managed one, is what the Java method receives.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setSplitChar_arrayC, new JValue (JNIEnv.NewArray (p0)));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setSplitChar", "([C)V"), new JValue (JNIEnv.NewArray (p0)));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='setTokenClickStyle']"
		[Register ("setTokenClickStyle", "(Lcom/tokenautocomplete/TokenCompleteTextView$TokenClickStyle;)V", "GetSetTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_Handler")]
		public virtual unsafe void SetTokenClickStyle (global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle tokenClickStyle)
		{
			// Like SetDeletionStyle, the click style is a Java enum object passed by reference.
			if (id_setTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_ == IntPtr.Zero)
				id_setTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_ = JNIEnv.GetMethodID (class_ref, "setTokenClickStyle", "(Lcom/tokenautocomplete/TokenCompleteTextView$TokenClickStyle;)V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_, new JValue (tokenClickStyle));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTokenClickStyle", "(Lcom/tokenautocomplete/TokenCompleteTextView$TokenClickStyle;)V"), new JValue (tokenClickStyle));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='setTokenLimit']"
		[Register ("setTokenLimit", "(I)V", "GetSetTokenLimit_IHandler")]
		public virtual unsafe void SetTokenLimit (int p0)
		{
			// p0 crosses as a JNI int with no range check on the managed side.
			if (id_setTokenLimit_I == IntPtr.Zero)
				id_setTokenLimit_I = JNIEnv.GetMethodID (class_ref, "setTokenLimit", "(I)V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setTokenLimit_I, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTokenLimit", "(I)V"), new JValue (p0));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='setTokenListener']"
		[Register ("setTokenListener", "(Lcom/tokenautocomplete/TokenCompleteTextView$TokenListener;)V", "GetSetTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_Handler")]
		public virtual unsafe void SetTokenListener (global::TokenAutoComplete.TokenCompleteTextView.ITokenListener p0)
		{
			// p0 is passed by its Java handle, so a managed listener has to be a Java-backed
			// object implementing ITokenListener for Java to call it back.
			if (id_setTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_ == IntPtr.Zero)
				id_setTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_ = JNIEnv.GetMethodID (class_ref, "setTokenListener", "(Lcom/tokenautocomplete/TokenCompleteTextView$TokenListener;)V");
			try {

				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTokenListener", "(Lcom/tokenautocomplete/TokenCompleteTextView$TokenListener;)V"), new JValue (p0));
			} finally {
			}
		}
	}
}
