/*
 * Holds a named facility and its floors, as public fields.
 */
namespace WelneRa.Api.Contract.Models
{
    using System.Collections.Generic;

    public class FacilityDto
    {
        public string FacilityName;

        public IEnumerable<FloorDto> Floors;
    }
}
