// Stands in for the IceLink SDK: math helpers.
using System;

namespace VALMEBEX.IceLink
{
	public static class MathAssistant
	{
		public static int Min(int a, int b)
		{
			return Math.Min(a, b);
		}
	}
}
