/*
 * Converts the API's ParticipantTypeDto to the app's ParticipantType by calling
 * ParticipantTypeHelper.ConvertFromDto.
 */
using Melvidex.Mobile.Models.Enum;
using DEnum = WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class ParticipantTypeResolver
	{
		public static ParticipantType Resolve(DEnum.ParticipantTypeDto source) =>
			 ParticipantTypeHelper.ConvertFromDto(source);
	}
}
