/*
 * Shows a live camera preview on a SurfaceView using the Android.Hardware.Camera API, through one
 * static camera opened lazily and shared by every instance. The constructor reads the supported
 * preview sizes and flash modes and registers for surface callbacks. OnMeasure chooses a preview
 * size, and SurfaceChanged applies it and starts the preview. A tap sets a focus and metering area
 * and starts autofocus. TakePicture leads to OnPictureTaken, which resizes the image, hands it to
 * the callback and stops the preview until Reset; Dispose releases the shared camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Hardware;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Java.IO;
using Melvidex.Mobile.Android.Helpers;
using Camera = Android.Hardware.Camera;
using Object = Java.Lang.Object;
using Melvidex.Mobile.Android.Services;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public class CameraPreview : SurfaceView, ISurfaceHolderCallback, Camera.IAutoFocusCallback, Camera.IShutterCallback, Camera.IPictureCallback
	{
		/// <summary>
		/// Receives the resized image bytes from OnPictureTaken.
		/// </summary>
		Action<byte[]> _pictureTakenCallback;
		private Camera.Size _previewSize;
		private IList<Camera.Size> _supportedPreviewSizes;
		/// <summary>
		/// Rotates the preview by 90 degrees, and is reused to map taps into driver coordinates in
		/// CalculateTapArea.
		/// </summary>
		const int _displayOrientation = 90;

		/// <summary>
		/// Static, so all instances share one camera. ReleaseCamera nulls it so the next access
		/// opens it again.
		/// </summary>
		private static Camera _cameraInstance;
		internal static void ReleaseCamera()
		{
			if (_cameraInstance != null)
			{
				_cameraInstance.Release();
				_cameraInstance = null;
			}
		}

		/// <summary>
		/// Opens the default camera on first use. If Open throws, this returns null and the next
		/// access tries again.
		/// </summary>
		private static Camera CameraInstance
		{
			get
			{
				if (_cameraInstance != null)
					return _cameraInstance;

				_cameraInstance = null;
				try
				{
					_cameraInstance = Camera.Open();
					_cameraInstance.SetDisplayOrientation(_displayOrientation);
				}
				catch (Exception ex)
				{
				}
				return _cameraInstance;
			}
		}

		private List<String> _supportedFlashModes;
		public bool HasFlash
		{
			get
			{
				return Context.PackageManager.HasSystemFeature(PackageManager.FeatureCameraFlash);
			}
		}
		public string FlashMode
		{
			get
			{
				return CameraInstance.GetParameters().FlashMode;
			}
		}
		/// <summary>
		/// Steps to the next filtered mode and wraps around. With [on, auto, off] and the mode at
		/// auto (1), it moves to off (2); from off it goes to 0. A mode not in the list gives
		/// IndexOf -1, so it moves to the first mode.
		/// </summary>
		public void CycleFlashMode()
		{
			if (_supportedFlashModes.Count > 0)
			{
				int currentFlashModeIndex = _supportedFlashModes.IndexOf(FlashMode);
				currentFlashModeIndex++;

				if (currentFlashModeIndex == _supportedFlashModes.Count)
					currentFlashModeIndex = 0;

				var parameters = CameraInstance.GetParameters();

				parameters.FlashMode = _supportedFlashModes[currentFlashModeIndex];
				CameraInstance.SetParameters(parameters);
			}
		}

		public bool HasAutoFocus
		{
			get
			{
				return Context.PackageManager.HasSystemFeature(PackageManager.FeatureCameraAutofocus);
			}
		}

		public CameraPreview(Context context, Action<byte[]> pictureTakenCallback) : base(context)
		{
			_pictureTakenCallback = pictureTakenCallback;

			var parameters = CameraInstance.GetParameters();
			_supportedPreviewSizes = parameters.SupportedPreviewSizes;
			// A null list becomes empty, which makes CycleFlashMode do nothing. The match ignores
			// case and keeps only on, auto and off.
			_supportedFlashModes = (parameters.SupportedFlashModes ?? new List<string>()).Where(a =>
			{
				var str = a.ToUpperInvariant();
				return str == "ON" || str == "AUTO" || str == "OFF";
			}).ToList();

			// Lets SurfaceCreated, SurfaceChanged and SurfaceDestroyed drive the preview.
			Holder.AddCallback(this);
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int width = ResolveSize(SuggestedMinimumWidth, widthMeasureSpec);
			int height = ResolveSize(SuggestedMinimumHeight, heightMeasureSpec);
			SetMeasuredDimension(width, height);

			// Recomputed on each measure, and SurfaceChanged later reads it.
			if (_supportedPreviewSizes != null)
				_previewSize = GetOptimalPreviewSize(_supportedPreviewSizes, width, height);
		}

		public void SurfaceCreated(ISurfaceHolder holder)
		{
			try
			{
				if (CameraInstance != null)
				{
					CameraInstance.SetPreviewDisplay(holder);
				}
			}
			catch (IOException ioException)
			{
			}
		}

		public void SurfaceDestroyed(ISurfaceHolder holder)
		{
			if (CameraInstance != null)
			{
				StopPreview();
			}
		}

		private Camera.Size GetOptimalPreviewSize(IList<Camera.Size> sizes, int w, int h)
		{
			// Would be better to take width of preview window, because it is always in landscape and phone orientation is calculated with sensors.

			const double ASPECT_TOLERANCE = 0.1;
			var targetRatio = (double)w / h;
			// The view's height over width is compared with each size's width over height, which
			// treats camera sizes as landscape against a portrait view.
			targetRatio = (double)h / w;

			if (sizes == null)
				return null;

			Camera.Size optimalSize = null;
			double minDiff = Double.MaxValue;

			int targetHeight = h;

			// Try to find an size match aspect ratio and size
			foreach (Camera.Size size in sizes)
			{
				double ratio = (double)size.Width / size.Height;
				if (Math.Abs(ratio - targetRatio) > ASPECT_TOLERANCE)
					continue;
				if (Math.Abs(size.Height - targetHeight) < minDiff)
				{
					optimalSize = size;
					minDiff = Math.Abs(size.Height - targetHeight);
				}
			}

			// Cannot find the one match the aspect ratio, ignore the requirement
			if (optimalSize == null)
			{
				minDiff = Double.MaxValue;
				foreach (Camera.Size size in sizes)
				{
					if (Math.Abs(size.Height - targetHeight) < minDiff)
					{
						optimalSize = size;
						minDiff = Math.Abs(size.Height - targetHeight);
					}
				}
			}
			return optimalSize;
		}

		/// <summary>
		/// Stops a running preview before changing parameters. Then it sets the preview size,
		/// continuous-picture focus where supported, and JPEG output where supported.
		/// </summary>
		public void SurfaceChanged(ISurfaceHolder holder, global::Android.Graphics.Format format, int width, int height)
		{
			if (_isPreviewRunning)
			{
				StopPreview();
			}

			var parameters = CameraInstance.GetParameters();
			parameters.SetPreviewSize(_previewSize.Width, _previewSize.Height);

			if (parameters.SupportedFocusModes.Contains(Camera.Parameters.FocusModeContinuousPicture))
				parameters.FocusMode = Camera.Parameters.FocusModeContinuousPicture;


			RequestLayout();
			CameraInstance.SetParameters(parameters);
			StartPreview();

			if (parameters.SupportedPictureFormats.Contains(new Java.Lang.Integer((int)global::Android.Graphics.ImageFormatType.Jpeg)))
			{
				// set our preferred output format to the standard JPEG
				parameters.PictureFormat = global::Android.Graphics.ImageFormatType.Jpeg;
			}

			CameraInstance.SetParameters(parameters);
			StartPreview();
		}

		/// <summary>
		/// Lets StopPreview act only once per started preview.
		/// </summary>
		private bool _isPreviewRunning;

		void StartPreview()
		{
			try
			{
				// Rebinds the surface each time. If it throws, the flag stays false.
				CameraInstance.SetPreviewDisplay(Holder);
				CameraInstance.StartPreview();
				_isPreviewRunning = true;
			}
			catch (Exception ex)
			{
			}
		}


		void StopPreview()
		{
			if (_isPreviewRunning)
			{
				if (CameraInstance != null)
				{
					CameraInstance.StopPreview();
					_isPreviewRunning = false;
				}
			}
		}

		/// <summary>
		/// On touch down, this cancels any pending focus, switches to auto focus, sets a metering
		/// area of weight 1000 when the camera supports one, and starts AutoFocus. The event still
		/// goes to the base class.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down)
			{
				if (CameraInstance != null)
				{
					CameraInstance.CancelAutoFocus();
					var focusRect = CalculateTapArea(e.GetX(), e.GetY(), 1f);
					var parameters = CameraInstance.GetParameters();

					if (parameters.FocusMode != Camera.Parameters.FocusModeAuto)
					{
						parameters.FocusMode = Camera.Parameters.FocusModeAuto;
					}

					if (parameters.MaxNumMeteringAreas > 0)
					{
						parameters.MeteringAreas = new List<Camera.Area>
						{
							new Camera.Area(focusRect, 1000)
						};
					}
					try
					{
						CameraInstance.SetParameters(parameters);
					}
					catch
					{
						// eh, bad.
					}
					CameraInstance.AutoFocus(this);
				}
			}

			return base.OnTouchEvent(e);
		}

		Rect CalculateTapArea(float x, float y, float coefficient)
		{
			// A 40 dp square, clamped so it stays within the view.
			int areaSize = Java.Lang.Float.ValueOf(AndroidConverters.ConvertDPToPixels(40) * coefficient).IntValue();
			int left = Clamp((int)x - areaSize / 2, 0, this.Width - areaSize);
			int top = Clamp((int)y - areaSize / 2, 0, this.Height - areaSize);

			RectF rectF = new RectF(left, top, left + areaSize, top + areaSize);
			// The inverse of this matrix maps view pixels to the driver's -1000..1000 space. If
			// the square is 120 px, a tap at the centre of a 1080x1920 view gives 480..600 by
			// 900..1020. That maps to about (-63, -111, 63, 111), centred on the origin.
			var driverToView = new global::Android.Graphics.Matrix();
			driverToView.PostRotate(_displayOrientation);
			driverToView.PostScale(this.Width / 2000f, this.Height / 2000f);
			driverToView.PostTranslate(this.Width / 2f, this.Height / 2f);
			var viewToDriver = new global::Android.Graphics.Matrix();
			driverToView.Invert(viewToDriver);
			viewToDriver.MapRect(rectF);

			return new Rect((int)Math.Round(rectF.Left), (int)Math.Round(rectF.Top), (int)Math.Round(rectF.Right), (int)Math.Round(rectF.Bottom));
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		public void OnAutoFocus(bool success, Camera camera)
		{
		}

		/// <summary>
		/// Reapplies the current flash mode. This object serves as the shutter and JPEG callback,
		/// with no raw callback.
		/// </summary>
		public void TakePicture()
		{
			var parameters = CameraInstance.GetParameters();
			parameters.FlashMode = FlashMode;
			CameraInstance.SetParameters(parameters);

			CameraInstance.TakePicture(this, null, this);
		}

		public void OnShutter()
		{
			//Do nothing
		}

		/// <summary>
		/// Ignores further picture callbacks until Reset.
		/// </summary>
		private bool _pictureTaken;
		private const int maxWidthHeight = 720;

		public void OnPictureTaken(byte[] data, Camera camera)
		{
			if (_pictureTaken)
				return;

			// Resized to fit 720x720 and rotated by the activity's device orientation. The Context
			// must be a MainActivity.
			_pictureTakenCallback(BitmapHelpers.LoadAndResizeBitmap(data, maxWidthHeight, maxWidthHeight, ((MainActivity)Context).DeviceOrientationDegrees));

			StopPreview();
			_pictureTaken = true;
		}

		/// <summary>
		/// Clears the flag and restarts the preview for another shot.
		/// </summary>
		public void Reset()
		{
			_pictureTaken = false;
			StartPreview();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Releases the shared static camera, which affects any other instance still using
				// it.
				ReleaseCamera();
			}
			base.Dispose(disposing);
		}
	}
}
