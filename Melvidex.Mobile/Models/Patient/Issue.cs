/*
 * Describes an issue raised for a patient under a routing template. It carries the teams the issue
 * reaches, a default message priority, default message text and a flag for escalated notification.
 */
using System;
using System.Collections.Generic;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Models.Patient
{
    public class Issue
    {
        public Guid PatientId { get; set; }
        public Guid RoutingTemplateId { get; set; }
        public Guid IssueId { get; set; }
        public string Name { get; set; }
        public bool HasEscalatedNotification { get; set; }
        public List<UserTeam> Teams { get; set; }
        public MessagePriority DefaultPriority { get; set; }
        public string DefaultMessage { get; set; }
    }
}
