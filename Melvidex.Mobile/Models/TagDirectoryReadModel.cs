/*
 * Serializable directory entry that links a tag, through its name and category, to one user and
 * that user's contact numbers and communication flag. Only DataMember properties are serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Melvidex.Mobile.Models
{
    [DataContract]
    public class TagDirectoryReadModel : IDirectoryPermission
    {
        #region Properties

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string TagName { get; set; }

        [DataMember]
        public string TagCategory { get; set; }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string StaffId { get; set; }

        [DataMember]
        public string UserFullName { get; set; }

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
}
