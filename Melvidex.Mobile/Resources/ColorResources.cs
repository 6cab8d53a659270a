/*
 * Holds the app's shared palette as static colors parsed once from hex strings, plus a Random
 * property that makes a new color on every read. Most entries are fixed values. The two
 * theme-aware text colors are chosen when the class is first initialized, by asking the registered
 * IEnvironment for the operating system theme, and only on iOS. Every field is static readonly, so
 * a theme switch after first use leaves these values unchanged.
 */
namespace Melvidex.Mobile.Resources
{
    using System;
    using Melvidex.Mobile.Contracts;

    using Xamarin.Forms;

    public static class ColorResources
    {
        /// <summary>
        /// Each read draws three values from the shared generator. Next(255) returns 0 to 254, so
        /// each channel stays in that range, and FromRgb always gives a fully opaque color.
        /// </summary>
        public static Color Random => Color.FromRgb(_r.Next(255), _r.Next(255), _r.Next(255));

        /// <summary>
        /// The generator is used only through the Random property. Static field initializers run
        /// before any member can be read, so declaring it after the property is harmless.
        /// </summary>
        private static readonly Random _r = new Random();

        /// <summary>
        /// Six-digit hex strings are parsed as RGB with no alpha, so each color in this group is
        /// fully opaque.
        /// </summary>
        public static readonly Color Purple = Color.FromHex("#ca7cff");
        public static readonly Color White = Color.FromHex("#FFFFFF");
        public static readonly Color Orange = Color.FromHex("#FFA500");
        public static readonly Color BackgroundGrey = Color.FromHex("#EBEBEB");
        public static readonly Color LightGreyBackground = Color.FromHex("#F2F2F2");
        public static readonly Color GreyBackgroundColor = Color.FromHex("#D7D7D7");
        public static readonly Color DarkGreyBackground = Color.FromHex("#4F4F4F");
        public static readonly Color BackgroundBlue = Color.FromHex("#16B0F9");
        public static readonly Color BottomMenuBackgroundColor = Color.FromHex("#EFEFEF");
        public static readonly Color LightBlue = Color.FromHex("#86C7EA");
        public static readonly Color DarkBlue = Color.FromHex("#115D93");
        public static readonly Color DarkBlueWizard = Color.FromHex("#1498D7");
        /// <summary>
        /// Eight-digit hex strings put alpha first. Here 0x66 is 102 of 255, so this is black at
        /// about 40 percent opacity over the content beneath.
        /// </summary>
        public static readonly Color TransparentBlack = Color.FromHex("#66000000");
        public static readonly Color ListDividerColor = Color.FromHex("#D7D7D7");
        /// <summary>
        /// The leading 0x22 is 34 of 255, so this dark grey overlay is only about 13 percent
        /// opaque.
        /// </summary>
        public static readonly Color LightGreyButtonBackgroundOverlayColor = Color.FromHex("#22222222");

        public static readonly Color LightRedBackground = Color.FromHex("#FCF1F1");
        public static readonly Color LightGreenBackground = Color.FromHex("#EBFEE7");
        public static readonly Color LightBlueBackground = Color.FromHex("#E7F9FF");
        public static readonly Color EditCellSelectedBlueBackground = Color.FromHex("#ECF3FC");
        public static readonly Color TopBarGrey = Color.FromHex("#8B8B8B");
        public static readonly Color StandardBlueText = Color.FromHex("#00ACED");
        
