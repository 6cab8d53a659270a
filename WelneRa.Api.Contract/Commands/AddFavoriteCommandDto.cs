/*
 * Carries a user id and a staff id string, plus the inherited originator fields.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class AddFavoriteCommandDto : BaseCommandDto
    {
        public Guid UserId { get; set; }
        public string StaffId { get; set; }
    }
}
