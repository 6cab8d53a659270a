/*
 * Maps a service-type string to PatientServiceType: only an exact, case-sensitive "Inpatient"
 * gives Inpatient, and any other value, null included, gives Outpatinet.
 */
using DEnums = WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Models.Enum;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class ServiceTypeResolver
	{
		public static PatientServiceType Resolve(string sourceMember)
		{
			if (sourceMember == "Inpatient")
				return PatientServiceType.Inpatient;
			
			return PatientServiceType.Outpatinet;
		}
	}
}
