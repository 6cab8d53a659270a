/*
 * Groups SupportingServiceDto entries as a list under one name.
 */
using System;
using System.Collections.Generic;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class SupportingServiceReadModelDto
    {
        public string Name { get; set; }
        
        public List<SupportingServiceDto> Services { get; set; }
    }
}
