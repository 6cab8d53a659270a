/*
 * Holds the full detail of one alert: its messages and code, the audience it targets (everyone,
 * teams, units, tags) and per-user delivery records.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;
    using System.Collections.Generic;
    using WelneRa.Api.Contract.Enums;
    using WelneRa.Api.Contract.Models.Teams;

    public class AlertReadModelDto
    {
       public Guid AlertId { get; set; }
       public DateTime CreatedTimeStamp { get; set; }
       public string LongMessage { get; set; }
       public string ShortMessage { get; set; }
       public string CodeTemplateName { get; set; }
       public CodeTypeDto CodeType { get; set; }
       public string CodeColor { get; set; }
       /// <summary>
       /// SendToEveryone sits beside the team, unit and tag lists, and nothing here clears or
       /// checks those lists when it is true.
       /// </summary>
       public bool SendToEveryone { get; set; }
       public IList<TeamNameAndIdReadModelDto> SendToTeams { get; set; }
       public IList<UnitLookupReadModelDto> SendToUnits { get; set; }
       public IEnumerable<AlertUserReadModelDto> UserAlerts { get; set; }
       public List<TagReadModelDto> SendToTags { get; set; }
       /// <summary>
       /// Set separately from CreatedTimeStamp and not computed from it.
       /// </summary>
       public string CreatedTimeStampString { get; set; }
    }
}
