/*
 * Carries one row of an admin user listing, with a combined text key built from the displayed
 * fields.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;

    public class AdminUserListModelDto
    {
        public Guid UserId { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string Title { get; set; }

        public string Category { get; set; }

        public string Team { get; set; }

        public long TotalUsers { get; set; }

        public string Hash
        {
            // Joins Name, Title, Category, Team and Email with "||", and a null field leaves an
            // empty slot: a null Title gives "Ann||||Ops||Red||a@b".
            get { return string.Format("{0}||{1}||{2}||{3}||{4}", this.Name, this.Title, this.Category, this.Team, this.Email); }
        }
    }
}
