/*
 * Parses a string as a DateTime using the current culture; a null or unparsable input gives
 * default(DateTime).
 */
using System;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class StringToDateTimeResolver
	{
		public static DateTime Resolve(string sourceMember)
		{
			var isDateParsed = DateTime.TryParse(sourceMember, out var date);

			return isDateParsed ? date : default(DateTime);
		}
	}
}
