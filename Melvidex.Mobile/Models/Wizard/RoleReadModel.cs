/*
 * Lightweight role reference: the name, the id, the RoleType and the Umls text.
 */
using System;

namespace Melvidex.Mobile.Models.Wizard
{
    public class RoleReadModel
    {
        public string Name { get; set; }

        public Guid RoleId { get; set; }

        public RoleType RoleType { get; set; }

        public string Umls { get; set; }
    }
}
