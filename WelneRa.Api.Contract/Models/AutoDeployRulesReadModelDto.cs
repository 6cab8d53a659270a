/*
 * Describes one auto-deploy rule: a name, matching criteria (VIP status, units, patient
 * severities, admitting physicians) and its routing template rules.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;
    using System.Collections.Generic;

    using WelneRa.Api.Contract.Enums;

    public class AutoDeployRulesReadModelDto
    {
        public Guid AutoDeployRuleId { get; set; }

        public string RuleName { get; set; }

        public bool VIPStatus { get; set; }

        /// <summary>
        /// UnitIds and AdmittingPhysicianIds hold nullable Guids, so single entries in either
        /// sequence may be null.
        /// </summary>
        public IEnumerable<Guid?> UnitIds { get; set; }

        public IEnumerable<PatientSeverityDto> PatientSeverities { get; set; }

        public IEnumerable<Guid?> AdmittingPhysicianIds { get; set; }

        public IEnumerable<RoutingTemplateRuleReadModelDto> RoutingTemplates { get; set; }
    }
}
