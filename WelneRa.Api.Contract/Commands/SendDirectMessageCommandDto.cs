/*
 * Request data for a direct message: a nullable thread id, the sender, participant ids, content,
 * priority and device.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Commands
{
    public class SendDirectMessageCommandDto : BaseCommandDto
    {
        public Guid? ThreadId { get; set; }
        public Guid UserId { get; set; }
        public IList<Guid> DirectMessageParticipants { get; set; }
        public string Content { get; set; }
        public MessagePriorityDto Priority { get; set; }
        public string Device { get; set; }
    }
}
