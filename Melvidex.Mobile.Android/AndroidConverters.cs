using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;

namespace Melvidex.Mobile.Android
{
	public static class AndroidConverters
	{
		public static int ConvertDPToPixels(int dp)
		{
			var metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
			return (int)Math.Round(TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, metrics));
		}

		/// <summary>
		/// The id of the drawable with this name (a file name's extension is dropped); 0 when the app has none.
		/// </summary>
		public static int GetImageResourceId(Context context, string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return 0;
			}
			var resourceName = System.IO.Path.GetFileNameWithoutExtension(name);
			return context.Resources.GetIdentifier(resourceName, "drawable", context.PackageName);
		}

		public static Drawable GetImageDrawable(Context context, string name)
		{
			var id = GetImageResourceId(context, name);
			return id == 0 ? null : context.Resources.GetDrawable(id);
		}
	}
}
