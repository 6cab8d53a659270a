/*
 * Holds the PinRequirement option as the only system setting here.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class SystemSettingsDto
    {
        public PinRequirementOptionsDto PinRequirement { get; set; }

    }
}
