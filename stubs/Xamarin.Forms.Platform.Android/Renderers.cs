// Stand-in for the renderer bases of Xamarin.Forms.Platform.Android and the extensions renderers call.
// A renderer is an Android view group that holds its native control; it is told when its element changes and when
// the element's properties change. Nothing is drawn.
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using AListView = Android.Widget.ListView;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms.Platform.Android
{
	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs (TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
	{
		public VisualElementChangedEventArgs (VisualElement oldElement, VisualElement newElement) : base (oldElement, newElement) { }
	}

	public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
	{
		protected VisualElementRenderer () : this (Forms.Context) { }
		protected VisualElementRenderer (Context context) : base (context) { }

		public TElement Element { get; private set; }
		VisualElement IVisualElementRenderer.Element => Element;
		public AView View => this;
		public event EventHandler<VisualElementChangedEventArgs> ElementChanged;

		void IVisualElementRenderer.SetElement (VisualElement element) => SetElement ((TElement) element);

		public void SetElement (TElement element)
		{
			var old = Element;
			if (old != null)
				old.PropertyChanged -= OnElementPropertyChanged;
			Element = element;
			if (element != null)
				element.PropertyChanged += OnElementPropertyChanged;
			try {
				OnElementChanged (new ElementChangedEventArgs<TElement> (old, element));
			} catch {
				// A renderer whose set-up failed is dropped: it hears no more of the element's changes.
				if (element != null)
					element.PropertyChanged -= OnElementPropertyChanged;
				throw;
			}
			ElementChanged?.Invoke (this, new VisualElementChangedEventArgs (old, element));
		}

		protected virtual void OnElementChanged (ElementChangedEventArgs<TElement> e) { }
		protected virtual void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e) { }

		protected override void Dispose (bool disposing)
		{
			if (disposing && Element != null)
				Element.PropertyChanged -= OnElementPropertyChanged;
			base.Dispose (disposing);
		}
	}

	public class FormsViewGroup : ViewGroup
	{
		public FormsViewGroup (Context context) : base (context) { }
		protected override void OnLayout (bool changed, int l, int t, int r, int b) { }
	}

	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
	{
		protected ViewRenderer () { }
		protected ViewRenderer (Context context) : base (context) { }

		public TNativeView Control { get; private set; }

		protected void SetNativeControl (TNativeView control)
		{
			if (Control != null)
				RemoveView (Control);
			Control = control;
			if (control != null)
				AddView (control, new LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent));
		}

		// The control sits in a container the renderer made (a pull-to-refresh layout): the container is shown, the control is Control.
		protected void SetNativeControl (TNativeView control, ViewGroup container)
		{
			Control = control;
			AddView (container, new LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent));
		}

		protected override void OnLayout (bool changed, int l, int t, int r, int b) => Control?.Layout (0, 0, r - l, b - t);
	}

	public abstract class ViewRenderer : ViewRenderer<View, AView>
	{
		protected ViewRenderer () { }
		protected ViewRenderer (Context context) : base (context) { }
	}

	public class DefaultRenderer : VisualElementRenderer<View>
	{
		public DefaultRenderer () { }
		public DefaultRenderer (Context context) : base (context) { }
	}

	public class PageRenderer : VisualElementRenderer<Page>
	{
		public PageRenderer () { }
		public PageRenderer (Context context) : base (context) { }
	}

	public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
	{
		public NavigationPageRenderer () { }
		public NavigationPageRenderer (Context context) : base (context) { }
	}

	public class FormsEditText : EditText
	{
		public FormsEditText (Context context) : base (context) { }
	}

	public class ImageRenderer : ViewRenderer<Image, ImageView>
	{
		public ImageRenderer () { }
		public ImageRenderer (Context context) : base (context) { }
		protected override void OnElementChanged (ElementChangedEventArgs<Image> e)
		{
			base.OnElementChanged (e);
			// The ImageView stays empty here because the element's Source is never loaded, and
			// Source changes are ignored; the real ImageRenderer loads the Source through an image
			// source handler and updates it as the property changes.
			if (e.NewElement != null && Control == null)
				SetNativeControl (new ImageView (Context));
		}
	}

	// Entry and Editor edit their element's Text in a FormsEditText, each side's change copied to the other.
	public abstract class InputViewRenderer<TElement> : ViewRenderer<TElement, FormsEditText> where TElement : InputView
	{
		protected InputViewRenderer () { }
		protected InputViewRenderer (Context context) : base (context) { }
		protected override void OnElementChanged (ElementChangedEventArgs<TElement> e)
		{
			base.OnElementChanged (e);
			if (e.NewElement == null) return;
			if (Control == null) {
				var text = new FormsEditText (Context);
				text.TextChanged += (s, a) => { if (Element != null && (Element.Text ?? "") != text.Text) Element.Text = text.Text; };
				SetNativeControl (text);
			}
			Control.Text = e.NewElement.Text;
		}
		protected override void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged (sender, e);
			if (e.PropertyName == InputView.TextProperty.PropertyName && Control != null && Control.Text != Element.Text)
				Control.Text = Element.Text;
		}
	}

	public class EntryRenderer : InputViewRenderer<Entry>
	{
		public EntryRenderer () { }
		public EntryRenderer (Context context) : base (context) { }
		protected override void OnElementChanged (ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged (e);
			// Only the Placeholder is copied to the hint, and only when the element is set, so a
			// later Placeholder change is not shown; the real EntryRenderer also applies settings
			// such as keyboard, password and text colour and follows their changes.
			if (e.NewElement != null)
				Control.Hint = e.NewElement.Placeholder;
		}
	}

	public class EditorRenderer : InputViewRenderer<Editor>
	{
		public EditorRenderer () { }
		public EditorRenderer (Context context) : base (context) { }
	}

	public class ListViewRenderer : ViewRenderer<ListView, AListView>
	{
		public ListViewRenderer () { }
		public ListViewRenderer (Context context) : base (context) { }
		protected override void OnElementChanged (ElementChangedEventArgs<ListView> e)
		{
			base.OnElementChanged (e);
			// The native list gets no adapter here, so it shows none of the element's ItemsSource;
			// the real ListViewRenderer fills the list from ItemsSource through an adapter and its
			// cells.
			if (e.NewElement != null && Control == null)
				SetNativeControl (new AListView (Context));
		}
	}

	public class WebViewRenderer : ViewRenderer<WebView, AWebView>
	{
		public WebViewRenderer () { }
		public WebViewRenderer (Context context) : base (context) { }
		protected override void OnElementChanged (ElementChangedEventArgs<WebView> e)
		{
			base.OnElementChanged (e);
			if (e.NewElement == null) return;
			if (Control == null)
				SetNativeControl (new AWebView (Context));
			// Only a URL source is loaded, and only when the element is set; the real
			// WebViewRenderer also loads HTML sources and loads the new source again whenever
			// Source changes.
			if (e.NewElement.Source is UrlWebViewSource url)
				Control.LoadUrl (url.Url);
		}
	}

	public interface IImageSourceHandler
	{
		Task<Bitmap> LoadImageAsync (ImageSource imagesource, Context context, CancellationToken cancelationToken = default (CancellationToken));
	}

	// A file image is a drawable of the app (by its name without extension) or a file on the device.
	public sealed class FileImageSourceHandler : IImageSourceHandler
	{
		public Task<Bitmap> LoadImageAsync (ImageSource imagesource, Context context, CancellationToken cancelationToken = default (CancellationToken))
		{
			var file = (imagesource as FileImageSource)?.File;
			if (string.IsNullOrEmpty (file)) return Task.FromResult<Bitmap> (null);
			if (File.Exists (file)) return Task.FromResult (BitmapFactory.DecodeFile (file));
			var id = context.Resources.GetIdentifier (System.IO.Path.GetFileNameWithoutExtension (file), "drawable", context.PackageName);
			return Task.FromResult (id == 0 ? null : BitmapFactory.DecodeResource (context.Resources, id));
		}
	}

	public sealed class StreamImagesourceHandler : IImageSourceHandler
	{
		public async Task<Bitmap> LoadImageAsync (ImageSource imagesource, Context context, CancellationToken cancelationToken = default (CancellationToken))
		{
			var source = imagesource as StreamImageSource;
			if (source?.Stream == null) return null;
			using (var stream = await source.Stream (cancelationToken).ConfigureAwait (false))
				return stream == null ? null : BitmapFactory.DecodeStream (stream);
		}
	}

	public sealed class ImageLoaderSourceHandler : IImageSourceHandler
	{
		static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient ();
		public async Task<Bitmap> LoadImageAsync (ImageSource imagesource, Context context, CancellationToken cancelationToken = default (CancellationToken))
		{
			var uri = (imagesource as UriImageSource)?.Uri;
			if (uri == null) return null;
			var bytes = await http.GetByteArrayAsync (uri, cancelationToken).ConfigureAwait (false);
			return BitmapFactory.DecodeByteArray (bytes, 0, bytes.Length);
		}
	}

	public static class ColorExtensions
	{
		public static AColor ToAndroid (this Color self)
			=> new AColor ((byte) (byte.MaxValue * self.R), (byte) (byte.MaxValue * self.G), (byte) (byte.MaxValue * self.B), (byte) (byte.MaxValue * self.A));
		public static AColor ToAndroid (this Color self, Color defaultColor) => self.IsDefault ? defaultColor.ToAndroid () : self.ToAndroid ();
	}

	public static class FontExtensions
	{
		public static Typeface ToTypeface (this Font self)
		{
			var style = TypefaceStyle.Normal;
			if ((self.FontAttributes & FontAttributes.Bold) != 0) style |= TypefaceStyle.Bold;
			if ((self.FontAttributes & FontAttributes.Italic) != 0) style |= TypefaceStyle.Italic;
			return Typeface.Create (self.FontFamily, style);
		}

		// The size in sp of a Forms font; named sizes as Forms on Android sizes them.
		public static float ToScaledPixel (this Font self)
		{
			if (self.IsDefault) return 14;
			if (!self.UseNamedSize) return (float) self.FontSize;
			switch (self.NamedSize) {
			case NamedSize.Micro: return 10;
			case NamedSize.Small: return 12;
			case NamedSize.Large: return 22;
			default: return 14;
			}
		}
	}

}
