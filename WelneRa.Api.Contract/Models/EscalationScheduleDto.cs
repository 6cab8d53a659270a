/*
 * Links a routing template, team and issue to a list of escalation steps, each with its own Level.
 */
using System;
using System.Collections.Generic;

namespace WelneRa.Api.Contract.Models
{
    public class EscalationScheduleDto
    {
        public Guid RoutingTemplateId { get; set; }

        public string RoutingTemplateName { get; set; }

        public Guid TeamId { get; set; }

        public string TeamName { get; set; }

        public Guid IssueId { get; set; }

        public string IssueName { get; set; }

        /// <summary>
        /// Nothing here ties the position of a step in the list to its Level.
        /// </summary>
        public IList<EscalationStepDto> EscalationSteps { get; set; }
    }
}
