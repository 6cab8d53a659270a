/*
 * Describes one permission category for a user, with its name and list of levels.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserPermissionReadModelDto
    {
        public PermissionCategoryDto Category { get; set; }

        public string Name { get; set; }

        public List<PermissionLevelDto> Levels { get; set; }
    }
}
