/*
 * Forwards each key's tap as its own KeyPressed event, passing the same arguments object but with
 * the keypad as sender.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Views.Pin
{
    public partial class NumericKeypadView : ContentView
    {
        public event EventHandler<NumericKeyTappedEventArgs> KeyPressed;

        public NumericKeypadView()
        {
            InitializeComponent();
        }
        
        private void NumericKeyTappedHandler(object sender, NumericKeyTappedEventArgs args)
        {
            OnKeyPressed(args);
        }
        
        private void OnKeyPressed(NumericKeyTappedEventArgs args)
        {
            // Nothing is raised when there is no subscriber.
            KeyPressed?.Invoke(this, args);
        }
        
    }
}
