/*
 * Holds one hand-off search result: a user's name and title, the role and team it matches, and a
 * routing template with its name and type.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    public class HandoffUserSearchDto
    {
        public Guid UserId { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public Guid RoleId { get; set; }

        public RoleTypeDto RoleType { get; set; }

        public string RoleName { get; set; }

        public Guid TeamId { get; set; }

        public Guid RoutingTemplateId { get; set; }

        public string TemplateName { get; set; }

        public TemplateTypeDto TemplateType { get; set; }
    }
}
