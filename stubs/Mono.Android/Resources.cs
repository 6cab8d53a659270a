// Stand-in for Android's resource system (Android.Content.Res, Android.Util): resource ids come from the app's
// generated Resource class; layouts are read from Resources/layout/*.xml shipped in the app's assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Runtime
{
	[AttributeUsage (AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute (string fullName) { FullName = fullName; }
		public string FullName { get; }
		public bool IsApplication { get; set; }
	}
}

namespace Android
{
	public static class Resource
	{
		public static class Id
		{
			public const int Home = 16908332;
			public const int Content = 16908290;
		}
		public static class Attribute
		{
		}
	}
}

namespace Android.Content.Res
{
	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }
	[Flags] public enum UiMode { TypeNormal = 1, NightNo = 16, NightYes = 32, NightMask = 48, NightUndefined = 0 }

	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation { get; set; } = Orientation.Portrait;
		public UiMode UiMode { get; set; } = UiMode.TypeNormal | UiMode.NightNo;
	}

	public class ColorStateList : Java.Lang.Object
	{
		readonly int [] [] states; readonly int [] colors;
		public ColorStateList (int [] [] states, int [] colors) { this.states = states; this.colors = colors; }
		public static ColorStateList ValueOf (Color color) => new ColorStateList (new [] { new int [0] }, new [] { color.ToArgb () });
		/// <summary>
		/// Here the default is the last colour, whatever the state sets, or 0 for an empty list;
		/// Android picks it by the state sets.
		/// </summary>
		public int DefaultColor => colors.Length > 0 ? colors [colors.Length - 1] : 0;
	}

	public class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager ();
		/// <summary>
		/// Assets are read from the app assembly's embedded Assets/ resources, matched without
		/// regard to case, while Android asset names are case-sensitive.
		/// </summary>
		public Stream Open (string fileName) => LayoutLoader.OpenResource ("Assets/" + fileName) ?? throw new Java.IO.FileNotFoundException (fileName);
	}

	// The app's resources: the names behind the ids of its Resource class, and the files it ships.
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources System = new Resources ();
		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics ();
		public Configuration Configuration { get; } = new Configuration ();

		public int GetIdentifier (string name, string defType, string defPackage)
		{
			// Only status_bar_height resolves in the android package here, to 1; everything else
			// gives 0.
			if (defPackage == "android")
				return defType == "dimen" && name == "status_bar_height" ? 1 : 0;
			return LayoutLoader.Id (defType, name);
		}

		/// <summary>
		/// Id 1 gives 24 dp, which is 48 px at the default density of 2; any other id gives 0
		/// instead of Android's NotFoundException.
		/// </summary>
		public int GetDimensionPixelSize (int id) => id == 1 ? (int) (24 * DisplayMetrics.Density) : 0;
		/// <summary>
		/// A missing string gives an empty string rather than NotFoundException.
		/// </summary>
		public string GetString (int id) => LayoutLoader.Value ("string", id) ?? "";
		/// <summary>
		/// A missing colour gives black, and the theme overloads ignore the theme.
		/// </summary>
		public Color GetColor (int id) => Color.ParseColor (LayoutLoader.Value ("color", id) ?? "#000000");
		public Color GetColor (int id, Theme theme) => GetColor (id);
		public Drawable GetDrawable (int id) => LayoutLoader.Drawable (id);
		public Drawable GetDrawable (int id, Theme theme) => GetDrawable (id);
		public string GetResourceEntryName (int id) => LayoutLoader.Name (id);
		public Stream OpenRawResource (int id) => LayoutLoader.OpenFile ("raw", id) ?? throw new NotFoundException (id.ToString ());
		internal int IdFromReference (string reference) => LayoutLoader.IdFromReference (reference);

		public sealed class Theme : Java.Lang.Object { }

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException (string message) : base (message) { }
		}
	}

	static class LayoutLoader
	{
		static Assembly app;
		static Dictionary<int, (string type, string name)> names;
		static Dictionary<(string type, string name), int> ids;

		static void Load ()
		{
			if (names != null)
				return;
			var n = new Dictionary<int, (string, string)> ();
			var i = new Dictionary<(string, string), int> ();
			foreach (var asm in Android.App.DeviceHost.App != null ? new [] { Android.App.DeviceHost.App } : AppDomain.CurrentDomain.GetAssemblies ()) {
				var designer = asm.GetCustomAttribute<ResourceDesignerAttribute> ();
				if (designer == null || !designer.IsApplication)
					continue;
				app = asm;
				foreach (var nested in asm.GetType (designer.FullName).GetNestedTypes ()) {
					var type = nested.Name.ToLowerInvariant ();
					foreach (var f in nested.GetFields (BindingFlags.Public | BindingFlags.Static).Where (f => f.FieldType == typeof (int))) {
						var id = (int) f.GetValue (null);
						n [id] = (type, f.Name);
						i [(type, f.Name)] = id;
						i.TryAdd ((type, f.Name.ToLowerInvariant ()), id);
					}
				}
			}
			ids = i;
			names = n;
		}

		internal static void Reset () { names = null; ids = null; app = null; }

		// Ids differ by case (RootLayout, rootLayout), as on Android; file-based names come lower-cased from aapt.
		public static int Id (string type, string name) { Load (); return ids.TryGetValue ((type, name), out var id) || ids.TryGetValue ((type, name.ToLowerInvariant ()), out id) ? id : 0; }
		public static string Name (int id) { Load (); return names.TryGetValue (id, out var n) ? n.name : null; }

		public static int IdFromReference (string reference)
		{
			// "@+id/name" or "@id/name"
			var slash = reference.IndexOf ('/');
			return slash < 0 ? -1 : Id ("id", reference.Substring (slash + 1)) is var id && id != 0 ? id : -1;
		}

		internal static Stream OpenResource (string path)
		{
			Load ();
			var name = app?.GetManifestResourceNames ().FirstOrDefault (r => string.Equals (r, path, StringComparison.OrdinalIgnoreCase));
			return name == null ? null : app.GetManifestResourceStream (name);
		}

		public static Stream OpenFile (string type, int id)
		{
			Load ();
			if (!names.TryGetValue (id, out var n)) return null;
			var prefix = $"Resources/{type}/{n.name}.";
			// Only unqualified Resources/<type>/ folders are searched, and the first name match of
			// any extension wins; Android chooses among qualified folders by configuration.
			var name = app?.GetManifestResourceNames ().FirstOrDefault (r => r.StartsWith (prefix, StringComparison.OrdinalIgnoreCase));
			return name == null ? null : app.GetManifestResourceStream (name);
		}

		// A value from Resources/values/*.xml (<string name=…>, <color name=…>).
		public static string Value (string type, int id)
		{
			Load ();
			if (!names.TryGetValue (id, out var n) || app == null) return null;
			foreach (var r in app.GetManifestResourceNames ().Where (r => r.StartsWith ("Resources/values/", StringComparison.OrdinalIgnoreCase))) {
				using var s = app.GetManifestResourceStream (r);
				var e = XDocument.Load (s).Root?.Elements (type).FirstOrDefault (x => string.Equals ((string) x.Attribute ("name"), n.name, StringComparison.OrdinalIgnoreCase));
				if (e != null) return e.Value;
			}
			return null;
		}

		// A drawable: a colour, an XML drawable (animation-list, selector, shape) or an image.
		public static Drawable Drawable (int id)
		{
			Load ();
			if (names.TryGetValue (id, out var n) && n.type == "color")
				return new ColorDrawable (Color.ParseColor (Value ("color", id))) { ResourceId = id };
			using var s = OpenFile ("drawable", id);
			if (s == null) throw new Resources.NotFoundException ("Resource ID #0x" + id.ToString ("x"));
			if (s.ReadByte () != '<') {
				s.Position = 0;
				return new BitmapDrawable (BitmapFactory.DecodeStream (s)) { ResourceId = id };
			}
			s.Position = 0;
			// The XML drawable comes back empty: unlike on Android, its items, states and shape
			// attributes are not read.
			Drawable d = XDocument.Load (s).Root.Name.LocalName switch {
				"animation-list" => new AnimationDrawable (),
				"selector" => new StateListDrawable (),
				"shape" => new GradientDrawable (),
				var other => throw new Resources.NotFoundException ("Drawable " + other),
			};
			d.ResourceId = id;
			return d;
		}

		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

		public static View Inflate (Context context, int layout, ViewGroup root)
		{
			using var s = OpenFile ("layout", layout) ?? throw new Resources.NotFoundException ("Layout #0x" + layout.ToString ("x"));
			return Build (context, XDocument.Load (s).Root, root);
		}

		static View Build (Context context, XElement e, ViewGroup parent)
		{
			var attrs = new XmlAttributeSet (e);
			var view = Create (context, e.Name.LocalName, attrs);
			if (parent != null || view.LayoutParameters == null)
				view.LayoutParameters = (parent ?? new FrameLayoutParamsHost (context)).GenerateLayoutParams (attrs);
			if (view is ViewGroup g)
				foreach (var child in e.Elements ())
					g.AddView (Build (context, child, g));
			return view;
		}

		sealed class FrameLayoutParamsHost : ViewGroup { public FrameLayoutParamsHost (Context c) : base (c) { } }

		static View Create (Context context, string tag, IAttributeSet attrs)
		{
			Type type = null;
			if (tag.Contains ('.')) {
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies ())
					if ((type = asm.GetType (tag) ?? asm.GetTypes ().FirstOrDefault (t => t.GetCustomAttribute<RegisterAttribute> ()?.Name?.Replace ('/', '.') == tag)) != null)
						break;
			} else {
				var mine = typeof (View).Assembly;
				type = new [] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select (ns => mine.GetType (ns + tag)).FirstOrDefault (t => t != null);
			}
			// Tags such as merge, include or fragment have no class here and end in this
			// exception, while Android's inflater handles them.
			if (type == null)
				throw new InflateException ($"Binary XML: Error inflating class {tag}");
			var ctor = type.GetConstructor (new [] { typeof (Context), typeof (IAttributeSet) });
			// Without a (Context, IAttributeSet) constructor, the view is built from the context
			// alone and its XML attributes are dropped.
			return ctor != null ? (View) ctor.Invoke (new object [] { context, attrs }) : (View) Activator.CreateInstance (type, context);
		}

		sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
		{
			readonly XElement e;
			public XmlAttributeSet (XElement e) { this.e = e; }
			public int AttributeCount => e.Attributes ().Count ();
			public string GetAttributeValue (string name) => (string) (e.Attribute (android + name) ?? e.Attribute (name));
			public string GetAttributeValue (string ns, string name) => (string) (e.Attribute (XName.Get (name, ns ?? "")) ?? e.Attribute (android + name));
			public int GetAttributeIntValue (string ns, string name, int defaultValue) => int.TryParse (GetAttributeValue (ns, name), out var v) ? v : defaultValue;
			public bool GetAttributeBooleanValue (string ns, string name, bool defaultValue) => bool.TryParse (GetAttributeValue (ns, name), out var v) ? v : defaultValue;
		}
	}

	public class InflateException : Java.Lang.RuntimeException
	{
		public InflateException (string message) : base (message) { }
	}
}

