/*
 * A View with a single bindable Color, taken from ColorResources until it is set. It defines no
 * geometry or drawing of its own.
 */
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class FilledPolygon : View
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(
            propertyName: nameof(Color),
            returnType: typeof(Color),
            declaringType: typeof(FilledPolygon),
            defaultValue: ColorResources.DarkBlueWizard
        );

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public FilledPolygon()
        {
        }
    }
}
