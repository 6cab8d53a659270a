/*
 * Shows a live camera view with a shutter bar on Android, lets the user review the captured image,
 * and hands the accepted bytes back to the shared CameraPage. When the device reports a camera,
 * OnElementChanged builds a CameraPreview, a bottom bar with a shutter button and optional flash
 * toggle, and a hidden review overlay; otherwise it builds only a "No Camera Detected" panel. A
 * shutter click calls TakePicture once, and CameraPreview calls HandlePictureFinished with the
 * bytes, which shows the overlay. Use Photo passes the bytes to CameraPage.OnFinished, while
 * Retake clears them and resets the preview. OnLayout positions every child by hand, and Dispose
 * turns keep-screen-on off again.
 */
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using System;
using Xamarin.Forms.Platform.Android;
using ViewGroupLayoutParams = Android.Views.ViewGroup.LayoutParams;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
    public class CameraPageRenderer : PageRenderer
    {
        /// <summary>
        /// Static, so the 80 dp conversion runs once per process. The same pixel height sizes the
        /// bottom bar, both review buttons and the error panel's parameters, and OnLayout uses it
        /// to split the page.
        /// </summary>
        private static int BottomBarHeight = AndroidConverters.ConvertDPToPixels(80);
        private CameraPreview _cameraPreview;
        private RelativeLayout _bottomBarLayout;
        private RelativeLayout _errorMessageLayout;
        private ImageView _flashButton;
        private TextView _flashTextView;
        private RelativeLayout _previewLayout;
        private ImageView _previewImage;
        private Button _previewUseButton;
        private Button _previewRetake;
        private View _previewCenter;

        /// <summary>
        /// Set by the shutter click and cleared only by Retake, so after Use Photo further shutter
        /// clicks are ignored.
        /// </summary>
        private bool _pictureTaken;
        /// <summary>
        /// Holds the captured bytes between HandlePictureFinished and either Use Photo or Retake;
        /// both of those set it back to null.
        /// </summary>
        byte[] _tempPictureData;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            base.OnElementChanged(e);

            // Views are built only when a page is attached; a null NewElement builds nothing here.
            if (e.NewElement != null)
            {
                // This check picks between the camera UI and the error panel, so only one set of
                // fields is ever non-null; OnLayout and Dispose null-check each of them for that
                // reason.
                if (Context.PackageManager.HasSystemFeature(PackageManager.FeatureCamera))
                {
                    ((MainActivity)Context).KeepScreenOnEnabled();
                    Background = new ColorDrawable(ColorResources.BackgroundBlue.ToAndroid());

                    // HandlePictureFinished is passed as the callback that receives the captured
                    // image bytes.
                    _cameraPreview = new CameraPreview(Context, HandlePictureFinished);
                    AddView(_cameraPreview);

                    _bottomBarLayout = new RelativeLayout(Context)
                    {
                        Background = new ColorDrawable(Color.Transparent),
                        LayoutParameters = new ViewGroupLayoutParams(ViewGroupLayoutParams.MatchParent, BottomBarHeight)
                    };

                    // A 75 dp square shutter centred in the bar, given both a normal and a
                    // disabled drawable.
                    var cameraButton = new ImageView(Context);

                    RelativeLayout.LayoutParams cameraButtonLayoutParams = new RelativeLayout.LayoutParams(AndroidConverters.ConvertDPToPixels(75), AndroidConverters.ConvertDPToPixels(75));
                    cameraButtonLayoutParams.AddRule(LayoutRules.CenterInParent);

                    cameraButton.LayoutParameters = cameraButtonLayoutParams;
                    ImageButtonRenderer.UpdateImageViewDrawables(cameraButton, Resources.GetDrawable(Resource.Drawable.ic_take_picture), Resources.GetDrawable(Resource.Drawable.Disabled_Pic_Icon));

                    cameraButton.Click += HandleTakePictureClick;

                    _bottomBarLayout.AddView(cameraButton);

                    AddView(_bottomBarLayout);

                    // Starts Gone, so the overlay stays hidden until HandlePictureFinished makes
                    // it visible.
                    _previewLayout = new RelativeLayout(Context)
                    {
                        Background = new ColorDrawable(ColorResources.BackgroundBlue.ToAndroid()),
                        Visibility = ViewStates.Gone
                    };


                    // A zero-size view centred in the overlay acts as an anchor: Retake is laid
                    // out LeftOf it and Use Photo RightOf it, so each MatchParent button is
                    // clipped to half the width. With a 1080 px wide page each button is about 540
                    // px wide along the bottom edge.
                    _previewCenter = new View(Context) { Id = View.GenerateViewId() };
                    RelativeLayout.LayoutParams previewCenterLayoutParams = new RelativeLayout.LayoutParams(0, 0);
                    previewCenterLayoutParams.AddRule(LayoutRules.CenterInParent);
                    _previewCenter.LayoutParameters = previewCenterLayoutParams;
                    _previewLayout.AddView(_previewCenter);

                    _previewUseButton = new Button(Context)
                    {
                        Text = "Use Photo"
                    };
                    _previewUseButton.SetTextColor(ColorResources.StandardBlueText.ToAndroid());
                    // RelativeLayout rules refer to siblings by id, so every view used as an
                    // anchor gets a generated id before rules that name it are added.
                    _previewUseButton.Id = View.GenerateViewId();
                    RelativeLayout.LayoutParams useButtonLayoutParams = new RelativeLayout.LayoutParams(ViewGroupLayoutParams.MatchParent, BottomBarHeight);
                    useButtonLayoutParams.AddRule(LayoutRules.AlignParentBottom);
                    useButtonLayoutParams.AddRule(LayoutRules.RightOf, _previewCenter.Id);
                    _previewUseButton.LayoutParameters = useButtonLayoutParams;
                    _previewUseButton.Click += HandleUsePictureClicked;
                    _previewLayout.AddView(_previewUseButton);

                    _previewRetake = new Button(Context)
                    {
                        Text = "Retake"
                    };
                    _previewRetake.Id = View.GenerateViewId();
                    _previewRetake.SetTextColor(ColorResources.StandardBlueText.ToAndroid());
                    RelativeLayout.LayoutParams retakeButtonLayoutParams = new RelativeLayout.LayoutParams(ViewGroupLayoutParams.MatchParent, BottomBarHeight);
                    retakeButtonLayoutParams.AddRule(LayoutRules.AlignParentBottom);
                    retakeButtonLayoutParams.AddRule(LayoutRules.LeftOf, _previewCenter.Id);
                    _previewRetake.LayoutParameters = retakeButtonLayoutParams;
                    _previewRetake.Click += HandleRetakePictureClicked;

                    _previewLayout.AddView(_previewRetake);

                    // The image fills the overlay from the top down to the Retake button, so it
                    // sits above the button row; this relies on _previewRetake already having its
                    // id.
                    _previewImage = new ImageView(Context);
                    _previewImage.Id = View.GenerateViewId();
                    RelativeLayout.LayoutParams imagePreviewLayoutParams = new RelativeLayout.LayoutParams(ViewGroupLayoutParams.MatchParent, ViewGroupLayoutParams.MatchParent);
                    imagePreviewLayoutParams.AddRule(LayoutRules.AlignParentTop);
                    imagePreviewLayoutParams.AddRule(LayoutRules.AlignParentLeft);
                    imagePreviewLayoutParams.AddRule(LayoutRules.Above, _previewRetake.Id);
                    _previewImage.LayoutParameters = imagePreviewLayoutParams;
                    _previewLayout.AddView(_previewImage);

                    // Added last so that, once visible, the overlay draws over both the preview
                    // and the bottom bar.
                    AddView(_previewLayout);

                    // Flash controls exist only on devices with a flash; without one _flashButton
                    // and _flashTextView stay null, and UpdateFlashButton is then never reached.
                    if (_cameraPreview.HasFlash)
                    {
                        _flashButton = new global::Android.Widget.ImageButton(Context);

                        // A 90 by 75 dp button pinned to the bar's right edge; the small label
                        // below is also right-aligned, so it sits over the button.
                        var paramsF = new RelativeLayout.LayoutParams(AndroidConverters.ConvertDPToPixels(90), AndroidConverters.ConvertDPToPixels(75));
                        paramsF.AddRule(LayoutRules.CenterVertical);
                        paramsF.AddRule(LayoutRules.AlignParentRight);
                        _flashButton.LayoutParameters = paramsF;

                        _flashButton.Background = new ColorDrawable(Color.Transparent);

                        _flashButton.Click += HandleFlashButtonClicked;

                        _bottomBarLayout.AddView(_flashButton);

                        _flashTextView = new TextView(Context);
                        var paramsFT = new RelativeLayout.LayoutParams(AndroidConverters.ConvertDPToPixels(35), AndroidConverters.ConvertDPToPixels(16));
                        paramsFT.AddRule(LayoutRules.CenterVertical);
                        paramsFT.AddRule(LayoutRules.AlignParentRight);
                        // This 20 is in pixels, not dp; UpdateFlashButton replaces it with a 5 px
                        // margin for each of the three modes it recognises.
                        paramsFT.SetMargins(0, 0, 20, 0);
                        _flashTextView.LayoutParameters = paramsFT;
                        _flashTextView.TextAlignment = TextAlignment.Center;

                        _bottomBarLayout.AddView(_flashTextView);

                        // Syncs the icon and label with the flash mode the camera starts in.
                        UpdateFlashButton();
                    }

                }
                else
                {
                    // The layout parameters give BottomBarHeight, but OnLayout measures this panel
                    // at full page height, so the grey panel fills the page.
                    _errorMessageLayout = new RelativeLayout(Context)
                    {
                        Background = new ColorDrawable(ColorResources.BackgroundGrey.ToAndroid()),
                        LayoutParameters = new ViewGroupLayoutParams(ViewGroupLayoutParams.MatchParent, BottomBarHeight)
                    };

                    var errorText = new TextView(Context);
                    RelativeLayout.LayoutParams errorTextLayoutParams = new RelativeLayout.LayoutParams(ViewGroupLayoutParams.WrapContent, ViewGroupLayoutParams.WrapContent);
                    errorTextLayoutParams.AddRule(LayoutRules.CenterInParent);
                    errorText.LayoutParameters = errorTextLayoutParams;
                    errorText.SetText("No Camera Detected", TextView.BufferType.Normal);
                    errorText.SetTextColor(ColorResources.DarkText.ToAndroid());
                    errorText.SetTextSize(ComplexUnitType.Sp, FontResources.Header.ToScaledPixel());

                    _errorMessageLayout.AddView(errorText);
                    AddView(_errorMessageLayout);
                }
            }
        }

        /// <summary>
        /// Matches the upper-cased mode against AUTO, ON and OFF; any other value leaves the button
        /// and label as they were. AUTO and ON share the auto-flash icon and yellow text and differ
        /// only in the label, while OFF uses the plain flash icon and white text.
        /// </summary>
        private void UpdateFlashButton()
        {
            string flashMode = _cameraPreview.FlashMode.ToUpperInvariant();

            if (flashMode == "AUTO")
            {
                ImageButtonRenderer.UpdateImageViewDrawables(_flashButton, Resources.GetDrawable(Resource.Drawable.ic_auto_flash), backgroundHilight: ColorResources.AndroidTopBarButtonBackgroundPressed.ToAndroid());
                ((RelativeLayout.LayoutParams)_flashTextView.LayoutParameters).SetMargins(0, 0, 5, 0);
                _flashTextView.Text = "auto";
                _flashTextView.SetTextColor(ColorResources.YellowText.ToAndroid());
            }

            if (flashMode == "ON")
            {
                ImageButtonRenderer.UpdateImageViewDrawables(_flashButton, Resources.GetDrawable(Resource.Drawable.ic_auto_flash), backgroundHilight: ColorResources.AndroidTopBarButtonBackgroundPressed.ToAndroid());
                ((RelativeLayout.LayoutParams)_flashTextView.LayoutParameters).SetMargins(0, 0, 5, 0);
                _flashTextView.Text = "on";
                _flashTextView.SetTextColor(ColorResources.YellowText.ToAndroid());
            }

            if (flashMode == "OFF")
            {
                ImageButtonRenderer.UpdateImageViewDrawables(_flashButton, Resources.GetDrawable(Resource.Drawable.ic_flash), backgroundHilight: ColorResources.AndroidTopBarButtonBackgroundPressed.ToAndroid());
                ((RelativeLayout.LayoutParams)_flashTextView.LayoutParameters).SetMargins(0, 0, 5, 0);
                _flashTextView.Text = "off";
                _flashTextView.SetTextColor(ColorResources.WhiteText.ToAndroid());
            }
        }

        private void HandleTakePictureClick(object sender, EventArgs e)
        {
            // Stops a second TakePicture while a capture is pending or the overlay is showing.
            if (_pictureTaken)
            {
                return;
            }

            _pictureTaken = true;

            _cameraPreview.TakePicture();
        }

        /// <summary>
        /// Reads data.Length, so the callback must pass a non-null array; the decoded bitmap is
        /// what the review overlay shows.
        /// </summary>
        private void HandlePictureFinished(byte[] data)
        {
            _tempPictureData = data;
            _previewLayout.Visibility = ViewStates.Visible;
            _previewImage.SetImageBitmap(BitmapFactory.DecodeByteArray(data, 0, data.Length));
        }

        /// <summary>
        /// Element must be a CameraPage for this cast to succeed. The overlay stays visible and
        /// _pictureTaken stays true afterwards.
        /// </summary>
        private void HandleUsePictureClicked(object sender, EventArgs e)
        {
            ((CameraPage)Element).OnFinished(_tempPictureData);
            _tempPictureData = null;
        }

        private void HandleRetakePictureClicked(object sender, EventArgs e)
        {
            // Clearing the guard first lets the shutter work again once Reset has restarted the
            // preview; the image is blanked so the old picture does not flash up on the next
            // review.
            _pictureTaken = false;
            _tempPictureData = null;
            _previewLayout.Visibility = ViewStates.Gone;
            _previewImage.SetImageDrawable(new ColorDrawable(Color.Transparent));
            _cameraPreview.Reset();
        }

        private void HandleFlashButtonClicked(object sender, EventArgs e)
        {
            // The mode is cycled first so UpdateFlashButton reads the new value.
            _cameraPreview.CycleFlashMode();
            UpdateFlashButton();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Children are positioned only when the bounds change.
            if (changed)
            {
                int width = r - l;
                int height = b - t;
                // The camera gets the page height minus the bar, floored at 0 for very short
                // pages. If l=0, t=0, r=1080, b=1920 and BottomBarHeight converts to 220 px, the
                // preview spans 0 to 1700 and the bar spans 1700 to 1920.
                int cameraHeight = System.Math.Max((b) - (BottomBarHeight) - t, 0);

                if (_cameraPreview != null)
                {
                    int msw = MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly);
                    int msh = MeasureSpec.MakeMeasureSpec(cameraHeight, MeasureSpecMode.Exactly);
                    _cameraPreview.Measure(msw, msh);
                    // Coordinates are relative to this view, so the preview starts at (0, 0)
                    // regardless of l and t.
                    _cameraPreview.Layout(0, 0, width, cameraHeight);
                }

                if (_bottomBarLayout != null)
                {
                    int msw = MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly);
                    int msh = MeasureSpec.MakeMeasureSpec(BottomBarHeight, MeasureSpecMode.Exactly);
                    _bottomBarLayout.Measure(msw, msh);
                    _bottomBarLayout.Layout(0, cameraHeight, width, cameraHeight + BottomBarHeight);
                }

                if (_errorMessageLayout != null)
                {
                    int msw = MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly);
                    int msh = MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly);
                    _errorMessageLayout.Measure(msw, msh);
                    _errorMessageLayout.Layout(0, 0, width, height);
                }

                // The overlay is measured at full page size, so when visible it covers the bar as
                // well as the preview.
                if (_previewLayout != null)
                {
                    int msw = MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly);
                    int msh = MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly);
                    _previewLayout.Measure(msw, msh);
                    _previewLayout.Layout(0, 0, width, height);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Turns keep-screen-on off, drops the preview reference and disposes each created view
            // that exists, then nulls the field so it is not reused.
            if (disposing)
            {
                ((MainActivity)Context).KeepScreenOnDisabled();
                _cameraPreview = null;
                if (_flashButton != null)
                {
                    _flashButton.Dispose();
                    _flashButton = null;
                }
                if (_flashTextView != null)
                {
                    _flashTextView.Dispose();
                    _flashTextView = null;
                }
                if (_bottomBarLayout != null)
                {
                    _bottomBarLayout.Dispose();
                    _bottomBarLayout = null;
                }
                if (_errorMessageLayout != null)
                {
                    _errorMessageLayout.Dispose();
                    _errorMessageLayout = null;
                }
                if (_previewLayout != null)
                {
                    _previewLayout.Dispose();
                    _previewLayout = null;
                }
                if (_previewCenter != null)
                {
                    _previewCenter.Dispose();
                    _previewCenter = null;
                }
                if (_previewImage != null)
                {
                    _previewImage.Dispose();
                    _previewImage = null;
                }
                if (_previewUseButton != null)
                {
                    _previewUseButton.Dispose();
                    _previewUseButton = null;
                }
                if (_previewRetake != null)
                {
                    _previewRetake.Dispose();
                    _previewRetake = null;
                }
            }

            // The base class is disposed after the fields are released.
            base.Dispose(disposing);
        }
    }
}
