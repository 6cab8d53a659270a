/*
 * Passes DateTime values through unchanged; the nullable overload returns its value or null, and
 * neither overload converts time zones.
 */
using System;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class UtcDateTimeResolver
	{
		public static DateTime Resolve(DateTime sourceMember) => sourceMember;

		public static DateTime? Resolve(DateTime? sourceMember)
		{
			if (sourceMember != null && sourceMember.HasValue)
			{
				return sourceMember.Value;
			}

			return null;
		}
	}
}
