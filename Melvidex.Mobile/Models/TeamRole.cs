/*
 * A member's role on a team, serialized by name through data contracts. None is 0.
 */
using System.Runtime.Serialization;

namespace Melvidex.Mobile.Models
{
    [DataContract]
    public enum TeamRole
    {
        [EnumMember]
        None,
        [EnumMember]
        Manager,
        [EnumMember]
        Admin,
        [EnumMember]
        Lead
    }
}
