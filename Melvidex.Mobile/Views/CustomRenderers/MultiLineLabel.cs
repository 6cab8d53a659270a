using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class MultiLineLabel : Label
    {
        /// <summary>
        /// Default is -1, a value no real line count can take.
        /// </summary>
        public int Lines
        {
            get { return (int)base.GetValue(LinesProperty); }
            set { base.SetValue(LinesProperty, value); }
        }

        //This is only needed because we set the default for the bindable property to -1 
        private static int _defaultLineSetting = -1;
        /// <summary>
        /// TwoWay, so a count changed on the control reaches the bound source.
        /// </summary>
        public static readonly BindableProperty LinesProperty = BindableProperty.Create("Lines", typeof(int), typeof(MultiLineLabel), _defaultLineSetting, BindingMode.TwoWay);
    }
}
