/*
 * Carries a routing template id, a base issue id and the issue ids it targets.
 */
using System;
using System.Collections.Generic;
namespace WelneRa.Api.Contract.Commands
{
    public class ApplyNotificationPolicyToOthersCommandDto : BaseCommandDto
    {
        public ApplyNotificationPolicyToOthersCommandDto()
        {
          // The target list starts empty so callers can add ids without a null check, though the
          // setter can still replace it.
          TargetedIssueIds = new List<Guid>();
        }
        public Guid RoutingTemplateId { get; set; }
        public Guid BaseIssueId { get; set; }
        public List<Guid> TargetedIssueIds { get; set; }
    }
}
