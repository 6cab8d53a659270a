/*
 * Shows alerts and confirm dialogs through the injected platform dialog service, but only when the
 * app has a main page. On the login page it allows only the credential-expired message. Every
 * public Show method first checks its message text with CheckIfMessageIsAllowed and does nothing
 * when that returns false. Allowed calls run the platform call on a thread-pool thread through
 * Task.Run and await it.
 */
using System;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Pages;
using Xamarin.Forms;
using Melvidex.Mobile.Constants;

namespace Melvidex.Mobile.Services
{
    public class DialogService : IDialogService
    {
        private readonly IPlatformDialogService _platformDialogService;

        public DialogService(IPlatformDialogService platformDialogService)
        {
            _platformDialogService = platformDialogService;
        }

        public void CloseAllDialogs()
        {
            _platformDialogService.CloseAllDialogs();
        }

        public async Task ShowError(string title, string message, string buttonText, Action afterHideCallback)
        {
            if (CheckIfMessageIsAllowed(message))
            {
                await Task.Run(() => _platformDialogService.ShowAlert(title, message, buttonText, afterHideCallback));
            }
        }

        /// <summary>
        /// The exception's Message serves both as the text for the filter check and as the dialog
        /// text.
        /// </summary>
        public async Task ShowError(string title, Exception error, string buttonText, Action afterHideCallback)
        {
            if (CheckIfMessageIsAllowed(error.Message))
            {
                await Task.Run(() => _platformDialogService.ShowAlert(title, error.Message, buttonText, afterHideCallback));
            }  
        }

        public async Task ShowMessage(string title, string message)
        {
            if (CheckIfMessageIsAllowed(message))
            {
                // This overload shows a single-button alert with a fixed OK label and no callback.
                await Task.Run(() => _platformDialogService.ShowAlert(title, message, "OK", null));
            }
        }

        public async Task ShowMessage(string title, string message, string buttonText,
            Action afterHideCallback)
        {
            if (CheckIfMessageIsAllowed(message))
            {
                await Task.Run(() => _platformDialogService.ShowAlert(title, message, buttonText, afterHideCallback));
            }
        }

        public async Task<bool> ShowMessage(string title, string message, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback)
        {
            if (CheckIfMessageIsAllowed(message))
            {
                return await Task.Run(() => _platformDialogService.ShowAlertConfirm(title, message, buttonConfirmText, buttonCancelText, afterHideCallback));
            }

            // When the message is suppressed, the method returns false without showing a dialog or
            // invoking afterHideCallback.
            return false;
        }

        private bool CheckIfMessageIsAllowed(string message)
        {
            bool result = false;

            // Hides alerts from being displayed before we get to the main app.
            if (Application.Current.MainPage != null)
            {
               // While the login page is showing, only the credential-expired message passes and
               // any other message returns false. On every other page, all messages pass.
               if(!(Application.Current.MainPage is LoginPage) || message == ApplicationConstants.CredentialExpiredMessage)
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
