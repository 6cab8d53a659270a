/*
 * Message summary built from a summary text and a title; the constructor sets both, and
 * MessagePriority stays at its default until assigned.
 */
namespace Melvidex.Mobile.Models.Messages
{
    public class AddUserMessageSummary : MessageSummary
    {
        public AddUserMessageSummary(string summary, string title)
        {
            Summary = summary;
            Title = title;
        }

        public string Summary { get; set; }
        public MessagePriority MessagePriority { get; set; }
    }
}
