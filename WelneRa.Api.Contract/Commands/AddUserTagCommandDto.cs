/*
 * Carries only a tag id beyond the inherited originator fields.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class AddUserTagCommandDto : BaseCommandDto
    {
        public Guid TagId { get; set; }
    }
}
