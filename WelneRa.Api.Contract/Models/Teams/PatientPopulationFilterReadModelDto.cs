/*
 * A named population filter with a description and a list of detail entries, each a filter type,
 * name and value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Models.Teams
{
    public class PatientPopulationFilterReadModelDto
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public List<PatientPopulationFilterDetailReadModelDto> Filters { get; set; }
    }

    /// <summary>
    /// Every property carries DataMember, so DataContractSerializer writes exactly these three
    /// members.
    /// </summary>
    [DataContract]
    public class PatientPopulationFilterDetailReadModelDto
    {
        [DataMember]
        public PatientPopulationFilterTypeDto FilterType { get; set; }
        [DataMember]
        public String FilterName { get; set; }
        [DataMember]
        public String FilterValue { get; set; }
    }
}
