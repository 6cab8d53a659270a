/*
 * Message summary for an alert, holding summary text and the alert's AlertType.
 */
using Melvidex.Mobile.Models.Enum;

namespace Melvidex.Mobile.Models.Messages
{
    public class AlertMessageSummary : MessageSummary
    {
        public string Summary { get; set; }        
        public AlertType AlertType { get; set; }        
    }
}
