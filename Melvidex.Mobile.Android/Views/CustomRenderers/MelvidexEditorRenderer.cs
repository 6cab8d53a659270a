/*
 * Android editor renderer that styles the native text field when an element is first attached,
 * installs DisableContextActions as its selection and insertion action-mode callbacks, and reports
 * line-count changes to the MelvidexEditor element. Each text change compares the native LineCount
 * with the last count seen and, when they differ, calls InvokeLineCountChanged on the element.
 */
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using TypefaceStyle = Android.Graphics.TypefaceStyle;
using TextChangedEventArgs = Android.Text.TextChangedEventArgs;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
    public class MelvidexEditorRenderer : EditorRenderer
    {
        /// <summary>
        /// Last line count sent to the element. It starts at 0, so the first change that produces
        /// one line already triggers a notification.
        /// </summary>
        private int previousLineCount;

        public MelvidexEditorRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // Styling and the TextChanged subscription run only when there was no previous
            // element, so the handler is attached once.
            if (e.OldElement == null)
            {
                Control.CustomSelectionActionModeCallback = Control.CustomInsertionActionModeCallback = new DisableContextActions();

                Control.SetTextColor(ColorResources.DarkText.ToAndroid());
                Control.SetTypeface(FontResources.TextEditorMessageFont.ToTypeface(), TypefaceStyle.Normal);
                Control.SetTextSize(ComplexUnitType.Sp, FontResources.TextEditorMessageFont.ToScaledPixel());
                Control.SetHintTextColor(ColorResources.LighterGreyText.ToAndroid());
                Control.SetHint(Resource.String.MessagePlaceholder);
                Control.SetBackgroundColor(Color.White.ToAndroid());
                Control.TextChanged += HandleTextChanged;

                Control.PrivateImeOptions = "nm";
            }
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing that stays on the same line sends nothing.
            if (previousLineCount != Control.LineCount)
            {
                previousLineCount = Control.LineCount;
                ((MelvidexEditor)Element).InvokeLineCountChanged(Control.LineCount);
            }
        }
    }
}
