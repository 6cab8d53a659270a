/*
 * Shows the shared ImageButton element on Android as a clickable ImageView whose picture changes
 * while it is pressed. A normal and a pressed drawable are built from the element's image sources,
 * either as nine-patch images or as asynchronously loaded bitmaps. The two are cached in fields,
 * and after each load both are recombined into a state list on the native view. When there is no
 * pressed image, a pressed background colour stands in for it. Changes to either image source
 * rebuild only that drawable, and clicks on the view are forwarded to the element.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Melvidex.Mobile.Android.Views.CustomRenderers;
using Melvidex.Mobile.Views.CustomRenderers;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ImageButton = Melvidex.Mobile.Views.CustomRenderers.ImageButton;

[assembly: ExportRenderer(typeof(ImageButton), typeof(ImageButtonRenderer), Priority = 0)]

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
    public class ImageButtonRenderer : ViewRenderer<ImageButton, ImageView>
    {
        /// <summary>
        /// Normal-state image, kept so the state list can be rebuilt whenever the pressed image
        /// alone changes; _hoverDrawable plays the same role for the pressed state.
        /// </summary>
        Drawable _drawable;
        Drawable _hoverDrawable;

        /// <summary>
        /// Only the two image-source properties are handled, and each rebuilds just its own
        /// drawable. Padding is cast to int, so a left padding of 3.7 becomes an inset of 3 pixels.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            var element = Element;
            if (e.PropertyName == ImageButton.ImageSourceProperty.PropertyName)
            {
                if (element != null)
                {
                    MakeDrawables(element.ImageSource, false, (int)element.BackgroundImagePadding.Left, (int)element.BackgroundImagePadding.Top);
                }
                return;
            }

            if (e.PropertyName == ImageButton.HoverImageSourceProperty.PropertyName)
            {
                if (element != null)
                {
                    MakeDrawables(element.HoverImageSource, true, (int)element.BackgroundImagePadding.Left, (int)element.BackgroundImagePadding.Top);
                }
                return;
            }
        }

        /// <summary>
        /// Callers do not await this method, so concurrent loads can finish in any order. Each
        /// completion rebuilds the view from whatever both fields hold at that moment. A null
        /// source returns early, leaving the cached drawable and the view unchanged.
        /// </summary>
        private async void MakeDrawables(ImageSource source, bool hover, int left, int top)
        {
            if (source == null)
            {
                return;
            }

            // The nine-grid path builds the drawable synchronously and does not apply the left and
            // top inset.
            if (Element.IsNineGrid)
            {
                if (hover)
                {
                    _hoverDrawable = NinePatchBitmapFactory.UpdateImage9Grid(Resources, source, Element.NineGridEdgeInsets);
                }
                else
                {
                    _drawable = NinePatchBitmapFactory.UpdateImage9Grid(Resources, source, Element.NineGridEdgeInsets);
                }
            }
            else
            {
                // The loader is picked to match the kind of image source.
                var handler = RendererHelpers.GetImageSourceHandler(source);

                if (hover)
                {
                    using (Bitmap bitmap = await handler.LoadImageAsync(source, global::Android.App.Application.Context))
                        _hoverDrawable = new InsetDrawable(new BitmapDrawable(Resources, bitmap), left, top, 0, 0);
                }
                else
                {
                    using (Bitmap bitmap = await handler.LoadImageAsync(source, global::Android.App.Application.Context))
                        _drawable = new InsetDrawable(new BitmapDrawable(Resources, bitmap), left, top, 0, 0);
                }
            }
            // This check comes after the await because the element or native view may be gone by
            // the time the load finishes.
            if (Element == null || Control == null)
            {
                return;
            }
            // A pressed colour is passed only when there is no pressed image. Otherwise the
            // background is made transparent.
            global::Android.Graphics.Color? hilight = _hoverDrawable != null ? (global::Android.Graphics.Color?)null : Element.BackgroundColorPressed.ToAndroid();
            UpdateImageViewDrawables(Control, _drawable, _hoverDrawable, hilight);
        }

        /// <summary>
        /// Android uses the first state entry that matches, and the empty state set matches every
        /// state. The pressed entry is therefore added first, or it would never show. If both
        /// drawables are null, the current image is left in place, but the background is still
        /// replaced.
        /// </summary>
        public static void UpdateImageViewDrawables(ImageView button, Drawable drawable, Drawable hoverDrawable = null, global::Android.Graphics.Color? backgroundHilight = null)
        {
            var sld = new StateListDrawable();
            if (hoverDrawable != null)
            {
                sld.AddState(global::Android.Views.View.PressedEnabledStateSet.ToArray(), hoverDrawable);
            }
            if (drawable != null)
                sld.AddState(global::Android.Views.View.EmptyStateSet.ToArray(), drawable);
            if (drawable != null || hoverDrawable != null)
                button.SetImageDrawable(sld);

            // For example, with no pressed image and a red pressed colour, the background is red
            // while the view is pressed and enabled, and transparent otherwise.
            if (hoverDrawable == null && backgroundHilight != null)
            {
                var color = new StateListDrawable();
                color.AddState(global::Android.Views.View.PressedEnabledStateSet.ToArray(), new ColorDrawable(backgroundHilight.Value));
                color.AddState(global::Android.Views.View.EmptyStateSet.ToArray(), new ColorDrawable(global::Android.Graphics.Color.Transparent));
                button.SetBackgroundDrawable(color);
            }
            else
                button.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
        }

        /// <summary>
        /// The native view is created only on first attach, when there is no old element. Later
        /// element changes keep the existing view.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<ImageButton> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                var button = new ImageView(Context);

                // A nine-grid image stretches to fill its parent, while a plain image is centred
                // without scaling.
                if (Element.IsNineGrid)
                {
                    button.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    button.SetScaleType(ImageView.ScaleType.FitXy);
                    button.SetAdjustViewBounds(false);
                }
                else
                {
                    button.SetScaleType(ImageView.ScaleType.Center);
                }

                button.Clickable = true;// This is needed so that Handles clicked works

                button.Click += OnClick;
                SetNativeControl(button);
                var element = Element;
                if (element != null)
                {
                    MakeDrawables(element.ImageSource, false, (int)element.BackgroundImagePadding.Left, (int)element.BackgroundImagePadding.Top);
                    MakeDrawables(element.HoverImageSource, true, (int)element.BackgroundImagePadding.Left, (int)element.BackgroundImagePadding.Top);
                    // The pressed image's load returns at once for a null source and never sets
                    // the background. The colour is therefore applied here, with null drawables so
                    // that the image being loaded is not touched.
                    if (element.HoverImageSource == null)
                    {
                        UpdateImageViewDrawables(Control, null, null, element.BackgroundColorPressed.ToAndroid());
                    }
                }
            }
        }

        /// <summary>
        /// Element is read once so that the null check and the call use the same instance.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            var element = Element;
            element?.SendClicked();
        }

        /// <summary>
        /// The cached drawables are released and the click handler is detached only when disposing
        /// with a native view present. After that, the view no longer calls back into this
        /// renderer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Control != null)
                {
                    if (_hoverDrawable != null)
                    {
                        _hoverDrawable.Dispose();
                        _hoverDrawable = null;
                    }
                    if (_drawable != null)
                    {
                        _drawable.Dispose();
                        _drawable = null;
                    }

                    if (Control != null)
                    {
                        Control.Click -= OnClick;
                    }
                }
            }
            base.Dispose(disposing);
        }
    }
}
