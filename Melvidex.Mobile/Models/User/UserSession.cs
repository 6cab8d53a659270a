/*
 * A command carrying a user id, a client session id and a content string.
 */
using System;
using Melvidex.Mobile.Models.Commands;

namespace Melvidex.Mobile.Models.User
{
    public class UserSession : ICommand
    {
        public Guid UserId { get; set; }
        public string ClientSessionId { get; set; }
        public string Content { get; set; }
    }
}
