/*
 * A three-level tree for clinical summary data: a panel holds factor groups, and each group holds
 * factors.
 */
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.PatientCensus
{
    public class DisplayPanelModel
    {
        public string Name { get; set; }
        public List<FactorGroupModel> FactorGroups { get; set; }
    }

    public class FactorGroupModel
    {
        public string Name { get; set; }
        public List<Factor> Factors { get; set; }
	}

	/// <summary>
	/// Value and ValueType are plain strings, so any typing of the value is carried as text.
	/// TimeStamp is nullable, so a factor can have no time.
	/// </summary>
	public class Factor
    {
        public string FactorType { get; set; }
        public string Value { get; set; }
        public string ValueType { get; set; }
        public string Abbreviation { get; set; }
        public System.DateTime? TimeStamp { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Code, status, instructions, submitter and order type sit on the same class as the
        /// measured-value fields rather than on a separate type.
        /// </summary>
        public System.Guid EncounterId { get; set; }
        public string Code { get; set; }
        public string CodeSystem { get; set; }
        public string Instructions { get; set; }
        public string Status { get; set; }
        public string Submitter { get; set; }
        public string OrderType { get; set; }
    }
}
