/*
 * Carries a role id and a staff id held as a string.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class AddStaffToRoleCommandDto : BaseCommandDto
    {
        public Guid RoleId { get; set; }
        public string StaffId { get; set; }
    }
}
