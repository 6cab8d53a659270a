/*
 * One routing template option for a patient, with its type and name, and Selected marking whether
 * it is the chosen one.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Models.SubTeams
{
    public class PatientRoutingTemplateSelectionDto
    {
        public Guid PatientId { get; set; }
        public TemplateTypeDto TemplateType { get; set; }
        public Guid RoutingTemplateId { get; set; }
        public string RoutingTemplateName { get; set; }
        public bool Selected { get; set; }
    }
}
