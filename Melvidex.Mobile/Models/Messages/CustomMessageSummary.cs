/*
 * Message summary holding summary text and a priority, built from a title and a summary.
 */
namespace Melvidex.Mobile.Models.Messages
{
    public class CustomMessageSummary : MessageSummary
    {
        public string Summary { get; set; }
        public MessagePriority MessagePriority { get; set; }

        /// <summary>
        /// The arguments are title then summary, which is the reverse of the AddUserMessageSummary
        /// constructor.
        /// </summary>
        public CustomMessageSummary(string title, string summary)
        {
            Title = title;
            Summary = summary;
        }
    }
}
