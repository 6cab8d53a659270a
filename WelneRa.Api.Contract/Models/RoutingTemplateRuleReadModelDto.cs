/*
 * Links an auto-deploy rule, by ID and name, to a routing template and its template type.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class RoutingTemplateRuleReadModelDto
    {
        public Guid AutoDeployRuleId { get; set; }

        public string RuleName { get; set; }

        public Guid RoutingTemplateId { get; set; }

        public TemplateTypeDto TemplateType { get; set; }
    }
}
