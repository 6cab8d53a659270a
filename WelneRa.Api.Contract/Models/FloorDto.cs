/*
 * Holds a named floor and its units, as public fields.
 */
namespace WelneRa.Api.Contract.Models
{
    using System.Collections.Generic;

    public class FloorDto
    {
        public string FloorName;

        public IEnumerable<UnitLookupReadModelDto> Units;
    }
}
