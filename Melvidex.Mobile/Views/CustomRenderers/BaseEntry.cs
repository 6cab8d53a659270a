/*
 * Extends the Forms Entry with bindable appearance values: stroke width, a normal and an error
 * border colour, an error flag and a font. It also sets a dark text colour and a keyboard with no
 * flags when it is constructed. The class only declares and stores these values and draws nothing
 * itself. Nothing here picks BorderColor or BorderColorOnError when IsError changes; that choice
 * is left to whatever code reads the element.
 */
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class BaseEntry : Entry
    {
        /// <summary>
        /// Defaults to 1. It is an int, so a fractional width cannot be stored.
        /// </summary>
        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(
            propertyName: nameof(StrokeWidth),
            returnType: typeof(int),
            declaringType: typeof(BaseEntry),
            defaultValue: 1
        );        
        public static readonly BindableProperty IsErrorProperty = BindableProperty.Create(
            propertyName: nameof(IsError),
            returnType: typeof(bool),
            declaringType: typeof(BaseEntry),
            defaultValue: false
        );        
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(
            propertyName: nameof(BorderColor),
            returnType: typeof(Color),
            declaringType: typeof(BaseEntry),
            defaultValue: ColorResources.ListDividerColor
        );        
        public static readonly BindableProperty BorderColorOnErrorProperty = BindableProperty.Create(
            propertyName: nameof(BorderColorOnError),
            returnType: typeof(Color),
            declaringType: typeof(BaseEntry),
            defaultValue: ColorResources.DefaultLoginBorderColorOnError
        );
        public static readonly BindableProperty FontProperty = BindableProperty.Create(
            propertyName: nameof(Font),
            returnType: typeof(Font),
            declaringType: typeof(BaseEntry),
            defaultValue: FontResources.ComposeMessageFont
        );

        /// <summary>
        /// These are set in the constructor rather than as property defaults. Subclass constructors
        /// (LoginEntry does this) and XAML attributes are applied afterwards and can override them.
        /// </summary>
        public BaseEntry()
        {
            TextColor = ColorResources.DarkText;
            // KeyboardFlags.None gives a keyboard with capitalization, spellcheck and suggestions
            // all turned off.
            Keyboard = Keyboard.Create(KeyboardFlags.None);
        }

        public int StrokeWidth
        {
            get => (int)GetValue(StrokeWidthProperty);
            set => SetValue(StrokeWidthProperty, value);
        }
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
        public Color BorderColorOnError
        {
            get => (Color)GetValue(BorderColorOnErrorProperty);
            set => SetValue(BorderColorOnErrorProperty, value);
        }
        public bool IsError
        {
            get => (bool)GetValue(IsErrorProperty);
            set => SetValue(IsErrorProperty, value);
        }
        public Font Font
        {
            get => (Font)GetValue(FontProperty);
            set => SetValue(FontProperty, value);
        }
    }
}
