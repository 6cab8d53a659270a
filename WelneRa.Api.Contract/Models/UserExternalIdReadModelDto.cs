/*
 * Links a user to one external ID from a named source, with a creation date and an optional
 * modification date.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserExternalIdReadModelDto
    {
        public Guid UserId { get; set; }

        public string ExternalId { get; set; }

        public string Source { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime? DateModified { get; set; }
    }
}
