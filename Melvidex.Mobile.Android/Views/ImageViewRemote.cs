using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Android.Views
{
	/// <summary>
	/// An ImageView whose picture is loaded from a URL by the ImageLoaderService. The guid of the latest load lets an
	/// older load that finishes late see that it was superseded (the view was recycled for another row).
	/// </summary>
	public class ImageViewRemote : ImageView, IShouldCancelImageLoad
	{
		public ImageViewRemote(Context context) : base(context)
		{
		}

		public ImageViewRemote(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public Guid ShouldCancelImageLoadGuid { get; set; }

		protected override void Dispose(bool disposing)
		{
			ShouldCancelImageLoadGuid = Guid.Empty;
			base.Dispose(disposing);
		}
	}
}
