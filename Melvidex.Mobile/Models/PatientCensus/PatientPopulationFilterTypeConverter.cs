/*
 * Converts the contract filter type enum to the app enum member of the same name.
 */
using System;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public static class PatientPopulationFilterTypeConverter
	{
		public static PatientPopulationFilterType Convert(WelneRa.Api.Contract.Enums.PatientPopulationFilterTypeDto source)
		{
			switch (source)
			{
				case WelneRa.Api.Contract.Enums.PatientPopulationFilterTypeDto.List:
					return PatientPopulationFilterType.List;
				case WelneRa.Api.Contract.Enums.PatientPopulationFilterTypeDto.Location:
					return PatientPopulationFilterType.Location;
				case WelneRa.Api.Contract.Enums.PatientPopulationFilterTypeDto.SingleSelect:
					return PatientPopulationFilterType.SingleSelect;
				// Only List, Location and SingleSelect map. Any other value throws
				// ArgumentException rather than falling back to a default.
				default:
					throw new ArgumentException("Invalid enumeration type PatientPopulationFilterTypeDto");
			}
		}
	}
}
