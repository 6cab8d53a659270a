// Stand-in for Mono.Android's Java bridge (Android.Runtime, Java.Interop, Java.Lang.Object): there is no JVM on this device.
// Every Java.Lang.Object gets a handle that maps back to its managed peer; JNI calls reach no Java peer and return defaults,
// but for the Java classes this device carries out itself (Com.Tokenautocomplete), which may call back into managed code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	[AttributeUsage (AttributeTargets.All, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public RegisterAttribute (string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class GeneratedEnumAttribute : Attribute { }


	public struct JValue
	{
		public readonly object Value;
		public JValue (bool value) { Value = value; }
		public JValue (int value) { Value = value; }
		public JValue (long value) { Value = value; }
		public JValue (float value) { Value = value; }
		public JValue (double value) { Value = value; }
		public JValue (char value) { Value = value; }
		public JValue (IntPtr value) { Value = value; }
		public JValue (IJavaObject value) { Value = value; }
	}

	public static class JNIEnv
	{
		/// <summary>
		/// Handles count up from just above 0x1000 and are never reused.
		/// </summary>
		static long next_handle = 0x1000;
		/// <summary>
		/// Held as weak references: a handle does not keep its peer alive, and Peer gives null once
		/// the peer is collected.
		/// </summary>
		static readonly Dictionary<IntPtr, WeakReference<Java.Lang.Object>> peers = new Dictionary<IntPtr, WeakReference<Java.Lang.Object>> ();
		static readonly Dictionary<string, IntPtr> classes = new Dictionary<string, IntPtr> ();
		static readonly Dictionary<IntPtr, string> names = new Dictionary<IntPtr, string> ();

		internal static IntPtr NewHandle () => new IntPtr (Interlocked.Increment (ref next_handle));

		internal static void Register (IntPtr handle, Java.Lang.Object peer)
		{
			lock (peers)
				peers [handle] = new WeakReference<Java.Lang.Object> (peer);
		}

		internal static void Unregister (IntPtr handle)
		{
			lock (peers)
				peers.Remove (handle);
		}

		internal static Java.Lang.Object Peer (IntPtr handle)
		{
			lock (peers)
				return handle != IntPtr.Zero && peers.TryGetValue (handle, out var w) && w.TryGetTarget (out var o) ? o : null;
		}

		/// <summary>
		/// Any name gets a handle, the same one each time; unknown classes raise no error here.
		/// </summary>
		public static IntPtr FindClass (string name)
		{
			lock (classes) {
				if (!classes.TryGetValue (name, out var h))
					names [classes [name] = h = NewHandle ()] = name;
				return h;
			}
		}

		public static IntPtr FindClass (string name, ref IntPtr cache)
		{
			if (cache == IntPtr.Zero)
				cache = FindClass (name);
			return cache;
		}

		public static IntPtr FindClass (Type type) => FindClass (type.FullName);

		public static IntPtr StartCreateInstance (Type type, string signature, params JValue [] args) => NewHandle ();
		public static IntPtr StartCreateInstance (string jniClassName, string signature, params JValue [] args) => NewHandle ();
		public static IntPtr StartCreateInstance (IntPtr jclass, IntPtr constructorId, params JValue [] args) => NewHandle ();
		public static unsafe IntPtr StartCreateInstance (Type type, string signature, JValue* args) => NewHandle ();
		public static unsafe IntPtr StartCreateInstance (string jniClassName, string signature, JValue* args) => NewHandle ();
		public static unsafe IntPtr StartCreateInstance (IntPtr jclass, IntPtr constructorId, JValue* args) => NewHandle ();

		// The Java side of a constructor: a view made this way takes the Context it was given.
		public static void FinishCreateInstance (IntPtr instance, string signature, params JValue [] args) => Attach (instance, args);
		public static void FinishCreateInstance (IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue [] args) => Attach (instance, args);
		/// <summary>
		/// The pointer overloads do nothing, so a view made through them gets no Context from here.
		/// </summary>
		public static unsafe void FinishCreateInstance (IntPtr instance, string signature, JValue* args) { }
		public static unsafe void FinishCreateInstance (IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* args) { }

		static void Attach (IntPtr instance, JValue [] args)
		{
			if (Peer (instance) is Android.Views.View view && args != null)
				foreach (var a in args)
					if (a.Value is Android.Content.Context c)
						view.AttachContext (c);
		}

		static string NameOf (IntPtr id)
		{
			lock (classes)
				return names.TryGetValue (id, out var name) ? name : "";
		}

		// A method's id names its class, so that a call reaches the Java class that declares it.
		public static IntPtr GetMethodID (IntPtr jclass, string name, string signature) => FindClass (NameOf (jclass) + "." + name + signature);
		/// <summary>
		/// Static method and field ids leave out the class, so equal names and signatures in
		/// different classes share one id.
		/// </summary>
		public static IntPtr GetStaticMethodID (IntPtr jclass, string name, string signature) => FindClass (name + signature);
		public static IntPtr GetFieldID (IntPtr jclass, string name, string signature) => FindClass (name + signature);
		public static IntPtr GetStaticFieldID (IntPtr jclass, string name, string signature) => FindClass (name + signature);

		public static IntPtr GetObjectClass (IntPtr instance) => FindClass (Peer (instance)?.GetType () ?? typeof (object));
		/// <summary>
		/// True for any non-zero handle, whatever the class.
		/// </summary>
		public static bool IsInstanceOf (IntPtr instance, IntPtr jclass) => instance != IntPtr.Zero;
		public static string GetClassNameFromInstance (IntPtr instance) => Peer (instance)?.GetType ().FullName;
		/// <summary>
		/// Returns the same handle back, and the Delete calls do nothing, since no references are
		/// counted.
		/// </summary>
		public static IntPtr NewGlobalRef (IntPtr handle) => handle;
		public static void DeleteGlobalRef (IntPtr handle) { }
		public static void DeleteLocalRef (IntPtr handle) { }

		/// <summary>
		/// Field reads give zero, and writes are dropped.
		/// </summary>
		public static IntPtr GetStaticObjectField (IntPtr jclass, IntPtr fieldId) => IntPtr.Zero;
		public static IntPtr GetObjectField (IntPtr instance, IntPtr fieldId) => IntPtr.Zero;
		public static void SetField (IntPtr instance, IntPtr fieldId, IntPtr value) { }
		public static void SetField (IntPtr instance, IntPtr fieldId, int value) { }
		public static void SetField (IntPtr instance, IntPtr fieldId, bool value) { }

		public static void CallVoidMethod (IntPtr instance, IntPtr methodId, params JValue [] args) => CallJava (instance, methodId, args);
		public static void CallNonvirtualVoidMethod (IntPtr instance, IntPtr jclass, IntPtr methodId, params JValue [] args) => CallJava (instance, methodId, args);
		/// <summary>
		/// Only void calls can reach a Java class carried out here; calls returning a value always
		/// give false, 0 or a zero handle.
		/// </summary>
		public static bool CallBooleanMethod (IntPtr instance, IntPtr methodId, params JValue [] args) => false;
		public static bool CallNonvirtualBooleanMethod (IntPtr instance, IntPtr jclass, IntPtr methodId, params JValue [] args) => false;
		public static int CallIntMethod (IntPtr instance, IntPtr methodId, params JValue [] args) => 0;
		public static int CallNonvirtualIntMethod (IntPtr instance, IntPtr jclass, IntPtr methodId, params JValue [] args) => 0;
		public static float CallFloatMethod (IntPtr instance, IntPtr methodId, params JValue [] args) => 0;
		public static float CallNonvirtualFloatMethod (IntPtr instance, IntPtr jclass, IntPtr methodId, params JValue [] args) => 0;
		public static IntPtr CallObjectMethod (IntPtr instance, IntPtr methodId, params JValue [] args) => IntPtr.Zero;
		public static IntPtr CallNonvirtualObjectMethod (IntPtr instance, IntPtr jclass, IntPtr methodId, params JValue [] args) => IntPtr.Zero;
		public static IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr methodId, params JValue [] args) => IntPtr.Zero;
		public static unsafe void CallVoidMethod (IntPtr instance, IntPtr methodId, JValue* args) { }
		public static unsafe void CallNonvirtualVoidMethod (IntPtr instance, IntPtr jclass, IntPtr methodId, JValue* args) { }
		public static unsafe bool CallBooleanMethod (IntPtr instance, IntPtr methodId, JValue* args) => false;
		public static unsafe bool CallNonvirtualBooleanMethod (IntPtr instance, IntPtr jclass, IntPtr methodId, JValue* args) => false;
		public static unsafe IntPtr CallObjectMethod (IntPtr instance, IntPtr methodId, JValue* args) => IntPtr.Zero;
		public static unsafe IntPtr CallNonvirtualObjectMethod (IntPtr instance, IntPtr jclass, IntPtr methodId, JValue* args) => IntPtr.Zero;

		// A Java method of a class this device carries out runs on the instance's Java side.
		static void CallJava (IntPtr instance, IntPtr methodId, JValue [] args)
		{
			var method = NameOf (methodId);
			// GetMethodID names an id "Class.method(signature)", so this prefix picks out calls on
			// that class.
			var java = Com.Tokenautocomplete.TokenCompleteTextView.ClassName + ".";
			if (method.StartsWith (java, StringComparison.Ordinal) && Peer (instance) is Android.Widget.TextView view)
				Com.Tokenautocomplete.TokenCompleteTextView.Call (view, method.Substring (java.Length), args);
		}

		// Java calling a managed override or interface method, as its Java callable wrapper does: through the n_ callback
		// that the method's [Register] connector hands out. Returns what the method returns (an object as its peer).
		internal static object CallBack (Java.Lang.Object target, string name, string signature, params Java.Lang.Object [] args)
		{
			if (target == null)
				return null;
			// Searches the class chain from the most derived type, then the interfaces, so an
			// override is found before its base declaration; the first [Register] match on name
			// and signature wins.
			var types = new List<Type> ();
			for (var t = target.GetType (); t != null; t = t.BaseType)
				types.Add (t);
			types.AddRange (target.GetType ().GetInterfaces ());
			foreach (var type in types)
				foreach (var m in type.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					var r = m.GetCustomAttribute<RegisterAttribute> (false);
					if (r == null || r.Name != name || r.Signature != signature)
						continue;
					var connector = r.Connector.Split (new [] { ':' }, 2);
					// A connector of the form "getter:Owner/Nested" names the handler getter and
					// its owner, with '/' turned into '+' for nested types; with no owner, the
					// declaring type is used.
					var owner = connector.Length > 1 ? Type.GetType (connector [1].Replace ('/', '+'), true) : type;
					var callback = (Delegate) owner.GetMethod (connector [0], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke (null, null);
					// The handler gets a zero JNIEnv, the target's handle and each argument's
					// handle, with zero for a null argument.
					var result = callback.DynamicInvoke (new object [] { IntPtr.Zero, target.Handle }.Concat (args.Select (a => (object) (a?.Handle ?? IntPtr.Zero))).ToArray ());
					// An IntPtr result is turned back into its peer, or null when none is
					// registered.
					return result is IntPtr handle ? Peer (handle) : result;
				}
			return null;
		}

		public static IntPtr NewString (string text) => text == null ? IntPtr.Zero : new Java.Lang.String (text).Handle;
		public static string GetString (IntPtr handle, JniHandleOwnership transfer) => Peer (handle)?.ToString ();
		public static IntPtr ToLocalJniHandle (IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

		public static object GetArray (IntPtr handle, JniHandleOwnership transfer, Type elementType)
			=> Peer (handle) is Java.Lang.Array a ? a.ToArray (elementType) : System.Array.CreateInstance (elementType, 0);
		public static T [] GetArray<T> (IntPtr handle) => (T []) GetArray (handle, JniHandleOwnership.DoNotTransfer, typeof (T));
		public static IntPtr NewArray<T> (T [] values) => values == null ? IntPtr.Zero : new Java.Lang.Array (values).Handle;
		public static void CopyArray<T> (IntPtr src, T [] dest)
		{
			if (Peer (src) is Java.Lang.Array a)
				System.Array.Copy (a.ToArray (typeof (T)), dest, dest.Length);
		}
		/// <summary>
		/// Does nothing here, so the Java side never sees dest's values.
		/// </summary>
		public static void CopyArray<T> (T [] src, IntPtr dest) { }
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// Returns the delegate unchanged, whereas Xamarin.Android wraps it to pass managed
		/// exceptions on to Java.
		/// </summary>
		public static Delegate CreateDelegate (Delegate dlg) => dlg;
	}

	public static class CharSequence
	{
		public static IntPtr ToLocalJniHandle (Java.Lang.ICharSequence value) => value == null ? IntPtr.Zero : value.Handle;
		public static IntPtr ToLocalJniHandle (string value) => JNIEnv.NewString (value);
	}

	// java.util.List peers: a managed list behind a handle.
	public class JavaList : Java.Lang.Object, IList
	{
		protected readonly ArrayList items = new ArrayList ();
		public JavaList () { }
		public JavaList (IEnumerable items) { foreach (var i in items) this.items.Add (i); }
		public static IList FromJniHandle (IntPtr handle, JniHandleOwnership transfer) => JNIEnv.Peer (handle) as IList;
		/// <summary>
		/// A non-Java list is copied into a new JavaList, so changes made through the handle don't
		/// reach the original.
		/// </summary>
		public static IntPtr ToLocalJniHandle (IList list) => list == null ? IntPtr.Zero : (list as IJavaObject ?? new JavaList (list)).Handle;
		public object this [int index] { get => items [index]; set => items [index] = value; }
		public bool IsFixedSize => false;
		public bool IsReadOnly => false;
		public int Count => items.Count;
		public bool IsSynchronized => false;
		public object SyncRoot => items;
		public int Add (object value) => items.Add (value);
		public void Clear () => items.Clear ();
		public bool Contains (object value) => items.Contains (value);
		public void CopyTo (System.Array array, int index) => items.CopyTo (array, index);
		public IEnumerator GetEnumerator () => items.GetEnumerator ();
		public int IndexOf (object value) => items.IndexOf (value);
		public void Insert (int index, object value) => items.Insert (index, value);
		public void Remove (object value) => items.Remove (value);
		public void RemoveAt (int index) => items.RemoveAt (index);
	}

	public class JavaList<T> : Java.Lang.Object, IList<T>
	{
		readonly List<T> items = new List<T> ();
		public JavaList () { }
		public JavaList (IEnumerable<T> items) { this.items.AddRange (items); }
		public static IList<T> FromJniHandle (IntPtr handle, JniHandleOwnership transfer) => JNIEnv.Peer (handle) as IList<T>;
		public static IntPtr ToLocalJniHandle (IList<T> list) => list == null ? IntPtr.Zero : (list as IJavaObject ?? new JavaList<T> (list)).Handle;
		public T this [int index] { get => items [index]; set => items [index] = value; }
		public int Count => items.Count;
		public bool IsReadOnly => false;
		public void Add (T item) => items.Add (item);
		public void Clear () => items.Clear ();
		public bool Contains (T item) => items.Contains (item);
		public void CopyTo (T [] array, int arrayIndex) => items.CopyTo (array, arrayIndex);
		public IEnumerator<T> GetEnumerator () => items.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => items.GetEnumerator ();
		public int IndexOf (T item) => items.IndexOf (item);
		public void Insert (int index, T item) => items.Insert (index, item);
		public bool Remove (T item) => items.Remove (item);
		public void RemoveAt (int index) => items.RemoveAt (index);
	}

	public static class Extensions
	{
		/// <summary>
		/// A plain type test that gives null on a mismatch, where Android's JavaCast throws
		/// InvalidCastException.
		/// </summary>
		public static T JavaCast<T> (this IJavaObject instance) where T : class, IJavaObject => instance as T;
	}
}

