/*
 * Carries a team id and a unit id, both as Guids.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class AddTeamUnitCommandDto : BaseCommandDto
    {
        public Guid TeamId { get; set; }
        public Guid UnitId { get; set; }
    }
}
