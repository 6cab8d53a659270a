/*
 * Wire shape of the my-patients census: role groups as contract DTOs, and pinned patients as
 * contract census DTOs.
 */
using System.Collections.Generic;
using WelneRa.Api.Contract.Models.PatientCensus;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class MobileMyPatientCensusDto
	{
		public List<MyPatientCensusDto> MyPatients { get; set; }
		public List<WelneRa.Api.Contract.Models.PatientCensus.PatientCensusDto> PinnedPatients { get; set; }
	}
}
