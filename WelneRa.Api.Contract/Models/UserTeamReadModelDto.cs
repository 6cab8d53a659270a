/*
 * Gives one team a user belongs to, by ID and name, with the user's role in that team.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserTeamReadModelDto
    {
        public Guid TeamId { get; set; }

        public string TeamName { get; set; }
        
        public TeamRoleDto TeamRole { get; set; }
    }
}
