/*
 * Describes one issue with its name, applicable template types, a first-contact message priority,
 * a Umls value and default message text.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    public class IssueItemReadModelDto
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public IEnumerable<TemplateTypeDto> TemplateTypes { get; set; }


        public MessagePriorityDto FirstContactMessagePriority { get; set; }

        public string Umls { get; set; }

        public string DefaultMessage { get; set; }

    }
}
