/*
 * Describes one supporting service: its name, PatientTmpl text, routing template and template
 * type, and the users in its roles.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class SupportingServiceDto
    {
        public string ServiceName { get; set; }

        public string PatientTmpl { get; set; }

        public Guid RoutingTemplateId { get; set; }

        public TemplateTypeDto TemplateType { get; set; }

        public IEnumerable<RoleUserDto> UserRoles { get; set; }
    }
}
