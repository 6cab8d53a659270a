/*
 * Describes a staff member by name parts, staff ID and staff type, with a frequent-contact sort
 * order.
 */
using System;
namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class RoleInfoReadModelDto
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Name { get; set; }

        public string StaffId { get; set; }

        public string StaffType { get; set; }

        public int FrequentContactSortOrder { get; set; }
    }
}
