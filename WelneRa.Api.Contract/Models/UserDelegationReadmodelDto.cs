/*
 * Records a user, an optional delegate and the message responsibility.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserDelegationReadmodelDto
    {
        public Guid UserId { get; set; }
        public Guid DelegateUserId { get; set; }
        public MessageResponsibilityDto Responsibility { get; set; }
        /// <summary>
        /// Returns DelegateUserId when set and UserId otherwise. An unset Guid is Guid.Empty, so
        /// with no delegate this returns UserId.
        /// </summary>
        public Guid ResponsibleUserId => DelegateUserId == Guid.Empty ? UserId : DelegateUserId;
    }
}
