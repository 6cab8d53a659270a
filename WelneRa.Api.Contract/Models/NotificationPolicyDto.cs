/*
 * Assigns a routing notification level to one role, with a separate display string for the level.
 */
using System;
using WelneRa.Api.Contract.Enums;


namespace WelneRa.Api.Contract.Models
{
    public class NotificationPolicyDto
    {
        public Guid RoleId { get; set; }

        public string RoleName { get; set; }

        public RoutingNotificationLevelDto NotificationLevel { get; set; }

        public string NotificationLevelDisplay { get; set; }
    }
}
