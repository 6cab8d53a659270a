/*
 * Each instance gets a fresh Guid Id in its constructor, settable only inside the class;
 * ClonedRoutingTemplateId is set by the caller.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class CloneRoutingTemplateCommandDto : BaseCommandDto
    {
        public CloneRoutingTemplateCommandDto()
        {
            Id = Guid.NewGuid();
        }
        public Guid Id { get; private set; }
        public Guid ClonedRoutingTemplateId { get; set; }
    }
}
