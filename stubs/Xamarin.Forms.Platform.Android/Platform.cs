// Stand-in for Xamarin.Forms.Platform.Android (Forms.Init, FormsApplicationActivity, the platform that shows pages):
// when a page is shown, the renderer that an [assembly: ExportRenderer] names is made for each element on it; it gets
// OnElementChanged and then every property change; the page is laid out on a phone's screen. Renderers never draw.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : Attribute
	{
		public ExportRendererAttribute (Type handler, Type target) { Handler = handler; Target = target; }
		public Type Handler { get; }
		public Type Target { get; }
		public short Priority { get; set; }
	}

	public static class Forms
	{
		public static Context Context { get; private set; }
		public static bool IsInitialized { get; private set; }
		public static event EventHandler<ViewInitializedEventArgs> ViewInitialized;

		/// <summary>
		/// Init here only stores the context and sets IsInitialized; the real Forms.Init also sets
		/// up the device information and the platform services that Forms needs before any page is
		/// shown.
		/// </summary>
		public static void Init (Context activity, Bundle bundle)
		{
			Context = activity;
			IsInitialized = true;
		}

		internal static void RaiseViewInitialized (VisualElement view, AView nativeView)
			=> ViewInitialized?.Invoke (view, new ViewInitializedEventArgs { View = view, NativeView = nativeView });
	}

	public class ViewInitializedEventArgs : EventArgs
	{
		public VisualElement View { get; internal set; }
		public AView NativeView { get; internal set; }
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public interface IVisualElementRenderer : IDisposable
	{
		VisualElement Element { get; }
		AView View { get; }
		void SetElement (VisualElement element);
	}

	public static class RendererFactory
	{
		[Obsolete]
		public static IVisualElementRenderer GetRenderer (VisualElement element) => Platform.CreateRenderer (element);
	}

	// The platform: watches the application's pages and gives each element shown the renderer exported for its type.
	public static class Platform
	{
		static readonly Dictionary<Type, Type> exported = new Dictionary<Type, Type> ();
		static readonly HashSet<Assembly> scanned = new HashSet<Assembly> ();
		static readonly Dictionary<Element, IVisualElementRenderer> renderers = new Dictionary<Element, IVisualElementRenderer> ();
		static readonly HashSet<Element> watched = new HashSet<Element> ();
		static Application app;

		public static IVisualElementRenderer GetRenderer (VisualElement element) { lock (renderers) return renderers.TryGetValue (element, out var r) ? r : null; }

		static void Scan ()
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies ()) {
				if (asm.IsDynamic || !scanned.Add (asm)) continue;
				foreach (var a in asm.GetCustomAttributes<ExportRendererAttribute> ())
					exported [a.Handler] = a.Target;
			}
		}

		static Type RendererTypeFor (Type elementType)
		{
			Scan ();
			for (var t = elementType; t != null && t != typeof (Element); t = t.BaseType)
				if (exported.TryGetValue (t, out var r))
					return r;
			return null;
		}

		internal static IVisualElementRenderer CreateRenderer (VisualElement element)
		{
			var type = RendererTypeFor (element.GetType ());
			// An element whose type, and every base type below Element, has no exported renderer
			// gets no renderer at all here, so Show skips it; real Forms falls back to a
			// DefaultRenderer for such an element.
			if (type == null) return null;
			var ctor = type.GetConstructor (new [] { typeof (Context) });
			var renderer = (IVisualElementRenderer) (ctor != null ? ctor.Invoke (new object [] { Forms.Context }) : Activator.CreateInstance (type));
			renderer.SetElement (element);
			return renderer;
		}

		// The app the activity loaded: its pages are shown from now on.
		internal static void SetApplication (Application application)
		{
			app = application;
			app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof (Application.MainPage)) Show (app.MainPage); };
			app.ModalPushed += (s, e) => Show (e.Modal);
			app.ModalPopped += (s, e) => Forget (e.Modal);
			app.ChildRemoved += (s, e) => Forget (e.Element);
			Show (app.MainPage);
		}

		static void Show (Element element)
		{
			if (element == null) return;
			if (element is VisualElement ve) {
				bool create;
				lock (renderers) create = !renderers.ContainsKey (ve);
				if (create) {
					try {
						var r = CreateRenderer (ve);
						if (r != null) {
							lock (renderers) renderers [ve] = r;
							Forms.RaiseViewInitialized (ve, r.View);
						}
					} catch (Exception ex) {
						global::Android.Util.Log.Error ("Xamarin.Forms", $"Renderer for {element.GetType ().Name} failed: {ex}");
					}
				}
			}
			lock (watched) {
				if (watched.Add (element)) {
					element.ChildAdded += (s, e) => Show (e.Element);
					element.ChildRemoved += (s, e) => Forget (e.Element);
					if (element is NavigationPage nav)
						nav.Pushed += (s, e) => Show (e.Page);
				}
			}
			foreach (var child in element.LogicalChildren.ToList ())
				Show (child);
			// Every page here is laid out once, on a fixed 360 by 640 rectangle, and only while
			// its width is still zero or less; real Forms lays pages out to the activity's actual
			// size and again whenever that size changes.
			if (element is Page page && page.Width <= 0)
				page.Layout (Screen); // the page fills the phone's screen
		}

		// A phone's screen, in device-independent units.
		static readonly Rectangle Screen = new Rectangle (0, 0, 360, 640);

		static void Forget (Element element)
		{
			if (element == null) return;
			IVisualElementRenderer r = null;
			lock (renderers)
				if (element is VisualElement ve && renderers.TryGetValue (ve, out r))
					renderers.Remove (ve);
			r?.Dispose ();
			foreach (var child in element.LogicalChildren.ToList ())
				Forget (child);
		}
	}

	// The activity that hosts the Forms app: its lifecycle reaches the app's OnStart/OnSleep/OnResume.
	public class FormsApplicationActivity : Activity
	{
		Application application;
		bool started;

		protected FormsApplicationActivity () { }

		protected void LoadApplication (Application application)
		{
			this.application = application ?? throw new ArgumentNullException (nameof (application));
			Application.Current = application;
			Platform.SetApplication (application);
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			if (application == null) return;
			if (!started) {
				started = true;
				application.SendStart ();
			}
		}

		protected override void OnRestart ()
		{
			base.OnRestart ();
			application?.SendResume ();
		}

		protected override void OnStop ()
		{
			base.OnStop ();
			application?.SendSleep ();
		}

		public override void OnBackPressed ()
		{
			if (application?.MainPage?.SendBackButtonPressed () == true)
				return;
			base.OnBackPressed ();
		}
	}
}
