/*
 * A View that stores an image source and an edge inset as bindable properties. It draws nothing
 * itself.
 */
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class Image9Grid : View
    {
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(
            propertyName: nameof(ImageSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(Image9Grid),
            defaultValue: null
        );
        /// <summary>
        /// Thickness() is zero on all four sides. It is a struct, so each read returns its own
        /// copy.
        /// </summary>
        public static readonly BindableProperty EdgeInsetProperty = BindableProperty.Create(
            propertyName: nameof(EdgeInset),
            returnType: typeof(Thickness),
            declaringType: typeof(Image9Grid),
            defaultValue: new Thickness()
        );

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }
        
        public Thickness EdgeInset
        {
            get => (Thickness)GetValue(EdgeInsetProperty);
            set => SetValue(EdgeInsetProperty, value);
        }

        public Image9Grid()
        {
        }
    }
}
