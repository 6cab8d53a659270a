/*
 * A routing template offered for a patient, with its name, template type and whether it is
 * selected.
 */
using System;
using Melvidex.Mobile.Models.PatientCensus;

namespace Melvidex.Mobile.Models.Team
{
    public class PatientRoutingTemplateSelection
    {
        public Guid PatientId { get; set; }
        public Guid RoutingTemplateId { get; set; }
        public string RoutingTemplateName { get; set; }
        public bool Selected { get; set; }
        public TemplateType TemplateType { get; set; }
    }
}
