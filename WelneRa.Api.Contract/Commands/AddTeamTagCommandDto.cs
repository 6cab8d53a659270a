/*
 * Carries a team id and a tag id, both as Guids.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class AddTeamTagCommandDto : BaseCommandDto
    {
        public Guid TeamId { get; set; }
        public Guid TagId { get; set; }
    }
}