        // Dark and Light mode colors
        public static readonly Color WhiteText
            = Color.FromHex("#FFFFFF");
        /// <summary>
        /// On iOS in dark mode this is white; otherwise it is the same near-black as DarkText. The
        /// &amp;&amp; short-circuits, so DependencyService is consulted only on iOS. There, an
        /// IEnvironment implementation must already be registered when ColorResources is first
        /// touched, or the lookup fails inside the type initializer and the whole class becomes
        /// unusable.
        /// </summary>
        public static readonly Color DarkThemeText 
            = ((Device.OS == TargetPlatform.iOS) && DependencyService.Get<IEnvironment>().GetOperatingSystemTheme() == Theme.Dark)
                ? Color.FromHex("#FFFFFF") 
                : Color.FromHex("#181818");
        /// <summary>
        /// Runs the same test as DarkThemeText with its own DependencyService call. It gives mid
        /// grey in iOS dark mode and otherwise the near-black shared with DarkText, so outside dark
        /// mode it is not grey at all.
        /// </summary>
        public static readonly Color DarkThemeGreyText
            = ((Device.OS == TargetPlatform.iOS) && DependencyService.Get<IEnvironment>().GetOperatingSystemTheme() == Theme.Dark)
                ? Color.FromHex("#898989")
                : Color.FromHex("#181818");
        public static readonly Color DarkText = Color.FromHex("#181818");
        public static readonly Color GreyText = Color.FromHex("#727272");
        public static readonly Color LighterGreyText = Color.FromHex("#898989");
        public static readonly Color DisabledText = Color.FromHex("#BCBCBC");
        public static readonly Color YellowText = Color.FromHex("#FCF64A");
        public static readonly Color OrangeText = Color.FromHex("#F7941D");
        public static readonly Color RedText = Color.FromHex("#F55252");
        public static readonly Color GreenText = Color.FromHex("#21D400");
        public static readonly Color WhiteTextPressedStateIOSTopBar = Color.FromHex("#757575");
        public static readonly Color BottomMenuButtonTextColor = Color.FromHex("#B5B5B5");
        public static readonly Color BottomMenuButtonTextColorSelected = Color.FromHex("#0D9DFB");
        public static readonly Color DefaultLoginBorderColor = Color.FromHex("#16B0F9");
        /// <summary>
        /// Uses the built-in Xamarin.Forms red rather than a hex value from this palette.
        /// </summary>
        public static readonly Color DefaultLoginBorderColorOnError = Color.Red;
        public static readonly Color MelvidexButtonOnBlueBackgroundBackgroundEnable = Color.FromHex("#1398d7");
        public static readonly Color ButtonBackgroundEnable = Color.FromHex("#16B0F9");
        public static readonly Color ButtonBackgroundDisable = Color.FromHex("#14a7ed");
        public static readonly Color ButtonBackgroundPressed = Color.FromHex("#2aa2db");
        public static readonly Color ButtonFontColorEnable = Color.White;
        public static readonly Color ButtonFontColorDisable = Color.FromHex("#94d7f6");
        public static readonly Color RedBackgroundColorEnable = Color.FromHex("#F8504D");
        public static readonly Color RedBackgroundColorPressed = Color.FromHex("#E14542");
        public static readonly Color GreenBackgroundColorEnable = Color.FromHex("#67D890");
        public static readonly Color GreenBackgroundColorPressed = Color.FromHex("#60b684");
        public static readonly Color ButtonPinColor = Color.FromHex("#5ACAFF");
        /// <summary>
        /// The leading 0xb0 is 176 of 255, so this is white at roughly 69 percent opacity.
        /// </summary>
        public static readonly Color WhiteTransparentButtonBackground = Color.FromHex("#b0ffffff");
        public static readonly Color ImageButtonBackgroundPressed = Color.FromHex("#DFDFDF");
        public static readonly Color AndroidTopBarButtonBackgroundPressed = Color.FromHex("#115D93");
        public static readonly Color PatientMessageBackground = Color.FromHex("#FFFFFF");
        public static readonly Color DirectMessageBackground = Color.FromHex("#F5FBFE");
        public static readonly Color AlertMessageBackground = Color.FromHex("#FCF1F1");
        public static readonly Color WhiteListBackground = Color.FromHex("#FFFFFF");
        public static readonly Color SummaryListPressedBackground = Color.FromHex("#C1C1C1");
        /// <summary>
        /// The leading 0xd0 is 208 of 255, so this is white at about 82 percent opacity, more
        /// opaque than WhiteTransparentButtonBackground.
        /// </summary>
        public static readonly Color WhiteTransparentComposeBackground = Color.FromHex("#d0ffffff");
        public static readonly Color PatientHeaderTextColor = Color.FromHex("#707070");
        public static readonly Color TheirMessageBackgroundColor = Color.FromHex("#EBEBEB");
        public static readonly Color YourMessageBackgroundColor = Color.FromHex("#5CC8FB");
        public static readonly Color YourMessageTimestampColor = Color.FromHex("#DDF2FB");
        public static readonly Color DigestBorder = Color.FromHex("#DADADA");
        public static readonly Color DigestBackground = Color.FromHex("#f8f8f8");
        public static readonly Color AlertWhiteBackground = Color.FromHex("#FFFFFF");
        /// <summary>
        /// The leading 0xA0 is 160 of 255, so this mid grey is about 63 percent opaque.
        /// TransparentLightGreyBackground below uses the same grey at 0x20, about 13 percent.
        /// </summary>
        public static readonly Color TransparentGreyBackground = Color.FromHex("#A0888888");
        public static readonly Color TransparentLightGreyBackground = Color.FromHex("#20888888");
        public static readonly Color PatientCensusBackgroundGrey = Color.FromHex("#D1D1D1");

        public static readonly Color ToastBlueBackground = Color.FromHex("#4A90E2");
    }
}
