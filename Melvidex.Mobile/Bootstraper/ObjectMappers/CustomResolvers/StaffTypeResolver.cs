/*
 * Converts a staff-type string to StaffType by calling StaffTypeHelper.ConvertDto.
 */
using DataModels = WelneRa.Api.Contract;
using Melvidex.Mobile.Models.Enum;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class StaffTypeResolver
	{
		public static StaffType Resolve(string dto) => StaffTypeHelper.ConvertDto(dto);
	}
}
