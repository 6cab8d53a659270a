/*
 * Describes one issue's routing policy: whether it is enabled, the first-contact message priority
 * and whether that priority is the default, and its notification policies.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class RoutingPolicyDto
    {
        public Guid IssueId { get; set; }
        public string IssueName { get; set; }
        public MessagePriorityDto FirstContactMessagePriority { get; set; }
        public bool FirstContactMessagePriorityIsDefault { get; set; }

        public bool Enabled { get; set; }

        public IEnumerable<NotificationPolicyDto> NotificationPolicies { get; set; } 
    }
}
