/*
 * Describes one issue tied to a patient through a routing template: its name, an
 * escalated-notification flag, the default priority and message, the teams involved and how many
 * conversations it has.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class PatientIssueItemReadModelDto
    {
        public Guid PatientId { get; set; }

        public Guid RoutingTemplateId { get; set; }

        public Guid IssueId { get; set; }

        public string Name { get; set; }

        public bool HasEscalatedNotification { get; set; }

        public MessagePriorityDto DefaultPriority { get; set; }

        public string DefaultMessage { get; set; }

        public IList<TeamListItemReadModelDto> Teams { get; set; }

        public int ConversationCount { get; set; }
    }
}
