/*
 * Maps the Android night-mode setting of the current activity's configuration to the app's Theme,
 * with Light as the result in every case except an explicit night mode.
 */
using System;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.OS;
using Plugin.CurrentActivity;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Android.Services
{
    public class Environment_Android : IEnvironment
    {
        #region [ Public Methods ]

        public Theme GetOperatingSystemTheme()
        {
            if ((int)Build.VERSION.SdkInt >= 8)
            {
                // Masking with NightMask keeps only the night bits, so other UI mode flags cannot
                // affect the switch; an undefined night mode falls to the default and yields
                // Light.
                UiMode currentMode = CrossCurrentActivity.Current.Activity.Resources.Configuration.UiMode & UiMode.NightMask;
                switch(currentMode)
                {
                    case UiMode.NightNo:
                        return Theme.Light;
                    case UiMode.NightYes:
                        return Theme.Dark;
                    default:
                        return Theme.Light;
                }
            }
            return Theme.Light;
        }
        #endregion
    }
}
