/*
 * Converts to the app's Sex enum either from the API's SexDto, through a switch that throws on
 * unknown values, or from a string parsed by member name.
 */
using System;
using Melvidex.Mobile.Models.Enum;
using DEnums = WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public class SexResolver
	{
		public static Sex Resolve(DEnums.SexDto sourceMember)
		{
			switch (sourceMember)
			{
				case DEnums.SexDto.Female: return Sex.Female;
				case DEnums.SexDto.Male: return Sex.Male;
				case DEnums.SexDto.Unspecified: return Sex.Unspecified;
				default: throw new NotImplementedException("SexDto enum bad value");
			}
		}

		public static Sex Resolve(string sexDto)
		{
			var result = Sex.Unspecified;
			// Enum.TryParse always assigns result, so after a failed parse the value returned is
			// default(Sex).
			Enum.TryParse(sexDto, out result);
			return result;
		}
	}
}
