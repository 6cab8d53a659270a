/*
 * A patient as listed for a sub-team: display name and location, flags, service type, name parts
 * and routing template selections.
 */
using System;
using System.Collections.Generic;
namespace WelneRa.Api.Contract.Models.SubTeams
{
    public class SubTeamPatientDto
    {
        public Guid PatientId { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public bool IsVIP { get; set; }
        public bool IsMelvidexPatient { get; set; }
        public string ServiceType { get; set; }
        /// <summary>
        /// Not initialized here, so it stays null until assigned.
        /// </summary>
        public List<PatientRoutingTemplateSelectionDto> RoutingTemplates { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public bool IsConfidential { get; set; }
    }
}
