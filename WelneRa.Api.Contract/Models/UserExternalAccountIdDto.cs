/*
 * Bundles user external ID records with a DateTimeNow value held as text.
 */
using System;
using System.Collections.Generic;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserExternalAccountIdDto
    {
        public string DateTimeNow { get; set; }
        public IEnumerable<UserExternalIdReadModelDto> UserExternalIdReadModel { get; set; }
    }
}
