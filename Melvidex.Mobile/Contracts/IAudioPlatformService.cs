/*
 * Platform audio contract: play a named sound, vibrating unless told not to, and start or stop a
 * ringtone.
 */
namespace Melvidex.Mobile.Contracts
{
	public interface IAudioPlatformService
	{
		void PlaySound(ILogService logger, string filename, bool withVibrate = true);
		void PlayRingtone(bool isSpeakerOn);
		void StopRingtone();
	}
}
