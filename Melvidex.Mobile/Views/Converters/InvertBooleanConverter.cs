/*
 * Negates a bound boolean for one-way bindings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.Converters
{
	public class InvertBooleanConverter : IValueConverter
	{
		#region IValueConverter implementation

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool)
			{
				return !(bool)value;
			}

			// Null or non-bool input gives false rather than true, so unknown input reads as
			// false.
			return false;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
