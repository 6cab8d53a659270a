/*
 * Carries sub-team and role ids with an int DisplayOrder that nothing here range-checks.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class AddRoleToSubTeamCommandDto : BaseCommandDto
    {
        public Guid SubTeamId { get; set; }
        public Guid RoleId { get; set; }
        public int DisplayOrder { get; set; }
    }
}
