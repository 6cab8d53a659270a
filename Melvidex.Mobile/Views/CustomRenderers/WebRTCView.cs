/*
 * Provides a content view whose platform renderer can keep its native video control in
 * NativeControl, which is typed as object.
 */
using Melvidex.Mobile.Services;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    /// <summary>
    /// Contains platform specific video renderers
    /// </summary>
    public class WebRTCView : ContentView
    {
        public object NativeControl { get; set; }

        /// <summary>
        /// Yields null whenever the binding context is not a WebRTCCallViewModel, because it uses
        /// an as cast.
        /// </summary>
        WebRTCCallViewModel ViewModel
        {
            get
            {
                return BindingContext as WebRTCCallViewModel;
            }
        }

        public WebRTCView()
        {
        }


    }
}
