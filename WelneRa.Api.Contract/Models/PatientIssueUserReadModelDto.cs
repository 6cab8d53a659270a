/*
 * Pairs one user's information with that user's routing notification level.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{

    [Serializable]
    public class PatientIssueUserReadModelDto
    {
        public UserInfoReadModelDto User { get; set; }

        public RoutingNotificationLevelDto Responsibility { get; set; }
    }
}
