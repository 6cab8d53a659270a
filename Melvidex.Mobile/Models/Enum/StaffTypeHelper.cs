/*
 * Parses a staff type name string into StaffType, ignoring letter case.
 */
using System;

namespace Melvidex.Mobile.Models.Enum
{
    public static class StaffTypeHelper
    {
        /// <summary>
        /// Null, empty or whitespace input returns StaffType.INVALID without throwing. Otherwise
        /// the text is lowercased with the invariant culture, so "TEAM" and "Team" both give Team.
        /// Any other text throws InvalidOperationException, including a padded " team", because it
        /// is not trimmed.
        /// </summary>
        public static StaffType ConvertDto(string dto)
        {
            if (string.IsNullOrWhiteSpace(dto))
            {
                return StaffType.INVALID;
            }

            switch (dto.ToLowerInvariant())
            {
                case "tag":
                    return StaffType.Tag;
                case "team":
                    return StaffType.Team;
                case "patient":
                    return StaffType.Patient;
                case "user":
                    return StaffType.User;
                default:
                    throw new InvalidOperationException("string has value not found in StaffType");
            }
        }
    }
}
