/*
 * Turns a PIN requirement string into a flag that is true only when it parses by name as the
 * Optional member.
 */
using DEnums = WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class PinRequirementResolver
	{
		public static bool Resolve(string sourceMember)
		{
			DEnums.PinRequirementOptionsDto dtoValue;
			System.Enum.TryParse(sourceMember, out dtoValue);

			return dtoValue == DEnums.PinRequirementOptionsDto.Optional;
		}
	}
}
