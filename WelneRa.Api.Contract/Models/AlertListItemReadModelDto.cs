/*
 * Describes one alert in a list: template name, short message, code type and color, creation and
 * receipt times, and a deleted flag.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;
    using WelneRa.Api.Contract.Enums;

    public class AlertListItemReadModelDto
    {
        public Guid AlertId { get; set;}
        public string CodeTemplateName { get; set; }
        public string ShortMessage { get; set; }
        public CodeTypeDto CodeType { get; set; }
        public string CodeColor { get; set; }
        public DateTime CreatedTimeStamp { get; set; }
        /// <summary>
        /// ReceivedTimeStamp may be null while CreatedTimeStamp may not; the string forms are set
        /// separately and are not derived from the DateTime values here.
        /// </summary>
        public DateTime? ReceivedTimeStamp { get; set; }
        public string CreatedTimeStampString { get; set; }
        public string ReceivedTimeStampString { get; set; }
        public bool Deleted { get; set; }
    }
}
