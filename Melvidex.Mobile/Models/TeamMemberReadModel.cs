/*
 * Serializable team member record that carries identity, name, title, TeamRole, contact numbers
 * and flags. TeamRole is an enum from the API contract namespace, so the serialized value follows
 * that enum's members.
 */
using System;
using System.Runtime.Serialization;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models
{
    [DataContract]
    public class TeamMemberReadModel : IDirectoryPermission
    {
        #region Properties

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string StaffId { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public TeamRole TeamRole { get; set; }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public bool CanCommunicate { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string OfficePhone { get; set; }

        [DataMember]
        public string Pager { get; set; }

        /// <summary>
        /// DND is a separate flag from CanCommunicate, and each is serialized on its own.
        /// </summary>
        [DataMember]
        public bool DND { get; set; }
        #endregion
    }
}
