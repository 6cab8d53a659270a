/*
 * Stores as text whether a user must have a PIN, and reads it back by parsing that text into
 * PinRequirementOptionsDto.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.Security
{
    public class PinRequirementSetting : BaseSecureData
    {
        public PinRequirementSetting()
        {
        }

        public PinRequirementSetting(string value, Guid userId)
        {
            Value = value;
            UserId = userId;
        }

        public bool IsRequired
        {
            get
            {
                // A failed parse, including a null Value, puts the enum's default value in the out
                // variable rather than throwing.
                System.Enum.TryParse(Value, out PinRequirementOptionsDto pinRequirementDtoEnum);
                return pinRequirementDtoEnum == PinRequirementOptionsDto.Required;
            }
        }

        public override string Key
        {
            get
            {
                return "PinRequirementSetting";
            }
        }
    }
}
