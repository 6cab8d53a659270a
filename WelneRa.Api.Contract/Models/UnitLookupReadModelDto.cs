/*
 * Names one unit by ID and name and lists its rooms as text.
 */
using System;
using System.Collections.Generic;

namespace WelneRa.Api.Contract.Models
{
    public class UnitLookupReadModelDto
    {
        public Guid UnitId { get; set; }

        public string UnitName { get; set; }

        public List<string> Rooms { get; set; }
    }
}
