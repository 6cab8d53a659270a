/*
 * Names one issue of a routing template and gives its first-contact message priority.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class RoutingTemplateIssueItemReadModelDto
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public MessagePriorityDto FirstContactMessagePriority { get; set; }
    }
}
