// Stands in for the IceLink SDK's licence check. There is no valid key for this SDK: SetKey refuses every key, as IceLink
// refuses an invalid one, and the check stays in force.
using System;

namespace VALMEBEX.IceLink
{
	public static class License
	{
		public static void SetKey(string key)
		{
			throw new Exception("The IceLink license key is not valid.");
		}
	}
}
