/*
 * Holds user-facing text: messages for expired credentials, sending and loading, a
 * disabled-recipient alert, and an OK button label.
 */
namespace Melvidex.Mobile.Constants
{
    public static class ApplicationConstants
    {
        /// <summary>
        /// These are static readonly rather than const, so other assemblies read them at run time
        /// instead of compiling the text in.
        /// </summary>
        public static readonly string CredentialExpiredMessage = "Your credentials have expired. Please login again.";

        public static readonly string SendingMessage = "Sending Message...";

        public static readonly string SendMyMessageToAlertHeader = "Send My Message To";

        public static readonly string SendMyMessageToAlertMessage =
            "Selected recipient in Copy my message has been disabled. Please select another recipient.";

        public static readonly string OKButtonText = "OK";

        public static readonly string Loading = "Loading ...";
    }
}
