/*
 * A Button that holds text placement, Android padding and per-state font and background colours as
 * bindable properties. The class only stores these values; it never reads them itself. Every
 * property uses TwoWay binding, and each colour defaults to a ColorResources value.
 */
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{ 
    public class MelvidexButton : Button
    {
        /// <summary>
        /// Defaults to false; the class itself never reads this flag.
        /// </summary>
        public bool PositionTextBottom
        {
            get { return (bool)base.GetValue(PositionTextBottomProperty); }
            set { base.SetValue(PositionTextBottomProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so padding stays disabled unless a page sets this to false.
        /// </summary>
        public bool DisableTopBottomPaddingAndroid
        {
            get { return (bool)base.GetValue(DisableTopBottomPaddingAndroidProperty); }
            set { base.SetValue(DisableTopBottomPaddingAndroidProperty, value); }
        }
        
        public Color FontColorEnabled
        {
            get { return (Color)base.GetValue(FontColorEnabledProperty); }
            set { base.SetValue(FontColorEnabledProperty, value); }
        }

        /// <summary>
        /// Unless it is set, the pressed text colour equals the enabled text colour, because both
        /// default to ColorResources.ButtonFontColorEnable.
        /// </summary>
        public Color FontColorPressed
        {
            get { return (Color)base.GetValue(FontColorPressedProperty); }
            set { base.SetValue(FontColorPressedProperty, value); }
        }

        public Color FontColorDisabled
        {
            get { return (Color)base.GetValue(FontColorDisabledProperty); }
            set { base.SetValue(FontColorDisabledProperty, value); }
        }

        public Color BackgroundColorEnabled
        {
            get { return (Color)base.GetValue(BackgroundColorEnabledProperty); }
            set { base.SetValue(BackgroundColorEnabledProperty, value); }
        }

        public Color BackgroundColorDisabled
        {
            get { return (Color)base.GetValue(BackgroundColorDisabledProperty); }
            set { base.SetValue(BackgroundColorDisabledProperty, value); }
        }

        /// <summary>
        /// Each of the three background colours has its own ColorResources default, one for
        /// enabled, one for disabled and one for pressed.
        /// </summary>
        public Color BackgroundColorPressed
        {
            get { return (Color)base.GetValue(BackgroundColorPressedProperty); }
            set { base.SetValue(BackgroundColorPressedProperty, value); }
        }

        public MelvidexButton()
        {
        }

        /// <summary>
        /// These static initializers run once, when the type is first used. Each ColorResources
        /// default is read at that moment, so later changes to ColorResources do not change the
        /// defaults.
        /// </summary>
        public static readonly BindableProperty PositionTextBottomProperty = BindableProperty.Create("PositionTextBottom", typeof(bool), typeof(MelvidexButton), false, BindingMode.TwoWay);
        public static readonly BindableProperty DisableTopBottomPaddingAndroidProperty = BindableProperty.Create("DisableTopBottomPaddingAndroid", typeof(bool), typeof(MelvidexButton), true, BindingMode.TwoWay);
        public static readonly BindableProperty FontColorEnabledProperty = BindableProperty.Create("FontColorEnabled", typeof(Color), typeof(MelvidexButton), ColorResources.ButtonFontColorEnable, BindingMode.TwoWay);
        public static readonly BindableProperty FontColorPressedProperty = BindableProperty.Create("FontColorPressed", typeof(Color), typeof(MelvidexButton), ColorResources.ButtonFontColorEnable, BindingMode.TwoWay);
        public static readonly BindableProperty FontColorDisabledProperty = BindableProperty.Create("FontColorDisabled", typeof(Color), typeof(MelvidexButton), ColorResources.ButtonFontColorDisable, BindingMode.TwoWay);
        public static readonly BindableProperty BackgroundColorEnabledProperty = BindableProperty.Create("BackgroundColorEnabled", typeof(Color), typeof(MelvidexButton), ColorResources.ButtonBackgroundEnable, BindingMode.TwoWay);
        public static readonly BindableProperty BackgroundColorDisabledProperty = BindableProperty.Create("BackgroundColorDisabled", typeof(Color), typeof(MelvidexButton), ColorResources.ButtonBackgroundDisable, BindingMode.TwoWay);
        public static readonly BindableProperty BackgroundColorPressedProperty = BindableProperty.Create("BackgroundColorPressed", typeof(Color), typeof(MelvidexButton), ColorResources.ButtonBackgroundPressed, BindingMode.TwoWay);
    }
}
