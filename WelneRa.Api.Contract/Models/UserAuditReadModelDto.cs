/*
 * Records one audited user action: the user ID, name, action, audit text and when it occurred.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserAuditReadModelDto
    {
        public Guid userId { get; set; }
        public string name { get; set; }
        public string action { get; set; }
        public string auditText { get; set; }
        public DateTime dateOccured { get; set; }


    }
}
