/*
 * Payload for a new code template; the constructor assigns a fresh Id, and the name and both
 * messages carry Required, which is enforced only when DataAnnotations validation runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Commands
{
    public class CreateCodeTemplateCommandDto : BaseCommandDto
    {
        public CreateCodeTemplateCommandDto()
        {
            Id = Guid.NewGuid();
        }
        public Guid Id { get; private set; }
        [Required]
        public string CodeTemplateName { get; set; }
        public CodeTypeDto CodeType { get; set; }
        public IList<Guid> CodeUnitIds { get; set; }
        public IList<Guid> CodeTeamIds { get; set; }
        public bool AlertAll { get; set; }
        [Required]
        public string ShortMessage { get; set; }
        [Required]
        public string LongMessage { get; set; }
        /// <summary>
        /// Unlike CreateAlertCommandDto, the advance notification duration here is a plain int
        /// rather than the enum.
        /// </summary>
        public int AdvanceNotificationDuration { get; set; }
    }
}