namespace Java.Interop
{
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method)]
	public sealed class JavaTypeParametersAttribute : Attribute
	{
		public JavaTypeParametersAttribute (string [] typeParameters) { TypeParameters = typeParameters; }
		public string [] TypeParameters { get; }
	}

	public static class TypeManager
	{
		static readonly List<(string [] packages, Converter<string, Type> [] lookups)> registered = new List<(string [], Converter<string, Type> [])> ();

		public static void RegisterPackages (string [] packages, Converter<string, Type> [] lookups)
		{
			lock (registered)
				registered.Add ((packages, lookups));
		}

		// Mappings are sorted "java/Name:Managed.Name" entries.
		public static string LookupTypeMapping (string [] mappings, string javaType)
		{
			foreach (var m in mappings) {
				var i = m.IndexOf (':');
				if (i > 0 && string.CompareOrdinal (m, 0, javaType, 0, i) == 0 && javaType.Length == i)
					return m.Substring (i + 1);
			}
			return null;
		}
	}
}

namespace Java.Lang
{
	using Android.Runtime;

	[Register ("java/lang/Object", DoNotGenerateAcw = true)]
	public class Object : IJavaObject, IDisposable
	{
		IntPtr handle;

		public Object ()
		{
			SetHandle (JNIEnv.NewHandle (), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// A zero handle leaves the object unregistered, so Peer never finds it.
		/// </summary>
		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle != IntPtr.Zero)
				SetHandle (handle, transfer);
		}

