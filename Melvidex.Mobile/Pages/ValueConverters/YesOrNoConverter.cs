/*
 * Two one-way XAML value converters: one turns a bool into "Yes" or "No", the other turns a
 * DateTime into short date text. Any other input is returned unchanged, and converting back
 * throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melvidex.Mobile.Pages.ValueConverters
{
    public class BooleanToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                if ((bool)value == false) return "No";
                return "Yes";
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class DateTimeToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime dateTime;
            // The DateTime is turned into a string and parsed back before it is formatted. For 5
            // March 2021 under an English culture, the result is "Mar 5 2021".
            if (value is DateTime && DateTime.TryParse(value.ToString(), out dateTime))
            {
                return dateTime.ToString("MMM d yyyy");
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
