/*
 * Exposes the Java widget com.tokenautocomplete.TokenCompleteTextView and its nested Java types as
 * C# types. The widget is an abstract MultiAutoCompleteTextView that is also its own editor-action
 * listener, and each C# instance shares one Java object. Calls from C# into Java look up a JNI
 * field or method ID on first use, keep it in a static field, and invoke it through JNIEnv on the
 * object's Handle. Calls from Java into C# arrive through static n_ methods, whose delegates the
 * Get...Handler methods named in each Register attribute build once. The enum classes read their
 * constants from Java static fields. The token listener has two bridges: an invoker that wraps a
 * Java listener for C# callers, and an implementor that passes Java callbacks to C# event
 * handlers.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace TokenAutoComplete
{
	// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']"
	[global::Android.Runtime.Register ("com/tokenautocomplete/TokenCompleteTextView", DoNotGenerateAcw=true)]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]

	public abstract partial class TokenCompleteTextView : global::Android.Widget.MultiAutoCompleteTextView, global::Android.Widget.TextView.IOnEditorActionListener
	{
		// Managed view of the nested Java SavedState class, a View.BaseSavedState subclass. It
		// exposes no state of its own to C#, only the CREATOR lookup and the class-handle
		// plumbing.
		[global::Android.Runtime.Register ("com/tokenautocomplete/TokenCompleteTextView$SavedState", DoNotGenerateAcw=true)]
		public class SavedState : global::Android.Views.View.BaseSavedState
		{
			/// <summary>
			/// JNI field ID of the static CREATOR field. It stays zero until Creator is first read
			/// and is then kept for all later reads.
			/// </summary>
			static IntPtr CREATOR_jfieldId;
			/// <summary>
			/// Holds the Java class handle that class_ref gets through FindClass, which receives it
			/// by reference so the lookup can be stored here. The new modifier hides the inherited
			/// field of the same name, so this type keeps its own handle apart from its base class.
			/// </summary>
			internal static new IntPtr java_class_handle;

			/// <summary>
			/// Wraps an existing Java SavedState reference and creates no Java object. transfer
			/// tells the base whether this wrapper takes over that JNI reference or leaves it with
			/// the caller.
			/// </summary>
			protected SavedState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.SavedState']/field[@name='CREATOR']"
			[Register ("CREATOR")]
			public static global::Android.OS.IParcelableCreator Creator {
				get {
					// Looks up the field ID only once. The signature string must match the Java
					// field's declared type, Parcelable$Creator, exactly, because JNI matches
					// fields by both name and type.
					if (CREATOR_jfieldId == IntPtr.Zero)
						CREATOR_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CREATOR", "Landroid/os/Parcelable$Creator;");
					// Each read asks Java for the field's current value, so the wrapper returned
					// below reflects the field at the time of the call.
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CREATOR_jfieldId);
					// TransferLocalRef hands the local reference from GetStaticObjectField over to
					// the wrapper, which then owns it, so this getter deletes nothing itself.
					return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Resolves the Java class by its JNI name, which uses slashes between packages and a
			/// dollar sign before the nested class name. Every field ID lookup in SavedState goes
			/// through this handle.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/tokenautocomplete/TokenCompleteTextView$SavedState", ref java_class_handle);
				}
			}

			/// <summary>
			/// Tells the binding base class which Java class these wrappers belong to. It is paired
			/// with ThresholdType when a wrapper must choose between a virtual and a nonvirtual
			/// Java call.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// The managed type that corresponds exactly to the bound Java class. A wrapper whose
			/// runtime type differs from this one is a C# subclass.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (SavedState); }
			}

		}

		[global::Android.Runtime.Register ("com/tokenautocomplete/TokenCompleteTextView$TokenClickStyle", DoNotGenerateAcw=true)]
		public sealed partial class TokenClickStyle : global::Java.Lang.Enum
		{
			/// <summary>
			/// Cached JNI field IDs for the four Java enum constants. Each stays zero until its
			/// property is first read and is then reused on every later read.
			/// </summary>
			static IntPtr Delete_jfieldId;

			static IntPtr None_jfieldId;

			static IntPtr Select_jfieldId;

			static IntPtr SelectDeselect_jfieldId;
			/// <summary>
			/// Class handle for the TokenClickStyle Java enum, filled in through class_ref.
			/// </summary>
			internal static new IntPtr java_class_handle;

			/// <summary>
			/// The constructor is internal, so C# code cannot make new constants. Instances only
			/// come from the static properties or from Values, and each wraps an existing Java enum
			/// object.
			/// </summary>
			internal TokenClickStyle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenClickStyle']/field[@name='Delete']"
			[Register ("Delete")]
			public static global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle Delete {
				get {
					// The first read fetches the ID of the static field Delete, whose type is this
					// nested enum. Later reads skip the lookup.
					if (Delete_jfieldId == IntPtr.Zero)
						Delete_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Delete", "Lcom/tokenautocomplete/TokenCompleteTextView$TokenClickStyle;");
					// The constant is read from Java on every access; the wrapper is not cached in
					// a managed field.
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Delete_jfieldId);
					return global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenClickStyle']/field[@name='None']"
			[Register ("None")]
			public static global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle None {
				get {
					// The same lazy lookup, for the constant None. GetStaticFieldID matches by
					// name, so this string must keep the Java spelling whatever the C# property is
					// called.
					if (None_jfieldId == IntPtr.Zero)
						None_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "None", "Lcom/tokenautocomplete/TokenCompleteTextView$TokenClickStyle;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, None_jfieldId);
					return global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenClickStyle']/field[@name='Select']"
			[Register ("Select")]
			public static global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle Select {
				get {
					// Lazy lookup of the Select constant's field ID, done on the first read only.
					if (Select_jfieldId == IntPtr.Zero)
						Select_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Select", "Lcom/tokenautocomplete/TokenCompleteTextView$TokenClickStyle;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Select_jfieldId);
					return global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenClickStyle']/field[@name='SelectDeselect']"
			[Register ("SelectDeselect")]
			public static global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle SelectDeselect {
				get {
					// Lazy lookup for SelectDeselect. The type signature is the same as for the
					// other three constants because all four are fields of the enum's own type.
					if (SelectDeselect_jfieldId == IntPtr.Zero)
						SelectDeselect_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "SelectDeselect", "Lcom/tokenautocomplete/TokenCompleteTextView$TokenClickStyle;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, SelectDeselect_jfieldId);
					return global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Java class handle for TokenClickStyle. The ID lookups for the four constants,
			/// isSelectable and values all use it.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/tokenautocomplete/TokenCompleteTextView$TokenClickStyle", ref java_class_handle);
				}
			}

			/// <summary>
			/// The enum's Java class, reported to the binding base class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// The exact managed type matching the Java enum. Because the class is sealed, no
			/// runtime type can differ from it.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (TokenClickStyle); }
			}

			/// <summary>
			/// Method ID for the Java instance method isSelectable. Its signature ()Z means it
			/// takes no parameters and returns a boolean, and the ID is filled on first use.
			/// </summary>
			static IntPtr id_isSelectable;
			public bool IsSelectable {
				// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenClickStyle']/method[@name='isSelectable' and count(parameter)=0]"
				[Register ("isSelectable", "()Z", "GetIsSelectableHandler")]
				get {
					// The class is sealed, so no C# subclass can override IsSelectable. The call
					// below is therefore always a plain virtual Java call, with no ThresholdType
					// check.
					if (id_isSelectable == IntPtr.Zero)
						id_isSelectable = JNIEnv.GetMethodID (class_ref, "isSelectable", "()Z");
					try {
						// Runs isSelectable on this constant's own Java object and returns its
						// answer. For example, reading Select.IsSelectable asks the Java Select
						// constant.
						bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isSelectable);
						return __ret;
					} finally {
					}
				}
			}

			static IntPtr id_valueOf_Ljava_lang_String_;

			/// <summary>
			/// Method ID for the static Java values() method. It stays zero until Values is first
			/// called.
			/// </summary>
			static IntPtr id_values;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenClickStyle']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/tokenautocomplete/TokenCompleteTextView$TokenClickStyle;", "")]
			public new static unsafe global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/tokenautocomplete/TokenCompleteTextView$TokenClickStyle;");
				try {
					// CallStaticObjectMethod returns a local reference to a Java array. GetArray
					// takes that reference over and builds a managed array holding one
					// TokenClickStyle wrapper per element, in the order Java returns them.
					return (global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle));
				} finally {
				}
			}

		}

		[global::Android.Runtime.Register ("com/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle", DoNotGenerateAcw=true)]
		public sealed partial class TokenDeleteStyle : global::Java.Lang.Enum
		{
			/// <summary>
			/// Cached JNI field IDs for TokenDeleteStyle's four constants. Each is filled the first
			/// time its property is read.
			/// </summary>
			static IntPtr Clear_jfieldId;

			static IntPtr PartialCompletion_jfieldId;

			static IntPtr ToString_jfieldId;

			/// <summary>
			/// Field ID for the Java constant named _Parent. The C# property that uses it is called
			/// Parent, but the lookup string keeps the Java name with its underscore.
			/// </summary>
			static IntPtr _Parent_jfieldId;
			internal static new IntPtr java_class_handle;

			/// <summary>
			/// Internal, like TokenClickStyle's constructor: wrappers for existing Java constants
			/// are created only inside the binding.
			/// </summary>
			internal TokenDeleteStyle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenDeleteStyle']/field[@name='Clear']"
			[Register ("Clear")]
			public static global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle Clear {
				get {
					// The first read of Clear looks up its field ID; later reads reuse the cached
					// value.
					if (Clear_jfieldId == IntPtr.Zero)
						Clear_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Clear", "Lcom/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Clear_jfieldId);
					return global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenDeleteStyle']/field[@name='PartialCompletion']"
			[Register ("PartialCompletion")]
			public static global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle PartialCompletion {
				get {
					// Lazy field ID lookup for PartialCompletion, keyed by the exact Java field
					// name.
					if (PartialCompletion_jfieldId == IntPtr.Zero)
						PartialCompletion_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "PartialCompletion", "Lcom/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, PartialCompletion_jfieldId);
					return global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenDeleteStyle']/field[@name='ToString']"
			[Register ("ToString")]
			public static global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle ToString {
				get {
					// Lazy lookup of the Java constant whose field name is ToString. As with the
					// other constants, the name string here must match the Java field.
					if (ToString_jfieldId == IntPtr.Zero)
						ToString_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ToString", "Lcom/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ToString_jfieldId);
					return global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenDeleteStyle']/field[@name='_Parent']"
			[Register ("_Parent")]
			public static global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle Parent {
				get {
					// Looks up the Java field _Parent. The C# property name can differ, but this
					// string must keep the underscore or the lookup fails.
					if (_Parent_jfieldId == IntPtr.Zero)
						_Parent_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "_Parent", "Lcom/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, _Parent_jfieldId);
					return global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Java class handle for TokenDeleteStyle. The lookups for its four constants and for
			/// values use it.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle", ref java_class_handle);
				}
			}

			/// <summary>
			/// The delete-style enum's Java class, for the binding base class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// The managed type that corresponds exactly to the Java delete-style enum.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (TokenDeleteStyle); }
			}

			static IntPtr id_valueOf_Ljava_lang_String_;

			/// <summary>
			/// Method ID for the static values() method of TokenDeleteStyle, filled on the first
			/// call to Values.
			/// </summary>
			static IntPtr id_values;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenDeleteStyle']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle;", "")]
			public new static unsafe global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle[] Values ()
			{
				// Looked up once, with the array-returning signature of this enum rather than
				// TokenClickStyle's.
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/tokenautocomplete/TokenCompleteTextView$TokenDeleteStyle;");
				try {
					// GetArray takes over the local array reference returned by Java and copies
					// each element into a managed TokenDeleteStyle wrapper, keeping Java's order.
					return (global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle));
				} finally {
				}
			}

		}

		// Binds the Java TokenImageSpan, a ViewSpan that also implements NoCopySpan. Its only
		// bound member is onClick, which a C# subclass can override because the Register attribute
		// names GetOnClickHandler as its connector.
		[global::Android.Runtime.Register ("com/tokenautocomplete/TokenCompleteTextView$TokenImageSpan", DoNotGenerateAcw=true)]
		public class TokenImageSpan : global::TokenAutoComplete.ViewSpan, global::Android.Text.INoCopySpan
		{
			/// <summary>
			/// Class handle for TokenImageSpan, kept separate from the ViewSpan handle by the new
			/// modifier.
			/// </summary>
			internal static new IntPtr java_class_handle;

			/// <summary>
			/// Wraps an existing Java span. transfer says whether this wrapper owns javaReference.
			/// </summary>
			protected TokenImageSpan (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Java class handle for TokenImageSpan. onClick's method ID is looked up on this
			/// class.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/tokenautocomplete/TokenCompleteTextView$TokenImageSpan", ref java_class_handle);
				}
			}

			/// <summary>
			/// The span's Java class. OnClick passes it to the nonvirtual call for subclasses.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// The exact managed span type. OnClick compares the runtime type against it.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (TokenImageSpan); }
			}

			/// <summary>
			/// Delegate for Java calling onClick on a span whose class is a C# subclass. It lives
			/// in a static field, so it is built once and stays referenced while the type is
			/// loaded.
			/// </summary>
			static Delegate cb_onClick;
#pragma warning disable 0169
			/// <summary>
			/// Connector named in OnClick's Register attribute. The runtime calls it to get the
			/// delegate it registers as the native onClick of C# subclasses.
			/// </summary>
			static Delegate GetOnClickHandler ()
			{
				// CreateDelegate wraps n_OnClick with JNINativeWrapper before the delegate is
				// handed to Java.
				if (cb_onClick == null)
					cb_onClick = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnClick);
				return cb_onClick;
			}

			/// <summary>
			/// Entry point when Java calls onClick. jnienv is the JNI environment for this call and
			/// native__this is the Java span.
			/// </summary>
			static void n_OnClick (IntPtr jnienv, IntPtr native__this)
			{
				// DoNotTransfer is used because the reference belongs to the JNI call frame, so
				// the peer lookup must not take it over or delete it.
				global::TokenAutoComplete.TokenCompleteTextView.TokenImageSpan __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenImageSpan> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Dispatches virtually, so a C# override of OnClick runs here.
				__this.OnClick ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Method ID of onClick with signature ()V, looked up the first time OnClick runs.
			/// </summary>
			static IntPtr id_onClick;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenImageSpan']/method[@name='onClick' and count(parameter)=0"
			[Register ("onClick", "()V", "GetOnClickHandler")]
			public virtual void OnClick ()
			{
				if (id_onClick == IntPtr.Zero)
					id_onClick = JNIEnv.GetMethodID (class_ref, "onClick", "()V");
				try {

					// When the runtime type is exactly TokenImageSpan, no C# override exists and a
					// normal virtual Java call is enough. Take a C# subclass MySpan whose OnClick
					// override calls base.OnClick(): a virtual Java call would dispatch back into
					// MySpan's override through n_OnClick and recurse without end. The nonvirtual
					// call instead runs TokenImageSpan's own Java onClick. The method ID in that
					// branch is looked up on every call rather than cached.
					if (((object) this).GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onClick);
					else
						JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onClick", "()V"));
				} finally {
				}
			}

		}

		[global::Android.Runtime.Register ("com/tokenautocomplete/TokenCompleteTextView$TokenInputConnection", DoNotGenerateAcw=true)]
		public partial class TokenInputConnection : global::Android.Views.InputMethods.InputConnectionWrapper
		{
			/// <summary>
			/// Class handle for the nested Java TokenInputConnection, an InputConnectionWrapper.
			/// Only the wrapping constructor and the class plumbing are bound, so C# can hold and
			/// pass these objects but cannot create them through this type.
			/// </summary>
			internal static new IntPtr java_class_handle;

			/// <summary>
			/// Wraps an existing Java input connection. transfer decides who owns the JNI
			/// reference.
			/// </summary>
			protected TokenInputConnection (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Java class handle for TokenInputConnection, looked up by its nested-class JNI name.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/tokenautocomplete/TokenCompleteTextView$TokenInputConnection", ref java_class_handle);
				}
			}

			/// <summary>
			/// The input connection's Java class, for the binding base class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// The exact managed type of the Java input connection.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (TokenInputConnection); }
			}

			static IntPtr id_ctor_Lcom_tokenautocomplete_TokenCompleteTextView_Landroid_view_inputmethod_InputConnection_Z;
		}

		[global::Android.Runtime.Register ("com/tokenautocomplete/TokenCompleteTextView$TokenListener", DoNotGenerateAcw=true)]
		internal partial class ITokenListenerInvoker : global::Java.Lang.Object, global::TokenAutoComplete.TokenCompleteTextView.ITokenListener
		{
			/// <summary>
			/// Global reference to the runtime Java class of the wrapped listener object, not to
			/// the TokenListener interface. It is created in the constructor and released in
			/// Dispose.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Validate runs before the base constructor stores the handle. A handle to an object
			/// that is not a TokenListener therefore throws InvalidCastException, and no wrapper is
			/// built.
			/// </summary>
			public ITokenListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference that is only valid in the current JNI
				// frame.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				// Promoted to a global reference so the class handle stays valid across later
				// calls and threads until Dispose.
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				// Once the global reference exists, the local one is no longer needed. Deleting it
				// keeps the JNI local reference table from filling up.
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Uses the actual class of the wrapped object, because an interface has no single
			/// implementing Java class to use instead.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Reports the invoker itself as the managed type for this Java interface.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ITokenListenerInvoker); }
			}

			/// <summary>
			/// Returns the managed ITokenListener for a Java handle, and transfer decides whether
			/// the reference is taken over. The new modifier hides Java.Lang.Object.GetObject with
			/// this interface-typed version.
			/// </summary>
			public static new global::TokenAutoComplete.TokenCompleteTextView.ITokenListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.ITokenListener> (handle, transfer);
			}

			/// <summary>
			/// Checks the handle against the TokenListener interface class held in java_class_ref.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				// The message names both the Java class of the actual object and the expected
				// interface. This helps trace where an object of the wrong class was passed as a
				// listener.
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.tokenautocomplete.TokenCompleteTextView.TokenListener"));
				// Returns the handle unchanged when the check passes, so Validate can be used
				// inline in the constructor's base call.
				return handle;
			}

			/// <summary>
			/// Releases this wrapper's global class reference, then lets the base dispose the
			/// object handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				// Guards against a second Dispose. After the first call class_ref is zero and
				// DeleteGlobalRef is skipped, so the same global reference is never deleted twice.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				// The base dispose runs after the class reference is released, whatever the value
				// of disposing.
				base.Dispose (disposing);
			}

			/// <summary>
			/// Delegate for Java calling onTokenAdded on a C# implementation of ITokenListener. The
			/// interface's Register attribute points to this connector through the invoker type and
			/// the TokenAutoCompleteBinding assembly.
			/// </summary>
			static Delegate cb_onTokenAdded_Ljava_lang_Object_;
#pragma warning disable 0169
			/// <summary>
			/// Builds the delegate on the first request. Every later request gets the same
			/// instance.
			/// </summary>
			static Delegate GetOnTokenAdded_Ljava_lang_Object_Handler ()
			{
				if (cb_onTokenAdded_Ljava_lang_Object_ == null)
					cb_onTokenAdded_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnTokenAdded_Ljava_lang_Object_);
				return cb_onTokenAdded_Ljava_lang_Object_;
			}

			/// <summary>
			/// Runs when Java invokes onTokenAdded on a Java object whose implementation is managed
			/// code.
			/// </summary>
			static void n_OnTokenAdded_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_token)
			{
				// Finds the C# ITokenListener behind native__this without taking over its
				// reference.
				global::TokenAutoComplete.TokenCompleteTextView.ITokenListener __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.ITokenListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The token arrives as a plain Java.Lang.Object, because the Java interface is
				// generic in T and the type argument is not known here.
				global::Java.Lang.Object token = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_token, JniHandleOwnership.DoNotTransfer);
				// Dispatches through the interface, so whichever managed class implements it
				// receives the call.
				__this.OnTokenAdded (token);
			}
#pragma warning restore 0169
			IntPtr id_onTokenAdded_Ljava_lang_Object_;

			/// <summary>
			/// Delegate for the onTokenRemoved callback. It is built lazily, like its onTokenAdded
			/// counterpart.
			/// </summary>
			static Delegate cb_onTokenRemoved_Ljava_lang_Object_;
#pragma warning disable 0169
			/// <summary>
			/// Connector that the interface's Register attribute names for onTokenRemoved.
			/// </summary>
			static Delegate GetOnTokenRemoved_Ljava_lang_Object_Handler ()
			{
				if (cb_onTokenRemoved_Ljava_lang_Object_ == null)
					cb_onTokenRemoved_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnTokenRemoved_Ljava_lang_Object_);
				return cb_onTokenRemoved_Ljava_lang_Object_;
			}

			/// <summary>
			/// Runs when Java tells a managed listener that a token was removed.
			/// </summary>
			static void n_OnTokenRemoved_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_token)
			{
				global::TokenAutoComplete.TokenCompleteTextView.ITokenListener __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.ITokenListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The removed token is wrapped without taking its reference, because the JNI frame
				// still owns it.
				global::Java.Lang.Object token = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_token, JniHandleOwnership.DoNotTransfer);
				// Passes the removed token to the managed implementation.
				__this.OnTokenRemoved (token);
			}
#pragma warning restore 0169
			IntPtr id_onTokenRemoved_Ljava_lang_Object_;

			/// <summary>
			/// Static field initializer that looks up the TokenListener interface class once, when
			/// the invoker type is first initialized. Validate depends on this value.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/tokenautocomplete/TokenCompleteTextView$TokenListener");
		}

		// Handle for the TokenCompleteTextView Java class, which FindClass stores through
		// class_ref. The new modifier keeps it separate from the base view's handle.
		internal static new IntPtr java_class_handle;
		// Every method ID in this class is looked up on this Java class, not on a subclass.
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/tokenautocomplete/TokenCompleteTextView", ref java_class_handle);
			}
		}

		// The widget's Java class. The nonvirtual calls made for C# subclasses go through it.
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		// The exact managed widget type. A C# subclass has a different runtime type, which sends
		// calls down the nonvirtual path.
		protected override global::System.Type ThresholdType {
			get { return typeof (TokenCompleteTextView); }
		}

		// Wraps an already existing Java view instead of creating one. transfer says whether the
		// wrapper takes over javaReference.
		protected TokenCompleteTextView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I;
		static IntPtr id_ctor_Landroid_content_Context_;

		// Delegate for Java calling getObjects on a C# subclass, built lazily by
		// GetGetObjectsHandler.
		static Delegate cb_getObjects;
#pragma warning disable 0169
		// Connector named in the Objects getter's Register attribute.
		static Delegate GetGetObjectsHandler ()
		{
			if (cb_getObjects == null)
				cb_getObjects = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetObjects);
			return cb_getObjects;
		}

		// Java's getObjects for a C# subclass. It reads the managed Objects property, so an
		// override of it decides what Java sees.
		static IntPtr n_GetObjects (IntPtr jnienv, IntPtr native__this)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle turns the managed list into a local Java reference, which is
			// returned to Java as the callback result.
			return global::Android.Runtime.JavaList.ToLocalJniHandle (__this.Objects);
		}
#pragma warning restore 0169

		// Method ID of getObjects, filled on the first read of Objects.
		static IntPtr id_getObjects;
		// The view's tokens as an untyped IList of Java objects. The elements are untyped because
		// the Java list holds the generic T.
		public unsafe virtual global::System.Collections.IList Objects {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='getObjects' and count(parameter)=0]"
			[Register ("getObjects", "()Ljava/util/List;", "GetGetObjectsHandler")]
			get {
				// The ()Ljava/util/List; signature means the method takes no arguments and returns
				// a java.util.List.
				if (id_getObjects == IntPtr.Zero)
					id_getObjects = JNIEnv.GetMethodID (class_ref, "getObjects", "()Ljava/util/List;");
				try {

					// This is the same split as in the other wrappers. The exact type uses a
					// virtual call, while a C# subclass uses a nonvirtual call, so base.Objects
					// inside an override reaches the Java code instead of recursing. FromJniHandle
					// takes over the returned local list reference.
					if (((object) this).GetType () == ThresholdType)
						return global::Android.Runtime.JavaList.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getObjects), JniHandleOwnership.TransferLocalRef);
					else
						return global::Android.Runtime.JavaList.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getObjects", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Delegate for Java calling getSerializableObjects on a C# subclass.
		static Delegate cb_getSerializableObjects;
#pragma warning disable 0169
		// Connector named by SerializableObjects' Register attribute.
		static Delegate GetGetSerializableObjectsHandler ()
		{
			if (cb_getSerializableObjects == null)
				cb_getSerializableObjects = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSerializableObjects);
			return cb_getSerializableObjects;
		}

		// Java-to-C# bridge that answers getSerializableObjects from the managed
		// SerializableObjects property.
		static IntPtr n_GetSerializableObjects (IntPtr jnienv, IntPtr native__this)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed list of ISerializable into a local Java list reference that is
			// handed back to Java.
			return global::Android.Runtime.JavaList<global::Java.IO.ISerializable>.ToLocalJniHandle (__this.SerializableObjects);
		}
#pragma warning restore 0169

		// Method ID of getSerializableObjects, looked up on first use.
		static IntPtr id_getSerializableObjects;
		// Protected: the tokens as a list of ISerializable, matching the Java method that returns
		// an ArrayList. Only subclasses can read it.
		protected virtual unsafe global::System.Collections.Generic.IList<global::Java.IO.ISerializable> SerializableObjects {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='getSerializableObjects' and count(parameter)=0]"
			[Register ("getSerializableObjects", "()Ljava/util/ArrayList;", "GetGetSerializableObjectsHandler")]
			get {
				// The signature names ArrayList rather than List, so it must match the Java
				// declaration exactly for the lookup to succeed.
				if (id_getSerializableObjects == IntPtr.Zero)
					id_getSerializableObjects = JNIEnv.GetMethodID (class_ref, "getSerializableObjects", "()Ljava/util/ArrayList;");
				try {

					// Virtual call for the exact type, nonvirtual call through ThresholdClass for
					// C# subclasses. Either way, the wrapper takes over the returned local
					// reference.
					if (((object) this).GetType () == ThresholdType)
						return global::Android.Runtime.JavaList<global::Java.IO.ISerializable>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getSerializableObjects), JniHandleOwnership.TransferLocalRef);
					else
						return global::Android.Runtime.JavaList<global::Java.IO.ISerializable>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSerializableObjects", "()Ljava/util/ArrayList;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Delegate for Java calling getTextForAccessibility on a C# subclass.
		static Delegate cb_getTextForAccessibility;
#pragma warning disable 0169
		// Connector for TextForAccessibilityFormatted, created once.
		static Delegate GetGetTextForAccessibilityHandler ()
		{
			if (cb_getTextForAccessibility == null)
				cb_getTextForAccessibility = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTextForAccessibility);
			return cb_getTextForAccessibility;
		}

		// Java-to-C# bridge that returns the managed TextForAccessibilityFormatted value to Java.
		static IntPtr n_GetTextForAccessibility (IntPtr jnienv, IntPtr native__this)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Gives Java a local reference to the ICharSequence that the managed property returns.
			return global::Android.Runtime.CharSequence.ToLocalJniHandle (__this.TextForAccessibilityFormatted);
		}
#pragma warning restore 0169

		// Method ID of getTextForAccessibility, cached after the first lookup.
		static IntPtr id_getTextForAccessibility;
		// Java's getTextForAccessibility, exposed as an ICharSequence so that text with spans is
		// kept. TextForAccessibility gives the plain string form.
		public unsafe virtual global::Java.Lang.ICharSequence TextForAccessibilityFormatted {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='getTextForAccessibility' and count(parameter)=0]"
			[Register ("getTextForAccessibility", "()Ljava/lang/CharSequence;", "GetGetTextForAccessibilityHandler")]
			get {
				if (id_getTextForAccessibility == IntPtr.Zero)
					id_getTextForAccessibility = JNIEnv.GetMethodID (class_ref, "getTextForAccessibility", "()Ljava/lang/CharSequence;");
				try {

					// Virtual call for the exact type, nonvirtual for C# subclasses. The
					// ICharSequence wrapper takes over the returned local reference.
					if (((object) this).GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getTextForAccessibility), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTextForAccessibility", "()Ljava/lang/CharSequence;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// String convenience over TextForAccessibilityFormatted: null stays null, and any other
		// value becomes its ToString text.
		public string TextForAccessibility {
			get {
				// When the value is not null, the Formatted property is read twice, so two Java
				// calls run; only the second result is converted.
				return TextForAccessibilityFormatted == null ? null : TextForAccessibilityFormatted.ToString ();
			}
		}

		// Delegate for Java calling addListeners on a C# subclass.
		static Delegate cb_addListeners;
#pragma warning disable 0169
		// Connector named in AddListeners' Register attribute.
		static Delegate GetAddListenersHandler ()
		{
			if (cb_addListeners == null)
				cb_addListeners = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_AddListeners);
			return cb_addListeners;
		}

		// Bridge from Java's addListeners to the managed AddListeners, so a C# override runs when
		// Java calls it.
		static void n_AddListeners (IntPtr jnienv, IntPtr native__this)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AddListeners ();
		}
#pragma warning restore 0169

		// Method ID of addListeners, with signature ()V.
		static IntPtr id_addListeners;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='addListeners' and count(parameter)=0"
		[Register ("addListeners", "()V", "GetAddListenersHandler")]
		protected virtual unsafe void AddListeners ()
		{
			// Looked up once. After that only the cached ID is used on the virtual path.
			if (id_addListeners == IntPtr.Zero)
				id_addListeners = JNIEnv.GetMethodID (class_ref, "addListeners", "()V");
			try {

				// For a C# subclass, the nonvirtual call lets base.AddListeners() inside an
				// override run the Java method instead of coming back to the override.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_addListeners);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addListeners", "()V"));
			} finally {
			}
		}

		// Delegate for Java calling addObject with a single token on a C# subclass.
		static Delegate cb_addObject_Ljava_lang_Object_;
#pragma warning disable 0169
		// Connector for the one-argument addObject callback.
		static Delegate GetAddObject_Ljava_lang_Object_Handler ()
		{
			if (cb_addObject_Ljava_lang_Object_ == null)
				cb_addObject_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AddObject_Ljava_lang_Object_);
			return cb_addObject_Ljava_lang_Object_;
		}

		// Runs when Java calls addObject(Object) on a widget whose class is a C# subclass.
		static void n_AddObject_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_token)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The token arrives untyped because the Java class is generic in T.
			global::Java.Lang.Object token = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_token, JniHandleOwnership.DoNotTransfer);
			// Calls the managed AddObject(Java.Lang.Object) overload, so a C# override of it
			// receives the token Java passed in.
			__this.AddObject (token);
		}
#pragma warning restore 0169

		static IntPtr id_addObject_Ljava_lang_Object_;

		// Delegate for Java calling addObject with a token and its source text.
		static Delegate cb_addObject_Ljava_lang_Object_Ljava_lang_CharSequence_;
#pragma warning disable 0169
		// Connector for the two-argument addObject callback.
		static Delegate GetAddObject_Ljava_lang_Object_Ljava_lang_CharSequence_Handler ()
		{
			if (cb_addObject_Ljava_lang_Object_Ljava_lang_CharSequence_ == null)
				cb_addObject_Ljava_lang_Object_Ljava_lang_CharSequence_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AddObject_Ljava_lang_Object_Ljava_lang_CharSequence_);
			return cb_addObject_Ljava_lang_Object_Ljava_lang_CharSequence_;
		}

		// Bridge for addObject(Object, CharSequence), carrying both the token and the text it was
		// made from.
		static void n_AddObject_Ljava_lang_Object_Ljava_lang_CharSequence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_token, IntPtr native_sourceText)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Object token = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_token, JniHandleOwnership.DoNotTransfer);
			// sourceText arrives as an ICharSequence wrapper. DoNotTransfer leaves the reference
			// with the JNI frame.
			global::Java.Lang.ICharSequence sourceText = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_sourceText, JniHandleOwnership.DoNotTransfer);
			// Passes both values to the managed two-argument AddObject.
			__this.AddObject (token, sourceText);
		}
#pragma warning restore 0169

		static IntPtr id_addObject_Ljava_lang_Object_Ljava_lang_CharSequence_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='addObject' and count(parameter)=2 and parameter[1][@type='java.lang.Object'] and parameter[2][@type='java.lang.CharSequence']]"
		public void AddObject (global::Java.Lang.Object token, string sourceText)
		{
			// Wraps the C# string in a Java String so it can be passed as an ICharSequence. A null
			// sourceText stays null and does not become an empty Java string.
			global::Java.Lang.String jls_sourceText = sourceText == null ? null : new global::Java.Lang.String (sourceText);
			// The cast selects the ICharSequence overload of AddObject, so this string overload
			// does not call itself.
			AddObject (token, (global::Java.Lang.ICharSequence) jls_sourceText);
			// Disposes the temporary Java String after the call, which releases this wrapper's
			// reference. Any reference Java kept to the string stays valid under JNI rules.
			if (jls_sourceText != null) jls_sourceText.Dispose ();
		}

		// Delegate for Java calling allowCollapse on a C# subclass.
		static Delegate cb_allowCollapse_Z;
#pragma warning disable 0169
		static Delegate GetAllowCollapse_ZHandler ()
		{
			if (cb_allowCollapse_Z == null)
				cb_allowCollapse_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_AllowCollapse_Z);
			return cb_allowCollapse_Z;
		}

		// The boolean Java passed to allowCollapse is forwarded to the managed AllowCollapse
		// unchanged.
		static void n_AllowCollapse_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AllowCollapse (p0);
		}
#pragma warning restore 0169

		static IntPtr id_allowCollapse_Z;

		// Delegate for Java calling allowDuplicates on a C# subclass.
		static Delegate cb_allowDuplicates_Z;
#pragma warning disable 0169
		static Delegate GetAllowDuplicates_ZHandler ()
		{
			if (cb_allowDuplicates_Z == null)
				cb_allowDuplicates_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_AllowDuplicates_Z);
			return cb_allowDuplicates_Z;
		}

		// Forwards the allowDuplicates flag unchanged to the managed AllowDuplicates.
		static void n_AllowDuplicates_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AllowDuplicates (p0);
		}
#pragma warning restore 0169

		static IntPtr id_allowDuplicates_Z;

		// Delegate for Java calling buildSpanForObject on a C# subclass.
		static Delegate cb_buildSpanForObject_Ljava_lang_Object_;
#pragma warning disable 0169
		static Delegate GetBuildSpanForObject_Ljava_lang_Object_Handler ()
		{
			if (cb_buildSpanForObject_Ljava_lang_Object_ == null)
				cb_buildSpanForObject_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_BuildSpanForObject_Ljava_lang_Object_);
			return cb_buildSpanForObject_Ljava_lang_Object_;
		}

		// Bridge that lets a C# subclass build the span Java uses for a token object.
		static IntPtr n_BuildSpanForObject_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Object p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The span that BuildSpanForObject returns becomes a local JNI reference, which is the
			// callback's result.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.BuildSpanForObject (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_buildSpanForObject_Ljava_lang_Object_;

		// Delegate for Java calling canDeleteSelection with an int argument.
		static Delegate cb_canDeleteSelection_I;
#pragma warning disable 0169
		static Delegate GetCanDeleteSelection_IHandler ()
		{
			if (cb_canDeleteSelection_I == null)
				cb_canDeleteSelection_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_CanDeleteSelection_I);
			return cb_canDeleteSelection_I;
		}

		// Returns the managed CanDeleteSelection answer directly, because a C# bool maps to a Java
		// boolean.
		static bool n_CanDeleteSelection_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CanDeleteSelection (p0);
		}
#pragma warning restore 0169

		static IntPtr id_canDeleteSelection_I;

		// Delegate for Java calling clear on a C# subclass.
		static Delegate cb_clear;
#pragma warning disable 0169
		// Connector named in Clear's Register attribute.
		static Delegate GetClearHandler ()
		{
			if (cb_clear == null)
				cb_clear = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Clear);
			return cb_clear;
		}

		// Bridge from Java's clear to the managed Clear, so an override runs.
		static void n_Clear (IntPtr jnienv, IntPtr native__this)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Clear ();
		}
#pragma warning restore 0169

		// Method ID of clear, looked up on the first Clear call.
		static IntPtr id_clear;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='clear' and count(parameter)=0"
		[Register ("clear", "()V", "GetClearHandler")]
		public virtual unsafe void Clear ()
		{
			if (id_clear == IntPtr.Zero)
				id_clear = JNIEnv.GetMethodID (class_ref, "clear", "()V");
			try {

				// For example, if a subclass MyTokens overrides Clear and calls base.Clear(), its
				// runtime type is MyTokens, not TokenCompleteTextView. So CallNonvirtualVoidMethod
				// runs the Java clear directly and does not route back to MyTokens.Clear.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_clear);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clear", "()V"));
			} finally {
			}
		}

		// Delegate for Java calling clearCompletionText on a C# subclass.
		static Delegate cb_clearCompletionText;
#pragma warning disable 0169
		static Delegate GetClearCompletionTextHandler ()
		{
			if (cb_clearCompletionText == null)
				cb_clearCompletionText = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearCompletionText);
			return cb_clearCompletionText;
		}

		// Bridge from Java's clearCompletionText to the managed ClearCompletionText.
		static void n_ClearCompletionText (IntPtr jnienv, IntPtr native__this)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearCompletionText ();
		}
#pragma warning restore 0169

		// Method ID of clearCompletionText, cached after first use.
		static IntPtr id_clearCompletionText;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='clearCompletionText' and count(parameter)=0"
		[Register ("clearCompletionText", "()V", "GetClearCompletionTextHandler")]
		public virtual unsafe void ClearCompletionText ()
		{
			if (id_clearCompletionText == IntPtr.Zero)
				id_clearCompletionText = JNIEnv.GetMethodID (class_ref, "clearCompletionText", "()V");
			try {

				// Virtual Java call for the exact type, nonvirtual for C# subclasses, to avoid
				// re-entering an override.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_clearCompletionText);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearCompletionText", "()V"));
			} finally {
			}
		}

		// Delegate for Java calling convertSerializableArrayToObjectArray on a C# subclass.
		static Delegate cb_convertSerializableArrayToObjectArray_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetConvertSerializableArrayToObjectArray_Ljava_util_ArrayList_Handler ()
		{
			if (cb_convertSerializableArrayToObjectArray_Ljava_util_ArrayList_ == null)
				cb_convertSerializableArrayToObjectArray_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_ConvertSerializableArrayToObjectArray_Ljava_util_ArrayList_);
			return cb_convertSerializableArrayToObjectArray_Ljava_util_ArrayList_;
		}

		// Bridge that converts a list of serializable tokens into a list of token objects through
		// managed code.
		static IntPtr n_ConvertSerializableArrayToObjectArray_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the Java ArrayList argument as an IList of ISerializable without taking over
			// the reference, because the caller's frame owns it.
			global::System.Collections.Generic.IList<global::Java.IO.ISerializable> p0 = global::Android.Runtime.JavaList<global::Java.IO.ISerializable>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			// The managed result list is turned into a local Java list reference for the return
			// value.
			IntPtr __ret = global::Android.Runtime.JavaList.ToLocalJniHandle (__this.ConvertSerializableArrayToObjectArray (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_convertSerializableArrayToObjectArray_Ljava_util_ArrayList_;

		// Delegate for Java calling currentCompletionText on a C# subclass.
		static Delegate cb_currentCompletionText;
#pragma warning disable 0169
		static Delegate GetCurrentCompletionTextHandler ()
		{
			if (cb_currentCompletionText == null)
				cb_currentCompletionText = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_CurrentCompletionText);
			return cb_currentCompletionText;
		}

		// Bridge that supplies the text currently being completed from the managed
		// CurrentCompletionText.
		static IntPtr n_CurrentCompletionText (IntPtr jnienv, IntPtr native__this)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString builds a new Java string from the managed result. The returned reference
			// goes to Java.
			return JNIEnv.NewString (__this.CurrentCompletionText ());
		}
#pragma warning restore 0169

		// Method ID of currentCompletionText, with signature ()Ljava/lang/String;.
		static IntPtr id_currentCompletionText;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='currentCompletionText' and count(parameter)=0"
		[Register ("currentCompletionText", "()Ljava/lang/String;", "GetCurrentCompletionTextHandler")]
		protected virtual unsafe string CurrentCompletionText ()
		{
			// Looked up on the first call and reused after that.
			if (id_currentCompletionText == IntPtr.Zero)
				id_currentCompletionText = JNIEnv.GetMethodID (class_ref, "currentCompletionText", "()Ljava/lang/String;");
			try {

				// GetString converts the Java string result to a C# string. Because of
				// TransferLocalRef, it also releases the local reference.
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_currentCompletionText), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "currentCompletionText", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Delegate for the abstract defaultObject. Every concrete C# subclass must implement
		// DefaultObject(string), and Java reaches that implementation only through this connector.
		static Delegate cb_defaultObject_Ljava_lang_String_;
#pragma warning disable 0169
		// Builds the defaultObject delegate once.
		static Delegate GetDefaultObject_Ljava_lang_String_Handler ()
		{
			if (cb_defaultObject_Ljava_lang_String_ == null)
				cb_defaultObject_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_DefaultObject_Ljava_lang_String_);
			return cb_defaultObject_Ljava_lang_String_;
		}

		// Runs when Java needs a token object for typed completion text.
		static IntPtr n_DefaultObject_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_completionText)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java String argument is copied into a C# string. DoNotTransfer keeps the
			// reference with the JNI frame.
			string completionText = JNIEnv.GetString (native_completionText, JniHandleOwnership.DoNotTransfer);
			// The object returned by the subclass's DefaultObject becomes a local reference for
			// Java.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.DefaultObject (completionText));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='defaultObject' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("defaultObject", "(Ljava/lang/String;)Ljava/lang/Object;", "GetDefaultObject_Ljava_lang_String_Handler")]
		protected abstract global::Java.Lang.Object DefaultObject (string completionText);

		// Delegate for the abstract getViewForObject, which every concrete C# subclass must
		// implement. Java reaches the managed view factory through it.
		static Delegate cb_getViewForObject_Ljava_lang_Object_;
#pragma warning disable 0169
		// Builds the getViewForObject delegate on first request.
		static Delegate GetGetViewForObject_Ljava_lang_Object_Handler ()
		{
			if (cb_getViewForObject_Ljava_lang_Object_ == null)
				cb_getViewForObject_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetViewForObject_Ljava_lang_Object_);
			return cb_getViewForObject_Ljava_lang_Object_;
		}

		// Runs when Java needs the Android View that shows a given token object.
		static IntPtr n_GetViewForObject_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_obj)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The token object is wrapped without taking over its JNI reference.
			global::Java.Lang.Object obj = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_obj, JniHandleOwnership.DoNotTransfer);
			// The View returned by the managed GetViewForObject is handed to Java as a local
			// reference.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetViewForObject (obj));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='getViewForObject' and count(parameter)=1 and parameter[1][@type='java.lang.Object']]"
		[Register ("getViewForObject", "(Ljava/lang/Object;)Landroid/view/View;", "GetGetViewForObject_Ljava_lang_Object_Handler")]
		protected abstract global::Android.Views.View GetViewForObject (global::Java.Lang.Object obj);

		// Delegate for Java calling isTokenRemovable on a C# subclass.
		static Delegate cb_isTokenRemovable_Ljava_lang_Object_;
#pragma warning disable 0169
		static Delegate GetIsTokenRemovable_Ljava_lang_Object_Handler ()
		{
			if (cb_isTokenRemovable_Ljava_lang_Object_ == null)
				cb_isTokenRemovable_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsTokenRemovable_Ljava_lang_Object_);
			return cb_isTokenRemovable_Ljava_lang_Object_;
		}

		// Bridge that lets managed code decide, token by token, whether removal is allowed.
		static bool n_IsTokenRemovable_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_token)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Object token = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_token, JniHandleOwnership.DoNotTransfer);
			// The managed bool is returned as the Java boolean result.
			bool __ret = __this.IsTokenRemovable (token);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_isTokenRemovable_Ljava_lang_Object_;

		// Delegate for Java calling maxTextWidth on a C# subclass.
		static Delegate cb_maxTextWidth;
#pragma warning disable 0169
		static Delegate GetMaxTextWidthHandler ()
		{
			if (cb_maxTextWidth == null)
				cb_maxTextWidth = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_MaxTextWidth);
			return cb_maxTextWidth;
		}

		// Bridge that supplies the maximum text width from the managed MaxTextWidth as a Java
		// float.
		static float n_MaxTextWidth (IntPtr jnienv, IntPtr native__this)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MaxTextWidth ();
		}
#pragma warning restore 0169

		// Method ID of maxTextWidth. Its signature ()F means a float result.
		static IntPtr id_maxTextWidth;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='maxTextWidth' and count(parameter)=0"
		[Register ("maxTextWidth", "()F", "GetMaxTextWidthHandler")]
		protected virtual unsafe float MaxTextWidth ()
		{
			// Filled the first time MaxTextWidth runs.
			if (id_maxTextWidth == IntPtr.Zero)
				id_maxTextWidth = JNIEnv.GetMethodID (class_ref, "maxTextWidth", "()F");
			try {

				// Returns the Java float directly. For a C# subclass, the nonvirtual call lets
				// base.MaxTextWidth() run Java's code instead of the override.
				if (((object) this).GetType () == ThresholdType)
					return JNIEnv.CallFloatMethod (((global::Java.Lang.Object) this).Handle, id_maxTextWidth);
				else
					return JNIEnv.CallNonvirtualFloatMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "maxTextWidth", "()F"));
			} finally {
			}
		}

		// Delegate for onEditorAction, the TextView.IOnEditorActionListener callback that this
		// view implements for itself.
		static Delegate cb_onEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_;
#pragma warning disable 0169
		// Connector for onEditorAction, created once.
		static Delegate GetOnEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_Handler ()
		{
			if (cb_onEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_ == null)
				cb_onEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr, bool>) n_OnEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_);
			return cb_onEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_;
		}

		// Bridge for an editor action: p0 is the text view, native_p1 the action code and
		// native_p2 the key event.
		static bool n_OnEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int native_p1, IntPtr native_p2)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Widget.TextView p0 = global::Java.Lang.Object.GetObject<global::Android.Widget.TextView> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The action code arrives as a raw int. The cast keeps its number as is, including
			// values that match no named ImeAction member.
			global::Android.Views.InputMethods.ImeAction p1 = (global::Android.Views.InputMethods.ImeAction) native_p1;
			global::Android.Views.KeyEvent p2 = global::Java.Lang.Object.GetObject<global::Android.Views.KeyEvent> (native_p2, JniHandleOwnership.DoNotTransfer);
			// The managed handler's bool result goes back to Java unchanged.
			bool __ret = __this.OnEditorAction (p0, p1, p2);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_onEditorAction_Landroid_widget_TextView_ILandroid_view_KeyEvent_;

		// Delegate for Java calling onFocusChanged on a C# subclass.
		static Delegate cb_onFocusChanged_ZILandroid_graphics_Rect_;
#pragma warning disable 0169
		static Delegate GetOnFocusChanged_ZILandroid_graphics_Rect_Handler ()
		{
			if (cb_onFocusChanged_ZILandroid_graphics_Rect_ == null)
				cb_onFocusChanged_ZILandroid_graphics_Rect_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool, int, IntPtr>) n_OnFocusChanged_ZILandroid_graphics_Rect_);
			return cb_onFocusChanged_ZILandroid_graphics_Rect_;
		}

		// Bridge for focus changes: p0 is the focus flag, native_p1 the direction and native_p2
		// the previously focused rectangle.
		static void n_OnFocusChanged_ZILandroid_graphics_Rect_ (IntPtr jnienv, IntPtr native__this, bool p0, int native_p1, IntPtr native_p2)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The direction int is cast straight to FocusSearchDirection, keeping its numeric
			// value.
			global::Android.Views.FocusSearchDirection p1 = (global::Android.Views.FocusSearchDirection) native_p1;
			global::Android.Graphics.Rect p2 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Rect> (native_p2, JniHandleOwnership.DoNotTransfer);
			// Calls the managed OnFocusChanged, so a C# override sees the focus change.
			__this.OnFocusChanged (p0, p1, p2);
		}
#pragma warning restore 0169

		static IntPtr id_onFocusChanged_ZILandroid_graphics_Rect_;

		// Delegate for Java calling performBestGuess on a C# subclass.
		static Delegate cb_performBestGuess_Z;
#pragma warning disable 0169
		static Delegate GetPerformBestGuess_ZHandler ()
		{
			if (cb_performBestGuess_Z == null)
				cb_performBestGuess_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_PerformBestGuess_Z);
			return cb_performBestGuess_Z;
		}

		// Forwards performBestGuess's boolean argument unchanged to the managed PerformBestGuess.
		static void n_PerformBestGuess_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PerformBestGuess (p0);
		}
#pragma warning restore 0169

		static IntPtr id_performBestGuess_Z;

		// Delegate for Java calling performCollapse on a C# subclass.
		static Delegate cb_performCollapse_Z;
#pragma warning disable 0169
		static Delegate GetPerformCollapse_ZHandler ()
		{
			if (cb_performCollapse_Z == null)
				cb_performCollapse_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_PerformCollapse_Z);
			return cb_performCollapse_Z;
		}

		// Forwards performCollapse's boolean argument to the managed PerformCollapse.
		static void n_PerformCollapse_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PerformCollapse (p0);
		}
#pragma warning restore 0169

		static IntPtr id_performCollapse_Z;

		// Delegate for Java calling removeListeners on a C# subclass.
		static Delegate cb_removeListeners;
#pragma warning disable 0169
		static Delegate GetRemoveListenersHandler ()
		{
			if (cb_removeListeners == null)
				cb_removeListeners = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RemoveListeners);
			return cb_removeListeners;
		}

		// Bridge from Java's removeListeners to the managed RemoveListeners.
		static void n_RemoveListeners (IntPtr jnienv, IntPtr native__this)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RemoveListeners ();
		}
#pragma warning restore 0169

		// Method ID of removeListeners, with signature ()V.
		static IntPtr id_removeListeners;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='removeListeners' and count(parameter)=0"
		[Register ("removeListeners", "()V", "GetRemoveListenersHandler")]
		protected virtual unsafe void RemoveListeners ()
		{
			if (id_removeListeners == IntPtr.Zero)
				id_removeListeners = JNIEnv.GetMethodID (class_ref, "removeListeners", "()V");
			try {

				// This is the same virtual and nonvirtual split as AddListeners, so
				// base.RemoveListeners() in an override reaches Java's implementation.
				if (((object) this).GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_removeListeners);
				else
					JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "removeListeners", "()V"));
			} finally {
			}
		}

		// Delegate for Java calling removeObject on a C# subclass.
		static Delegate cb_removeObject_Ljava_lang_Object_;
#pragma warning disable 0169
		static Delegate GetRemoveObject_Ljava_lang_Object_Handler ()
		{
			if (cb_removeObject_Ljava_lang_Object_ == null)
				cb_removeObject_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RemoveObject_Ljava_lang_Object_);
			return cb_removeObject_Ljava_lang_Object_;
		}

		// Runs when Java removes a token on a widget whose class is a C# subclass.
		static void n_RemoveObject_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_token)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The token is wrapped untyped, with no transfer of its reference.
			global::Java.Lang.Object token = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_token, JniHandleOwnership.DoNotTransfer);
			__this.RemoveObject (token);
		}
#pragma warning restore 0169

		static IntPtr id_removeObject_Ljava_lang_Object_;

		// Delegate for Java calling setDeletionStyle on a C# subclass.
		static Delegate cb_setDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_;
#pragma warning disable 0169
		static Delegate GetSetDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_Handler ()
		{
			if (cb_setDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_ == null)
				cb_setDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_);
			return cb_setDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_;
		}

		// Bridge that passes a delete style from Java to the managed SetDeletionStyle.
		static void n_SetDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_tokenDeleteStyle)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java enum constant is wrapped as a TokenDeleteStyle without taking its
			// reference.
			global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle tokenDeleteStyle = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenDeleteStyle> (native_tokenDeleteStyle, JniHandleOwnership.DoNotTransfer);
			__this.SetDeletionStyle (tokenDeleteStyle);
		}
#pragma warning restore 0169

		static IntPtr id_setDeletionStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenDeleteStyle_;

		// Delegate for Java calling setPrefix with a CharSequence.
		static Delegate cb_setPrefix_Ljava_lang_CharSequence_;
#pragma warning disable 0169
		static Delegate GetSetPrefix_Ljava_lang_CharSequence_Handler ()
		{
			if (cb_setPrefix_Ljava_lang_CharSequence_ == null)
				cb_setPrefix_Ljava_lang_CharSequence_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPrefix_Ljava_lang_CharSequence_);
			return cb_setPrefix_Ljava_lang_CharSequence_;
		}

		// Bridge that passes the prefix text from Java to the managed SetPrefix.
		static void n_SetPrefix_Ljava_lang_CharSequence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_prefix)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The prefix arrives as an ICharSequence, so text with spans is passed through
			// unchanged.
			global::Java.Lang.ICharSequence prefix = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_prefix, JniHandleOwnership.DoNotTransfer);
			__this.SetPrefix (prefix);
		}
#pragma warning restore 0169

		static IntPtr id_setPrefix_Ljava_lang_CharSequence_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView']/method[@name='setPrefix' and count(parameter)=1 and parameter[1][@type='java.lang.CharSequence']]"
		public void SetPrefix (string prefix)
		{
			// Wraps the C# prefix in a temporary Java String. A null prefix is passed on as null.
			global::Java.Lang.String jls_prefix = prefix == null ? null : new global::Java.Lang.String (prefix);
			// The cast chooses the ICharSequence overload, so this string overload does not call
			// itself.
			SetPrefix ((global::Java.Lang.ICharSequence) jls_prefix);
			// Releases the temporary Java String wrapper once SetPrefix has returned.
			if (jls_prefix != null) jls_prefix.Dispose ();
		}

		// Delegate for Java calling setSplitChar with a single char.
		static Delegate cb_setSplitChar_C;
#pragma warning disable 0169
		static Delegate GetSetSplitChar_CHandler ()
		{
			if (cb_setSplitChar_C == null)
				cb_setSplitChar_C = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, char>) n_SetSplitChar_C);
			return cb_setSplitChar_C;
		}

		// A single split character arrives as a Java char, which maps to a C# char with no
		// conversion.
		static void n_SetSplitChar_C (IntPtr jnienv, IntPtr native__this, char p0)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSplitChar (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setSplitChar_C;

		// Delegate for Java calling setSplitChar with a char array.
		static Delegate cb_setSplitChar_arrayC;
#pragma warning disable 0169
		static Delegate GetSetSplitChar_arrayCHandler ()
		{
			if (cb_setSplitChar_arrayC == null)
				cb_setSplitChar_arrayC = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetSplitChar_arrayC);
			return cb_setSplitChar_arrayC;
		}

		// Bridge for the array form of setSplitChar.
		static void n_SetSplitChar_arrayC (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetArray copies the Java char array into a new managed char[]. Changes the managed
			// method makes to that copy do not reach Java on their own.
			char[] p0 = (char[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (char));
			// Calls the char[] overload of SetSplitChar with the managed copy.
			__this.SetSplitChar (p0);
			// Copies the managed array back into the Java array, so Java sees any edits. For
			// example, if SetSplitChar changes element 0 from ',' to ';', the Java array also
			// holds ';' afterwards. A null array skips the copy.
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}
#pragma warning restore 0169

		static IntPtr id_setSplitChar_arrayC;

		// Delegate for Java calling setTokenClickStyle on a C# subclass.
		static Delegate cb_setTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_;
#pragma warning disable 0169
		static Delegate GetSetTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_Handler ()
		{
			if (cb_setTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_ == null)
				cb_setTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_);
			return cb_setTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_;
		}

		// Bridge that passes a click style from Java to the managed SetTokenClickStyle.
		static void n_SetTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_tokenClickStyle)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java enum constant is wrapped as a TokenClickStyle without taking its reference.
			global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle tokenClickStyle = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenClickStyle> (native_tokenClickStyle, JniHandleOwnership.DoNotTransfer);
			__this.SetTokenClickStyle (tokenClickStyle);
		}
#pragma warning restore 0169

		static IntPtr id_setTokenClickStyle_Lcom_tokenautocomplete_TokenCompleteTextView_TokenClickStyle_;

		// Delegate for Java calling setTokenLimit on a C# subclass.
		static Delegate cb_setTokenLimit_I;
#pragma warning disable 0169
		static Delegate GetSetTokenLimit_IHandler ()
		{
			if (cb_setTokenLimit_I == null)
				cb_setTokenLimit_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetTokenLimit_I);
			return cb_setTokenLimit_I;
		}

		// The token limit int is passed to the managed SetTokenLimit unchanged.
		static void n_SetTokenLimit_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetTokenLimit (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setTokenLimit_I;

		// Delegate for Java calling setTokenListener on a C# subclass.
		static Delegate cb_setTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_;
#pragma warning disable 0169
		static Delegate GetSetTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_Handler ()
		{
			if (cb_setTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_ == null)
				cb_setTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_);
			return cb_setTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_;
		}

		// Bridge that passes a listener from Java to the managed SetTokenListener.
		static void n_SetTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::TokenAutoComplete.TokenCompleteTextView __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetObject resolves the Java listener to an ITokenListener. For a listener
			// implemented in Java, this goes through ITokenListenerInvoker, as the interface's
			// Register attribute names it.
			global::TokenAutoComplete.TokenCompleteTextView.ITokenListener p0 = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.ITokenListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The managed SetTokenListener receives the resolved listener.
			__this.SetTokenListener (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setTokenListener_Lcom_tokenautocomplete_TokenCompleteTextView_TokenListener_;

		// Metadata.xml XPath class reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenListener']"
		[global::Android.Runtime.Register ("com/tokenautocomplete/TokenCompleteTextView$TokenListener", "", "TokenAutoComplete.TokenCompleteTextView/ITokenListenerInvoker")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
		public interface ITokenListener : global::Android.Runtime.IJavaObject
		{

			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenListener']/method[@name='onTokenAdded' and count(parameter)=1 and parameter[1][@type='java.lang.Object']]"
			[Register ("onTokenAdded", "(Ljava/lang/Object;)V", "GetOnTokenAdded_Ljava_lang_Object_Handler:TokenAutoComplete.TokenCompleteTextView/ITokenListenerInvoker, TokenAutoCompleteBinding")]
			void OnTokenAdded (global::Java.Lang.Object token);

			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenListener']/method[@name='onTokenRemoved' and count(parameter)=1 and parameter[1][@type='java.lang.Object']]"
			[Register ("onTokenRemoved", "(Ljava/lang/Object;)V", "GetOnTokenRemoved_Ljava_lang_Object_Handler:TokenAutoComplete.TokenCompleteTextView/ITokenListenerInvoker, TokenAutoCompleteBinding")]
			void OnTokenRemoved (global::Java.Lang.Object token);

		}

		// Event data for an added token. It carries the Java token object as it came from the
		// listener callback.
		public class TokenAddedEventArgs : global::System.EventArgs
		{

			/// <summary>
			/// Stores the token as given, without copying or checking it.
			/// </summary>
			public TokenAddedEventArgs (Java.Lang.Object token)
			{
				this.token = token;
			}

			/// <summary>
			/// Set only in the constructor and exposed read-only through Token.
			/// </summary>
			private Java.Lang.Object token;
			public Java.Lang.Object Token { get { return token; } }
		}

		// Event data for a removed token, built the same way as TokenAddedEventArgs.
		public class TokenRemovedEventArgs : global::System.EventArgs
		{

			/// <summary>
			/// Keeps the removed token exactly as passed.
			/// </summary>
			public TokenRemovedEventArgs (Java.Lang.Object token)
			{
				this.token = token;
			}

			/// <summary>
			/// Set once in the constructor and read through Token.
			/// </summary>
			private Java.Lang.Object token;
			public Java.Lang.Object Token { get { return token; } }
		}

		// Java peer class that passes TokenListener callbacks on to C# event handlers. Its Java
		// class lives under the mono/ package name used in StartCreateInstance.
		[global::Android.Runtime.Register ("mono/com/tokenautocomplete/TokenCompleteTextView_TokenListenerImplementor")]
		internal sealed class ITokenListenerImplementor : global::Java.Lang.Object, ITokenListener
		{
			/// <summary>
			/// Object reported as the sender of both events. It is set once in the constructor.
			/// </summary>
			object sender;

			/// <summary>
			/// Creates the Java peer object with its no-argument constructor. StartCreateInstance
			/// allocates it, and the base wrapper takes over the local reference.
			/// </summary>
			public ITokenListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/tokenautocomplete/TokenCompleteTextView_TokenListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				// Finishes the two-step creation by running the Java constructor on the new
				// handle. This must come after the base constructor has stored Handle.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				// Saves the sender that both handlers will receive.
				this.sender = sender;
			}

			/// <summary>
			/// Delegate for token-added subscribers. It is null when nobody listens, and
			/// OnTokenAdded then does nothing.
			/// </summary>
			public EventHandler<TokenAddedEventArgs> OnTokenAddedHandler;
			/// <summary>
			/// Delegate for token-removed subscribers. It is null when nobody listens.
			/// </summary>
			public EventHandler<TokenRemovedEventArgs> OnTokenRemovedHandler;

			/// <summary>
			/// Called from Java through the interface connector when a token is added.
			/// </summary>
			public void OnTokenAdded (Java.Lang.Object token)
			{
				// The delegate is copied into a local first. A handler removed on another thread
				// between the null check and the call then cannot cause a NullReferenceException.
				var __h = OnTokenAddedHandler;
				if (__h != null)
					__h (sender, new TokenAddedEventArgs (token));
			}

			/// <summary>
			/// The same pattern for removals, wrapping the token in TokenRemovedEventArgs.
			/// </summary>
			public void OnTokenRemoved (Java.Lang.Object token)
			{
				// The local copy guards the removal call against concurrent unsubscription, as in
				// OnTokenAdded.
				var __h = OnTokenRemovedHandler;
				if (__h != null)
					__h (sender, new TokenRemovedEventArgs (token));
			}

			/// <summary>
			/// True only when neither handler has subscribers, which shows that this implementor no
			/// longer passes anything on.
			/// </summary>
			internal static bool __IsEmpty (ITokenListenerImplementor value)
			{
				return value.OnTokenAddedHandler == null && value.OnTokenRemovedHandler == null;
			}
		}

		[global::Android.Runtime.Register ("com/tokenautocomplete/TokenCompleteTextView$TokenSpanWatcher", DoNotGenerateAcw=true)]
		public partial class TokenSpanWatcher : global::Java.Lang.Object, global::Android.Text.ISpanWatcher, global::Android.Text.INoCopySpan
		{
			/// <summary>
			/// Class handle for the nested Java TokenSpanWatcher, a SpanWatcher and NoCopySpan. It
			/// is filled through class_ref.
			/// </summary>
			internal static new IntPtr java_class_handle;

			/// <summary>
			/// Wraps an existing Java span watcher; transfer says who owns the reference.
			/// </summary>
			protected TokenSpanWatcher (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Java class handle for TokenSpanWatcher, looked up by its nested JNI name.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/tokenautocomplete/TokenCompleteTextView$TokenSpanWatcher", ref java_class_handle);
				}
			}

			/// <summary>
			/// The span watcher's Java class, for the binding base class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// The exact managed type of the Java span watcher.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (TokenSpanWatcher); }
			}

			/// <summary>
			/// Delegate for Java calling onSpanAdded on a C# subclass of the watcher.
			/// </summary>
			static Delegate cb_onSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_II;
#pragma warning disable 0169
			/// <summary>
			/// Connector for onSpanAdded, built once.
			/// </summary>
			static Delegate GetOnSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_IIHandler ()
			{
				if (cb_onSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_II == null)
					cb_onSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, int, int>) n_OnSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_II);
				return cb_onSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_II;
			}

			/// <summary>
			/// Following SpanWatcher.onSpanAdded, the arguments are the text, the span object, and
			/// the span's start and end offsets, all passed on unchanged.
			/// </summary>
			static void n_OnSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_II (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2, int p3)
			{
				global::TokenAutoComplete.TokenCompleteTextView.TokenSpanWatcher __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenSpanWatcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The spannable text is wrapped without taking its reference.
				global::Android.Text.ISpannable p0 = global::Java.Lang.Object.GetObject<global::Android.Text.ISpannable> (native_p0, JniHandleOwnership.DoNotTransfer);
				// The span arrives as a plain Java.Lang.Object, because a span can be of any
				// class.
				global::Java.Lang.Object p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnSpanAdded (p0, p1, p2, p3);
			}
#pragma warning restore 0169

			static IntPtr id_onSpanAdded_Landroid_text_Spannable_Ljava_lang_Object_II;

			/// <summary>
			/// Delegate for Java calling onSpanChanged on a C# subclass.
			/// </summary>
			static Delegate cb_onSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIII;
#pragma warning disable 0169
			static Delegate GetOnSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIIIHandler ()
			{
				if (cb_onSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIII == null)
					cb_onSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIII = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, int, int, int, int>) n_OnSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIII);
				return cb_onSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIII;
			}

			/// <summary>
			/// Following SpanWatcher.onSpanChanged, the four ints are the span's old start and end,
			/// then its new start and end.
			/// </summary>
			static void n_OnSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIII (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2, int p3, int p4, int p5)
			{
				global::TokenAutoComplete.TokenCompleteTextView.TokenSpanWatcher __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenSpanWatcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Text.ISpannable p0 = global::Java.Lang.Object.GetObject<global::Android.Text.ISpannable> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::Java.Lang.Object p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p1, JniHandleOwnership.DoNotTransfer);
				// All six values go to the managed OnSpanChanged in the order Java sent them.
				__this.OnSpanChanged (p0, p1, p2, p3, p4, p5);
			}
#pragma warning restore 0169

			static IntPtr id_onSpanChanged_Landroid_text_Spannable_Ljava_lang_Object_IIII;

			/// <summary>
			/// Delegate for Java calling onSpanRemoved on a C# subclass.
			/// </summary>
			static Delegate cb_onSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_II;
#pragma warning disable 0169
			static Delegate GetOnSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_IIHandler ()
			{
				if (cb_onSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_II == null)
					cb_onSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, int, int>) n_OnSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_II);
				return cb_onSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_II;
			}

			/// <summary>
			/// The arguments are the text, the removed span and its former start and end offsets.
			/// </summary>
			static void n_OnSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_II (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2, int p3)
			{
				global::TokenAutoComplete.TokenCompleteTextView.TokenSpanWatcher __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenSpanWatcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Text and span are wrapped without taking over their references.
				global::Android.Text.ISpannable p0 = global::Java.Lang.Object.GetObject<global::Android.Text.ISpannable> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::Java.Lang.Object p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnSpanRemoved (p0, p1, p2, p3);
			}
#pragma warning restore 0169

			static IntPtr id_onSpanRemoved_Landroid_text_Spannable_Ljava_lang_Object_II;
		}

		[global::Android.Runtime.Register ("com/tokenautocomplete/TokenCompleteTextView$TokenTextWatcher", DoNotGenerateAcw=true)]
		public partial class TokenTextWatcher : global::Java.Lang.Object, global::Android.Text.ITextWatcher, global::Android.Text.INoCopySpan
		{
			/// <summary>
			/// Class handle for the nested Java TokenTextWatcher, a TextWatcher and NoCopySpan.
			/// </summary>
			internal static new IntPtr java_class_handle;

			/// <summary>
			/// Wraps an existing Java text watcher.
			/// </summary>
			protected TokenTextWatcher (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Java class handle for TokenTextWatcher, looked up by its nested JNI name.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/tokenautocomplete/TokenCompleteTextView$TokenTextWatcher", ref java_class_handle);
				}
			}

			/// <summary>
			/// The text watcher's Java class, for the binding base class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// The exact managed type of the Java text watcher.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (TokenTextWatcher); }
			}

			/// <summary>
			/// Delegate for Java calling afterTextChanged on a C# subclass.
			/// </summary>
			static Delegate cb_afterTextChanged_Landroid_text_Editable_;
#pragma warning disable 0169
			static Delegate GetAfterTextChanged_Landroid_text_Editable_Handler ()
			{
				if (cb_afterTextChanged_Landroid_text_Editable_ == null)
					cb_afterTextChanged_Landroid_text_Editable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AfterTextChanged_Landroid_text_Editable_);
				return cb_afterTextChanged_Landroid_text_Editable_;
			}

			/// <summary>
			/// Runs after the text changes and receives the editable text.
			/// </summary>
			static void n_AfterTextChanged_Landroid_text_Editable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::TokenAutoComplete.TokenCompleteTextView.TokenTextWatcher __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenTextWatcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The editable is wrapped without transfer, so edits made through it act on Java's
				// own text object.
				global::Android.Text.IEditable p0 = global::Java.Lang.Object.GetObject<global::Android.Text.IEditable> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.AfterTextChanged (p0);
			}
#pragma warning restore 0169

			static IntPtr id_afterTextChanged_Landroid_text_Editable_;

			/// <summary>
			/// Delegate for Java calling beforeTextChanged on a C# subclass.
			/// </summary>
			static Delegate cb_beforeTextChanged_Ljava_lang_CharSequence_III;
#pragma warning disable 0169
			static Delegate GetBeforeTextChanged_Ljava_lang_CharSequence_IIIHandler ()
			{
				if (cb_beforeTextChanged_Ljava_lang_CharSequence_III == null)
					cb_beforeTextChanged_Ljava_lang_CharSequence_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int, int>) n_BeforeTextChanged_Ljava_lang_CharSequence_III);
				return cb_beforeTextChanged_Ljava_lang_CharSequence_III;
			}

			/// <summary>
			/// Following TextWatcher.beforeTextChanged, the ints are the start, the count of
			/// characters about to be replaced and the length of the new text.
			/// </summary>
			static void n_BeforeTextChanged_Ljava_lang_CharSequence_III (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3)
			{
				global::TokenAutoComplete.TokenCompleteTextView.TokenTextWatcher __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenTextWatcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The text arrives as an ICharSequence wrapper around Java's text.
				global::Java.Lang.ICharSequence p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.BeforeTextChanged (p0, p1, p2, p3);
			}
#pragma warning restore 0169

			static IntPtr id_beforeTextChanged_Ljava_lang_CharSequence_III;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenTextWatcher']/method[@name='beforeTextChanged' and count(parameter)=4 and parameter[1][@type='java.lang.CharSequence']]"
			public void BeforeTextChanged (string p0, int p1, int p2, int p3)
			{
				// String overload: wraps the C# text in a Java String, with null staying null,
				// before calling the ICharSequence overload.
				global::Java.Lang.String jls_p0 = p0 == null ? null : new global::Java.Lang.String (p0);
				// The cast picks the ICharSequence overload, so this string overload does not call
				// itself.
				BeforeTextChanged ((global::Java.Lang.ICharSequence) jls_p0, p1, p2, p3);
				// Releases the temporary Java String once the call returns.
				if (jls_p0 != null) jls_p0.Dispose ();
			}

			/// <summary>
			/// Delegate for Java calling onTextChanged on a C# subclass.
			/// </summary>
			static Delegate cb_onTextChanged_Ljava_lang_CharSequence_III;
#pragma warning disable 0169
			static Delegate GetOnTextChanged_Ljava_lang_CharSequence_IIIHandler ()
			{
				if (cb_onTextChanged_Ljava_lang_CharSequence_III == null)
					cb_onTextChanged_Ljava_lang_CharSequence_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int, int>) n_OnTextChanged_Ljava_lang_CharSequence_III);
				return cb_onTextChanged_Ljava_lang_CharSequence_III;
			}

			/// <summary>
			/// Following TextWatcher.onTextChanged, the ints are the start, the count of replaced
			/// characters and the count of new ones.
			/// </summary>
			static void n_OnTextChanged_Ljava_lang_CharSequence_III (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3)
			{
				global::TokenAutoComplete.TokenCompleteTextView.TokenTextWatcher __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenTextWatcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Java.Lang.ICharSequence p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnTextChanged (p0, p1, p2, p3);
			}
#pragma warning restore 0169

			static IntPtr id_onTextChanged_Ljava_lang_CharSequence_III;

			// Metadata.xml XPath method reference: path="/api/package[@name='com.tokenautocomplete']/class[@name='TokenCompleteTextView.TokenTextWatcher']/method[@name='onTextChanged' and count(parameter)=4 and parameter[1][@type='java.lang.CharSequence']]"
			public void OnTextChanged (string p0, int p1, int p2, int p3)
			{
				// Wraps a C# string as a temporary Java String, or passes null, then calls the
				// ICharSequence overload and disposes the wrapper.
				global::Java.Lang.String jls_p0 = p0 == null ? null : new global::Java.Lang.String (p0);
				OnTextChanged ((global::Java.Lang.ICharSequence) jls_p0, p1, p2, p3);
				if (jls_p0 != null) jls_p0.Dispose ();
			}

			/// <summary>
			/// Delegate for Java calling removeToken with a TokenImageSpan and the editable text.
			/// </summary>
			static Delegate cb_removeToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_;
#pragma warning disable 0169
			/// <summary>
			/// Connector for the removeToken callback, created once.
			/// </summary>
			static Delegate GetRemoveToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_Handler ()
			{
				if (cb_removeToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_ == null)
					cb_removeToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_RemoveToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_);
				return cb_removeToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_;
			}

			/// <summary>
			/// Runs when Java removes a token span from the text on a C# subclass of the watcher.
			/// </summary>
			static void n_RemoveToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				global::TokenAutoComplete.TokenCompleteTextView.TokenTextWatcher __this = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenTextWatcher> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The span is resolved to its managed TokenImageSpan wrapper, which may be a C#
				// subclass.
				global::TokenAutoComplete.TokenCompleteTextView.TokenImageSpan p0 = global::Java.Lang.Object.GetObject<global::TokenAutoComplete.TokenCompleteTextView.TokenImageSpan> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::Android.Text.IEditable p1 = global::Java.Lang.Object.GetObject<global::Android.Text.IEditable> (native_p1, JniHandleOwnership.DoNotTransfer);
				// Both the span and the editable text go to the managed RemoveToken.
				__this.RemoveToken (p0, p1);
			}
#pragma warning restore 0169

			static IntPtr id_removeToken_Lcom_tokenautocomplete_TokenCompleteTextView_TokenImageSpan_Landroid_text_Editable_;
		}
	}
}
