using System.IO;

namespace Melvidex.Mobile.Contracts
{
	/// <summary>
	/// Native logging at a LogLevel, plus trace and stack text.
	/// </summary>
	public interface IPlatformLogService
	{
		void PlatformLog(LogLevel level, string message);

		/// <summary>
		/// DO NOT USE.
		/// 
		/// We had to expose this for leak canary framework support and there's really no good reason to use this.
		/// </summary>
		TextWriter TraceWriter { get; }

		string StackTrace { get; }
	}
}
