/*
 * A named patient population filter with a description and its list of conditions.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.PatientCensus
{
    public class PatientPopulationFilterModel
    {
        /// <summary>
        /// New filters start enabled; a caller must set IsFilterEnabled to false to turn one off.
        /// </summary>
        public PatientPopulationFilterModel()
        {
            IsFilterEnabled = true;
        }
        public string Description { get; set; }
        public List<PatientPopulationFilterDetailModel> Filters { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsFilterEnabled { get; set; }
	}
}
