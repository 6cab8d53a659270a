/*
 * Converts the API's TemplateTypeDto to the app's TemplateType by calling
 * TemplateTypeHelper.ConvertDto.
 */
using Melvidex.Mobile.Models.PatientCensus;
using DEnums = WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class TemplateTypeResolver
	{
		public static TemplateType Resolve(DEnums.TemplateTypeDto sourceMember) =>
			TemplateTypeHelper.ConvertDto(sourceMember);
	}
}
