/*
 * Converts the API's UnitTypeDto to the app's UnitType by calling UnitTypeHelper.ConvertDto.
 */
using Melvidex.Mobile.Models.Wizard;
using DEnums = WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class UnitTypeResolver
	{
		public static UnitType Resolve(DEnums.UnitTypeDto sourceMember) =>
			UnitTypeHelper.ConvertDto(sourceMember);
	}
}
