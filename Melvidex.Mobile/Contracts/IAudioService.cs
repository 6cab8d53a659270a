/*
 * Narrower audio contract that only starts a ringtone, with a speaker choice, and stops it.
 */
namespace Melvidex.Mobile.Contracts
{
	public interface IAudioService
	{
		void PlayRingtone(bool isSpeakerOn);
		void StopRingtone();
	}
}
