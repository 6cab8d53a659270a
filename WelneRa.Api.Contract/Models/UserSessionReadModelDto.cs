/*
 * Holds a text Content value for one user's client session.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserSessionReadModelDto
    {
        public Guid UserId { get; set; }

        public string ClientSessionId { get; set; }

        public string Content { get; set; }
    }
}
