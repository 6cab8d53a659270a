/*
 * Describes one unit: its ID, name, type and locations, and the floor, facility, campus and system
 * it sits in, all held as text.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UnitReadModelDto
    {
        public Guid UnitId { get; set; }

        public string UnitName { get; set; }

        public IEnumerable<string> Locations { get; set; }
            
        public string Floor { get; set; }
            
        public string Facility { get; set; }
            
        public string Campus { get; set; }
            
        public string System { get; set; }

        public UnitTypeDto UnitType { get; set; }
    }
}
