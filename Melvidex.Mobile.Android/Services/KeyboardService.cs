/*
 * Shows or hides the soft keyboard through the system input method manager, working on the focused
 * view of the current activity taken from CrossCurrentActivity. The forced variants also set the
 * window's soft input mode, so that the keyboard state holds when the window next gains focus.
 */
using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using Melvidex.Mobile.Android.Services;
using Melvidex.Mobile.Contracts;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(KeyboardService))]

namespace Melvidex.Mobile.Android.Services
{
	/// <summary>
	/// Shows and hides the soft keyboard for the view that has the focus in the current activity.
	/// </summary>
	public class KeyboardService : IKeyboardService
	{
		static InputMethodManager InputMethodManager
		{
			get { return (InputMethodManager)Application.Context.GetSystemService(Context.InputMethodService); }
		}

		public static void StaticHideKeyboard()
		{
			var activity = CrossCurrentActivity.Current.Activity;
			var focused = activity?.CurrentFocus;
			// Focus is cleared after hiding, so the field no longer holds the cursor.
			InputMethodManager.HideSoftInputFromWindow(focused?.WindowToken, HideSoftInputFlags.None);
			focused?.ClearFocus();
		}

		public void HideKeyboard()
		{
			StaticHideKeyboard();
		}

		public void ShowKeyboard()
		{
			var focused = CrossCurrentActivity.Current.Activity?.CurrentFocus;
			// With no focused view there is nothing to show the keyboard for, and the call does
			// nothing.
			if (focused != null)
			{
				InputMethodManager.ShowSoftInput(focused, ShowFlags.Implicit);
			}
		}

		public void ShowKeyboardForcedOn()
		{
			CrossCurrentActivity.Current.Activity?.Window.SetSoftInputMode(global::Android.Views.SoftInput.StateAlwaysVisible);
			InputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
		}

		public void ShowKeyboardForcedOff()
		{
			CrossCurrentActivity.Current.Activity?.Window.SetSoftInputMode(global::Android.Views.SoftInput.StateAlwaysHidden);
			StaticHideKeyboard();
		}
	}
}
