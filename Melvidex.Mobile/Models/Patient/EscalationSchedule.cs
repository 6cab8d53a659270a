/*
 * Holds an escalation schedule for one routing template, team and issue. Each is given as an id
 * with its display name, together with the list of escalation steps.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.Patient
{
    public class EscalationSchedule
    {
        public Guid RoutingTemplateId { get; set; }
        public string RoutingTemplateName { get; set; }
        public Guid TeamId { get; set; }
        public string TeamName { get; set; }
        public Guid IssueId { get; set; }
        public string IssueName { get; set; }
        public List<EscalationStep> EscalationSteps { get; set; }
    }
}
