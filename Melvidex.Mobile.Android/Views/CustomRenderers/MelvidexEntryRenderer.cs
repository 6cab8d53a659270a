/*
 * Styles the native Android text field behind each BaseEntry from the entry's font, text colour,
 * border colour and stroke width, and keeps it in step as those bound properties change.
 * OnElementChanged applies the full styling once, and OnElementPropertyChanged reapplies just the
 * affected part. UpdateBorderColor rebuilds the border drawable from the current error state on
 * each call.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
    public class BaseEntryRenderer : EntryRenderer
    {
        public BaseEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Setup runs only when the renderer had no previous element.
            if (e.OldElement == null)
            {
                Melvidex.Mobile.Views.CustomRenderers.BaseEntry entry = Element as Melvidex.Mobile.Views.CustomRenderers.BaseEntry;

                // Entries other than LoginEntry get DisableContextActions for both the selection
                // and the insertion action modes; a LoginEntry keeps the default menus.
                if (!(entry is LoginEntry))
                {
                    Control.CustomSelectionActionModeCallback =
                    Control.CustomInsertionActionModeCallback = new DisableContextActions();
                }

                Control.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
                Control.TextSize = entry.Font.ToScaledPixel();
                Control.Typeface = entry.Font.ToTypeface();
                Control.SetTextColor(Element.TextColor.ToAndroid());
                Control.SetPadding(10, 0, 10, 0);
                try
                {
                    // Uses JNI to write 0 into the TextView field named mCursorDrawableRes on this
                    // control; any exception from the lookup or the write is swallowed, so the
                    // entry is still set up if it fails.
                    IntPtr J_Cursor = JNIEnv.GetFieldID(JNIEnv.FindClass(typeof(TextView)), "mCursorDrawableRes", "I");
                    JNIEnv.SetField(Control.Handle, J_Cursor, 0);
                }
                catch (System.Exception) { }

                Control.SetHintTextColor(ColorResources.LighterGreyText.ToAndroid());
                Control.Gravity = GravityFlags.CenterVertical;

                // Runs after the transparent background is set, and the stroked border drawable it
                // installs replaces that background.
                UpdateBorderColor();

                Control.PrivateImeOptions = "nm";
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // IsError and StrokeWidth both rebuild the border, while Font and TextColor reapply
            // only their own setting; each returns early.
            if (e.PropertyName == Melvidex.Mobile.Views.CustomRenderers.BaseEntry.IsErrorProperty.PropertyName)
            {
                UpdateBorderColor();
                return;
            }
            else if (e.PropertyName == BaseEntry.StrokeWidthProperty.PropertyName)
            {
                UpdateBorderColor();
                return;
            }
            else if (e.PropertyName == BaseEntry.FontProperty.PropertyName)
            {
                var entry = (BaseEntry)Element;
                Control.TextSize = entry.Font.ToScaledPixel();
                Control.Typeface = entry.Font.ToTypeface();
                return;
            }
            else if (e.PropertyName == Entry.TextColorProperty.PropertyName)
            {
                Control.SetTextColor(Element.TextColor.ToAndroid());
                return;
            }

            // Reached for every other property change, such as Text; for non-password entries it
            // assigns the visible-password variation to InputType.
            if (!Element.IsPassword)
            {
                Control.InputType = InputTypes.TextVariationVisiblePassword;
            }
        }

        private void UpdateBorderColor()
        {
            FormsEditText editText = Control;
            BaseEntry entry = (BaseEntry)Element;
            ShapeDrawable shape = new ShapeDrawable(new RectShape());
            // BorderColorOnError is used while IsError is true; otherwise BorderColor is used.
            shape.Paint.Color = entry.IsError ? entry.BorderColorOnError.ToAndroid() : entry.BorderColor.ToAndroid();
            shape.Paint.StrokeWidth = (float)entry.StrokeWidth;
            // Stroke style draws only the rectangle's outline, so the field's inside shows
            // through.
            shape.Paint.SetStyle(global::Android.Graphics.Paint.Style.Stroke);
            editText.SetBackgroundDrawable(shape);
        }
    }
}
