/*
 * Declares native dialog calls: closing all dialogs, a one-button alert, and a confirm/cancel
 * alert. Both alerts return a bool task and take a callback.
 */
using System;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Contracts
{
	public interface IPlatformDialogService
	{
		void CloseAllDialogs();
		Task<bool> ShowAlert(string title, string content, string okButton, Action callback);
		Task<bool> ShowAlertConfirm(string title, string content, string confirmButton, string cancelButton, Action<bool> callback);
	}
}
