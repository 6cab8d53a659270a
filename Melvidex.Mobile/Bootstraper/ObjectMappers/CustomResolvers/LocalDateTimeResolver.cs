/*
 * Date helpers for mapping: the plain overload converts to UTC with ToUniversalTime, while the
 * nullable overload returns its value unchanged, or null.
 */
using System;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class LocalDateTimeResolver
	{
		public static DateTime Resolve(DateTime sourceMember) => sourceMember.ToUniversalTime();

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
