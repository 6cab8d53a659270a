/*
 * Lists one routing template with its type, its team and how many patients use it.
 * TemplateTypeName is set on its own and is not derived from TemplateType.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class RoutingTemplateListItemReadModelDto
    {
        public Guid RoutingTemplateId { get; set; }

        public string Name { get; set; }

        public TemplateTypeDto TemplateType { get; set; }

        public string TemplateTypeName { get; set; }

        public Guid TeamId { get; set; }

        public string TeamName { get; set; }

        public int PatientCount { get; set; }
    }
}
