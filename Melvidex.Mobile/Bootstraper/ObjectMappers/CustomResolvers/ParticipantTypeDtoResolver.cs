/*
 * Converts the app's ParticipantType to the API's ParticipantTypeDto by calling
 * ParticipantTypeHelper.ConvertToDto.
 */
using Melvidex.Mobile.Models.Enum;
using DEnum = WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class ParticipantTypeDtoResolver
	{
		public static DEnum.ParticipantTypeDto Resolve(ParticipantType source) =>
			ParticipantTypeHelper.ConvertToDto(source);
	}
}
