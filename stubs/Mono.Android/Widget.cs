// Stand-in for Android.Widget and Android.Text: widgets hold their text, images, items and listeners; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Text
{
	public enum InputTypes { ClassText = 1, TextFlagCapSentences = 16384, TextFlagNoSuggestions = 524288, TextVariationPassword = 128, ClassNumber = 2, TextFlagMultiLine = 131072, TextVariationEmailAddress = 32, TextVariationVisiblePassword = 144, TextFlagAutoCorrect = 32768, TextFlagCapWords = 8192, TextVariationWebEditText = 160 }
	[Flags] public enum SpanTypes { ExclusiveExclusive = 33, InclusiveExclusive = 17, ExclusiveInclusive = 34, InclusiveInclusive = 18 }

	public interface ISpanned : Java.Lang.ICharSequence { }
	public interface ISpannable : ISpanned { }
	public interface IEditable : ISpannable { }
	public interface INoCopySpan : IJavaObject { }
	public interface ISpanWatcher : INoCopySpan { }
	public interface IInputFilter : IJavaObject { }

	public interface ITextWatcher : INoCopySpan
	{
		void AfterTextChanged (IEditable s);
		void BeforeTextChanged (Java.Lang.ICharSequence s, int start, int count, int after);
		void OnTextChanged (Java.Lang.ICharSequence s, int start, int before, int count);
	}

	// Text that can be edited (the text of a TextView).
	public class SpannableStringBuilder : Java.Lang.Object, IEditable
	{
		/// <summary>
		/// Holds only characters: no spans are kept, unlike Android's SpannableStringBuilder, which
		/// stores spans alongside the text.
		/// </summary>
		readonly System.Text.StringBuilder text;
		public SpannableStringBuilder () { text = new System.Text.StringBuilder (); }
		public SpannableStringBuilder (string s) { text = new System.Text.StringBuilder (s ?? ""); }
		public int Length () => text.Length;
		public char CharAt (int index) => text [index];
		public Java.Lang.ICharSequence SubSequenceFormatted (int start, int end) => new Java.Lang.String (text.ToString (start, end - start));
		public override string ToString () => text.ToString ();
		public IEnumerator<char> GetEnumerator () => text.ToString ().GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	public class SpannableString : SpannableStringBuilder
	{
		public SpannableString (string s) : base (s) { }
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs (IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs (IEditable editable) { Editable = editable; }
		public IEditable Editable { get; }
	}



}

namespace Android.Text.Style
{
	public abstract class CharacterStyle : Java.Lang.Object
	{
		protected CharacterStyle () { }
		protected CharacterStyle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public abstract class MetricAffectingSpan : CharacterStyle
	{
		protected MetricAffectingSpan () { }
		protected MetricAffectingSpan (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public abstract class ReplacementSpan : MetricAffectingSpan
	{
		protected ReplacementSpan () { }
		protected ReplacementSpan (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public abstract int GetSize (Paint paint, Java.Lang.ICharSequence text, int start, int end, Paint.FontMetricsInt fm);
		public abstract void Draw (Canvas canvas, Java.Lang.ICharSequence text, int start, int end, float x, int top, int y, int bottom, Paint paint);
	}

	public class TextAppearanceSpan : MetricAffectingSpan
	{
		public TextAppearanceSpan (Context context, int appearance) { }
		protected TextAppearanceSpan (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

namespace Android.Graphics
{
	public partial class Paint
	{
		public class FontMetricsInt : Java.Lang.Object
		{
			public int Top { get; set; }
			public int Bottom { get; set; }
		}
	}
}

namespace Android.Widget
{
	public enum TranscriptMode { Disabled = 0, Normal = 1, AlwaysScroll = 2 }
	public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }
	public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, StartOf = 16, EndOf = 17, AlignStart = 18, AlignEnd = 19, AlignParentStart = 20, AlignParentEnd = 21 }
	public enum Orientation { Horizontal = 0, Vertical = 1 }
	public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

	public class TextView : View
	{
		readonly SpannableStringBuilderHolder text = new SpannableStringBuilderHolder ();
		readonly List<ITextWatcher> watchers = new List<ITextWatcher> ();

		public TextView (Context context) : base (context) { }
		public TextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public TextView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs) { }
		protected TextView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		internal override void ApplyAttributes (IAttributeSet attrs)
		{
			base.ApplyAttributes (attrs);
			var t = attrs?.GetAttributeValue ("text");
			if (t != null) text.Value = t;
			Hint = attrs?.GetAttributeValue ("hint");
		}

		public virtual string Text { get => text.Value; set => SetText (value); }
		public string Hint { get; set; }
		public float TextSize { get; set; } = 14;
		public Typeface Typeface { get; set; }
		public GravityFlags Gravity { get; set; }
		public Color CurrentTextColor { get; private set; } = Color.Black;
		public int CurrentHintTextColor { get; private set; }
		public InputTypes InputType { get; set; }
		public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
		public string PrivateImeOptions { get; set; }
		public int MaxLines { get; set; } = int.MaxValue;
		public int MinLines { get; set; }
		/// <summary>
		/// Counts newline-separated pieces, so "a\nb" gives 2 however narrow the view is; Android
		/// counts laid-out lines after wrapping and gives 0 before layout.
		/// </summary>
		public int LineCount => string.IsNullOrEmpty (text.Value) ? 0 : text.Value.Split ('\n').Length;
		public bool HorizontallyScrolling { get; set; }
		public int SelectionStart { get; private set; }
		public int SelectionEnd { get; private set; }
		public Android.Views.ActionMode.ICallback CustomSelectionActionModeCallback { get; set; }
		public Android.Views.ActionMode.ICallback CustomInsertionActionModeCallback { get; set; }
		/// <summary>
		/// Always an empty array in this stub.
		/// </summary>
		public IInputFilter [] GetFilters () => new IInputFilter [0];
		public Paint Paint { get; } = new Paint ();

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		public void SetText (string value) => SetText (value, BufferType.Normal);
		/// <summary>
		/// Turns the sequence into a plain string, so any spans are dropped and the buffer type is
		/// ignored; Android keeps spans for the Spannable and Editable buffer types.
		/// </summary>
		public void SetText (Java.Lang.ICharSequence value, BufferType type) => SetText (value?.ToString (), type);
		public void SetText (int resid) => SetText (Resources.GetString (resid));
		public void SetHint (int resid) => Hint = Resources.GetString (resid);
		public void SetHint (string hint) => Hint = hint;
		// Typing: the text changes and the watchers hear of it, as on a device.
		public void SetText (string value, BufferType type)
		{
			var old = text.Value ?? "";
			value ??= "";
			var before = new Java.Lang.String (old);
			foreach (var w in watchers.ToList ()) w.BeforeTextChanged (before, 0, old.Length, value.Length);
			BeforeTextChanged?.Invoke (this, new TextChangedEventArgs (old, 0, old.Length, value.Length));
			text.Value = value;
			SelectionStart = SelectionEnd = value.Length;
			var now = new Java.Lang.String (value);
			OnTextChanged (now, 0, old.Length, value.Length);
			foreach (var w in watchers.ToList ()) w.OnTextChanged (now, 0, old.Length, value.Length);
			TextChanged?.Invoke (this, new TextChangedEventArgs (value, 0, old.Length, value.Length));
			var editable = new SpannableStringBuilder (value);
			foreach (var w in watchers.ToList ()) w.AfterTextChanged (editable);
			AfterTextChanged?.Invoke (this, new AfterTextChangedEventArgs (editable));
		}

		protected virtual void OnTextChanged (Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter) { }
		public void AddTextChangedListener (ITextWatcher watcher) => watchers.Add (watcher);
		public void Append (string value) => SetText ((text.Value ?? "") + value);
		public void SetTextColor (Color color) => CurrentTextColor = color;
		/// <summary>
		/// Only the default color is kept, so colors for pressed or other states are lost; Android
		/// keeps the whole list.
		/// </summary>
		public void SetTextColor (Android.Content.Res.ColorStateList colors) => CurrentTextColor = new Color (colors.DefaultColor);
		public void SetHintTextColor (Color color) => CurrentHintTextColor = color;
		public void SetHintTextColor (Android.Content.Res.ColorStateList colors) => CurrentHintTextColor = colors.DefaultColor;
		/// <summary>
		/// Ignored in this stub.
		/// </summary>
		public void SetLinkTextColor (Color color) { }
		/// <summary>
		/// The unit is ignored, so a size of 20 in sp reads back as 20; Android converts the size
		/// to pixels before TextSize returns it.
		/// </summary>
		public void SetTextSize (ComplexUnitType unit, float size) => TextSize = size;
		public void SetTypeface (Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create (tf, style);
		public void SetTypeface (Typeface tf) => Typeface = tf;
		public void SetSingleLine (bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
		public void SetSingleLine () => MaxLines = 1;
		/// <summary>
		/// Compound drawables, in this overload and the next, and the shadow layer below are
		/// ignored.
		/// </summary>
		public void SetCompoundDrawablesWithIntrinsicBounds (int left, int top, int right, int bottom) { }
		public void SetCompoundDrawablesWithIntrinsicBounds (Drawable left, Drawable top, Drawable right, Drawable bottom) { }
		public void SetShadowLayer (float radius, float dx, float dy, Color color) { }
		public void SetSelection (int index) { SelectionStart = SelectionEnd = index; }
		public void SetSelection (int start, int stop) { SelectionStart = start; SelectionEnd = stop; }

		// The keyboard's action key (Done, Next…).
		public virtual bool OnEditorAction (Android.Views.InputMethods.ImeAction actionCode)
		{
			var e = new EditorActionEventArgs (false, actionCode, null);
			EditorAction?.Invoke (this, e);
			return e.Handled;
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs (bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public Android.Views.InputMethods.ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}

		public interface IOnEditorActionListener : IJavaObject
		{
			bool OnEditorAction (TextView v, Android.Views.InputMethods.ImeAction actionId, KeyEvent e);
		}

		public sealed class BufferType : Java.Lang.Object
		{
			BufferType () { }
			public static readonly BufferType Normal = new BufferType ();
			public static readonly BufferType Spannable = new BufferType ();
			public static readonly BufferType Editable = new BufferType ();
		}

		sealed class SpannableStringBuilderHolder { public string Value = ""; }
	}

	public class EditText : TextView
	{
		public EditText (Context context) : base (context) { Focusable = true; }
		public EditText (Context context, IAttributeSet attrs) : base (context, attrs) { Focusable = true; }
		public EditText (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs) { Focusable = true; }
		protected EditText (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		// The keyboard's delete key takes the character before the cursor.
		public override bool OnKeyDown (Keycode keyCode, KeyEvent e)
		{
			var at = SelectionStart;
			if (keyCode != Keycode.Del || at == 0)
				return base.OnKeyDown (keyCode, e);
			// Removes the one character before SelectionStart even when a range is selected, where
			// Android deletes the range. Because this goes through Text, watchers see a whole-text
			// replacement starting at 0, not a one-character change. Example: "abc" with the
			// cursor at 2 becomes "ac" with the cursor at 1.
			Text = Text.Remove (at - 1, 1);
			SetSelection (Math.Min (at - 1, Text.Length));
			return true;
		}
	}

	public class AutoCompleteTextView : EditText
	{
		public AutoCompleteTextView (Context context) : base (context) { }
		public AutoCompleteTextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AutoCompleteTextView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public int Threshold { get; set; } = 2;
		public IListAdapter Adapter { get; private set; }
		/// <summary>
		/// Only stores the adapter: no filtering runs and no dropdown is shown.
		/// </summary>
		public void SetAdapter<T> (T adapter) where T : IListAdapter, IFilterable => Adapter = adapter;
		/// <summary>
		/// Does nothing in this stub.
		/// </summary>
		public virtual void PerformCompletion () { }
	}

	public class MultiAutoCompleteTextView : AutoCompleteTextView
	{
		public MultiAutoCompleteTextView (Context context) : base (context) { }
		public MultiAutoCompleteTextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected MultiAutoCompleteTextView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public interface ITokenizer : IJavaObject
		{
			int FindTokenEnd (Java.Lang.ICharSequence text, int cursor);
			int FindTokenStart (Java.Lang.ICharSequence text, int cursor);
			Java.Lang.ICharSequence TerminateTokenFormatted (Java.Lang.ICharSequence text);
		}
	}

	public class Button : TextView
	{
		public Button (Context context) : base (context) { Clickable = true; }
		public Button (Context context, IAttributeSet attrs) : base (context, attrs) { Clickable = true; }
	}

	public class ImageView : View
	{
		public ImageView (Context context) : base (context) { }
		public ImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ImageView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		protected ImageView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Drawable Drawable { get; private set; }
		public int ImageResource { get; private set; }
		public bool AdjustViewBounds { get; set; }
		/// <summary>
		/// Ignored in this stub.
		/// </summary>
		public void SetScaleType (ScaleType scaleType) { }
		public virtual void SetImageResource (int resId)
		{
			ImageResource = resId;
			try {
				Drawable = resId == 0 ? null : Resources.GetDrawable (resId);
			} catch (Android.Content.Res.Resources.NotFoundException) {
				// Android's ImageView logs a missing resource and shows no drawable.
				Log.Warn ("ImageView", "Unable to find resource: " + resId);
				ImageResource = 0;
				Drawable = null;
			}
		}
		public virtual void SetImageDrawable (Drawable drawable) { Drawable = drawable; ImageResource = drawable?.ResourceId ?? 0; }
		public virtual void SetImageBitmap (Bitmap bm) => SetImageDrawable (bm == null ? null : new BitmapDrawable (bm));
		/// <summary>
		/// Color filters are ignored here and in the next two methods.
		/// </summary>
		public void SetColorFilter (Color color) { }
		public void SetColorFilter (Color color, PorterDuff.Mode mode) { }
		public void ClearColorFilter () { }
		public void SetAdjustViewBounds (bool adjust) => AdjustViewBounds = adjust;

		public sealed class ScaleType : Java.Lang.Object
		{
			readonly string name;
			ScaleType (string name) { this.name = name; }
			public override string ToString () => name;
			public static readonly ScaleType Center = new ScaleType ("CENTER");
			public static readonly ScaleType FitCenter = new ScaleType ("FIT_CENTER");
			public static readonly ScaleType FitXy = new ScaleType ("FIT_XY");
			public static readonly ScaleType Matrix = new ScaleType ("MATRIX");
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton (Context context) : base (context) { Clickable = true; }
		public ImageButton (Context context, IAttributeSet attrs) : base (context, attrs) { Clickable = true; }
	}

	public class ProgressBar : View
	{
		public ProgressBar (Context context) : base (context) { }
		public ProgressBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ProgressBar (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		public int Max { get; set; } = 100;
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
		public FrameLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public FrameLayout (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		protected FrameLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs) => new LayoutParams (Context, attrs);
		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (int width, int height, GravityFlags gravity) : base (width, height) { Gravity = gravity; }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
			public LayoutParams (Context c, IAttributeSet attrs) : base (c, attrs) { }
			public GravityFlags Gravity { get; set; }
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) { }
		public LinearLayout (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Orientation = attrs?.GetAttributeValue ("orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
		}
		public LinearLayout (Context context, IAttributeSet attrs, int defStyle) : this (context, attrs) { }
		protected LinearLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public Orientation Orientation { get; set; }
		public GravityFlags Gravity { get; set; }
		public void SetGravity (GravityFlags gravity) => Gravity = gravity;
		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs) => new LayoutParams (Context, attrs);

		protected override void OnLayout (bool changed, int l, int t, int r, int b)
		{
			// Stacks visible children by measured size, padding and margins only; gravity and
			// weight are not applied, unlike Android. Example: a vertical layout with PaddingTop 4
			// and two children of height 10, each with TopMargin 2, puts their tops at 6 and 18.
			int pos = Orientation == Orientation.Vertical ? PaddingTop : PaddingLeft;
			for (int i = 0; i < ChildCount; i++) {
				var c = GetChildAt (i);
				if (c.Visibility == ViewStates.Gone) continue;
				var m = c.LayoutParameters as MarginLayoutParams;
				if (Orientation == Orientation.Vertical) {
					pos += m?.TopMargin ?? 0;
					int x = PaddingLeft + (m?.LeftMargin ?? 0);
					c.Layout (x, pos, x + c.MeasuredWidth, pos + c.MeasuredHeight);
					pos += c.MeasuredHeight + (m?.BottomMargin ?? 0);
				} else {
					pos += m?.LeftMargin ?? 0;
					int y = PaddingTop + (m?.TopMargin ?? 0);
					c.Layout (pos, y, pos + c.MeasuredWidth, y + c.MeasuredHeight);
					pos += c.MeasuredWidth + (m?.RightMargin ?? 0);
				}
			}
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (int width, int height, float weight) : base (width, height) { Weight = weight; }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
			public LayoutParams (Context c, IAttributeSet attrs) : base (c, attrs) { }
			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout (Context context) : base (context) { }
		public RelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RelativeLayout (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		public RelativeLayout (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs) { }
		protected RelativeLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public GravityFlags Gravity { get; set; }
		public void SetGravity (GravityFlags gravity) => Gravity = gravity;
		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs) => new LayoutParams (Context, attrs);

		public new class LayoutParams : MarginLayoutParams
		{
			readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int> ();
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
			public LayoutParams (Context c, IAttributeSet attrs) : base (c, attrs) { }
			/// <summary>
			/// Rules are only recorded in this dictionary; nothing here reads them.
			/// </summary>
			public void AddRule (LayoutRules verb) => rules [verb] = -1;
			public void AddRule (LayoutRules verb, int anchor) => rules [verb] = anchor;
		}
	}

	[Obsolete]
	public class AbsoluteLayout : ViewGroup
	{
		public AbsoluteLayout (Context context) : base (context) { }
		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams (int width, int height, int x, int y) : base (width, height) { X = x; Y = y; }
			public int X { get; set; }
			public int Y { get; set; }
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView (Context context) : base (context) { }
		public ScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ScrollView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		protected ScrollView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public event EventHandler<View.ScrollChangeEventArgs> ScrollChange;
		/// <summary>
		/// Jumps at once, with no animation.
		/// </summary>
		public void SmoothScrollTo (int x, int y) => ScrollTo (x, y);
		public override void ScrollTo (int x, int y)
		{
			int ox = ScrollX, oy = ScrollY;
			base.ScrollTo (x, y);
			// Notifies even when the position is unchanged, and reports the requested x and y;
			// Android's scrollTo notifies only when the position changes.
			OnScrollChanged (x, y, ox, oy);
			ScrollChange?.Invoke (this, new View.ScrollChangeEventArgs (this, x, y, ox, oy));
		}
		protected virtual void OnScrollChanged (int l, int t, int oldl, int oldt) { }
	}

	public class HorizontalScrollView : ScrollView
	{
		public HorizontalScrollView (Context context) : base (context) { }
		public HorizontalScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}


	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem (int position);
		long GetItemId (int position);
		View GetView (int position, View convertView, ViewGroup parent);
		int GetItemViewType (int position);
		int ViewTypeCount { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
	}

	public interface IListAdapter : IAdapter
	{
		bool AreAllItemsEnabled ();
		bool IsEnabled (int position);
	}

	public interface IFilterable : IJavaObject
	{
		Filter Filter { get; }
	}

	public interface ISpinnerAdapter : IAdapter { }

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<AdapterView> observers = new List<AdapterView> ();
		protected BaseAdapter () { }
		protected BaseAdapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem (int position);
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		public virtual int GetItemViewType (int position) => 0;
		public virtual int ViewTypeCount => 1;
		public virtual bool HasStableIds => false;
		public virtual bool IsEmpty => Count == 0;
		public virtual bool AreAllItemsEnabled () => true;
		public virtual bool IsEnabled (int position) => true;
		internal void Observe (AdapterView view) { if (!observers.Contains (view)) observers.Add (view); }
		internal void Unobserve (AdapterView view) => observers.Remove (view);
		/// <summary>
		/// Rebuilds every observing list at once, on the calling thread; Android only marks the
		/// data as changed and lays the list out later.
		/// </summary>
		public virtual void NotifyDataSetChanged () { foreach (var v in observers.ToList ()) v.Refill (); }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		protected BaseAdapter () { }
		public abstract T this [int position] { get; }
		public override Java.Lang.Object GetItem (int position) => this [position] as Java.Lang.Object;
	}

	public class ArrayAdapter : BaseAdapter, IFilterable
	{
		protected readonly List<object> items = new List<object> ();
		public ArrayAdapter (Context context, int resource) { Context = context; }
		public ArrayAdapter (Context context, int resource, IList objects) : this (context, resource) { foreach (var o in objects) items.Add (o); }
		protected ArrayAdapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public Context Context { get; }
		public override int Count => items.Count;
		public override Java.Lang.Object GetItem (int position) => items [position] as Java.Lang.Object;
		public override long GetItemId (int position) => position;
		/// <summary>
		/// Always builds a new TextView from the item's ToString and ignores the resource and
		/// convertView; Android inflates the layout resource.
		/// </summary>
		public override View GetView (int position, View convertView, ViewGroup parent) => new TextView (Context) { Text = items [position]?.ToString () };
		/// <summary>
		/// Returns null here; Android's ArrayAdapter returns a filter over its items.
		/// </summary>
		public virtual Filter Filter => null;
		public void Add (Java.Lang.Object item) { items.Add (item); NotifyDataSetChanged (); }
		public void Clear () { items.Clear (); NotifyDataSetChanged (); }
	}

	public abstract class Filter : Java.Lang.Object
	{
		protected Filter () { }
		protected Filter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		protected abstract FilterResults PerformFiltering (Java.Lang.ICharSequence constraint);
		protected abstract void PublishResults (Java.Lang.ICharSequence constraint, FilterResults results);
		public void InvokeFilter (string constraint)
		{
			var c = constraint == null ? null : new Java.Lang.String (constraint);
			// Filters and publishes at once, on the calling thread; Android filters on a worker
			// thread and publishes on the UI thread.
			PublishResults (c, PerformFiltering (c));
		}

		public class FilterResults : Java.Lang.Object
		{
			public FilterResults () { }
			protected FilterResults (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
			public int Count { get; set; }
			public Java.Lang.Object Values { get; set; }
		}
	}

	// A list view: it builds one view per item from its adapter (no recycling; nothing is off screen).
	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView (Context context) : base (context) { }
		protected AdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AdapterView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public int SelectedItemPosition { get; protected set; } = -1;
		/// <summary>
		/// Always 0, since every row is built.
		/// </summary>
		public int FirstVisiblePosition => 0;
		public int Count => (this as AbsListView)?.Adapter?.Count ?? 0;
		internal abstract void Refill ();

		public bool PerformItemClick (View view, int position, long id)
		{
			ItemClick?.Invoke (this, new ItemClickEventArgs (this, view, position, id));
			return ItemClick != null;
		}

		public bool PerformItemLongClick (View view, int position, long id)
		{
			var e = new ItemLongClickEventArgs (true, this, view, position, id);
			ItemLongClick?.Invoke (this, e);
			return ItemLongClick != null && e.Handled;
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
		}

		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs (bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
			public bool Handled { get; set; }
			public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
		}
	}

	public abstract class AbsListView : AdapterView
	{
		IListAdapter adapter;
		protected AbsListView (Context context) : base (context) { }
		protected AbsListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AbsListView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual IListAdapter Adapter {
			get => adapter;
			set {
				(adapter as BaseAdapter)?.Unobserve (this);
				adapter = value;
				(adapter as BaseAdapter)?.Observe (this);
				Refill ();
			}
		}

		public TranscriptMode TranscriptMode { get; set; }
		public bool StackFromBottom { get; set; }
		public ChoiceMode ChoiceMode { get; set; }
		public Drawable Selector { get; set; }
		public event EventHandler<ScrollEventArgs> Scroll;
		public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
		/// <summary>
		/// The resource id is ignored.
		/// </summary>
		public void SetSelector (int resId) { }
		public void SetSelector (Drawable d) => Selector = d;
		/// <summary>
		/// Only sets SelectedItemPosition; nothing scrolls.
		/// </summary>
		public void SmoothScrollToPosition (int position) => SetSelection (position);
		public virtual void SetSelection (int position) => SelectedItemPosition = position;
		/// <summary>
		/// Empty in this stub.
		/// </summary>
		public void ClearChoices () { }
		public void SetSelectionFromTop (int position, int y) => SetSelection (position);

		internal override void Refill ()
		{
			RemoveAllViews ();
			if (adapter == null) return;
			for (int i = 0; i < adapter.Count; i++) {
				var position = i;
				// convertView is always null, so no view is recycled.
				var v = adapter.GetView (i, null, this);
				if (v == null) continue;
				if (v.Parent is ViewGroup p) p.RemoveView (v);
				AddView (v);
			}
			// Reports every child as visible, once per refill; Android reports the on-screen rows
			// as the list scrolls.
			Scroll?.Invoke (this, new ScrollEventArgs (this, 0, ChildCount, adapter.Count));
		}

		// A tap on the row at this position.
		public bool TapItem (int position)
		{
			var v = GetChildAt (position);
			return PerformItemClick (v, position, adapter?.GetItemId (position) ?? position);
		}


		public class ScrollEventArgs : EventArgs
		{
			public ScrollEventArgs (AbsListView view, int first, int visible, int total) { View = view; FirstVisibleItem = first; VisibleItemCount = visible; TotalItemCount = total; }
			public AbsListView View { get; } public int FirstVisibleItem { get; } public int VisibleItemCount { get; } public int TotalItemCount { get; }
		}

		public class ScrollStateChangedEventArgs : EventArgs
		{
			public ScrollStateChangedEventArgs (AbsListView view, ScrollState state) { View = view; ScrollState = state; }
			public AbsListView View { get; } public ScrollState ScrollState { get; }
		}

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
		}
	}

	public class ListView : AbsListView
	{
		public ListView (Context context) : base (context) { }
		public ListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ListView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs) { }
		protected ListView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public Drawable Divider { get; set; }
		public int DividerHeight { get; set; }
	}
}

namespace Android.Text.Method
{
	public interface IMovementMethod : IJavaObject { }
	public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
	{
		public static IMovementMethod Instance { get; } = new LinkMovementMethod ();
	}
}