		public IntPtr Handle => handle;
		public bool IsDisposed { get; private set; }
		protected virtual IntPtr ThresholdClass => IntPtr.Zero;
		protected virtual Type ThresholdType => GetType ();

		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			handle = value;
			JNIEnv.Register (value, this);
		}

		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
			=> JNIEnv.Peer (handle) as T;
		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
			=> JNIEnv.Peer (handle) as T;

		public Class Class => new Class (GetType ());

		/// <summary>
		/// Gives .NET's type name here, not Java's ClassName@hash text.
		/// </summary>
		public override string ToString () => base.ToString ();

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
			if (IsDisposed)
				return;
			IsDisposed = true;
			// After Dispose the handle no longer maps back, so GetObject gives null.
			JNIEnv.Unregister (handle);
		}

		public static implicit operator Object (string value) => value == null ? null : new String (value);
		public static implicit operator Object (int value) => new Integer (value);
		public static implicit operator Object (bool value) => new Boolean (value);
		public static explicit operator string (Object value) => value?.ToString ();
		public static explicit operator int (Object value) => value is Integer i ? i.Value : 0;
		public static explicit operator bool (Object value) => value is Boolean b && b.Value;
	}

	public interface ICharSequence : IJavaObject, IEnumerable<char>
	{
		int Length ();
		char CharAt (int index);
		ICharSequence SubSequenceFormatted (int start, int end);
		string ToString ();
	}


	public interface IComparable : IJavaObject
	{
		int CompareTo (Object o);
	}


	public sealed class String : Object, ICharSequence
	{
		readonly string value;
		public String (string value) { this.value = value ?? ""; }
		public int Length () => value.Length;
		public char CharAt (int index) => value [index];
		public ICharSequence SubSequenceFormatted (int start, int end) => new String (value.Substring (start, end - start));
		public override string ToString () => value;
		public IEnumerator<char> GetEnumerator () => value.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => value.GetEnumerator ();
		public override bool Equals (object obj) => obj is String s && s.value == value;
		public override int GetHashCode () => value.GetHashCode ();
	}

	public sealed class Integer : Object
	{
		public Integer (int value) { Value = value; }
		public int Value { get; }
		public int IntValue () => Value;
		public static Integer ValueOf (int i) => new Integer (i);
		public override string ToString () => Value.ToString ();
		public override bool Equals (object obj) => obj is Integer i && i.Value == Value;
		public override int GetHashCode () => Value;
	}

	public sealed class Float : Object
	{
		public Float (float value) { Value = value; }
		public float Value { get; }
		public static Float ValueOf (float f) => new Float (f);
		public int IntValue () => (int) Value;
		public override string ToString () => Value.ToString (System.Globalization.CultureInfo.InvariantCulture);
	}

	public sealed class Boolean : Object
	{
		public Boolean (bool value) { Value = value; }
		public bool Value { get; }
		public override string ToString () => Value ? "true" : "false";
	}

	public sealed class Class : Object
	{
		internal Class (Type type) { Type = type; }
		public Type Type { get; }
		public string Name => Type.FullName;
		public override bool Equals (object obj) => obj is Class c && c.Type == Type;
		public override int GetHashCode () => Type.GetHashCode ();
	}

	public abstract class Enum : Object, IComparable
	{
		protected Enum (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		/// <summary>
		/// Every value compares equal, every ordinal is 0 and Values is empty, unlike Java enums.
		/// </summary>
		public int CompareTo (Object o) => 0;
		public int Ordinal () => 0;
		public string Name () => ToString ();
		public static Enum [] Values () => new Enum [0];
	}

	// Java arrays behind a handle.
	public sealed class Array : Object
	{
		readonly System.Array items;
		public Array (System.Array items) { this.items = items; }
		public System.Array ToArray (Type elementType)
		{
			var a = System.Array.CreateInstance (elementType, items.Length);
			for (int i = 0; i < items.Length; i++)
				a.SetValue (items.GetValue (i), i);
			return a;
		}
	}

	public class Throwable : System.Exception, IJavaObject
	{
		public Throwable () { }
		public Throwable (string message) : base (message) { }
		public Throwable (string message, System.Exception inner) : base (message, inner) { }
		/// <summary>
		/// Throwables carry a zero handle and are never registered, so no handle maps back to them.
		/// </summary>
		public IntPtr Handle => IntPtr.Zero;
		public void Dispose () { }
	}

	public class Exception : Throwable
	{
		public Exception () { }
		public Exception (string message) : base (message) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException () { }
		public RuntimeException (string message) : base (message) { }
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException () { }
		public IllegalStateException (string message) : base (message) { }
	}

	public class OutOfMemoryError : Throwable
	{
		public OutOfMemoryError () { }
		public OutOfMemoryError (string message) : base (message) { }
	}

	public static class JavaSystem
	{
		public static void Gc () => GC.Collect ();
		// Loads lib<name>.so from the device's libraries, as System.loadLibrary does.
		public static void LoadLibrary (string libname)
		{
			if (!System.Runtime.InteropServices.NativeLibrary.TryLoad ("lib" + libname + ".so", out _))
				throw new UnsatisfiedLinkError ("couldn't find \"lib" + libname + ".so\"");
		}
	}

	public class UnsatisfiedLinkError : Throwable
	{
		public UnsatisfiedLinkError (string message) : base (message) { }
	}

	public sealed class Thread : Object
	{
		public static void Sleep (long millis) => System.Threading.Thread.Sleep ((int) millis);
	}
}

