/*
 * Describes a team as a serializable graph: a TeamReadModel holds its members, its sub-teams and
 * its service-line template types, and each SubTeamReadModels holds role assignments, team members
 * and sub-team directory entries. The constructors set the collections to empty lists, so code
 * that builds these objects directly can enumerate them without a null check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Melvidex.Mobile.Models
{
    [DataContract]
    public class TeamReadModel
    {
        public TeamReadModel()
        {
            // Members, SubTeams and ServiceLines start empty rather than null.
            // DataContractSerializer skips constructors, so if that serializer is used, these
            // defaults do not apply on deserialization.
            this.Members = new List<TeamMemberReadModel>();
            this.SubTeams = new List<SubTeamReadModels>();
            this.ServiceLines = new List<PatientCensus.TemplateType>();
        }

        [DataMember]
        public Guid TeamId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public IEnumerable<TeamMemberReadModel> Members { get; set; }

        [DataMember]
        public IEnumerable<SubTeamReadModels> SubTeams { get; set; }

        [DataMember]
        public IEnumerable<PatientCensus.TemplateType> ServiceLines { get; set; }
    }

    [DataContract]
    public class SubTeamReadModels
    {
        public SubTeamReadModels()
        {
            this.Roles = new List<Team.RoleMember>();
            this.TeamMembers = new List<TeamMemberReadModel>();
        }

        [DataMember]
        public Guid SubTeamId { get; set; }

        /// <summary>
        /// Defaults to the enum name text of RecordType.SubTeam, which marks the record kind
        /// whenever no other value is assigned.
        /// </summary>
        [DataMember]
        public string Type { get; set; } = RecordType.SubTeam.ToString();

        [DataMember]
        public string SubTeamName { get; set; }

        [DataMember]
        public Guid TeamId { get; set; }

        [DataMember]
        public string TeamName { get; set; }

        [DataMember]
        public List<Team.RoleMember> Roles { get; set; }

        [DataMember]
        public List<TeamMemberReadModel> TeamMembers { get; set; }

        /// <summary>
        /// SubTeamMembers has no constructor default, unlike Roles and TeamMembers, so it stays
        /// null until it is assigned.
        /// </summary>
        [DataMember]
        public List<SubTeamMemberDirectoryReadModel> SubTeamMembers { get; set; }
    }
}
