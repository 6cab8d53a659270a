/*
 * An Image sized 182 by 18 that carries a bindable AnimationFrameLength, defaulting to 120.0, for
 * other code to read. The logger comes from the DependencyService container each time it is used.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class MelvidexActivityIndicator : Image
    {
        /// <summary>
        /// This is resolved again on every read, so an IContainer must already be registered before
        /// the constructor runs on iOS.
        /// </summary>
        private IContainer MelvidexContainer => DependencyService.Get<IContainer>();
        private ILogService Logger => MelvidexContainer.Resolve<ILogService>();

        public MelvidexActivityIndicator()
        {
            HeightRequest = 18;
            WidthRequest = 182;

            // On iOS the width stays 182, so the only added effect is the log entry.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Logger.LogInfo("MelvidexActivity iOS width");
                WidthRequest = 182;
            }
        }

        public double AnimationFrameLength
        {
            get { return (double)base.GetValue(AnimationFrameLengthProperty); }
            set { base.SetValue(AnimationFrameLengthProperty, value); }
        }
        
        /// <summary>
        /// The default is 120.0, and TwoWay lets a binding write changes back to its source.
        /// </summary>
        public static readonly BindableProperty AnimationFrameLengthProperty = BindableProperty.Create("AnimationFrameLength", typeof(double), typeof(MelvidexActivityIndicator), 120.0, BindingMode.TwoWay);
    }
}
