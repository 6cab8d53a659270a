using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Melvidex.Mobile.Android.Services;
using Melvidex.Mobile.Contracts;

[assembly: Xamarin.Forms.Dependency(typeof(AudioPlatformService))]

namespace Melvidex.Mobile.Android.Services
{
	/// <summary>
	/// Plays the app's notification tones and the call ringtone. It is also an Android service, so that MainActivity
	/// (and the screen on/off receiver) can keep it running while the app is in the background.
	/// </summary>
	[Service]
	public class AudioPlatformService : Service, IAudioPlatformService
	{
		const long VibrateMilliseconds = 400;

		static readonly object _lock = new object();
		static MediaPlayer _ringtonePlayer;
		static Mode _modeBeforeRingtone;

		public override IBinder OnBind(Intent intent)
		{
			return null;
		}

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			return StartCommandResult.Sticky;
		}

		public override void OnDestroy()
		{
			StopRingtone();
			base.OnDestroy();
		}

		/// <summary>
		/// Plays the tone of a raw resource by name (e.g. "priority_stat"); an unknown or empty name plays the device's notification sound.
		/// </summary>
		public void PlaySound(ILogService logger, string filename, bool withVibrate = true)
		{
			var context = Application.Context;
			try
			{
				var name = string.IsNullOrEmpty(filename) ? null : System.IO.Path.GetFileNameWithoutExtension(filename);
				var resourceId = name == null ? 0 : context.Resources.GetIdentifier(name, "raw", context.PackageName);
				if (resourceId != 0)
				{
					var player = MediaPlayer.Create(context, resourceId);
					player.Completion += (sender, e) => player.Release();
					player.Start();
				}
				else
				{
					RingtoneManager.GetRingtone(context, RingtoneManager.GetDefaultUri(RingtoneType.Notification)).Play();
				}

				if (withVibrate)
				{
					(context.GetSystemService(Context.VibratorService) as Vibrator)?.Vibrate(VibrateMilliseconds);
				}
			}
			catch (Exception ex)
			{
				logger?.LogError($"Could not play sound {filename}: {ex.Message}");
			}
		}

		public void PlayRingtone(bool isSpeakerOn)
		{
			var context = Application.Context;
			lock (_lock)
			{
				StopRingtone();
				var audioManager = (AudioManager)context.GetSystemService(Context.AudioService);
				_modeBeforeRingtone = audioManager.Mode;
				audioManager.Mode = isSpeakerOn ? Mode.Ringtone : Mode.InCommunication;
				audioManager.SpeakerphoneOn = isSpeakerOn;

				_ringtonePlayer = MediaPlayer.Create(context, Resource.Raw.call_ringtone);
				_ringtonePlayer.Looping = true;
				_ringtonePlayer.Start();
			}
		}

		public void StopRingtone()
		{
			lock (_lock)
			{
				if (_ringtonePlayer == null)
				{
					return;
				}
				_ringtonePlayer.Stop();
				_ringtonePlayer.Release();
				_ringtonePlayer = null;
				var audioManager = (AudioManager)Application.Context.GetSystemService(Context.AudioService);
				audioManager.Mode = _modeBeforeRingtone;
			}
		}
	}
}
