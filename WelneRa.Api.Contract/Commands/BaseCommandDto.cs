/*
 * Base class the command payloads derive from, carrying the originating user id and session id
 * string.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class BaseCommandDto
    {
        public Guid OriginatingUserId { get; set; }
        public string OriginatingUserSessionId { get; set; }
    }
}
