/*
 * Converts the contract's UnitTypeDto into the app's UnitType by matching member names. Only
 * MedicalWard, ICU, Stepdown and Telemetry map across, and any other value throws
 * InvalidOperationException, so new DTO members need a case here.
 */
using WelneRa.Api.Contract.Enums;
using System;

namespace Melvidex.Mobile.Models.Wizard
{
    public static class UnitTypeHelper
    {
        public static UnitType ConvertDto(UnitTypeDto dto)
        {
            switch (dto)
            {
                case UnitTypeDto.MedicalWard:
                    return UnitType.MedicalWard;
                case UnitTypeDto.ICU:
                    return UnitType.ICU;
                case UnitTypeDto.Stepdown:
                    return UnitType.Stepdown;
                case UnitTypeDto.Telemetry:
                    return UnitType.Telemetry;
                default:
                    throw new InvalidOperationException("UnitTypeDto has value not found in UnitType");
            }
        }
    }
}
