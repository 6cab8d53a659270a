/*
 * Prefixes any bound value with "MRN: " for one-way display, shared through a single static
 * instance.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.Converters
{
    public class MrnLabelConverter : IValueConverter
    {
        private static readonly MrnLabelConverter InstanceField = new MrnLabelConverter();

        public static MrnLabelConverter Instance
        {
            get { return InstanceField; }
        }

        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // No type check is made here: concatenation uses the value's ToString, so 12345 gives
            // "MRN: 12345" and null gives just "MRN: ".
            return "MRN: " + value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
