/*
 * Converts between the contract's ParticipantTypeDto and the app's ParticipantType in both
 * directions. It matches ExternalUser, InternalUser and Patient by name, so the numeric values of
 * the two enums need not agree.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.Enum
{
    public static class ParticipantTypeHelper
    {
        /// <summary>
        /// Any value outside the three listed ones throws InvalidOperationException, so an unknown
        /// participant type fails loudly instead of being mapped.
        /// </summary>
        public static ParticipantType ConvertFromDto(ParticipantTypeDto dto)
        {
            switch (dto)
            {
                case ParticipantTypeDto.ExternalUser:
                    return ParticipantType.ExternalUser;
                case ParticipantTypeDto.InternalUser:
                    return ParticipantType.InternalUser;
                case ParticipantTypeDto.Patient:
                    return ParticipantType.Patient;
                default:
                    throw new InvalidOperationException("ParticipantTypeDto has value not found in ParticipantType");
            }
        }

        /// <summary>
        /// Mirror of ConvertFromDto. Converting a value one way and then back returns the original
        /// for all three members, and anything else throws.
        /// </summary>
        public static ParticipantTypeDto ConvertToDto(ParticipantType dto)
        {
            switch (dto)
            {
                case ParticipantType.ExternalUser:
                    return ParticipantTypeDto.ExternalUser;
                case ParticipantType.InternalUser:
                    return ParticipantTypeDto.InternalUser;
                case ParticipantType.Patient:
                    return ParticipantTypeDto.Patient;
                default:
                    throw new InvalidOperationException("ParticipantType has value not found in ParticipantTypeDto");
            }
        }
    }
}
