/*
 * Maps the API contract's template type enum onto the mobile TemplateType enum, and throws for any
 * value it does not list.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.PatientCensus
{
    public static class TemplateTypeHelper
    {
        public static TemplateType ConvertDto(TemplateTypeDto dto)
        {
            switch (dto)
            {
                case TemplateTypeDto.None:
                    return TemplateType.None;
                case TemplateTypeDto.InpatientAttending:
                    return TemplateType.InpatientAttending;
                case TemplateTypeDto.OutpatientAttending:
					return TemplateType.OutpatientAttending;
				case TemplateTypeDto.SpecialistService:
                    return TemplateType.SpecialistService;
                case TemplateTypeDto.NursingService:
                    return TemplateType.NursingService;
                // AncillaryService is the only case whose model name differs: it becomes
                // AuxiliaryService.
                case TemplateTypeDto.AncillaryService:
					return TemplateType.AuxiliaryService;
                // Unlisted values, such as an integer cast to the enum, throw rather than fall
                // back to None.
                default:
					throw new InvalidOperationException("TemplateTypeDto has value not found in TemplateType");
            }
        }
    }
}
