/*
 * A single PIN keypad digit. Setting NumericValue to 0–9 swaps the image button's normal and hover
 * pictures to match that digit. A click on the button raises Tapped with that digit in the event
 * arguments.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Views.Pin
{
    public partial class NumericKeyView : ContentView
    {
        #region Fields

        private int _numericValue;

        #endregion

        #region Properties

        public int NumericValue
        {
            get => _numericValue;
            set
            {
                // Out-of-range values throw before the field changes, so the field and the images
                // keep the last valid digit.
                if (value < 0 || value > 9)
                {
                    throw new ArgumentException("Value must be between 0 and 9");
                }

                _numericValue = value;

                UpdateView();
            }
        }

        #endregion
        #region Events

        public event EventHandler<NumericKeyTappedEventArgs> Tapped;

        #endregion

        #region Constructor

        public NumericKeyView()
        {
            InitializeComponent();
        }

        #endregion

        #region Handlers

        private void UpdateView()
        {
            // For a value of 3, the button shows pin_3_empty.png normally and pin_3_full.png on
            // hover.
            _imageButton.ImageSource = ImageSource.FromFile("pin_" + NumericValue + "_empty.png");
            _imageButton.HoverImageSource = ImageSource.FromFile("pin_" + NumericValue + "_full.png");
        }

        private void ImageButtonClicked(object sender, EventArgs args)
        {
            OnTapped();
        }

        #endregion

        #region Private methods

        private void OnTapped()
        {
            // The null-conditional call skips raising the event when no handler is attached.
            Tapped?.Invoke(this, new NumericKeyTappedEventArgs(NumericValue));
        }

        #endregion
    }

    public class NumericKeyTappedEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Holds the digit the key carried at the moment it was tapped.
        /// </summary>
        public int NumericalValue { get; set; }

        #endregion

        #region Constructor

        public NumericKeyTappedEventArgs(int numericValue)
        {
            NumericalValue = numericValue;
        }

        #endregion
    }
}
