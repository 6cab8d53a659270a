// Stand-in for the Xamarin.Android.Support v4 library (Android.Support.V4.*): the compat helpers and widgets 005 uses.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
	public class NotificationCompat
	{

		public class Builder : Java.Lang.Object
		{
			readonly Notification.Builder builder;
			public Builder (Context context) { builder = new Notification.Builder (context); }
			public Builder (Context context, string channelId) { builder = new Notification.Builder (context, channelId); }
			public Builder SetContentTitle (string title) { builder.SetContentTitle (title); return this; }
			public Builder SetContentText (string text) { builder.SetContentText (text); return this; }
			public Builder SetSmallIcon (int icon) { builder.SetSmallIcon (icon); return this; }
			public Builder SetAutoCancel (bool autoCancel) { builder.SetAutoCancel (autoCancel); return this; }
			public Builder SetContentIntent (PendingIntent intent) { builder.SetContentIntent (intent); return this; }
			public Builder SetSound (Android.Net.Uri sound) { builder.SetSound (sound); return this; }
			public Builder SetDefaults (int defaults) { builder.SetDefaults ((NotificationDefaults) defaults); return this; }
			/// <summary>
			/// The stub ignores priority, color, lights and vibration and returns the builder
			/// unchanged, unlike the support library, which applies them to the notification.
			/// </summary>
			public Builder SetPriority (int priority) => this;
			public Builder SetColor (int argb) => this;
			public Builder SetLights (int argb, int onMs, int offMs) => this;
			public Builder SetVibrate (long [] pattern) => this;
			public Notification Build () => builder.Build ();
		}

		public class BigTextStyle : Notification.BigTextStyle { }
	}

	// Work handed to a background thread, one intent at a time.
	public abstract class JobIntentService : Service
	{
		protected JobIntentService () { }
		protected JobIntentService (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		protected abstract void OnHandleWork (Intent intent);
		public override IBinder OnBind (Intent intent) => null;
		public override StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId)
		{
			System.Threading.Tasks.Task.Run (() => OnHandleWork (intent));
			return StartCommandResult.NotSticky;
		}
		public static void EnqueueWork (Context context, Java.Lang.Class cls, int jobId, Intent work)
		{
			// This stub ignores jobId and starts a plain service, unlike the support library,
			// which schedules the work through JobScheduler from Android O on.
			work.Component = new ComponentName (context, cls.Type);
			context.StartService (work);
		}
	}

}

namespace Android.Support.V4.Content
{
	/// <summary>
	/// GetUriForFile here only appends the file's absolute path to the authority, unlike the
	/// support library, which maps the path through the provider's configured roots and throws for
	/// a file outside them.
	/// </summary>
	public class FileProvider : Java.Lang.Object
	{
		// Names the file by a content URI under the provider's authority.
		public static Android.Net.Uri GetUriForFile (Context context, string authority, Java.IO.File file) => Android.Net.Uri.Parse ("content://" + authority + file.AbsolutePath);
	}
}

namespace Android.Support.V4.Content.Res
{
	public static class ResourcesCompat
	{
		/// <summary>
		/// The theme argument is ignored in this stub; the support library passes it on where the
		/// platform takes a theme.
		/// </summary>
		public static Drawable GetDrawable (Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetDrawable (id);
		public static int GetColor (Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetColor (id);
	}
}

namespace Android.Support.V4.View
{
	public class GestureDetectorCompat : Java.Lang.Object
	{
		readonly GestureDetector detector;
		public GestureDetectorCompat (Context context, GestureDetector.IOnGestureListener listener) { detector = new GestureDetector (context, listener); }
		public bool OnTouchEvent (MotionEvent e) => detector.OnTouchEvent (e);
	}

	public abstract class PagerAdapter : Java.Lang.Object
	{
		internal ViewPager Pager;
		public abstract int Count { get; }
		public abstract bool IsViewFromObject (Android.Views.View view, Java.Lang.Object @object);
		public virtual Java.Lang.Object InstantiateItem (ViewGroup container, int position) => null;
		public virtual void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object) { }
		public virtual void NotifyDataSetChanged () => Pager?.Populate ();
	}

	// A pager: it builds every page from its adapter and shows one at a time.
	public class ViewPager : ViewGroup
	{
		PagerAdapter adapter;
		int current;
		public ViewPager (Context context) : base (context) { }
		public ViewPager (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected ViewPager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public event EventHandler<PageSelectedEventArgs> PageSelected;
		public event EventHandler<PageScrolledEventArgs> PageScrolled;
		public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
		public PagerAdapter Adapter {
			get => adapter;
			set { if (adapter != null) adapter.Pager = null; adapter = value; if (value != null) value.Pager = this; Populate (); }
		}
		public int CurrentItem { get => current; set => SetCurrentItem (value, false); }
		public void SetCurrentItem (int item, bool smoothScroll)
		{
			// An out-of-range item is ignored here, while the support library clamps it into
			// range.
			if (adapter == null || item < 0 || item >= adapter.Count || item == current) return;
			current = item;
			PageScrolled?.Invoke (this, new PageScrolledEventArgs (item, 0, 0));
			PageSelected?.Invoke (this, new PageSelectedEventArgs (item));
		}
		internal void Populate ()
		{
			RemoveAllViews ();
			if (adapter == null) return;
			for (int i = 0; i < adapter.Count; i++) adapter.InstantiateItem (this, i);
		}
		public class PageSelectedEventArgs : EventArgs { public PageSelectedEventArgs (int position) { Position = position; } public int Position { get; } }
		public class PageScrolledEventArgs : EventArgs
		{
			public PageScrolledEventArgs (int position, float offset, int offsetPixels) { Position = position; PositionOffset = offset; PositionOffsetPixels = offsetPixels; }
			public int Position { get; } public float PositionOffset { get; } public int PositionOffsetPixels { get; }
		}
		public class PageScrollStateChangedEventArgs : EventArgs { public PageScrollStateChangedEventArgs (int state) { State = state; } public int State { get; } }
	}
}

namespace Android.Support.V4.Widget
{
	public class SwipeRefreshLayout : ViewGroup
	{
		IOnRefreshListener listener;
		public SwipeRefreshLayout (Context context) : base (context) { }
		public SwipeRefreshLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public bool Refreshing { get; set; }
		public event EventHandler Refresh;
		public void SetOnRefreshListener (IOnRefreshListener l) => listener = l;
		// The user pulls the list down.
		public void PullToRefresh ()
		{
			Refreshing = true;
			listener?.OnRefresh ();
			Refresh?.Invoke (this, EventArgs.Empty);
		}
		public interface IOnRefreshListener : IJavaObject { void OnRefresh (); }
	}
}
