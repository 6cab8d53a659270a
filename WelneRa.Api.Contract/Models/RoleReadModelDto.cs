/*
 * Identifies one role by ID and carries its type, name and Umls value.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class RoleReadModelDto
    {
        public Guid RoleId { get; set; }

        public RoleTypeDto RoleType { get; set; }

        public string Name { get; set; }

        public string Umls { get; set; }
    }
}
