/*
 * Turns a bound date into a "DOB: " label for one-way display, shared through a single static
 * instance.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.Converters
{
    public class DOBLabelConverter : IValueConverter
    {
        private static readonly DOBLabelConverter InstanceField = new DOBLabelConverter();

        public static DOBLabelConverter Instance
        {
            get { return InstanceField; }
        }

        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                // The slash stands for the current culture's date separator, so with a "/" culture
                // 5 March 1980 gives "DOB: 03/05/1980".
                return "DOB: " + ((DateTime)value).ToString("MM/dd/yyyy");
            }

            // Null or any non-DateTime value yields the bare prefix.
            return "DOB: " ;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back to a date is not supported, so two-way bindings throw.
            throw new NotImplementedException();
        }

        #endregion
    }
}
