/*
 * Payload for a new auto-deploy rule whose id is generated in the constructor; the criteria are
 * unit ids, patient severities, admitting physician external ids and a VIP flag.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models;
namespace WelneRa.Api.Contract.Commands
{
    public class CreateAutoDeployRuleCommandDto : BaseCommandDto
    {
        public CreateAutoDeployRuleCommandDto()
        {
            AutoDeployRuleId = Guid.NewGuid();
        }
        public Guid AutoDeployRuleId { get; private set; }
        public string RuleName { get; set; }
        /// <summary>
        /// Elements are nullable, so a sequence may hold null unit ids or null severities next to
        /// real values.
        /// </summary>
        public IEnumerable<Guid?> UnitIds { get; set; }
        public IEnumerable<PatientSeverityDto?> PatientSeverities { get; set; }
        public IEnumerable<string> AdmittingPhysicianExternalIds { get; set; }
        public bool VIPStatus { get; set; }
    }
}
