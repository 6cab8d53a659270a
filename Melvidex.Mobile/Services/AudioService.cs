/*
 * Forwards ringtone start and stop requests to the injected platform audio service, which does the
 * playback; this class keeps no state of its own.
 */
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Services
{
    public class AudioService : IAudioService
    {
        private readonly IAudioPlatformService _audioPlatformService;

        public AudioService(IAudioPlatformService audioPlatformService) {
            _audioPlatformService = audioPlatformService;
        }


        public void PlayRingtone(bool isSpeakerOn)
        {
            _audioPlatformService.PlayRingtone(isSpeakerOn);
        }

        public void StopRingtone()
        {
            _audioPlatformService.StopRingtone();
        }
    }
}
