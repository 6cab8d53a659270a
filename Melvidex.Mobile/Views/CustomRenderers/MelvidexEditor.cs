/*
 * Extends the Xamarin.Forms editor with a bindable placeholder string and events that pass signals
 * between shared code and a platform renderer. A renderer reports line counts through
 * InvokeLineCountChanged, which raises LineCountChanged. The two public methods ask iOS
 * subscribers to enable or disable unfocusing by raising the matching events. Raising any of these
 * events with no subscribers does nothing.
 */
using System;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class MelvidexEditor : Editor
    {
        public class LineCountChangedEventArgs : EventArgs
        {
            public int LineCount { get; private set; }

            public LineCountChangedEventArgs(int lineCount)
            {
                LineCount = lineCount;
            }
        }



        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public static readonly BindableProperty PlaceHolderProperty = BindableProperty.Create(
            propertyName: "PlaceHolder",
            returnType: typeof(string),
            declaringType: typeof(MelvidexEditor),
            defaultValue: "");

        public string PlaceHolder
        {
            get { return (string)GetValue(PlaceHolderProperty); }
            set { SetValue(PlaceHolderProperty, value); }
        }

        /// <summary>
        /// Builds new args on every call and does not compare with the previous count, so the same
        /// count reported twice raises the event twice.
        /// </summary>
        public void InvokeLineCountChanged(int lineCount)
        {
            LineCountChanged?.Invoke(this, new LineCountChangedEventArgs(lineCount));
        }
        public event EventHandler<LineCountChangedEventArgs> LineCountChanged;


        public event EventHandler<EventArgs> DisableUnfocusIOS;
        void InvokeDisableUnfocusIOS()
        {
            if (DisableUnfocusIOS != null)
                DisableUnfocusIOS(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> EnableUnfocusIOS;
        void InvokeEnableUnfocusIOS()
        {
            if (EnableUnfocusIOS != null)
                EnableUnfocusIOS(this, EventArgs.Empty);
        }

        public void EnableUnfocusAndUnfocusView()
        {
            this.InvokeEnableUnfocusIOS();
        }

        public void DisableUnfocusAndMaintainFocus()
        {
            this.InvokeDisableUnfocusIOS();
        }
    }
}