namespace Android.Util
{
	public interface IAttributeSet : IJavaObject
	{
		int AttributeCount { get; }
		string GetAttributeValue (string name);
		string GetAttributeValue (string ns, string name);
		int GetAttributeIntValue (string ns, string name, int defaultValue);
		bool GetAttributeBooleanValue (string ns, string name, bool defaultValue);
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }
	public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 2;
		public float ScaledDensity { get; set; } = 2;
		public int DensityDpi { get; set; } = 320;
		public int WidthPixels { get; set; } = 720;
		public int HeightPixels { get; set; } = 1280;
		public float Xdpi { get; set; } = 320;
		public float Ydpi { get; set; } = 320;
		internal void CopyFrom (DisplayMetrics m) { Density = m.Density; ScaledDensity = m.ScaledDensity; DensityDpi = m.DensityDpi; WidthPixels = m.WidthPixels; HeightPixels = m.HeightPixels; Xdpi = m.Xdpi; Ydpi = m.Ydpi; }
	}

	public static class TypedValue
	{
		public static float ApplyDimension (ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch {
			ComplexUnitType.Dip => value * metrics.Density,
			ComplexUnitType.Sp => value * metrics.ScaledDensity,
			ComplexUnitType.Pt => value * metrics.Xdpi / 72,
			ComplexUnitType.In => value * metrics.Xdpi,
			ComplexUnitType.Mm => value * metrics.Xdpi / 25.4f,
			_ => value,
		};
	}

	// android.util.Log: written to the console.
	public static class Log
	{
		public static bool Enabled { get; set; } = true;
		static int Write (string level, string tag, string msg)
		{
			if (Enabled)
				Console.Error.WriteLine ($"{level}/{tag}: {msg}");
			// Returns 0 here, whereas Android returns the number of bytes written.
			return 0;
		}
		public static int Verbose (string tag, string msg) => Write ("V", tag, msg);
		public static int Debug (string tag, string msg) => Write ("D", tag, msg);
		public static int Debug (string tag, string format, params object [] args) => Write ("D", tag, string.Format (format, args));
		public static int Info (string tag, string msg) => Write ("I", tag, msg);
		public static int Info (string tag, string format, params object [] args) => Write ("I", tag, string.Format (format, args));
		public static int Warn (string tag, string msg) => Write ("W", tag, msg);
		public static int Warn (string tag, string format, params object [] args) => Write ("W", tag, string.Format (format, args));
		public static int Error (string tag, string msg) => Write ("E", tag, msg);
		public static int Error (string tag, string format, params object [] args) => Write ("E", tag, string.Format (format, args));
		public static int Wtf (string tag, string msg) => Write ("A", tag, msg);
		public static int Wtf (string tag, string format, params object [] args) => Write ("A", tag, string.Format (format, args));
		public static int WriteLine (LogPriority priority, string tag, string msg) => Write (priority.ToString ().Substring (0, 1), tag, msg);
	}
}
