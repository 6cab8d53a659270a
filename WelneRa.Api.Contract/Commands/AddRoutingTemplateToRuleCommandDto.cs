/*
 * Carries an auto-deploy rule id, a routing template id and the template type enum value.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Commands
{
    public class AddRoutingTemplateToRuleCommandDto : BaseCommandDto
    {
        public Guid AutoDeployRuleId { get; set; }
        public Guid RoutingTemplateId { get; set; }
        public TemplateTypeDto TemplateType { get; set; }
    }
}
