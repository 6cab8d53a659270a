/*
 * Minimal team reference holding only the team id and name.
 */
using System;
namespace WelneRa.Api.Contract.Models.Teams
{
    public class TeamNameAndIdReadModelDto
    {
        public Guid TeamId { get; set; }
        public string Name { get; set; }
    }
}
