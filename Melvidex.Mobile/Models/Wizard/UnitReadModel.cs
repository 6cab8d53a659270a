/*
 * Describes one unit: its location hierarchy of system, facility, campus and floor, a list of
 * locations, and its UnitType. Inside this class, the bare name System refers to this property.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.Wizard
{
    public class UnitReadModel
    {
        public string Campus { get; set; }

        public string Facility { get; set; }

        public string Floor { get; set; }

        public IEnumerable<string> Locations { get; set; }

        public string System { get; set; }

        public Guid UnitId { get; set; }

        public string UnitName { get; set; }

        public UnitType UnitType { get; set; }
    }
}
