using System.Threading.Tasks;
using Melvidex.Mobile.Android.Views;

namespace Melvidex.Mobile.Contracts
{
	/// <summary>
	/// Loads pictures and avatars from the server into image views (Android only: it names the Android ImageViewRemote).
	/// </summary>
	public interface IImageLoaderService
	{
		Task LoadImageAsync(string url, ImageViewRemote imageView, int placeholderImageResource = -1);
		Task LoadAvatarAsync(string url, ImageViewRemote imageView, bool smallAvatar);
	}
}
