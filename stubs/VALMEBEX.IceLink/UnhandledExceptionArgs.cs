// Stands in for the IceLink SDK: the arguments of an unhandled exception event.
using System;

namespace VALMEBEX.IceLink
{
	public class UnhandledExceptionArgs
	{
		public Exception Exception { get; private set; }

		public UnhandledExceptionArgs(Exception exception)
		{
			Exception = exception;
		}
	}
}
