/*
 * Defines a serializable directory entry for one user within a sub-team, with team, user and
 * contact fields, plus a comparer that treats entries as the same person when their UserId
 * matches. The model is a data contract, so only members marked DataMember take part in
 * data-contract serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Melvidex.Mobile.Models
{
    [DataContract]
    public class SubTeamMemberDirectoryReadModel : IDirectoryPermission
    {
        #region Properties

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public Guid TeamId { get; set; }
     
        [DataMember]
        public string SubTeamName { get; set; }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string UserFullName { get; set; }

        [DataMember]
        public string StaffId { get; set; }
        [DataMember]
        public bool CanCommunicate { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string OfficePhone { get; set; }

        [DataMember]
        public string Pager { get; set; }
        #endregion
    }

    [DataContract]
    public class SubTeamMemberDirectoryReadModelComparer : IEqualityComparer<SubTeamMemberDirectoryReadModel>
    {
        /// <summary>
        /// Equality looks only at UserId. For example, one user listed under two sub-teams with
        /// different SubTeamName values counts as one entry, so a set or Distinct using this
        /// comparer keeps a single copy.
        /// </summary>
        public bool Equals(SubTeamMemberDirectoryReadModel x, SubTeamMemberDirectoryReadModel y)
        {
            if (x.UserId == y.UserId)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The hash comes from UserId alone, which keeps it consistent with Equals.
        /// </summary>
        public int GetHashCode(SubTeamMemberDirectoryReadModel obj)
        {
            return obj.UserId.GetHashCode();
        }
    }
}