namespace Java.IO
{
	using Android.Runtime;

	public interface ISerializable : IJavaObject { }

	public class IOException : Java.Lang.Exception
	{
		public IOException () { }
		public IOException (string message) : base (message) { }
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException () { }
		public FileNotFoundException (string message) : base (message) { }
	}

	// java.io.File over the device's file system.
	public class File : Java.Lang.Object, ISerializable
	{
		public File (string path) { AbsolutePath = System.IO.Path.GetFullPath (path); }
		public File (File dir, string name) : this (System.IO.Path.Combine (dir.AbsolutePath, name)) { }
		public File (string dir, string name) : this (System.IO.Path.Combine (dir, name)) { }
		public string AbsolutePath { get; }
		public string Path => AbsolutePath;
		public string Name => System.IO.Path.GetFileName (AbsolutePath);
		public bool Exists () => System.IO.File.Exists (AbsolutePath) || System.IO.Directory.Exists (AbsolutePath);
		public bool IsDirectory => System.IO.Directory.Exists (AbsolutePath);
		/// <summary>
		/// Returns true even when the directory already existed, whereas Java's mkdirs gives false
		/// then.
		/// </summary>
		public bool Mkdirs () { System.IO.Directory.CreateDirectory (AbsolutePath); return true; }
		public long Length () => System.IO.File.Exists (AbsolutePath) ? new System.IO.FileInfo (AbsolutePath).Length : 0;
		public bool Delete ()
		{
			// Directories are removed with their contents, whereas Java's delete fails on a
			// non-empty directory.
			if (System.IO.Directory.Exists (AbsolutePath)) System.IO.Directory.Delete (AbsolutePath, true);
			else if (System.IO.File.Exists (AbsolutePath)) System.IO.File.Delete (AbsolutePath);
			else return false;
			return true;
		}
		public File [] ListFiles () => IsDirectory
			? System.Array.ConvertAll (System.IO.Directory.GetFileSystemEntries (AbsolutePath), p => new File (p))
			: null;
		public override string ToString () => AbsolutePath;
	}
}
