/*
 * Wraps a proximity on/off state for an event and copies each orientation reading from Android's
 * OrientationListener into the hosting MainActivity.
 */
using Android.Content;
using Android.Views;

using System;

namespace Melvidex.Mobile.Android
{
    public class ProximitySensorValueChangedEventArgs : System.EventArgs
    {
        public bool ProximityStateValue { get; private set; }

        public ProximitySensorValueChangedEventArgs(bool proximityStateValue)
        {
            this.ProximityStateValue = proximityStateValue;
        }
    }

    internal class MelvidexOrientationListener : OrientationListener
    {
        private readonly MainActivity _parent;

        public MelvidexOrientationListener(Context context) : base(context)
        {
            // The context must be a MainActivity, or this cast throws InvalidCastException.
            this._parent = (MainActivity)context;
        }

        public override void OnOrientationChanged(int orientation)
        {
            // Degrees are stored unchanged, including the -1 Android reports when orientation is
            // unknown.
            this._parent.DeviceOrientationDegrees = orientation;
        }
    }
}
