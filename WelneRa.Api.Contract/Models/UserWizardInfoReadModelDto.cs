/*
 * Gathers a user's contact fields with the teams, roles and tags they belong to. The three
 * collections are not initialized and stay null until assigned.
 */
using System;
using System.Collections.Generic;
namespace WelneRa.Api.Contract.Models
{
    public class UserWizardInfoReadModelDto
    {
        public Guid UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string OfficePhone { get; set; }
        public string Pager { get; set; }
        public IEnumerable<Teams.TeamReadModelDto> Teams { get; set; }
        public IEnumerable<RoleReadModelDto> Roles { get; set; }
        public IEnumerable<UserTagReadModelDto> Tags { get; set; }
    }
}
