/*
 * Extends the Xamarin.Forms web view with a bindable integer zoom level that a platform renderer
 * can read.
 */
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class MelvidexWebView : WebView
    {
        public MelvidexWebView()
        {
        }

        /// <summary>
        /// Defaults to 100, and the code here puts no bounds on the value.
        /// </summary>
        public static readonly BindableProperty ZoomInLevelProperty = BindableProperty.Create(
            propertyName: "ZoomInLevel",
            returnType: typeof(int),
            declaringType: typeof(MelvidexWebView),
            defaultValue: 100);

        public int ZoomInLevel
        {
            get { return (int)GetValue(ZoomInLevelProperty); }
            set { SetValue(ZoomInLevelProperty, value); }
        }
    }
}
