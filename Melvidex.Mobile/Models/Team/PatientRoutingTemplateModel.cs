/*
 * Links one patient to one routing template by id.
 */
using System;

namespace Melvidex.Mobile.Models.Team
{
    public class PatientRoutingTemplateModel
    {
        public Guid PatientId { get; set; }
        public Guid RoutingTemplateId { get; set; }
        /// <summary>
        /// The empty constructor lets code create an instance and set the ids later; the other
        /// constructor sets both ids at once.
        /// </summary>
        public PatientRoutingTemplateModel()
        {
        }

        public PatientRoutingTemplateModel(Guid patientId, Guid routingTemplateId)
        {
            PatientId = patientId;
            RoutingTemplateId = routingTemplateId;
        }
    }
}
