// Stand-in for Android.Graphics and Android.Graphics.Drawables: bitmaps keep their size and pixels, canvases draw nowhere.
using System;
using System.IO;
using Android.Content;
using Android.Runtime;
using Android.Content.Res;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;
		public Color (int argb) { this.argb = argb; }
		public Color (byte r, byte g, byte b, byte a = 255) { argb = (a << 24) | (r << 16) | (g << 8) | b; }
		public Color (int r, int g, int b) : this ((byte) r, (byte) g, (byte) b) { }
		public Color (int r, int g, int b, int a) : this ((byte) r, (byte) g, (byte) b, (byte) a) { }
		public byte A => (byte) (argb >> 24);
		public byte R => (byte) (argb >> 16);
		public byte G => (byte) (argb >> 8);
		public byte B => (byte) argb;
		public int ToArgb () => argb;
		public static implicit operator int (Color c) => c.argb;
		/// <summary>
		/// Unlike Android, which throws for a name like "red" or for any length but "#RRGGBB" and
		/// "#AARRGGBB", this stub parses hex only, with or without '#', and gives any string of six
		/// digits or fewer full alpha, so "#FFF" becomes 0xFF000FFF.
		/// </summary>
		public static Color ParseColor (string s)
		{
			s = s.TrimStart ('#');
			var v = Convert.ToUInt32 (s, 16);
			return new Color ((int) (s.Length <= 6 ? 0xFF000000 | v : v));
		}
		public override string ToString () => "#" + ((uint) argb).ToString ("X8");
		public static Color Transparent => new Color (0);
		public static Color Black => new Color (unchecked((int) 0xFF000000));
		public static Color White => new Color (unchecked((int) 0xFFFFFFFF));
		public static Color Red => new Color (unchecked((int) 0xFFFF0000));
		public static Color Green => new Color (unchecked((int) 0xFF008000));
		public static Color Blue => new Color (unchecked((int) 0xFF0000FF));
		public static Color Gray => new Color (unchecked((int) 0xFF808080));
		public static Color DarkGray => new Color (unchecked((int) 0xFFA9A9A9));
		public static Color LightBlue => new Color (unchecked((int) 0xFFADD8E6));
		public static Color Orange => new Color (unchecked((int) 0xFFFFA500));
		public static Color Yellow => new Color (unchecked((int) 0xFFFFFF00));
	}

	public enum Format { Rgb565 = 4, Rgba8888 = 1, Opaque = -1, Transparent = -2, Translucent = -3 }
	public enum ImageFormatType { Jpeg = 256, Nv21 = 17, Yv12 = 842094169 }
	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

	public class Point : Java.Lang.Object
	{
		public Point () { }
		public Point (int x, int y) { X = x; Y = y; }
		public int X { get; set; }
		public int Y { get; set; }
	}

	public class PointF : Java.Lang.Object
	{
		public PointF () { }
		public PointF (float x, float y) { X = x; Y = y; }
		public float X { get; set; }
		public float Y { get; set; }
	}

	public class Rect : Java.Lang.Object
	{
		public Rect () { }
		public Rect (int left, int top, int right, int bottom) { Set (left, top, right, bottom); }
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width () => Right - Left;
		public int Height () => Bottom - Top;
		public int CenterX () => (Left + Right) / 2;
		public int CenterY () => (Top + Bottom) / 2;
		public void Set (int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public bool Contains (int x, int y) => Left <= x && x < Right && Top <= y && y < Bottom;
	}

	public class RectF : Java.Lang.Object
	{
		public RectF () { }
		public RectF (float left, float top, float right, float bottom) { Set (left, top, right, bottom); }
		public RectF (Rect r) : this (r.Left, r.Top, r.Right, r.Bottom) { }
		public float Left { get; set; }
		public float Top { get; set; }
		public float Right { get; set; }
		public float Bottom { get; set; }
		public float Width () => Right - Left;
		public float Height () => Bottom - Top;
		public float CenterX () => (Left + Right) / 2;
		public float CenterY () => (Top + Bottom) / 2;
		public void Set (float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public void Round (Rect dst) => dst.Set ((int) Math.Round (Left), (int) Math.Round (Top), (int) Math.Round (Right), (int) Math.Round (Bottom));
	}

	// An affine 3x3 matrix (scale, rotate, translate), applied for real to rects and points.
	public class Matrix : Java.Lang.Object
	{
		double a = 1, b, c, d = 1, tx, ty; // x' = a x + c y + tx; y' = b x + d y + ty
		public void Reset () { a = d = 1; b = c = tx = ty = 0; }
		void Pre (double na, double nb, double nc, double nd, double ntx, double nty)
		{
			// this = this * n
			var ra = a * na + c * nb; var rb = b * na + d * nb;
			var rc = a * nc + c * nd; var rd = b * nc + d * nd;
			var rtx = a * ntx + c * nty + tx; var rty = b * ntx + d * nty + ty;
			a = ra; b = rb; c = rc; d = rd; tx = rtx; ty = rty;
		}
		void Post (double na, double nb, double nc, double nd, double ntx, double nty)
		{
			var ra = na * a + nc * b; var rb = nb * a + nd * b;
			var rc = na * c + nc * d; var rd = nb * c + nd * d;
			var rtx = na * tx + nc * ty + ntx; var rty = nb * tx + nd * ty + nty;
			a = ra; b = rb; c = rc; d = rd; tx = rtx; ty = rty;
		}
		static (double, double, double, double, double, double) Rot (float deg, float px, float py)
		{
			var r = deg * Math.PI / 180; double cos = Math.Cos (r), sin = Math.Sin (r);
			return (cos, sin, -sin, cos, px - cos * px + sin * py, py - sin * px - cos * py);
		}
		public bool PreRotate (float degrees) { var m = Rot (degrees, 0, 0); Pre (m.Item1, m.Item2, m.Item3, m.Item4, m.Item5, m.Item6); return true; }
		public bool PreRotate (float degrees, float px, float py) { var m = Rot (degrees, px, py); Pre (m.Item1, m.Item2, m.Item3, m.Item4, m.Item5, m.Item6); return true; }
		public bool PostRotate (float degrees) { var m = Rot (degrees, 0, 0); Post (m.Item1, m.Item2, m.Item3, m.Item4, m.Item5, m.Item6); return true; }
		public bool PostRotate (float degrees, float px, float py) { var m = Rot (degrees, px, py); Post (m.Item1, m.Item2, m.Item3, m.Item4, m.Item5, m.Item6); return true; }
		public bool PreScale (float sx, float sy) { Pre (sx, 0, 0, sy, 0, 0); return true; }
		public bool PostScale (float sx, float sy) { Post (sx, 0, 0, sy, 0, 0); return true; }
		public bool PostScale (float sx, float sy, float px, float py) { Post (sx, 0, 0, sy, px - sx * px, py - sy * py); return true; }
		public bool PostTranslate (float dx, float dy) { Post (1, 0, 0, 1, dx, dy); return true; }
		public bool Invert (Matrix inverse)
		{
			var det = a * d - b * c;
			if (det == 0)
				return false;
			inverse.a = d / det; inverse.b = -b / det; inverse.c = -c / det; inverse.d = a / det;
			inverse.tx = (c * ty - d * tx) / det; inverse.ty = (b * tx - a * ty) / det;
			return true;
		}
		public void MapPoints (float [] pts)
		{
			for (int i = 0; i + 1 < pts.Length; i += 2) {
				double x = pts [i], y = pts [i + 1];
				pts [i] = (float) (a * x + c * y + tx); pts [i + 1] = (float) (b * x + d * y + ty);
			}
		}
		/// <summary>
		/// Always returns true here, whereas Android returns false when the matrix does not keep
		/// rectangles rectangular, as a 45-degree rotation does; the bounding box of the four
		/// mapped corners is stored either way.
		/// </summary>
		public bool MapRect (RectF rect)
		{
			var p = new [] { rect.Left, rect.Top, rect.Right, rect.Top, rect.Left, rect.Bottom, rect.Right, rect.Bottom };
			MapPoints (p);
			rect.Set (Math.Min (Math.Min (p [0], p [2]), Math.Min (p [4], p [6])), Math.Min (Math.Min (p [1], p [3]), Math.Min (p [5], p [7])),
				Math.Max (Math.Max (p [0], p [2]), Math.Max (p [4], p [6])), Math.Max (Math.Max (p [1], p [3]), Math.Max (p [5], p [7])));
			return true;
		}
	}

	/// <summary>
	/// Every method here ignores its arguments and keeps no outline, unlike Android's Path, which
	/// records the contours it is given.
	/// </summary>
	public class Path : Java.Lang.Object
	{
		public void MoveTo (float x, float y) { }
		public void LineTo (float x, float y) { }
		public void Close () { }
		public void Reset () { }
	}

	public class Typeface : Java.Lang.Object
	{
		Typeface (string family, TypefaceStyle style) { Family = family; Style = style; }
		public string Family { get; }
		public TypefaceStyle Style { get; }
		public static readonly Typeface Default = new Typeface ("sans-serif", TypefaceStyle.Normal);
		public static Typeface Create (string familyName, TypefaceStyle style) => new Typeface (familyName, style);
		public static Typeface Create (Typeface family, TypefaceStyle style) => new Typeface (family?.Family ?? "sans-serif", style);
	}

	public partial class Paint : Java.Lang.Object
	{
		public Paint () { }
		public Paint (PaintFlags flags) { Flags = flags; }
		public PaintFlags Flags { get; set; }
		/// <summary>
		/// Defaults to the struct's zero value, fully transparent, whereas a new Android Paint
		/// draws in opaque black.
		/// </summary>
		public Color Color { get; set; }
		public float StrokeWidth { get; set; }
		public float TextSize { get; set; } = 12;
		public bool AntiAlias { get; set; }
		public Typeface Typeface { get; private set; }
		public Style CurrentStyle { get; private set; } = Style.Fill;
		public void SetStyle (Style style) => CurrentStyle = style;
		public void SetTypeface (Typeface typeface) => Typeface = typeface;
		public void SetShadowLayer (float radius, float dx, float dy, Color color) { }
		// A character is about half as wide as the text is high.
		public float MeasureText (string text) => (text?.Length ?? 0) * TextSize * 0.5f;

		public sealed class Style : Java.Lang.Object
		{
			Style () { }
			public static readonly Style Fill = new Style ();
			public static readonly Style Stroke = new Style ();
		}
	}

	[Flags] public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4 }

	public class Canvas : Java.Lang.Object
	{
		public Canvas () { }
		public Canvas (Bitmap bitmap) { Bitmap = bitmap; }
		Bitmap Bitmap { get; }
		public int Width => Bitmap?.Width ?? 0;
		public int Height => Bitmap?.Height ?? 0;
		public void DrawRect (Rect r, Paint p) { }
		public void DrawRect (RectF r, Paint p) { }
		public void DrawRect (float l, float t, float r, float b, Paint p) { }
		public void DrawCircle (float cx, float cy, float radius, Paint p) { }
		public void DrawPath (Path path, Paint p) { }
		public void DrawText (string text, float x, float y, Paint p) { }
		public void DrawBitmap (Bitmap bitmap, float left, float top, Paint p) { }
		public void DrawBitmap (Bitmap bitmap, Rect src, Rect dst, Paint p) { }
		public void DrawBitmap (Bitmap bitmap, Rect src, RectF dst, Paint p) { }
		public void DrawBitmap (Bitmap bitmap, Matrix m, Paint p) { }
		/// <summary>
		/// Returns 0 every time and keeps no stack, whereas Android returns the save count to hand
		/// to RestoreToCount.
		/// </summary>
		public int Save () => 0;
		public void Restore () { }
		public void Scale (float sx, float sy) { }
	}

	// A bitmap: its size, and its encoded bytes when it was decoded from some.
	public sealed class Bitmap : Java.Lang.Object
	{
		internal byte [] Encoded;
		Bitmap (int width, int height, Config config) { Width = width; Height = height; GetConfig = config; }
		public int Width { get; }
		public int Height { get; }
		public Config GetConfig { get; }
		public bool IsRecycled { get; private set; }
		public void Recycle () => IsRecycled = true;
		public static Bitmap CreateBitmap (int width, int height, Config config) => new Bitmap (width, height, config);
		public static Bitmap CreateBitmap (Bitmap source) => new Bitmap (source.Width, source.Height, source.GetConfig) { Encoded = source.Encoded };
		/// <summary>
		/// Ignores x and y and copies neither pixels nor encoded bytes, unlike Android, which
		/// copies that region of the source.
		/// </summary>
		public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height) => new Bitmap (width, height, source.GetConfig);
		/// <summary>
		/// Only the size is derived, from the matrix's bounding box of the requested width and
		/// height, while x, y and filter are ignored and no pixels or encoded bytes reach the new
		/// bitmap, unlike Android, which draws the transformed region into it.
		/// </summary>
		public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			var r = new RectF (0, 0, width, height);
			m?.MapRect (r);
			return new Bitmap ((int) Math.Round (r.Width ()), (int) Math.Round (r.Height ()), source.GetConfig);
		}
		/// <summary>
		/// Ignores format and quality and writes either the bytes the bitmap was decoded from or a
		/// blank PNG, even when Jpeg is asked for, whereas Android encodes the pixels in the
		/// requested format.
		/// </summary>
		public bool Compress (CompressFormat format, int quality, Stream stream)
		{
			var bytes = Encoded ?? BitmapFactory.EncodeBlank (Width, Height);
			stream.Write (bytes, 0, bytes.Length);
			return true;
		}

		public sealed class Config : Java.Lang.Object
		{
			Config () { }
			public static readonly Config Argb8888 = new Config ();
			public static readonly Config Rgb565 = new Config ();
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			CompressFormat () { }
			public static readonly CompressFormat Jpeg = new CompressFormat ();
			public static readonly CompressFormat Png = new CompressFormat ();
		}
	}

	// Decodes the size of PNG and JPEG images; the bytes are kept as the bitmap's content.
	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; } = 1;
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
			public string OutMimeType { get; set; }
		}

		public static Bitmap DecodeByteArray (byte [] data, int offset, int length) => DecodeByteArray (data, offset, length, null);
		public static Bitmap DecodeByteArray (byte [] data, int offset, int length, Options opts)
		{
			var bytes = new byte [length];
			Array.Copy (data, offset, bytes, 0, length);
			if (!Size (bytes, out var w, out var h, out var mime))
				return null;
			// The size is divided by the value exactly as given, so 3 turns 300 pixels into 100,
			// whereas Android rounds the sample size down to a power of two and would use 2 there.
			var sample = Math.Max (1, opts?.InSampleSize ?? 1);
			if (opts != null) { opts.OutWidth = w / sample; opts.OutHeight = h / sample; opts.OutMimeType = mime; }
			if (opts?.InJustDecodeBounds == true)
				return null;
			var b = Bitmap.CreateBitmap (w / sample, h / sample, Bitmap.Config.Argb8888);
			b.Encoded = bytes;
			return b;
		}

		public static Bitmap DecodeStream (Stream s) => DecodeStream (s, null, null);
		public static Bitmap DecodeStream (Stream s, Rect outPadding, Options opts)
		{
			var ms = new MemoryStream ();
			s.CopyTo (ms);
			return DecodeByteArray (ms.ToArray (), 0, (int) ms.Length, opts);
		}

		public static Bitmap DecodeFile (string pathName) => DecodeFile (pathName, null);
		public static Bitmap DecodeFile (string pathName, Options opts)
		{
			if (!File.Exists (pathName)) return null;
			var bytes = File.ReadAllBytes (pathName);
			return DecodeByteArray (bytes, 0, bytes.Length, opts);
		}

		public static Bitmap DecodeResource (Android.Content.Res.Resources res, int id) => DecodeResource (res, id, null);
		public static Bitmap DecodeResource (Android.Content.Res.Resources res, int id, Options opts)
		{
			using var s = res.OpenRawResourceOrDrawable (id);
			return s == null ? null : DecodeStream (s, null, opts);
		}

		/// <summary>
		/// Recognises only PNG and JPEG headers, so a GIF, WebP or BMP makes the decode methods
		/// return null where Android would decode it.
		/// </summary>
		static bool Size (byte [] b, out int w, out int h, out string mime)
		{
			w = h = 0; mime = null;
			if (b.Length >= 24 && b [0] == 0x89 && b [1] == (byte) 'P' && b [2] == (byte) 'N' && b [3] == (byte) 'G') {
				w = (b [16] << 24) | (b [17] << 16) | (b [18] << 8) | b [19];
				h = (b [20] << 24) | (b [21] << 16) | (b [22] << 8) | b [23];
				mime = "image/png";
				return true;
			}
			if (b.Length >= 4 && b [0] == 0xFF && b [1] == 0xD8) {
				for (int i = 2; i + 9 < b.Length;) {
					if (b [i] != 0xFF) { i++; continue; }
					var marker = b [i + 1];
					var len = (b [i + 2] << 8) | b [i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
						h = (b [i + 5] << 8) | b [i + 6];
						w = (b [i + 7] << 8) | b [i + 8];
						mime = "image/jpeg";
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		// A PNG of the given size, all transparent, for a bitmap that holds no decoded bytes.
		internal static byte [] EncodeBlank (int width, int height)
		{
			var ms = new MemoryStream ();
			void Chunk (string type, byte [] data)
			{
				var t = System.Text.Encoding.ASCII.GetBytes (type);
				WriteBE (ms, data.Length);
				ms.Write (t); ms.Write (data);
				var all = new byte [t.Length + data.Length]; t.CopyTo (all, 0); data.CopyTo (all, t.Length);
				WriteBE (ms, (int) Crc32 (all));
			}
			ms.Write (new byte [] { 0x89, (byte) 'P', (byte) 'N', (byte) 'G', 13, 10, 26, 10 });
			var ihdr = new MemoryStream ();
			WriteBE (ihdr, Math.Max (1, width)); WriteBE (ihdr, Math.Max (1, height));
			ihdr.Write (new byte [] { 8, 0, 0, 0, 0 }); // 8-bit greyscale
			Chunk ("IHDR", ihdr.ToArray ());
			var raw = new byte [(Math.Max (1, width) + 1) * Math.Max (1, height)];
			var z = new MemoryStream ();
			using (var zs = new System.IO.Compression.ZLibStream (z, System.IO.Compression.CompressionLevel.Fastest, true))
				zs.Write (raw);
			Chunk ("IDAT", z.ToArray ());
			Chunk ("IEND", new byte [0]);
			return ms.ToArray ();
		}

		static uint Crc32 (byte [] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (var b in data) {
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}

		static void WriteBE (Stream s, int v) { s.WriteByte ((byte) (v >> 24)); s.WriteByte ((byte) (v >> 16)); s.WriteByte ((byte) (v >> 8)); s.WriteByte ((byte) v); }
	}

	public class NinePatch : Java.Lang.Object
	{
	}
}

namespace Android.Content.Res
{
	public static class ResourcesExtensions
	{
		internal static Stream OpenRawResourceOrDrawable (this Resources res, int id) => LayoutLoader.OpenFile ("drawable", id) ?? LayoutLoader.OpenFile ("raw", id);
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		public Rect Bounds { get; set; } = new Rect ();
		public virtual int IntrinsicWidth => -1;
		public virtual int IntrinsicHeight => -1;
		public virtual int Alpha { get; set; } = 255;
		public int ResourceId { get; internal set; }
		public virtual Drawable Current => this;
		public virtual void Draw (Canvas canvas) { }
		public virtual void SetColorFilter (Color color, PorterDuff.Mode mode) { }
		public virtual void SetColorFilter (ColorFilter filter) { }
		public virtual void ClearColorFilter () { }
		public virtual bool GetPadding (Rect padding) { padding.Set (0, 0, 0, 0); return false; }
		public virtual int Opacity => -3;
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable () { }
		public ColorDrawable (Color color) { Color = color; }
		public Color Color { get; set; }
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable (Bitmap bitmap) { Bitmap = bitmap; }
		public BitmapDrawable (Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
		public override int IntrinsicWidth => Bitmap?.Width ?? -1;
		public override int IntrinsicHeight => Bitmap?.Height ?? -1;
	}

	public class StateListDrawable : Drawable
	{
		readonly System.Collections.Generic.List<(int [] states, Drawable drawable)> states = new System.Collections.Generic.List<(int [], Drawable)> ();
		public void AddState (int [] stateSet, Drawable drawable) => states.Add ((stateSet, drawable));
		// Nothing is pressed on this device: the drawable shown is the one for no particular state.
		public override Drawable Current {
			get {
				foreach (var s in states)
					if (s.states.Length == 0) return s.drawable;
				return this;
			}
		}
	}

	public class InsetDrawable : Drawable
	{
		/// <summary>
		/// The inset values are dropped, so GetPadding reports zero, unlike Android, where an
		/// InsetDrawable's insets add to its padding.
		/// </summary>
		public InsetDrawable (Drawable drawable, int inset) { Drawable = drawable; }
		public InsetDrawable (Drawable drawable, int insetLeft, int insetTop, int insetRight, int insetBottom) { Drawable = drawable; }
		public Drawable Drawable { get; }
	}

	public class LayerDrawable : Drawable
	{
		public LayerDrawable (Drawable [] layers) { Layers = layers; }
		public Drawable [] Layers { get; }
		public Drawable GetDrawable (int index) => Layers [index];
	}

	public class NinePatchDrawable : Drawable
	{
		/// <summary>
		/// The chunk and padding are ignored, so GetPadding reports zero, unlike Android, which
		/// takes the padding from the nine-patch data.
		/// </summary>
		public NinePatchDrawable (Android.Content.Res.Resources res, Bitmap bitmap, byte [] chunk, Rect padding, string srcName) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
	}

	public class GradientDrawable : Drawable
	{
		public void SetColor (int argb) { }
	}

	public class AnimationDrawable : Drawable
	{
		readonly System.Collections.Generic.List<(Drawable frame, int duration)> frames = new System.Collections.Generic.List<(Drawable, int)> ();
		public bool OneShot { get; set; }
		public bool IsRunning { get; private set; }
		public void AddFrame (Drawable frame, int duration) => frames.Add ((frame, duration));
		/// <summary>
		/// Only flips the flag; no frame is ever advanced, unlike Android, which steps through the
		/// added frames for their durations.
		/// </summary>
		public void Start () => IsRunning = true;
		public void Stop () => IsRunning = false;
	}

	public class ShapeDrawable : Drawable
	{
		public ShapeDrawable () { }
		public ShapeDrawable (Shapes.Shape shape) { Shape = shape; }
		public Shapes.Shape Shape { get; set; }
		public Paint Paint { get; } = new Paint ();
		public int IntrinsicHeightValue { get; set; }
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	public abstract class Shape : Java.Lang.Object { }
	public class RectShape : Shape { }
	public class RoundRectShape : Shape
	{
		public RoundRectShape (float [] outerRadii, RectF inset, float [] innerRadii) { }
	}
}

namespace Android.Graphics
{
	public class ColorFilter : Java.Lang.Object { }
	public class PorterDuffColorFilter : ColorFilter { public PorterDuffColorFilter (Color color, PorterDuff.Mode mode) { } }
	public static class PorterDuff
	{
		public sealed class Mode : Java.Lang.Object
		{
			Mode () { }
			public static readonly Mode SrcIn = new Mode ();
			public static readonly Mode SrcAtop = new Mode ();
			public static readonly Mode Multiply = new Mode ();
			public static readonly Mode Clear = new Mode ();
		}
	}
}
