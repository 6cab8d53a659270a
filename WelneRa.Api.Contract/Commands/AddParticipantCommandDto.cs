/*
 * Carries a conversation id with the user id, staff id and staff name that describe one
 * participant.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class AddParticipantCommandDto : BaseCommandDto
    {
        public Guid ConversationId { get; set; }
        public Guid UserId { get; set; }
        public string StaffId { get; set; }
        public string StaffName { get; set; }
    }
}
