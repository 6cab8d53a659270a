/*
 * Holds one named campus and its facilities, as public fields.
 */
namespace WelneRa.Api.Contract.Models
{
    using System.Collections.Generic;

    public class CampusDto
    {
        public string CampusName;

        public IEnumerable<FacilityDto> Facilities;
    }
}
