// Stands in for FormsPlugin.Iconize.IconImage: an Image that shows a font icon (e.g. "fa-info-circle") at a size and colour.
// The platform renderer draws it; here it holds the values.
using Xamarin.Forms;

namespace FormsPlugin.Iconize
{
	public class IconImage : Image
	{
		public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(IconImage), null);
		public static readonly BindableProperty IconSizeProperty = BindableProperty.Create(nameof(IconSize), typeof(float), typeof(IconImage), 0f);
		public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(IconImage), Color.Default);

		public string Icon { get => (string)GetValue(IconProperty); set => SetValue(IconProperty, value); }
		public float IconSize { get => (float)GetValue(IconSizeProperty); set => SetValue(IconSizeProperty, value); }
		public Color IconColor { get => (Color)GetValue(IconColorProperty); set => SetValue(IconColorProperty, value); }
	}
}
