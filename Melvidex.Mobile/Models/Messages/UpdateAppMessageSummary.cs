/*
 * Fixed summary row telling the user an app update is required; the constructor presets the title
 * and summary text.
 */
namespace Melvidex.Mobile.Models.Messages
{
    public class UpdateAppMessageSummary : MessageSummary
    {
        public UpdateAppMessageSummary()
        {
            Summary = "Click here to update. This version will stop working soon.";
            Title = "MELVIDEX Update Required";
        }

        public string Summary { get; set; }
    }
}
