using System;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class AvatarUrlResolver
	{
		public static string Resolve( string sourceMember )
		{
			// A blank or missing avatar maps to an empty string, never null.
			if ( string.IsNullOrWhiteSpace(sourceMember))
				return "";

			if (sourceMember.StartsWith("http://", StringComparison.CurrentCultureIgnoreCase))
			{
				Uri myUri = new Uri(sourceMember);
				return myUri.AbsoluteUri;
			}

			if (sourceMember.StartsWith("https://", StringComparison.CurrentCultureIgnoreCase))
			{
				Uri myUri = new Uri(sourceMember);
				return myUri.AbsoluteUri;
			}
			string resultUrl = sourceMember.TrimStart('/', '\\');
			return new Uri(string.Format("https://{0}", resultUrl)).AbsoluteUri;
		}
	}
}
