using Android.Views;

namespace Melvidex.Mobile.Android.Views.Listeners
{
	/// <summary>
	/// Takes a long click and does nothing with it, so that the view shows no text-selection or context menu.
	/// </summary>
	public class OnLongClickListener : Java.Lang.Object, View.IOnLongClickListener
	{
		public bool OnLongClick(View v)
		{
			return true;
		}
	}
}
