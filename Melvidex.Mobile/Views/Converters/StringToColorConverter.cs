/*
 * Maps a state string to a text color from ColorResources, dimmed for "Disabled" and dark
 * otherwise; the class is internal and shared through one static instance.
 */
using System;
using System.Globalization;
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.Converters
{
    class StringToColorConverter : IValueConverter
    {
        private static readonly StringToColorConverter InstanceField = new StringToColorConverter();

        public static StringToColorConverter Instance
        {
            get { return InstanceField; }
        }

        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stringValue = string.Empty;
            // Null becomes an empty string, which matches no case and gets the dark color.
            if (value != null)
            {
                stringValue = value.ToString();
            }
            // Matching is exact and case-sensitive, so "disabled" or "Enabled " also get the dark
            // color.
            switch (stringValue)
            {
                case "Disabled":
                    return ColorResources.DisabledText;
                case "Enabled":
                    return ColorResources.DarkText;
            }
            return ColorResources.DarkText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back returns null instead of throwing.
            return null;
        }

        #endregion
    }
}
