// Stands in for Xamarin.Forms (value types and enums: Color, Thickness, GridLength, LayoutOptions, Font, Keyboard, ImageSource...).
// A small working replacement; it draws nothing.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	/// <summary>
	/// Value types, enums, keyboards, easings and image sources that store what they are given,
	/// with conversions from hex strings, numbers and URIs; nothing here measures or draws.
	/// </summary>
	public struct Color
	{
		readonly bool isSet;

		public Color(double r, double g, double b, double a)
		{
			R = Clamp(r); G = Clamp(g); B = Clamp(b); A = Clamp(a);
			isSet = true;
		}

		public Color(double r, double g, double b) : this(r, g, b, 1) { }

		static double Clamp(double v) => Math.Min(1, Math.Max(0, v));

		public double R { get; }
		public double G { get; }
		public double B { get; }
		public double A { get; }
		public bool IsDefault => !isSet;

		/// <summary>
		/// Default is the all-zero struct in this stub, so its R, G, B and A read 0, unlike
		/// Xamarin.Forms, where Color.Default reports -1 for each of them.
		/// </summary>
		public static Color Default => default(Color);
		public static readonly Color Transparent = new Color(1, 1, 1, 0);
		public static readonly Color White = FromRgb(255, 255, 255);
		public static readonly Color Black = FromRgb(0, 0, 0);
		public static readonly Color Red = FromRgb(255, 0, 0);
		public static readonly Color Green = FromRgb(0, 128, 0);
		public static readonly Color Blue = FromRgb(0, 0, 255);
		public static readonly Color Orange = FromRgb(255, 165, 0);
		public static readonly Color LightBlue = FromRgb(173, 216, 230);
		public static readonly Color DarkGray = FromRgb(169, 169, 169);
		public static readonly Color Gray = FromRgb(128, 128, 128);

		public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
		public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);

		public static Color FromHex(string hex)
		{
			hex = hex.Trim().TrimStart('#');
			if (hex.Length == 3 || hex.Length == 4)
			{
				var full = "";
				foreach (var c in hex)
					full += new string(c, 2);
				hex = full;
			}
			if (hex.Length != 6 && hex.Length != 8)
				return Default;
			uint v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			int a = hex.Length == 8 ? (int)(v >> 24) : 255;
			return FromRgba((int)(v >> 16) & 0xff, (int)(v >> 8) & 0xff, (int)v & 0xff, a);
		}


		public override bool Equals(object obj) => obj is Color c && c.isSet == isSet && c.R == R && c.G == G && c.B == B && c.A == A;
		public override int GetHashCode() => (R, G, B, A, isSet).GetHashCode();
		public static bool operator ==(Color a, Color b) => a.Equals(b);
		public static bool operator !=(Color a, Color b) => !a.Equals(b);
		public override string ToString() => IsDefault ? "[Color: Default]" : string.Format(CultureInfo.InvariantCulture, "[Color: A={0}, R={1}, G={2}, B={3}]", A, R, G, B);
	}

	public struct Thickness
	{
		public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
		public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
		public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }
		public double HorizontalThickness => Left + Right;
		public double VerticalThickness => Top + Bottom;

		public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
		public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
	}

	public enum GridUnitType { Absolute, Star, Auto }

	public struct GridLength
	{
		public GridLength(double value) : this(value, GridUnitType.Absolute) { }
		public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }

		public double Value { get; }
		public GridUnitType GridUnitType { get; }
		public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
		public bool IsAuto => GridUnitType == GridUnitType.Auto;
		public bool IsStar => GridUnitType == GridUnitType.Star;

		public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
		public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

		public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
		public override string ToString() => IsAuto ? "Auto" : IsStar ? Value + "*" : Value.ToString(CultureInfo.InvariantCulture);
	}

	public enum LayoutAlignment { Start, Center, End, Fill }

	public struct LayoutOptions
	{
		public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }

		public LayoutAlignment Alignment { get; set; }
		public bool Expands { get; set; }

		public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
		public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
		public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
		public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
		public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
		public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
		public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
		public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
	}

	public struct Point
	{
		public Point(double x, double y) { X = x; Y = y; }
		public double X { get; set; }
		public double Y { get; set; }
		public static Point Zero => new Point();
	}

	public struct Size
	{
		public Size(double width, double height) { Width = width; Height = height; }
		public double Width { get; set; }
		public double Height { get; set; }
		public static readonly Size Zero = new Size();
	}

	public struct Rectangle
	{
		public Rectangle(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
		public Rectangle(Point loc, Size sz) : this(loc.X, loc.Y, sz.Width, sz.Height) { }

		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
		public double Left => X;
		public double Top => Y;
		public double Right => X + Width;
		public double Bottom => Y + Height;
		public Point Location => new Point(X, Y);
		public Size Size => new Size(Width, Height);
		public static readonly Rectangle Zero = new Rectangle();
		public Rectangle Offset(double dx, double dy) => new Rectangle(X + dx, Y + dy, Width, Height);
		public Rectangle Offset(Point dr) => Offset(dr.X, dr.Y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{X={0} Y={1} Width={2} Height={3}}}", X, Y, Width, Height);
	}

	public enum NamedSize { Default, Micro, Small, Medium, Large }

	[Flags]
	public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

	public struct Font
	{
		public string FontFamily { get; private set; }
		public double FontSize { get; private set; }
		public NamedSize NamedSize { get; private set; }
		public FontAttributes FontAttributes { get; private set; }
		public bool UseNamedSize => FontSize <= 0;
		public bool IsDefault => FontFamily == null && FontSize == 0 && NamedSize == NamedSize.Default && FontAttributes == FontAttributes.None;

		public static Font Default => default(Font);
		public static Font OfSize(string name, double size) => new Font { FontFamily = name, FontSize = size };
		public static Font OfSize(string name, NamedSize size) => new Font { FontFamily = name, NamedSize = size };

		public Font WithAttributes(FontAttributes fontAttributes) => new Font { FontFamily = FontFamily, FontSize = FontSize, NamedSize = NamedSize, FontAttributes = fontAttributes };
	}

	public enum TextAlignment { Start, Center, End }
	public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
	public enum StackOrientation { Vertical, Horizontal }
	public enum ScrollOrientation { Vertical, Horizontal, Both }
	public enum Aspect { AspectFit, AspectFill, Fill }
	public enum SeparatorVisibility { Default, None }
	public enum ListViewCachingStrategy { RetainElement, RecycleElement, RecycleElementAndDataTemplate }
	public enum ToolbarItemOrder { Default, Primary, Secondary }
	public enum ScrollToPosition { MakeVisible, Start, Center, End }
	public enum TargetPlatform { Other, iOS, Android, WinPhone, Windows }
	public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }

	[Flags]
	public enum KeyboardFlags { None = 0, CapitalizeSentence = 1, Spellcheck = 2, Suggestions = 4, CapitalizeWord = 8, CapitalizeCharacter = 16, CapitalizeNone = 32, All = -1 }

	public class Keyboard
	{
		readonly string name;
		Keyboard(string name) { this.name = name; }
		public KeyboardFlags Flags { get; private set; }

		/// <summary>
		/// Only the Default, Chat and Text presets exist here, unlike Xamarin.Forms, which also
		/// offers Email, Numeric, Plain, Telephone and Url keyboards.
		/// </summary>
		public static Keyboard Default { get; } = new Keyboard("Default");
		public static Keyboard Chat { get; } = new Keyboard("Chat");
		public static Keyboard Text { get; } = new Keyboard("Text");

		public static Keyboard Create(KeyboardFlags flags) => new Keyboard("Custom") { Flags = flags };
		public override string ToString() => name;
	}

	public class Easing
	{
		readonly Func<double, double> f;
		public Easing(Func<double, double> easingFunc) { f = easingFunc; }
		public double Ease(double v) => f(v);
		/// <summary>
		/// Linear is the only preset here, unlike Xamarin.Forms, which also defines SinIn,
		/// CubicOut, BounceIn, SpringOut and others and converts a Func&lt;double, double&gt; to an
		/// Easing implicitly.
		/// </summary>
		public static readonly Easing Linear = new Easing(x => x);
	}

	public abstract class ImageSource : Element
	{
		public static ImageSource FromFile(string file) => new FileImageSource { File = file };
		/// <summary>
		/// A relative Uri gives null in this stub, unlike Xamarin.Forms, which throws an
		/// ArgumentException.
		/// </summary>
		public static ImageSource FromUri(Uri uri) => uri.IsAbsoluteUri ? new UriImageSource { Uri = uri } : null;

		public virtual bool IsEmpty => false;

		public static implicit operator ImageSource(string source) =>
			Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);

		public static implicit operator ImageSource(Uri uri) => FromUri(uri);
	}

	public sealed class FileImageSource : ImageSource
	{
		public static readonly BindableProperty FileProperty = BindableProperty.Create("File", typeof(string), typeof(FileImageSource), null);
		public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }
		public override bool IsEmpty => string.IsNullOrEmpty(File);
		public static implicit operator FileImageSource(string file) => (FileImageSource)FromFile(file);
		public static implicit operator string(FileImageSource file) => file?.File;
		public override string ToString() => "File: " + File;
	}

	public sealed class UriImageSource : ImageSource
	{
		public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(Uri), typeof(UriImageSource), null);
		public Uri Uri { get => (Uri)GetValue(UriProperty); set => SetValue(UriProperty, value); }
		public bool CachingEnabled { get; set; } = true;
		public TimeSpan CacheValidity { get; set; } = TimeSpan.FromDays(1);
		public override bool IsEmpty => Uri == null;
		public override string ToString() => "Uri: " + Uri;
	}

	public sealed class StreamImageSource : ImageSource
	{
		public Func<CancellationToken, Task<Stream>> Stream { get; set; }
		public override bool IsEmpty => Stream == null;
	}
}
