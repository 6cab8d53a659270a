/*
 * Describes one permission category of a role: the levels it holds now and the levels on offer,
 * which are given as EnumItemDto entries.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Helpers;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class RolePermissionReadModelDto
    {
        public Guid RoleId { get; set; }

        public PermissionCategoryDto Category { get; set; }
        
        public string Name { get; set; }

        public List<PermissionLevelDto> Levels { get; set; }

        public IEnumerable<EnumItemDto> AvailableLevels { get; set; }
    }
}
