// Stands in for Xamarin.Forms (controls: Label, Span, Button, Entry, Editor, Image, BoxView, Switch, pickers, WebView, menu and toolbar items).
// A small working replacement: controls hold their values and raise their events; they draw nothing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
	static class FontProps
	{
		internal static BindableProperty Size(Type t) => BindableProperty.Create("FontSize", typeof(double), t, -1d);
		internal static BindableProperty Family(Type t) => BindableProperty.Create("FontFamily", typeof(string), t, null);
		internal static BindableProperty Attributes(Type t) => BindableProperty.Create("FontAttributes", typeof(FontAttributes), t, FontAttributes.None);

		internal static BindableProperty Font(Type t, Func<BindableProperty[]> props) => BindableProperty.Create("Font", typeof(Font), t, default(Font), propertyChanged: (b, o, n) => {
			var font = (Font)n;
			var p = props();
			b.SetValue(p[0], font.UseNamedSize ? NamedSizes.Get(font.NamedSize) : font.FontSize);
			b.SetValue(p[1], font.FontFamily);
			b.SetValue(p[2], font.FontAttributes);
		});
	}

	static class NamedSizes
	{
		/// <summary>
		/// Fixed numbers for every device: Micro 10, Small 14, Large 22, and any other size, such
		/// as Default or Medium, 18. Xamarin.Forms asks the platform through Device.GetNamedSize,
		/// so the real sizes vary with device and control.
		/// </summary>
		internal static double Get(NamedSize size)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Large: return 22;
				default: return 18;
			}
		}
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
		public string OldTextValue { get; }
		public string NewTextValue { get; }
	}

	[ContentProperty("Text")]
	public class Label : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Label), null,
			propertyChanged: (b, o, n) => { if (n != null) b.ClearValue(FormattedTextProperty); });
		public static readonly BindableProperty FormattedTextProperty = BindableProperty.Create("FormattedText", typeof(FormattedString), typeof(Label), null,
			propertyChanged: (b, o, n) => {
				((Label)b).SwapOwned(o, n);
				if (n != null) b.ClearValue(TextProperty);
			});
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(Label), Color.Default);
		public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(Label));
		public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(Label));
		public static readonly BindableProperty FontAttributesProperty = FontProps.Attributes(typeof(Label));
		public static readonly BindableProperty FontProperty = FontProps.Font(typeof(Label), () => new[] { FontSizeProperty, FontFamilyProperty, FontAttributesProperty });
		public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), typeof(Label), TextAlignment.Start);
		public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create("VerticalTextAlignment", typeof(TextAlignment), typeof(Label), TextAlignment.Start);
		public static readonly BindableProperty XAlignProperty = HorizontalTextAlignmentProperty;
		public static readonly BindableProperty YAlignProperty = VerticalTextAlignmentProperty;
		public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Create("LineBreakMode", typeof(LineBreakMode), typeof(Label), LineBreakMode.WordWrap);
		public static readonly BindableProperty MaxLinesProperty = BindableProperty.Create("MaxLines", typeof(int), typeof(Label), -1);

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public FormattedString FormattedText { get => (FormattedString)GetValue(FormattedTextProperty); set => SetValue(FormattedTextProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public Font Font { get => (Font)GetValue(FontProperty); set => SetValue(FontProperty, value); }
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
		public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
		public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
		public TextAlignment XAlign { get => HorizontalTextAlignment; set => HorizontalTextAlignment = value; }
		public TextAlignment YAlign { get => VerticalTextAlignment; set => VerticalTextAlignment = value; }
		public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty); set => SetValue(LineBreakModeProperty, value); }
		public int MaxLines { get => (int)GetValue(MaxLinesProperty); set => SetValue(MaxLinesProperty, value); }
	}

	[ContentProperty("Text")]
	public class Span : Element
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Span), "");
		public static readonly BindableProperty ForegroundColorProperty = BindableProperty.Create("ForegroundColor", typeof(Color), typeof(Span), Color.Default);
		public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(Span), Color.Default);
		public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(Span));
		public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(Span));
		public static readonly BindableProperty FontAttributesProperty = FontProps.Attributes(typeof(Span));
		public static readonly BindableProperty FontProperty = FontProps.Font(typeof(Span), () => new[] { FontSizeProperty, FontFamilyProperty, FontAttributesProperty });

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public Color ForegroundColor { get => (Color)GetValue(ForegroundColorProperty); set => SetValue(ForegroundColorProperty, value); }
		public Color TextColor { get => ForegroundColor; set => ForegroundColor = value; }
		public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
		public Font Font { get => (Font)GetValue(FontProperty); set => SetValue(FontProperty, value); }
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
	}

	[ContentProperty("Spans")]
	public class FormattedString : Element
	{
		public FormattedString()
		{
			var spans = OwnedCollection<Span>();
			spans.CollectionChanged += (s, e) => OnPropertyChanged(nameof(Spans));
			Spans = spans;
		}

		public IList<Span> Spans { get; }

		public static implicit operator FormattedString(string text) => new FormattedString { Spans = { new Span { Text = text } } };
		public static explicit operator string(FormattedString formatted) => formatted.ToString();
		public override string ToString() => string.Concat(Spans.Select(s => s.Text));
	}

	public class Button : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Button), null);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(Button), Color.Default);
		public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(Button));
		public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(Button));
		public static readonly BindableProperty FontAttributesProperty = FontProps.Attributes(typeof(Button));
		public static readonly BindableProperty FontProperty = FontProps.Font(typeof(Button), () => new[] { FontSizeProperty, FontFamilyProperty, FontAttributesProperty });
		public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create("ImageSource", typeof(ImageSource), typeof(Button), null);
		public static readonly BindableProperty ImageProperty = BindableProperty.Create("Image", typeof(FileImageSource), typeof(Button), null);
		public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(Button), Color.Default);
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(int), typeof(Button), -1);
		public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(Button), null,
			propertyChanged: (b, o, n) => ((Button)b).CommandChanged((ICommand)o, (ICommand)n));
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(Button), null,
			propertyChanged: (b, o, n) => ((Button)b).CanExecuteChanged(b, EventArgs.Empty));

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public Font Font { get => (Font)GetValue(FontProperty); set => SetValue(FontProperty, value); }
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
		public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
		public FileImageSource Image { get => (FileImageSource)GetValue(ImageProperty); set => SetValue(ImageProperty, value); }
		public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
		public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
		public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
		public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

		public event EventHandler Clicked;

		void CommandChanged(ICommand old, ICommand now)
		{
			if (old != null)
				old.CanExecuteChanged -= CanExecuteChanged;
			if (now != null)
				now.CanExecuteChanged += CanExecuteChanged;
			CanExecuteChanged(this, EventArgs.Empty);
		}

		void CanExecuteChanged(object sender, EventArgs e)
		{
			var cmd = Command;
			if (cmd != null)
				SetValueCore(IsEnabledProperty, cmd.CanExecute(CommandParameter), true); // as Forms' IsEnabledCore: a binding of IsEnabled stays
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SendClicked()
		{
			if (!IsEnabled)
				return;
			var cmd = Command;
			if (cmd != null && cmd.CanExecute(CommandParameter))
				cmd.Execute(CommandParameter);
			Clicked?.Invoke(this, EventArgs.Empty);
		}
	}

	public abstract class InputView : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(InputView), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
		public static readonly BindableProperty KeyboardProperty = BindableProperty.Create("Keyboard", typeof(Keyboard), typeof(InputView), Keyboard.Default);
		public static readonly BindableProperty IsSpellCheckEnabledProperty = BindableProperty.Create("IsSpellCheckEnabled", typeof(bool), typeof(InputView), true);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(InputView), Color.Default);
		public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(InputView));
		public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(InputView));
		public static readonly BindableProperty FontAttributesProperty = FontProps.Attributes(typeof(InputView));

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
		public bool IsSpellCheckEnabled { get => (bool)GetValue(IsSpellCheckEnabledProperty); set => SetValue(IsSpellCheckEnabledProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler Completed;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
	}

	public class Entry : InputView
	{
		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(Entry), null);
		public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create("IsPassword", typeof(bool), typeof(Entry), false);
		public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), typeof(Entry), TextAlignment.Start);

		public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
		public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
		public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
		public TextAlignment XAlign { get => HorizontalTextAlignment; set => HorizontalTextAlignment = value; }
	}

	/// <summary>
	/// Only what InputView gives; the Xamarin.Forms Editor has members of its own, such as
	/// Placeholder and AutoSize, which this stub lacks.
	/// </summary>
	public class Editor : InputView
	{
	}

	public class Image : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(ImageSource), typeof(Image), null,
			propertyChanged: (b, o, n) => ((Image)b).SwapOwned(o, n));
		public static readonly BindableProperty AspectProperty = BindableProperty.Create("Aspect", typeof(Aspect), typeof(Image), Aspect.AspectFit);
		public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create("IsLoading", typeof(bool), typeof(Image), false);

		public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
		public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
		public bool IsLoading => (bool)GetValue(IsLoadingProperty);
	}

	public class BoxView : View
	{
		public static readonly BindableProperty ColorProperty = BindableProperty.Create("Color", typeof(Color), typeof(BoxView), Color.Default);
		public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
	}

	public class ToggledEventArgs : EventArgs
	{
		public ToggledEventArgs(bool value) { Value = value; }
		public bool Value { get; }
	}

	public class Switch : View
	{
		public static readonly BindableProperty IsToggledProperty = BindableProperty.Create("IsToggled", typeof(bool), typeof(Switch), false, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((Switch)b).Toggled?.Invoke(b, new ToggledEventArgs((bool)n)));

		public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
		public event EventHandler<ToggledEventArgs> Toggled;
	}

	public class DateChangedEventArgs : EventArgs
	{
		public DateChangedEventArgs(DateTime oldDate, DateTime newDate) { OldDate = oldDate; NewDate = newDate; }
		public DateTime OldDate { get; }
		public DateTime NewDate { get; }
	}

	public class DatePicker : View
	{
		/// <summary>
		/// Coercion only drops the time of day, so 14:30 on a day becomes midnight of that day.
		/// Xamarin.Forms also clamps Date between MinimumDate and MaximumDate. This stub has no
		/// MaximumDate and never checks Date against MinimumDate, so an earlier date is kept.
		/// </summary>
		public static readonly BindableProperty DateProperty = BindableProperty.Create("Date", typeof(DateTime), typeof(DatePicker), default(DateTime), BindingMode.TwoWay,
			coerceValue: (b, v) => ((DateTime)v).Date, propertyChanged: (b, o, n) => ((DatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs((DateTime)o, (DateTime)n)),
			defaultValueCreator: b => DateTime.Today);
		public static readonly BindableProperty FormatProperty = BindableProperty.Create("Format", typeof(string), typeof(DatePicker), "d");
		public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create("MinimumDate", typeof(DateTime), typeof(DatePicker), new DateTime(1900, 1, 1));
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(DatePicker), Color.Default);

		public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
		public string Format { get => (string)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
		public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

		public event EventHandler<DateChangedEventArgs> DateSelected;
	}

	public class TimePicker : View
	{
		/// <summary>
		/// Any TimeSpan is accepted here, including a negative one or one of a day or more.
		/// Xamarin.Forms validates this property and rejects a value outside zero up to 24 hours,
		/// so SetValue throws ArgumentException for it there.
		/// </summary>
		public static readonly BindableProperty TimeProperty = BindableProperty.Create("Time", typeof(TimeSpan), typeof(TimePicker), default(TimeSpan), BindingMode.TwoWay);
		public static readonly BindableProperty FormatProperty = BindableProperty.Create("Format", typeof(string), typeof(TimePicker), "t");
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(TimePicker), Color.Default);

		public TimeSpan Time { get => (TimeSpan)GetValue(TimeProperty); set => SetValue(TimeProperty, value); }
		public string Format { get => (string)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
		public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
	}

	public class ActivityIndicator : View
	{
		public static readonly BindableProperty IsRunningProperty = BindableProperty.Create("IsRunning", typeof(bool), typeof(ActivityIndicator), false);
		public static readonly BindableProperty ColorProperty = BindableProperty.Create("Color", typeof(Color), typeof(ActivityIndicator), Color.Default);

		public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
		public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
	}

	public abstract class WebViewSource : BindableObject
	{
		public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
	}

	public class UrlWebViewSource : WebViewSource
	{
		public static readonly BindableProperty UrlProperty = BindableProperty.Create("Url", typeof(string), typeof(UrlWebViewSource), null);
		public string Url { get => (string)GetValue(UrlProperty); set => SetValue(UrlProperty, value); }
	}

	public class WebView : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(WebViewSource), typeof(WebView), null);

		public WebViewSource Source { get => (WebViewSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
	}

	public class MenuItem : Element
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(MenuItem), null);
		public static readonly BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(FileImageSource), typeof(MenuItem), null);
		public static readonly BindableProperty IsDestructiveProperty = BindableProperty.Create("IsDestructive", typeof(bool), typeof(MenuItem), false);
		public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(MenuItem), null);
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(MenuItem), null);

		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public FileImageSource Icon { get => (FileImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }
		public bool IsDestructive { get => (bool)GetValue(IsDestructiveProperty); set => SetValue(IsDestructiveProperty, value); }
		public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
		public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
		/// <summary>
		/// A plain property, not backed by a BindableProperty, so it cannot be bound or styled, and
		/// no Command's CanExecute ever changes it; in Xamarin.Forms MenuItem.IsEnabled is bindable
		/// and follows CanExecute of the Command.
		/// </summary>
		public bool IsEnabled { get; set; } = true;

		public event EventHandler Clicked;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Activate()
		{
			if (!IsEnabled)
				return;
			var cmd = Command;
			if (cmd != null && cmd.CanExecute(CommandParameter))
				cmd.Execute(CommandParameter);
			Clicked?.Invoke(this, EventArgs.Empty);
		}
	}

	public class ToolbarItem : MenuItem
	{
		public ToolbarItem() { }

		public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
		{
			Text = name;
			if (!string.IsNullOrEmpty(icon))
				Icon = icon;
			Order = order;
			Priority = priority;
			// A null activated is skipped and the item is built without a Clicked handler;
			// Xamarin.Forms throws ArgumentNullException for a null activated in this constructor.
			if (activated != null)
				Clicked += (s, e) => activated();
		}

		public ToolbarItemOrder Order { get; set; }
		public int Priority { get; set; }
	}
}
