/*
 * Pairs a patient id with a routing template id.
 */
using System;
namespace WelneRa.Api.Contract.Models.SubTeams
{
    public class PatientRoutingTemplateDto
    {
        public Guid PatientId { get; set; }
        public Guid RoutingTemplateId { get; set; }
    }
}
