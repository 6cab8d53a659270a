/*
 * Converts the API's RoleTypeDto to the app's RoleType by calling RoleTypeHelper.ConvertDto.
 */
using Melvidex.Mobile.Models.Wizard;
using DEnums = WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class RoleTypeResolver
	{
		public static RoleType Resolve(DEnums.RoleTypeDto sourceMember) =>
			RoleTypeHelper.ConvertDto(sourceMember);
	}
}
