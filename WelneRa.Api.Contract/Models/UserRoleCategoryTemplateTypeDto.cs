/*
 * Pairs a template type with a role category held as a RoleTypeDto.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserRoleCategoryTemplateTypeDto
    {
        public TemplateTypeDto TemplateType { get; set; }

        public RoleTypeDto RoleCategory { get; set; }
    }
}
