/*
 * A role with its display order and members; Members starts empty so a new role with no members
 * serializes an empty array.
 */
using System;
using System.Collections.Generic;
namespace WelneRa.Api.Contract.Models.SubTeams
{
    public class RoleMemberDto
    {
        public RoleMemberDto()
        {
            Members = new List<SubTeamMemberReadModelDto>();
        }
        public Guid RoleId { get; set; }
        public string RoleName { get; set; }
        public int DisplayOrder { get; set; }
        public IEnumerable<SubTeamMemberReadModelDto> Members { get; set; }
    }
}
