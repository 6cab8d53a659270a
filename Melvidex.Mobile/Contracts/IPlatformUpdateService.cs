/*
 * Declares an asynchronous update from a URL that reports DownloadBytesProgress through a
 * callback.
 */
using System;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Contracts
{
	public interface IPlatformUpdateService
	{
		Task Update(string url, Action<DownloadBytesProgress> progressAction);
	}
}
