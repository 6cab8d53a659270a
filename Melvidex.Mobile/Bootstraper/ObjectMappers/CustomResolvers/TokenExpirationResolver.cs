/*
 * Turns an expires-in seconds string into a local expiry time; "3600" gives one hour from now, and
 * an unparsable value gives now.
 */
using System;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class TokenExpirationResolver
	{
		public static DateTime Resolve(string sourceMember)
		{
			int expiresIn;
			int.TryParse(sourceMember, out expiresIn);

			return DateTime.Now.AddSeconds(expiresIn);
		}
	}
}
