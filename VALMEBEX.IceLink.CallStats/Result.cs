using System;

namespace VALMEBEX.IceLink.CallStats
{
	/// <summary>
	/// This class represents the status of outgoing messages
	/// </summary>
	internal class Result
	{
		/// <summary>
		/// Shows the status of the message
		/// </summary>
		internal ResultType Type { get; set; }
		/// <summary>
		/// Contains the exact response raw data in case case of Success or ResponseIssue
		/// </summary>
		internal string Response { get; set; }
		/// <summary>
		/// Contains the exception object for ConnectionError, DataError and GeneralError
		/// </summary>
		internal Exception Exception { get; set; }
	}
}
