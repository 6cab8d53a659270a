// Stand-in for Android.Views: views hold their values and children and lay out by their LayoutParams; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	/// <summary>
	/// Input reaches a view only through DispatchTouchEvent, DispatchKeyEvent and the Perform
	/// calls, and sizes change only when a caller runs Measure and then Layout. A ViewGroup keeps
	/// its children in a list, searches it depth-first for id, tag and focus, and hit-tests touches
	/// from the last-added child back.
	/// </summary>
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	[Flags] public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterHorizontal = 1, CenterVertical = 16, Center = 17, Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119, ClipHorizontal = 8, ClipVertical = 128 }
	public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
	public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }
	public enum Keycode { Back = 4, Enter = 66, Del = 67, VolumeUp = 24, VolumeDown = 25, Menu = 82 }
	public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
	[Flags] public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192, ShowWhenLocked = 524288, TurnScreenOn = 2097152, DismissKeyguard = 4194304, LayoutNoLimits = 512, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = -2147483648 }
	[Flags] public enum SoftInput { AdjustResize = 16, AdjustPan = 32, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5 }
	public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }
	public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }
	public enum ImportantForAccessibility { Auto = 0, Yes = 1, No = 2 }

	public static class MeasureSpec
	{
		public static int MakeMeasureSpec (int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int) mode;
		public static int GetSize (int measureSpec) => measureSpec & 0x3FFFFFFF;
		public static MeasureSpecMode GetMode (int measureSpec) => (MeasureSpecMode) (measureSpec & unchecked((int) 0xC0000000));
	}

	public class View : Java.Lang.Object
	{
		static int next_generated_id = 0x00FFFFFF;
		Context context;
		ViewGroup.LayoutParams layout_params;
		ViewStates visibility;
		int measured_width, measured_height;

		public View (Context context) { this.context = context; }
		public View (Context context, IAttributeSet attrs) : this (context) { ApplyAttributes (attrs); }
		public View (Context context, IAttributeSet attrs, int defStyleAttr) : this (context, attrs) { }
		public View (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this (context, attrs) { }
		protected View (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		internal void AttachContext (Context c) => context ??= c;
		internal virtual void ApplyAttributes (IAttributeSet attrs)
		{
			if (attrs == null) return;
			var id = attrs.GetAttributeValue ("id");
			if (id != null) Id = Android.Content.Res.Resources.System.IdFromReference (id);
			var cd = attrs.GetAttributeValue ("contentDescription");
			if (cd != null) ContentDescription = cd;
			var shown = attrs.GetAttributeValue ("visibility");
			if (shown != null) Visibility = shown == "gone" ? ViewStates.Gone : shown == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
		}

		public Context Context => context;
		public virtual int Id { get; set; } = -1;
		public Java.Lang.Object Tag { get; set; }
		public IViewParent Parent { get; internal set; }
		public virtual ViewGroup.LayoutParams LayoutParameters { get => layout_params; set { layout_params = value; RequestLayout (); } }
		public virtual ViewStates Visibility { get => visibility; set => visibility = value; }
		public virtual bool Enabled { get; set; } = true;
		public virtual bool Clickable { get; set; }
		public virtual bool LongClickable { get; set; }
		public virtual bool Focusable { get; set; }
		public virtual bool Selected { get; set; }
		public bool IsFocused { get; private set; }
		public bool HasFocus => IsFocused;
		public virtual float Alpha { get; set; } = 1;
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;
		public float Rotation { get; set; }
		public float GetX () => Left + TranslationX;
		public float GetY () => Top + TranslationY;
		public void SetX (float x) => TranslationX = x - Left;
		public void SetY (float y) => TranslationY = y - Top;
		public string ContentDescription { get; set; }
		public virtual Drawable Background { get; set; }
		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Right { get; private set; }
		public int Bottom { get; private set; }
		public int Width => Right - Left;
		public int Height => Bottom - Top;
		public int MeasuredWidth => measured_width;
		public int MeasuredHeight => measured_height;
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		public int ScrollX { get; set; }
		public int ScrollY { get; set; }
		public int MinimumHeight { get; private set; }
		public int MinimumWidth { get; private set; }
		public bool VerticalScrollBarEnabled { get; set; } = true;
		public bool HorizontalScrollBarEnabled { get; set; } = true;
		public bool NestedScrollingEnabled { get; set; }
		public bool DrawingCacheEnabled { get; set; }
		public bool Focused => IsFocused;
		public virtual Android.Content.Res.Resources Resources => context?.Resources ?? Android.Content.Res.Resources.System;
		public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver ();
		public IBinder WindowToken => null;
		public Android.Views.LayoutDirection LayoutDirection { get; set; }
		public ImportantForAccessibility ImportantForAccessibility { get; set; }
		public TextAlignment TextAlignment { get; set; }
		public OverScrollMode OverScrollMode { get; set; }

		/// <summary>
		/// The first call returns 0x01000000 and the count climbs from there without wrapping,
		/// unlike Android, which hands out ids from 1 and keeps them below 0x01000000.
		/// </summary>
		public static int GenerateViewId () => System.Threading.Interlocked.Increment (ref next_generated_id);
		public static readonly int [] EmptyStateSet = new int [0];
		public static readonly int [] PressedEnabledStateSet = { 16842919, 16842910 };

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<LayoutChangeEventArgs> LayoutChange;
		public event EventHandler<KeyEventArgs> KeyPress;
		public event EventHandler ViewAttachedToWindow;
		public event EventHandler ViewDetachedFromWindow;

		IOnClickListener click_listener;
		IOnLongClickListener long_click_listener;
		IOnTouchListener touch_listener;
		public void SetOnLongClickListener (IOnLongClickListener l) { long_click_listener = l; LongClickable = true; }
		public void SetOnTouchListener (IOnTouchListener l) => touch_listener = l;
		public bool HasOnClickListeners => click_listener != null || Click != null;

		// A tap, as the device's touch screen gives it.
		public virtual bool PerformClick ()
		{
			// A disabled view returns false here without calling any listener, unlike Android,
			// whose performClick ignores the enabled state.
			if (!Enabled) return false;
			click_listener?.OnClick (this);
			Click?.Invoke (this, EventArgs.Empty);
			return click_listener != null || Click != null;
		}

		public virtual bool PerformLongClick ()
		{
			var handled = long_click_listener?.OnLongClick (this) ?? false;
			var e = new LongClickEventArgs (true);
			LongClick?.Invoke (this, e);
			return handled || (LongClick != null && e.Handled);
		}

		public virtual bool DispatchTouchEvent (MotionEvent e)
		{
			if (touch_listener != null && touch_listener.OnTouch (this, e)) return true;
			if (Touch != null) { var a = new TouchEventArgs (true, e); Touch (this, a); if (a.Handled) return true; }
			return OnTouchEvent (e);
		}

		public virtual bool OnTouchEvent (MotionEvent e)
		{
			// Only Up can click, with no check that Down landed on this view, and every other
			// action returns false even for a clickable view, unlike Android, where a clickable
			// view consumes the whole gesture.
			if (e.Action == MotionEventActions.Up && (Clickable || Click != null || click_listener != null))
				return PerformClick ();
			return false;
		}

		public virtual bool OnInterceptTouchEvent (MotionEvent ev) => false;
		public virtual bool OnKeyDown (Keycode keyCode, KeyEvent e) => false;
		public virtual bool DispatchKeyEvent (KeyEvent e)
		{
			if (KeyPress != null) { var a = new KeyEventArgs (true, e.KeyCode, e); KeyPress (this, a); if (a.Handled) return true; }
			return OnKeyDown (e.KeyCode, e);
		}

		public virtual bool RequestFocus ()
		{
			// Focusable is not checked, the result is always true and no other view loses focus,
			// unlike Android, which refuses non-focusable views and takes focus from the old
			// holder.
			if (!IsFocused) { IsFocused = true; OnFocusChanged (true, FocusSearchDirection.Forward, null); FocusChange?.Invoke (this, new FocusChangeEventArgs (true, true)); }
			return true;
		}

		public virtual void ClearFocus ()
		{
			if (IsFocused) { IsFocused = false; OnFocusChanged (false, 0, null); FocusChange?.Invoke (this, new FocusChangeEventArgs (true, false)); }
		}

		protected virtual void OnFocusChanged (bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect) { }
		public virtual View FindFocus () => IsFocused ? this : null;

		public void SetPadding (int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
		public virtual void SetBackgroundColor (Color color) => Background = new ColorDrawable (color);
		public void SetBackgroundResource (int resid) => Background = Resources.GetDrawable (resid);
		public virtual void SetBackgroundDrawable (Drawable d) => Background = d;

		public T FindViewById<T> (int id) where T : View => FindViewById (id) as T;
		public View FindViewById (int id) => FindViewTraversal (id);
		internal virtual View FindViewTraversal (int id) => Id == id ? this : null;
		internal virtual View FindViewWithTagTraversal (Java.Lang.Object tag) => Equals (Tag, tag) ? this : null;

		public void Measure (int widthMeasureSpec, int heightMeasureSpec) => OnMeasure (widthMeasureSpec, heightMeasureSpec);

		protected virtual void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
			=> SetMeasuredDimension (DefaultSize (widthMeasureSpec, LayoutParameters?.Width), DefaultSize (heightMeasureSpec, LayoutParameters?.Height));

		/// <summary>
		/// Android's default ignores LayoutParams here and gives the spec size for AtMost and the
		/// suggested minimum for Unspecified; this takes the requested size instead, so AtMost 300
		/// with 120 wanted gives 120, and Unspecified with WrapContent gives 0.
		/// </summary>
		static int DefaultSize (int spec, int? want)
		{
			var size = MeasureSpec.GetSize (spec);
			switch (MeasureSpec.GetMode (spec)) {
			case MeasureSpecMode.Exactly: return size;
			case MeasureSpecMode.AtMost: return want > 0 ? Math.Min (want.Value, size) : size;
			default: return want > 0 ? want.Value : 0;
			}
		}

		protected int SuggestedMinimumWidth => Math.Max (MinimumWidth, Background?.IntrinsicWidth ?? 0);
		protected int SuggestedMinimumHeight => Math.Max (MinimumHeight, Background?.IntrinsicHeight ?? 0);
		/// <summary>
		/// A new identity matrix every time, ignoring translation, scale and rotation, unlike
		/// Android.
		/// </summary>
		public Matrix Matrix => new Matrix ();

		public static int ResolveSize (int size, int measureSpec)
		{
			var specSize = MeasureSpec.GetSize (measureSpec);
			switch (MeasureSpec.GetMode (measureSpec)) {
			case MeasureSpecMode.AtMost: return Math.Min (size, specSize);
			case MeasureSpecMode.Exactly: return specSize;
			default: return size;
			}
		}

		protected void SetMeasuredDimension (int measuredWidth, int measuredHeight) { measured_width = measuredWidth; measured_height = measuredHeight; }

		public void Layout (int l, int t, int r, int b)
		{
			var changed = l != Left || t != Top || r != Right || b != Bottom;
			int ol = Left, ot = Top, or = Right, ob = Bottom;
			Left = l; Top = t; Right = r; Bottom = b;
			OnLayout (changed, l, t, r, b);
			if (changed) {
				// Called for a move with no size change too, and after OnLayout, whereas Android
				// calls onSizeChanged only when width or height changes, before onLayout.
				OnSizeChanged (r - l, b - t, or - ol, ob - ot);
				LayoutChange?.Invoke (this, new LayoutChangeEventArgs (l, t, r, b, ol, ot, or, ob));
			}
		}

		protected virtual void OnLayout (bool changed, int left, int top, int right, int bottom) { }
		protected virtual void OnSizeChanged (int w, int h, int oldw, int oldh) { }
		protected virtual void OnAttachedToWindow () => ViewAttachedToWindow?.Invoke (this, EventArgs.Empty);
		protected virtual void OnDetachedFromWindow () => ViewDetachedFromWindow?.Invoke (this, EventArgs.Empty);
		internal void Attached () => OnAttachedToWindow ();
		internal void Detached () => OnDetachedFromWindow ();
		protected virtual void OnDraw (Canvas canvas) { }
		public virtual void Draw (Canvas canvas) => OnDraw (canvas);
		protected virtual void DispatchDraw (Canvas canvas) { }
		public virtual void Invalidate () { }
		/// <summary>
		/// Nothing is scheduled, unlike Android; a new pass happens only when a caller runs Measure
		/// and Layout again.
		/// </summary>
		public virtual void RequestLayout () { }
		public void ForceLayout () { }
		public bool Post (Action action) => DeviceHostPost (action);
		public bool PostDelayed (Action action, long delayMillis) => new Handler ().PostDelayed (action, delayMillis);
		static bool DeviceHostPost (Action action) => new Handler ().Post (action);
		/// <summary>
		/// Gives the offset within the parent only, not screen coordinates summed over ancestors as
		/// in Android.
		/// </summary>
		public void GetLocationOnScreen (int [] location) { location [0] = Left; location [1] = Top; }
		public virtual void ScrollTo (int x, int y) { ScrollX = x; ScrollY = y; }
		public void ScrollBy (int x, int y) => ScrollTo (ScrollX + x, ScrollY + y);

		public interface IOnClickListener : IJavaObject { void OnClick (View v); }
		public interface IOnLongClickListener : IJavaObject { bool OnLongClick (View v); }
		public interface IOnTouchListener : IJavaObject { bool OnTouch (View v, MotionEvent e); }

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs (bool handled) { Handled = handled; }
			public bool Handled { get; set; }
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs (bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs (bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; }
			public bool Handled { get; set; }
			public bool HasFocus { get; }
		}

		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs (bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
			public bool Handled { get; set; }
			public Keycode KeyCode { get; }
			public KeyEvent Event { get; }
		}

		public class LayoutChangeEventArgs : EventArgs
		{
			public LayoutChangeEventArgs (int l, int t, int r, int b, int ol, int ot, int or, int ob) { Left = l; Top = t; Right = r; Bottom = b; OldLeft = ol; OldTop = ot; OldRight = or; OldBottom = ob; }
			public int Left { get; } public int Top { get; } public int Right { get; } public int Bottom { get; }
			public int OldLeft { get; } public int OldTop { get; } public int OldRight { get; } public int OldBottom { get; }
		}

		public class ScrollChangeEventArgs : EventArgs
		{
			public ScrollChangeEventArgs (View v, int x, int y, int ox, int oy) { V = v; ScrollX = x; ScrollY = y; OldScrollX = ox; OldScrollY = oy; }
			public View V { get; }
			public int ScrollX { get; } public int ScrollY { get; } public int OldScrollX { get; } public int OldScrollY { get; }
		}

		public class BaseSavedState : AbsSavedState
		{
			public BaseSavedState (IParcelable superState) { }
			protected BaseSavedState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		}
	}

	public abstract class AbsSavedState : Java.Lang.Object, IParcelable
	{
		protected AbsSavedState () { }
		protected AbsSavedState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public enum OverScrollMode { Always = 0, IfContentScrolls = 1, Never = 2 }

	public interface IViewParent : IJavaObject
	{
		IViewParent Parent { get; }
		void RequestDisallowInterceptTouchEvent (bool disallowIntercept);
	}

	public interface IViewManager : IJavaObject { }

	public class ViewTreeObserver : Java.Lang.Object
	{
		/// <summary>
		/// No code here raises these events, unlike Android, which fires GlobalLayout and PreDraw
		/// around its layout and draw passes.
		/// </summary>
		public event EventHandler GlobalLayout;
		public event EventHandler<PreDrawEventArgs> PreDraw;
		public event EventHandler<ScrollChangedEventArgs> ScrollChanged;
		public class PreDrawEventArgs : EventArgs { public bool Handled { get; set; } = true; }
		public class ScrollChangedEventArgs : EventArgs { }
	}

	public class ViewPropertyAnimator : Java.Lang.Object
	{
		readonly View view;
		internal ViewPropertyAnimator (View view) { this.view = view; }
		// No frames are drawn: every animation jumps to its end value.
		public ViewPropertyAnimator Alpha (float value) { view.Alpha = value; return this; }
		public ViewPropertyAnimator TranslationX (float value) { view.TranslationX = value; return this; }
		public ViewPropertyAnimator TranslationY (float value) { view.TranslationY = value; return this; }
		public ViewPropertyAnimator X (float value) { view.SetX (value); return this; }
		public ViewPropertyAnimator Y (float value) { view.SetY (value); return this; }
		public ViewPropertyAnimator ScaleX (float value) { view.ScaleX = value; return this; }
		public ViewPropertyAnimator ScaleY (float value) { view.ScaleY = value; return this; }
		public ViewPropertyAnimator Rotation (float value) { view.Rotation = value; return this; }
		public void Start () { }
		public void Cancel () { }
	}

	public class ViewGroup : View, IViewParent, IViewManager
	{
		readonly List<View> children = new List<View> ();

		public ViewGroup (Context context) : base (context) { }
		public ViewGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ViewGroup (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs) { }
		public ViewGroup (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs) { }
		protected ViewGroup (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public int ChildCount => children.Count;
		public View GetChildAt (int index) => index >= 0 && index < children.Count ? children [index] : null;
		public bool ClipChildren { get; set; } = true;
		public bool ClipToPadding { get; set; } = true;
		public Android.Animation.LayoutTransition LayoutTransition { get; set; }
		IViewParent IViewParent.Parent => Parent;
		public virtual void RequestDisallowInterceptTouchEvent (bool disallowIntercept) { }
		public void SetClipToPadding (bool clip) => ClipToPadding = clip;

		public virtual void AddView (View child) => AddView (child, -1, child.LayoutParameters ?? GenerateDefaultLayoutParams ());
		public virtual void AddView (View child, int index) => AddView (child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams ());
		public virtual void AddView (View child, LayoutParams @params) => AddView (child, -1, @params);
		public virtual void AddView (View child, int width, int height) => AddView (child, -1, new LayoutParams (width, height));
		public virtual void AddView (View child, int index, LayoutParams @params)
		{
			if (child.Parent != null)
				throw new Java.Lang.IllegalStateException ("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.LayoutParameters = CheckLayoutParams (@params) ? @params : GenerateLayoutParams (@params);
			child.Parent = this;
			if (index < 0 || index > children.Count) children.Add (child);
			else children.Insert (index, child);
			OnViewAdded (child);
			// Attach callbacks fire as soon as the child is added, even if this group is in no
			// window, unlike Android.
			child.Attached ();
		}

		public virtual void RemoveView (View view)
		{
			if (children.Remove (view)) {
				view.Parent = null;
				OnViewRemoved (view);
				view.Detached ();
			}
		}

		public virtual void RemoveViewAt (int index) => RemoveView (GetChildAt (index));
		public virtual void RemoveAllViews () { foreach (var c in children.ToList ()) RemoveView (c); }
		public virtual void OnViewAdded (View child) { }
		public virtual void OnViewRemoved (View child) { }

		protected virtual LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);
		protected virtual LayoutParams GenerateLayoutParams (LayoutParams p) => p;
		protected virtual bool CheckLayoutParams (LayoutParams p) => p != null;
		public virtual LayoutParams GenerateLayoutParams (IAttributeSet attrs) => new MarginLayoutParams (Context, attrs);

		internal override View FindViewTraversal (int id)
		{
			if (Id == id) return this;
			foreach (var c in children) { var v = c.FindViewTraversal (id); if (v != null) return v; }
			return null;
		}

		internal override View FindViewWithTagTraversal (Java.Lang.Object tag)
		{
			if (Equals (Tag, tag)) return this;
			foreach (var c in children) { var v = c.FindViewWithTagTraversal (tag); if (v != null) return v; }
			return null;
		}

		public override View FindFocus () => IsFocused ? this : children.Select (c => c.FindFocus ()).FirstOrDefault (v => v != null);

		public override bool DispatchTouchEvent (MotionEvent e)
		{
			// Each event is hit-tested on its own, so Move and Up go to whichever child is under
			// the point, unlike Android, which sends the rest of a gesture to the child that took
			// Down.
			if (!OnInterceptTouchEvent (e))
				foreach (var c in Enumerable.Reverse (children))
					if (c.Visibility == ViewStates.Visible && c.Left <= e.GetX () && e.GetX () < c.Right && c.Top <= e.GetY () && e.GetY () < c.Bottom
						&& c.DispatchTouchEvent (e.Offset (-c.Left, -c.Top)))
						return true;
			return base.DispatchTouchEvent (e);
		}

		protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure (widthMeasureSpec, heightMeasureSpec);
			foreach (var c in children)
				MeasureChild (c, widthMeasureSpec, heightMeasureSpec);
		}

		protected void MeasureChild (View child, int parentWidthMeasureSpec, int parentHeightMeasureSpec)
		{
			var lp = child.LayoutParameters;
			child.Measure (ChildSpec (parentWidthMeasureSpec, lp?.Width ?? LayoutParams.WrapContent), ChildSpec (parentHeightMeasureSpec, lp?.Height ?? LayoutParams.WrapContent));
		}

		/// <summary>
		/// The parent's full size is passed on with no padding or margin subtracted, and
		/// WrapContent gives AtMost even under an Unspecified parent, where Android's
		/// getChildMeasureSpec subtracts them and passes Unspecified.
		/// </summary>
		static int ChildSpec (int parentSpec, int want)
		{
			var size = MeasureSpec.GetSize (parentSpec);
			if (want >= 0) return MeasureSpec.MakeMeasureSpec (want, MeasureSpecMode.Exactly);
			if (want == LayoutParams.MatchParent) return MeasureSpec.MakeMeasureSpec (size, MeasureSpecMode.Exactly);
			return MeasureSpec.MakeMeasureSpec (size, MeasureSpecMode.AtMost);
		}

		/// <summary>
		/// Android's ViewGroup leaves this to subclasses; here every child is put at the top-left
		/// inside the padding plus its own left and top margins, so children overlap.
		/// </summary>
		protected override void OnLayout (bool changed, int l, int t, int r, int b)
		{
			foreach (var c in children) {
				var m = c.LayoutParameters as MarginLayoutParams;
				int x = PaddingLeft + (m?.LeftMargin ?? 0), y = PaddingTop + (m?.TopMargin ?? 0);
				c.Layout (x, y, x + c.MeasuredWidth, y + c.MeasuredHeight);
			}
		}


		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;
			public LayoutParams (int width, int height) { Width = width; Height = height; }
			public LayoutParams (LayoutParams source) { Width = source.Width; Height = source.Height; }
			public LayoutParams (Context c, IAttributeSet attrs)
			{
				Width = Dimension (c, attrs?.GetAttributeValue ("layout_width"));
				Height = Dimension (c, attrs?.GetAttributeValue ("layout_height"));
			}
			public int Width { get; set; }
			public int Height { get; set; }

			internal static int Dimension (Context c, string value)
			{
				if (string.IsNullOrEmpty (value) || value == "wrap_content") return WrapContent;
				if (value == "match_parent" || value == "fill_parent") return MatchParent;
				var dm = (c?.Resources ?? Android.Content.Res.Resources.System).DisplayMetrics;
				foreach (var (unit, scale) in new [] { ("dip", dm.Density), ("dp", dm.Density), ("sp", dm.ScaledDensity), ("px", 1f) })
					if (value.EndsWith (unit) && float.TryParse (value.Substring (0, value.Length - unit.Length), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f))
						return (int) (f * scale + 0.5f);
				// Units other than dip, dp, sp and px, such as in, mm or pt, fall back to
				// WrapContent here, though Android accepts them.
				return WrapContent;
			}
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams (int width, int height) : base (width, height) { }
			public MarginLayoutParams (LayoutParams source) : base (source)
			{
				if (source is MarginLayoutParams m) SetMargins (m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
			}
			public MarginLayoutParams (Context c, IAttributeSet attrs) : base (c, attrs)
			{
				var all = attrs?.GetAttributeValue ("layout_margin");
				// A side-specific margin wins over layout_margin here, the reverse of Android,
				// where layout_margin sets all four sides; Start and End margins are not read, and
				// a margin that resolves to WrapContent or MatchParent becomes 0.
				int d (string n) => Dimension (c, attrs?.GetAttributeValue (n) ?? all) is var v && v >= 0 ? v : 0;
				SetMargins (d ("layout_marginLeft"), d ("layout_marginTop"), d ("layout_marginRight"), d ("layout_marginBottom"));
			}
			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }
			public void SetMargins (int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}
	}

	public class MotionEvent : Java.Lang.Object
	{
		readonly float x, y;
		MotionEvent (MotionEventActions action, float x, float y, long time) { Action = action; this.x = x; this.y = y; EventTime = DownTime = time; }
		public static MotionEvent Obtain (long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
			=> new MotionEvent (action, x, y, eventTime) { DownTime = downTime };
		public MotionEventActions Action { get; }
		public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
		public long EventTime { get; private set; }
		public long DownTime { get; private set; }
		public float GetX () => x;
		public float GetY () => y;
		public float GetX (int pointerIndex) => x;
		public float GetY (int pointerIndex) => y;
		public void Recycle () { }
		internal MotionEvent Offset (float dx, float dy) => new MotionEvent (Action, x + dx, y + dy, EventTime) { DownTime = DownTime };
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent (KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
		public interface ICallback : IJavaObject { }
	}

	public class GestureDetector : Java.Lang.Object
	{
		readonly IOnGestureListener listener;
		public GestureDetector (IOnGestureListener listener) { this.listener = listener; }
		public GestureDetector (Context context, IOnGestureListener listener) { this.listener = listener; }
		MotionEvent down;
		// Turns a down/up pair into a tap, a long press or a fling.
		public bool OnTouchEvent (MotionEvent e)
		{
			// Unlike Android, which uses touch slop, a velocity tracker, a long-press timer and a
			// double-tap wait, this decides on Up alone. A move over 50 on either axis is a fling
			// with ten times the distance as velocity; otherwise a hold over 500 ms is a long
			// press; otherwise it is a tap. For example, Down at (0,0) at 0 ms and Up at (60,10)
			// at 100 ms gives OnFling with (600,100). Move is ignored, OnScroll never runs and
			// OnSingleTapConfirmed runs at once.
			switch (e.ActionMasked) {
			case MotionEventActions.Down:
				down = e;
				return listener.OnDown (e);
			case MotionEventActions.Up when down != null:
				var d = down; down = null;
				float dx = e.GetX () - d.GetX (), dy = e.GetY () - d.GetY ();
				if (Math.Abs (dx) > 50 || Math.Abs (dy) > 50)
					return listener.OnFling (d, e, dx * 10, dy * 10);
				if (e.EventTime - d.EventTime > 500) { listener.OnLongPress (d); return true; }
				return listener.OnSingleTapUp (e) | (listener as SimpleOnGestureListener)?.OnSingleTapConfirmed (e) == true;
			}
			return false;
		}

		public interface IOnGestureListener : IJavaObject
		{
			bool OnDown (MotionEvent e);
			bool OnFling (MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
			void OnLongPress (MotionEvent e);
			bool OnScroll (MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
			void OnShowPress (MotionEvent e);
			bool OnSingleTapUp (MotionEvent e);
		}

		public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
		{
			public virtual bool OnDown (MotionEvent e) => false;
			public virtual bool OnFling (MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
			public virtual void OnLongPress (MotionEvent e) { }
			public virtual bool OnScroll (MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
			public virtual void OnShowPress (MotionEvent e) { }
			public virtual bool OnSingleTapUp (MotionEvent e) => false;
			public virtual bool OnSingleTapConfirmed (MotionEvent e) => false;
		}
	}

	public interface IMenu : IJavaObject
	{
		void Clear ();
		int Size ();
		IMenuItem GetItem (int index);
	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
	}


	public abstract class ActionMode : Java.Lang.Object
	{
		public abstract IMenu Menu { get; }
		public abstract void Finish ();

		public interface ICallback : IJavaObject
		{
			bool OnActionItemClicked (ActionMode mode, IMenuItem item);
			bool OnCreateActionMode (ActionMode mode, IMenu menu);
			void OnDestroyActionMode (ActionMode mode);
			bool OnPrepareActionMode (ActionMode mode, IMenu menu);
		}
	}

	public class Window : Java.Lang.Object
	{
		readonly Android.App.Activity activity;
		internal Window (Android.App.Activity activity) { this.activity = activity; DecorView = new DecorViewGroup (activity); }
		public View DecorView { get; }
		public WindowManagerFlags Flags { get; private set; }
		public SoftInput SoftInputMode { get; private set; }
		public Color StatusBarColor { get; set; }
		public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams ();
		public void AddFlags (WindowManagerFlags flags) => Flags |= flags;
		public void ClearFlags (WindowManagerFlags flags) => Flags &= ~flags;
		public void SetFlags (WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
		public void SetSoftInputMode (SoftInput mode) => SoftInputMode = mode;
		public void SetContentView (View view)
		{
			var decor = (ViewGroup) DecorView;
			decor.RemoveAllViews ();
			decor.AddView (view, new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		sealed class DecorViewGroup : ViewGroup
		{
			public DecorViewGroup (Context c) : base (c) { }
		}
	}

	public class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams () : base (MatchParent, MatchParent) { }
		public WindowManagerFlags Flags { get; set; }
	}

	// Inflates the app's layouts from their XML (Resources/layout/*.xml, shipped in the app's assembly).
	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;
		internal LayoutInflater (Context context) { this.context = context; }
		public Context Context => context;
		public static LayoutInflater From (Context context) => new LayoutInflater (context);
		public View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);
		public View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			var view = Android.Content.Res.LayoutLoader.Inflate (context, resource, root);
			if (root != null && attachToRoot) {
				root.AddView (view);
				return root;
			}
			return view;
		}
	}

	public abstract class OrientationEventListener : Java.Lang.Object
	{
		/// <summary>
		/// Nothing here calls OnOrientationChanged, unlike Android, which reports sensor angles
		/// while the listener is enabled.
		/// </summary>
		protected OrientationEventListener (Context context) { }
		public bool Enabled { get; private set; }
		public virtual void Enable () => Enabled = true;
		public virtual void Disable () => Enabled = false;
		public abstract void OnOrientationChanged (int orientation);
	}

	public abstract class OrientationListener : Java.Lang.Object
	{
		protected OrientationListener (Context context) { }
		public bool Enabled { get; private set; }
		public virtual void Enable () => Enabled = true;
		public virtual void Disable () => Enabled = false;
		public abstract void OnOrientationChanged (int orientation);
	}

	public interface ISurfaceHolder : IJavaObject
	{
		void AddCallback (ISurfaceHolderCallback callback);
		void RemoveCallback (ISurfaceHolderCallback callback);
		void SetType (SurfaceType type);
		Surface Surface { get; }
	}

	public enum SurfaceType { Normal = 0, PushBuffers = 3 }

	public interface ISurfaceHolderCallback : IJavaObject
	{
		void SurfaceChanged (ISurfaceHolder holder, Format format, int width, int height);
		void SurfaceCreated (ISurfaceHolder holder);
		void SurfaceDestroyed (ISurfaceHolder holder);
	}

	public class Surface : Java.Lang.Object { }

	public class SurfaceView : View
	{
		readonly SurfaceHolder holder = new SurfaceHolder ();
		public SurfaceView (Context context) : base (context) { }
		public ISurfaceHolder Holder => holder;
		protected override void OnAttachedToWindow () { base.OnAttachedToWindow (); holder.Create (); }
		protected override void OnDetachedFromWindow () { holder.Destroy (); base.OnDetachedFromWindow (); }
		protected override void OnSizeChanged (int w, int h, int oldw, int oldh) => holder.Change (w, h);

		sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
		{
			readonly List<ISurfaceHolderCallback> callbacks = new List<ISurfaceHolderCallback> ();
			public Surface Surface { get; } = new Surface ();
			public void AddCallback (ISurfaceHolderCallback callback) => callbacks.Add (callback);
			public void RemoveCallback (ISurfaceHolderCallback callback) => callbacks.Remove (callback);
			public void SetType (SurfaceType type) { }
			internal void Create () { foreach (var c in callbacks.ToList ()) c.SurfaceCreated (this); }
			internal void Change (int w, int h) { foreach (var c in callbacks.ToList ()) c.SurfaceChanged (this, Format.Rgb565, w, h); }
			internal void Destroy () { foreach (var c in callbacks.ToList ()) c.SurfaceDestroyed (this); }
		}
	}
}

namespace Android.Views.InputMethods
{
	using Android.Runtime;

	public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7, ImeMaskAction = 255 }
	[Flags] public enum ImeFlags { NoExtractUi = 268435456, NoFullscreen = 33554432 }
	[Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
	[Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
	[Flags] public enum ShowSoftInputFlags { None = 0, Implicit = 1, Forced = 2 }

	// The soft keyboard: shown or hidden, nothing more.
	public class InputMethodManager : Java.Lang.Object
	{
		public bool IsAcceptingText { get; private set; }
		public bool HideSoftInputFromWindow (Android.OS.IBinder windowToken, HideSoftInputFlags flags) { IsAcceptingText = false; return true; }
		public bool ShowSoftInput (View view, ShowFlags flags) { IsAcceptingText = true; return true; }
		public void ToggleSoftInput (ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsAcceptingText = !IsAcceptingText;
	}


	public interface IInputConnection : IJavaObject { }

	public class InputConnectionWrapper : Java.Lang.Object, IInputConnection
	{
		/// <summary>
		/// The target is ignored, where Android's wrapper forwards calls to it.
		/// </summary>
		public InputConnectionWrapper (IInputConnection target, bool mutable) { }
		protected InputConnectionWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

}

namespace Android.Views.Animations
{
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }
	}
}

namespace Android.Animation
{
	public class LayoutTransition : Java.Lang.Object { }
}
