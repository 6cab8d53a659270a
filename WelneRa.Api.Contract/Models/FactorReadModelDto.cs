/*
 * Holds one factor entry for an encounter, with name, type and content as strings plus its
 * creation date.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;

    public class FactorReadModelDto
    {
        public Guid EncounterId { get; set; }

        public string FactorName { get; set; }

        public string FactorType { get; set; }

        public string Content { get; set; }

        public DateTime DateCreated { get; set; }
    }
}
