/*
 * Shows a single PIN dot whose bindable PinState picks which of two images is visible. Changing
 * the state sets the two images' opacity, and neither image is removed.
 */
namespace Melvidex.Mobile.Views.Pin
{

    using Xamarin.Forms;

    public partial class PinDotView : ContentView
    {
        public PinState PinState
        {
            get { return (PinState)GetValue(PinStateProperty); }
            set { SetValue(PinStateProperty, value); }
        }

        /// <summary>
        /// Xamarin.Forms raises the change callback only when the value actually changes, so the
        /// default Empty alone never runs it.
        /// </summary>
        public static readonly BindableProperty PinStateProperty =
            BindableProperty.Create(
                propertyName: nameof(PinState),
                returnType: typeof(PinState),
                declaringType: typeof(PinDotView),
                defaultValue: PinState.Empty,
                defaultBindingMode: BindingMode.Default,
                propertyChanged: OnPinStateChanged);

        private static void OnPinStateChanged(BindableObject obj, object oldValue, object newValue)
        {
            var entry = (PinDotView)obj;
            // A value that is neither Empty nor Full leaves both images at opacity 0.
            entry._pinImage.Opacity = ((PinState)newValue) == PinState.Empty ? 1 : 0;
            entry._pinImageFull.Opacity = ((PinState)newValue) == PinState.Full ? 1 : 0;
        }

        public PinDotView()
        {
            // Builds the named images that OnPinStateChanged later dereferences.
            InitializeComponent();
        }
    }
}
