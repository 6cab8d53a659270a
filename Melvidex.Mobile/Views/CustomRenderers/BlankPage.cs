/*
 * A page with no content that hides the soft keyboard when created and holds a loading message.
 * Each change to the message raises UpdateLoadingMessage.
 */
using Melvidex.Mobile.Contracts;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class BlankPage : Page
    {
        public event System.EventHandler<LoadingMessageEventArgs> UpdateLoadingMessage;
        public string LoadingMessage { get; private set; }
        
        /// <summary>
        /// Chains to the parameterless constructor first, so the keyboard is hidden before the
        /// message is stored. No handler can be subscribed at this point.
        /// </summary>
        public BlankPage(string loadingMessage) : this()
        {
            UpdatingLoadingMessage(loadingMessage);
        }
        
        public BlankPage()
        {
            var keyboard = DependencyService.Get<IKeyboardService>();

            // DependencyService returns null when no IKeyboardService is registered; in that case
            // hiding the keyboard is skipped.
            if (keyboard != null)
                keyboard.HideKeyboard();
        }

        public void UpdatingLoadingMessage(string loadingMessage)
        {
            // Subscribers are notified before LoadingMessage changes, so a handler reading the
            // property sees the old message and must use the args.
            if (UpdateLoadingMessage != null)
                UpdateLoadingMessage(this, new LoadingMessageEventArgs(loadingMessage));

            LoadingMessage = loadingMessage;
        }
    }

    public class LoadingMessageEventArgs : System.EventArgs
    {
        public string LoadingMessage { get; set; }
        
        public LoadingMessageEventArgs(string loadingMessage)
        {
            LoadingMessage = loadingMessage;
        }
    }
}
