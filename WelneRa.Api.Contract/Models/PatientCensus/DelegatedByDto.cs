/*
 * Names a delegating user by id and name, with an IsCopied flag.
 */
using System;
namespace WelneRa.Api.Contract.Models.PatientCensus
{
    public class DelegatedByDto
    {
        public Guid UserId { get; set; }
        public string Name { get; set; }
        public bool IsCopied { get; set; }
    }
}
