/*
 * Carries patient, encounter, routing template and user ids with a template type; nothing here
 * checks that the ids are non-empty.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Commands
{
    public class AssignCareTeamRoutingTemplateCommandDto : BaseCommandDto
    {
        public Guid PatientId { get; set; }
        public Guid EncounterId { get; set; }
        public Guid RoutingTemplateId { get; set; }
        public TemplateTypeDto TemplateType { get; set; }
        public Guid UserId { get; set; }
    }
}
