/*
 * Chat message that also lists the ids of users who have read it, starting from an empty list.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.Messages
{
    public class ReadStateMessage : Message
    {
        public List<Guid> UsersRead { get; set; }       

        public ReadStateMessage()
        {
            UsersRead = new List<Guid>();
        }
    }
}
