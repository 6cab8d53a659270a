using Android.Views;

namespace Melvidex.Mobile.Android
{
	/// <summary>
	/// Keeps the cut/copy/paste bar from opening on a text field: the action mode is refused when it would be created.
	/// </summary>
	public class DisableContextActions : Java.Lang.Object, ActionMode.ICallback
	{
		public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
		{
			return false;
		}

		public bool OnCreateActionMode(ActionMode mode, IMenu menu)
		{
			return false;
		}

		public void OnDestroyActionMode(ActionMode mode)
		{
		}

		public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
		{
			return false;
		}
	}
}
