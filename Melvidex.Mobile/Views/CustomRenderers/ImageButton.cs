/*
 * A Button subtype with extra image and pressed-colour settings and its own click path.
 * SendClicked runs Command with CommandParameter and then raises a Clicked event declared here.
 * That event hides Button.Clicked. Handlers attached through an ImageButton-typed reference
 * subscribe to it and run only when SendClicked is called. Handlers attached through a
 * Button-typed reference subscribe to Button's own event instead.
 */
using System;
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class ImageButton : Button
    {
        /// <summary>
        /// Zero padding on every side by default.
        /// </summary>
        public static readonly BindableProperty BackgroundImagePaddingProperty = BindableProperty.Create(
            propertyName: nameof(BackgroundImagePadding),
            returnType: typeof(Thickness),
            declaringType: typeof(ImageButton),
            defaultValue: new Thickness(0, 0, 0, 0)
        );

        public static readonly BindableProperty BackgroundColorPressedProperty = BindableProperty.Create(
            propertyName: nameof(BackgroundColorPressed),
            returnType: typeof(Color),
            declaringType: typeof(ImageButton),
            defaultValue: ColorResources.ImageButtonBackgroundPressed
        );
        
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(
            propertyName: nameof(ImageSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(ImageButton),
            defaultValue: null
        );

        /// <summary>
        /// Defaults to null, the same as ImageSource.
        /// </summary>
        public static readonly BindableProperty HoverImageSourceProperty = BindableProperty.Create(
            propertyName: nameof(HoverImageSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(ImageButton),
            defaultValue: null
        );

        /// <summary>
        /// These are plain CLR properties, not bindable ones, so bindings cannot target them and
        /// changes raise no notification.
        /// </summary>
        public bool IsNineGrid { get; set; }
        public Thickness NineGridEdgeInsets { get; set; }

        public Thickness BackgroundImagePadding
        {
            get => (Thickness)GetValue(BackgroundImagePaddingProperty);
            set => SetValue(BackgroundImagePaddingProperty, value);
        }
        
        public Color BackgroundColorPressed
        {
            get => (Color)GetValue(BackgroundColorPressedProperty);
            set => SetValue(BackgroundColorPressedProperty, value);
        }
        
        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public ImageSource HoverImageSource
        {
            get => (ImageSource)GetValue(HoverImageSourceProperty);
            set => SetValue(HoverImageSourceProperty, value);
        }

        public event EventHandler Clicked;
        /// <summary>
        /// Command runs before Clicked is raised. This method does not check CanExecute, and with
        /// no Command only Clicked fires.
        /// </summary>
        public void SendClicked()
        {
            Command?.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
