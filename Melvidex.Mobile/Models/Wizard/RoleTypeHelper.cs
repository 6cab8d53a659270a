/*
 * Translates the API contract's RoleTypeDto into the app's own RoleType enum and turns a RoleType
 * into a short label for display. Both methods match values by member name in a switch rather than
 * by casting the number, so the two enums stay linked even if their numeric values differ. Any
 * value outside the nine listed members throws InvalidOperationException instead of passing
 * through.
 */
using WelneRa.Api.Contract.Enums;
using System;

namespace Melvidex.Mobile.Models.Wizard
{
    public static class RoleTypeHelper
    {
        public static RoleType ConvertDto(RoleTypeDto dto)
        {
            // Each of the nine DTO members maps to the RoleType member with the same name.
            switch (dto)
            {
                case RoleTypeDto.None:
                    return RoleType.None;
                case RoleTypeDto.Doctor:
                    return RoleType.Doctor;
                case RoleTypeDto.MidLevelProvider:
                    return RoleType.MidLevelProvider;
                case RoleTypeDto.Nurse:
                    return RoleType.Nurse;
                case RoleTypeDto.Tech:
                    return RoleType.Tech;
                case RoleTypeDto.EnvironmentalServices:
                    return RoleType.EnvironmentalServices;
                case RoleTypeDto.BusinessOperations:
                    return RoleType.BusinessOperations;
                case RoleTypeDto.Admin:
                    return RoleType.Admin;
                case RoleTypeDto.Other:
                    return RoleType.Other;
                // A value that belongs to no named member, such as (RoleTypeDto)99, ends here and
                // throws.
                default:
                    throw new InvalidOperationException("RoleTypeDto has value not found in RoleType");
            }
        }

        public static string GetString(RoleType roleType)
        {
            // Most labels match the member name. The exceptions are MidLevelProvider ("Mid Level
            // Provider"), EnvironmentalServices ("Env. Services") and BusinessOperations
            // ("Business/Operations").
            switch (roleType)
            {
                case RoleType.None:
                    return "None";
                case RoleType.Doctor:
                    return "Doctor";
                case RoleType.MidLevelProvider:
                    return "Mid Level Provider";
                case RoleType.Nurse:
                    return "Nurse";
                case RoleType.Tech:
                    return "Tech";
                case RoleType.EnvironmentalServices:
                    return "Env. Services";
                case RoleType.BusinessOperations:
                    return "Business/Operations";
                case RoleType.Admin:
                    return "Admin";
                case RoleType.Other:
                    return "Other";
                default:
                    throw new InvalidOperationException("RoleTypeDto has value not found in RoleType");
            }
        }
    }
}
