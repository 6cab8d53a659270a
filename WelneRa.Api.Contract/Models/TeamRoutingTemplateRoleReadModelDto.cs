/*
 * Links a role, by ID and name, to a routing template, with a disabled flag.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class TeamRoutingTemplateRoleReadModelDto
    {
        public Guid RoutingTemplateId { get; set; }

        public Guid RoleId { get; set; }

        public string RoleName { get; set; }

        public bool Disabled { get; set; }
    }
}
