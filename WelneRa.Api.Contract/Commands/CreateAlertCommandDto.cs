/*
 * Payload for creating an alert: unit, team and tag ids or the AlertAll flag, short and long
 * messages, confirmation-link flags, advance notice and sender details.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models;
namespace WelneRa.Api.Contract.Commands
{
    public class CreateAlertCommandDto : BaseCommandDto
    {
        public CreateAlertCommandDto()
        {
            // Id is generated here, so every new instance has its own Guid before any field is
            // set, and the private setter keeps outside code from replacing it.
            Id = Guid.NewGuid();
        }
        public Guid Id { get; private set; }
        public CodeTypeDto CodeType { get; set; }
        /// <summary>
        /// These three lists are not initialized and stay null unless set.
        /// </summary>
        public List<Guid> CodeUnitIds { get; set; }
        public List<Guid> CodeTeamIds { get; set; }
        public List<Guid> TagIds { get; set; }
        public bool AlertAll { get; set; }
        public bool IncludeConfirmationLinkInEmail { get; set; }
        public bool IncludeConfirmationLinkInSMS { get; set; }
        public string ShortMessage { get; set; }
        public string LongMessage { get; set; }
        public AdvanceNotificationDurationDto AdvanceNotificationDuration { get; set; }
        public string SenderIPAddress { get; set; }
        public Guid SenderId { get; set; }
        public string DeviceType { get; set; }
    }
}
