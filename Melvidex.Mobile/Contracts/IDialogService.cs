/*
 * Declares app-level dialogs: errors built from text or from an Exception, plain messages, and a
 * confirm/cancel prompt whose choice comes back both as the Task result and through the callback.
 */
using System;
using System.Threading.Tasks;
using Melvidex.Mobile.Models;

namespace Melvidex.Mobile.Contracts
{
	public interface IDialogService
	{
		void CloseAllDialogs();

		Task ShowError(string title, string message, string buttonText, Action afterHideCallback);
		Task ShowError(string title, Exception error, string buttonText, Action afterHideCallback);
		Task ShowMessage(string title, string message);
		Task ShowMessage(string title, string message, string buttonText, Action afterHideCallback);
		Task<bool> ShowMessage(string title, string message, string buttonConfirmText, string buttonCancelText,
			Action<bool> afterHideCallback);
	}
}
