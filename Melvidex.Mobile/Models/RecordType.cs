/*
 * Kinds of directory record. DataContract and EnumMember let data contract serializers read and
 * write members by name.
 */
using System.Runtime.Serialization;

namespace Melvidex.Mobile.Models
{
    [DataContract]
    public enum RecordType
    {
        [EnumMember]
        Recipient,
        [EnumMember]
        Tag,
        [EnumMember]
        Team,
        [EnumMember]
        SubTeam
    }
}
