/*
 * Android dialog that fills its content with a single view sized to wrap its content: a
 * Xamarin.Forms CustomDialogView rendered for a font icon, a drawable looked up by file name, or
 * an image downloaded from a URL through the image loader service.
 */
using System;

using Xamarin.Forms;
using Android.Content;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Android.Views;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Android.Services;

using Xamarin.Forms.Internals;
using LP = Android.Widget.LinearLayout.LayoutParams;
using Android.Views;
using Android.App;
using Android.Widget;
using Android.Graphics;

namespace Melvidex.Mobile.Android.Views
{
    public class CustomDialog : Dialog
    {
        private IImageLoaderService _imageService;

        public CustomDialog(Context context) : base(context)
        {
            // The loader is resolved by the "ImageLoader" key in the constructor, so it has to be
            // registered before any dialog is created.
            _imageService = ServiceProvider.Resolve<IImageLoaderService>("ImageLoader");
        }

        public void LoadViewInDialog(IFontIconView fontIcon)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            var uiElement =  RendererFactory.CreateRenderer(new CustomDialogView(fontIcon));

            LayoutParameters = new LP(LP.WrapContent, LP.WrapContent);
            SetContentView(uiElement.View);
            uiElement.Tracker.UpdateLayout();
#pragma warning restore CS0618 // Type or member is obsolete
        }

        public void LoadViewInDialog(FileImageSource fileImage, Xamarin.Forms.Color background)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            var def = new DefaultRenderer(Context);
            ImageView v = new ImageView(Context);
            // The drawable is found by name from fileImage.File; GetIdentifier returns 0 when no
            // drawable with that name exists.
            v.SetImageResource(Context.Resources.GetIdentifier(fileImage.File, "drawable", Context.PackageName));

            v.SetBackgroundColor(background.ToAndroid());

            LayoutParameters = new LP(LP.WrapContent, LP.WrapContent);
            SetContentView(v);
#pragma warning restore CS0618 // Type or member is obsolete
        }

        public void LoadViewInDialog(string imageUrl, Xamarin.Forms.Color background)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            var def = new DefaultRenderer(Context);
            ImageViewRemote v = new ImageViewRemote(Context);
            // Not awaited, so the content is set at once and the bitmap appears only when the
            // download finishes; no placeholder is passed, so the view stays empty until then, and
            // it stays empty if the download fails.
            _imageService.LoadImageAsync(imageUrl, v);

            v.SetBackgroundColor(background.ToAndroid());

            LayoutParameters = new LP(LP.WrapContent, LP.WrapContent);
            SetContentView(v);
#pragma warning restore CS0618 // Type or member is obsolete
        }
    }
}
