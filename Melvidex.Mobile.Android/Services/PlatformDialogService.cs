/*
 * Builds non-cancelable AlertDialogs on the current activity's UI thread and keeps each open
 * dialog in a list, so that CloseAllDialogs can dismiss them together. Each dialog's task is
 * completed once: either by its button, or by the dismiss handler with the default result when the
 * dialog is dismissed another way.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Melvidex.Mobile.Contracts;
using Plugin.CurrentActivity;

namespace Melvidex.Mobile.Android.Services
{
	/// <summary>
	/// Native alert dialogs over the current activity. The task ends when the user presses a button.
	/// </summary>
	public class PlatformDialogService : IPlatformDialogService
	{
		readonly List<AlertDialog> _openDialogs = new List<AlertDialog>();

		public void CloseAllDialogs()
		{
			lock (_openDialogs)
			{
				foreach (var dialog in _openDialogs)
				{
					dialog.Dismiss();
				}
				_openDialogs.Clear();
			}
		}

		public Task<bool> ShowAlert(string title, string content, string okButton, Action callback)
		{
			var result = new TaskCompletionSource<bool>();
			// A button press sets the result before the DismissEvent that follows, so that handler
			// finds the task done and does not call callback a second time. A dialog dismissed by
			// CloseAllDialogs completes with true and calls callback once.
			Show(new AlertDialog.Builder(CrossCurrentActivity.Current.Activity)
				.SetTitle(title)
				.SetMessage(content)
				.SetCancelable(false)
				.SetPositiveButton(okButton, (sender, e) =>
				{
					Closed(sender);
					callback?.Invoke();
					result.TrySetResult(true);
				}), () => { if (result.TrySetResult(true)) callback?.Invoke(); });
			return result.Task;
		}

		public Task<bool> ShowAlertConfirm(string title, string content, string confirmButton, string cancelButton, Action<bool> callback)
		{
			var result = new TaskCompletionSource<bool>();
			// Dismissal without a button press, as by CloseAllDialogs, completes with false and
			// calls callback with false.
			Show(new AlertDialog.Builder(CrossCurrentActivity.Current.Activity)
				.SetTitle(title)
				.SetMessage(content)
				.SetCancelable(false)
				.SetPositiveButton(confirmButton, (sender, e) =>
				{
					Closed(sender);
					callback?.Invoke(true);
					result.TrySetResult(true);
				})
				.SetNegativeButton(cancelButton, (sender, e) =>
				{
					Closed(sender);
					callback?.Invoke(false);
					result.TrySetResult(false);
				}), () => { if (result.TrySetResult(false)) callback?.Invoke(false); });
			return result.Task;
		}

		void Show(AlertDialog.Builder builder, Action dismissed)
		{
			CrossCurrentActivity.Current.Activity.RunOnUiThread(() =>
			{
				var dialog = builder.Create();
				dialog.DismissEvent += (s, e) => dismissed();
				lock (_openDialogs)
				{
					_openDialogs.Add(dialog);
				}
				dialog.Show();
			});
		}

		/// <summary>
		/// The sender of the button event is taken as the dialog; anything else casts to null and
		/// removes nothing.
		/// </summary>
		void Closed(object dialog)
		{
			lock (_openDialogs)
			{
				_openDialogs.Remove(dialog as AlertDialog);
			}
		}
	}
}
