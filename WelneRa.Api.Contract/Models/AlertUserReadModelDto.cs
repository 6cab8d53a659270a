/*
 * Records how and when one alert reached one user, keyed by the alert and user ids.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;

    using WelneRa.Api.Contract.Enums;

    public class AlertUserReadModelDto
    {
        public Guid AlertId { get; set; }

        public Guid UserId { get; set; }

        public NotificationMethodDto NotificationMethod { get; set; }

        /// <summary>
        /// Both timestamps may be null, and NotificationMethodDisplay is a separate string that is
        /// not derived from NotificationMethod here.
        /// </summary>
        public DateTime? SentTimeStamp { get; set; }

        public DateTime? ReceivedTimeStamp { get; set; }

        public string NotificationMethodDisplay { get; set; }
    }
}
