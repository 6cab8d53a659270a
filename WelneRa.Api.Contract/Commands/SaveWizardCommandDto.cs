/*
 * Request data with a user's contact fields (email, phone, pager, office phone) and the ids of
 * chosen roles, tags and teams.
 */
using System;
using System.Collections.Generic;
namespace WelneRa.Api.Contract.Commands
{
    public class SaveWizardCommandDto
    {
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Pager { get; set; }
        public string OfficePhone { get; set; }
        public IList<Guid> Roles { get; set; }
        public IList<Guid> Tags { get; set; }
        public IList<Guid> Teams { get; set; }
    }
}
