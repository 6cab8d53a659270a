/*
 * Wraps a sequence of chat permission read models; the property is not initialized and starts
 * null.
 */
using System.Collections.Generic;
using WelneRa.Api.Contract.Models;
namespace WelneRa.Api.Contract.Commands
{
    public class AssignChatPermissionCommandDto : BaseCommandDto
    {
        public IEnumerable<ChatPermissionReadModelDto> ChatPermission { get; set; }
    }
}
