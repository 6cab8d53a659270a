/*
 * Describes one participant of a conversation: the staff ID and user ID, display names,
 * responsibility, active state, title, team, role and DND status.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class ParticipantReadModelDto
    {
        public Guid ConversationId { get; set; }
        public string StaffId { get; set; }
        public Guid UserId { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        
        public bool UserIsResponsible { get; set; }
        public string UserResponsibilityLevel { get; set; }

        public bool Active { get; set; }
        public string Title { get; set; }
        public string TeamName { get; set; }
        public string RoleName { get; set; }

        /// <summary>
        /// DND and its optional end date, DNDEndDate, form one status together.
        /// </summary>
        public bool DND { get; set; }
        public DateTime? DNDEndDate { get; set; }
    }
}
