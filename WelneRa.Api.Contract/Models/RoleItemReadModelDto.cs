/*
 * Lists one role with its type, name, template types, user count, Umls value and members.
 * RoleTypeName is derived from RoleType on every read.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Helpers;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class RoleItemReadModelDto
    {
        public Guid Id { get; set; }

        public RoleTypeDto RoleType { get; set; }

        /// <summary>
        /// Passes RoleType's integer value to EnumHelper and returns the Display text of the
        /// mapping it finds. Nothing is stored.
        /// </summary>
        public string RoleTypeName { get { return EnumHelper.GetMappingByValue<RoleTypeDto>((int)RoleType).Display; } }

        public string Name { get; set; }

        public IEnumerable<TemplateTypeDto> TemplateTypes { get; set; }

        public int UserCount { get; set; }

        public string Umls { get; set; }

        public bool HasReadOnlyRolesUmls { get; set; }

        public IEnumerable<RoleUserMembershipReadModelDto> Members { get; set; }
    }
}
