/*
 * Describes an inpatient service assignment: name, routing template and type, role-user entries,
 * who applied the template and when, and the team.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;
    using System.Collections.Generic;

    using WelneRa.Api.Contract.Enums;

    public class InpatientServiceReadModelDto
    {
        public string Name { get; set; }

        public Guid RoutingTemplateId { get; set; }

        public IEnumerable<RoleUserDto> UserRoles { get; set; }

        public TemplateTypeDto TemplateType { get; set; }
        public string PatientTmpl { get; set; }
        public DateTime TemplateAppliedDateTime { get; set; }
        public string AppliedBy { get; set; }
        public string TeamName { get; set; }
    }
}
