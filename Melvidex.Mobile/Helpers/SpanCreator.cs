/*
 * Builds Xamarin.Forms Span objects that share the compose-message font's size, family and
 * attributes, and differ only in foreground color. Each call returns a new Span holding the given
 * text. The font values are read from FontResources.ComposeMessageFont on every call, so a change
 * there affects only spans made afterward.
 */
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Helpers
{
    public static class SpanCreator
    {
        /// <summary>
        /// Colors the text with ColorResources.Purple.
        /// </summary>
        public static Span MakePurpleSpan(string text)
        {
            return new Span
            {
                Text = text,
                ForegroundColor = ColorResources.Purple,
                FontSize = FontResources.ComposeMessageFont.FontSize,
                FontFamily = FontResources.ComposeMessageFont.FontFamily,
                FontAttributes = FontResources.ComposeMessageFont.FontAttributes
            };
        }

        /// <summary>
        /// Colors the text with ColorResources.LighterGreyText.
        /// </summary>
        public static Span MakeLightGreySpan(string text)
        {
            return new Span
            {
                Text = text,
                ForegroundColor = ColorResources.LighterGreyText,
                FontSize = FontResources.ComposeMessageFont.FontSize,
                FontFamily = FontResources.ComposeMessageFont.FontFamily,
                FontAttributes = FontResources.ComposeMessageFont.FontAttributes
            };
        }

        /// <summary>
        /// Colors the text with ColorResources.DarkThemeText.
        /// </summary>
        public static Span MakeDarkGreySpan(string text)
        {
            return new Span
            {
                Text = text,
                ForegroundColor = ColorResources.DarkThemeText,
                FontSize = FontResources.ComposeMessageFont.FontSize,
                FontFamily = FontResources.ComposeMessageFont.FontFamily,
                FontAttributes = FontResources.ComposeMessageFont.FontAttributes
            };
        }

        /// <summary>
        /// The returned Span is styled the same as MakeDarkGreySpan: DarkThemeText color with the
        /// compose-message font.
        /// </summary>
        public static Span MakeDarkGreyLinkSpan(string text)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
            };

            return new Span
            {
                Text = text,
                ForegroundColor = ColorResources.DarkThemeText,
                FontSize = FontResources.ComposeMessageFont.FontSize,
                FontFamily = FontResources.ComposeMessageFont.FontFamily,
                FontAttributes = FontResources.ComposeMessageFont.FontAttributes
            };
        }
    }
}
