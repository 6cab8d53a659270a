/*
 * Defines a code template: its name and type, the units and teams it targets, short and long
 * messages, and an advance notification duration.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models.Teams;

namespace WelneRa.Api.Contract.Models
{
    public class CodeTemplateReadModelDto
    {
        public Guid CodeTemplateId { get; set; }

        public string CodeTemplateName { get; set; }

        public CodeTypeDto CodeType { get; set; }

        public IEnumerable<UnitLookupReadModelDto> CodeUnits { get; set; }

        public IEnumerable<TeamNameAndIdReadModelDto> CodeTeams { get; set; }

        /// <summary>
        /// AlertAll is a flag separate from CodeUnits and CodeTeams, and nothing here reconciles
        /// them.
        /// </summary>
        public bool AlertAll { get; set; }

        public string ShortMessage { get; set; }

        public string LongMessage { get; set; }

        public int AdvanceNotificationDuration { get; set; }
    }
}
