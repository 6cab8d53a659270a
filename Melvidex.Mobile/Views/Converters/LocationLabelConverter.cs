/*
 * Prefixes a bound string with "Loc: " for one-way display, shared through a single static
 * instance.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.Converters
{
    public class LocationLabelConverter : IValueConverter
    {
        private static readonly LocationLabelConverter InstanceField = new LocationLabelConverter();

        public static LocationLabelConverter Instance
        {
            get { return InstanceField; }
        }

        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // For example, "Ward 3" becomes "Loc: Ward 3".
                return "Loc: " + (string)value;
            }

            // Null or non-string values fall back to the bare prefix rather than to their ToString
            // text.
            return "Loc: ";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // No reverse conversion exists, so two-way bindings throw.
            throw new NotImplementedException();
        }

        #endregion
    }
}
