/*
 * Records one mapping of an integration's patient name and Mrn to a Melvidex name, with when it
 * was mapped, by whom and why.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    public class PatientMappingHistoryReadModelDto
    {
        
        public string IntegrationName { get; set; }

        public string IntegrationMrn { get; set; }

        public string MelvidexName { get; set; }

        public DateTime MappedTimestamp { get; set; }

        public string MappedBy { get; set; }

        public string SuccessfulMappingReason { get; set; }

    }
}
