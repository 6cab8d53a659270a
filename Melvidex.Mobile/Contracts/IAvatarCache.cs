/*
 * Contract for caching avatar image bytes keyed by URL, with a try-get lookup.
 */
namespace Melvidex.Mobile.Contracts
{
	public interface IAvatarCache
	{
		void AddAvatar(string url, byte[] data);
		bool TryGetAvatar(string url, out byte[] data);
	}
}
