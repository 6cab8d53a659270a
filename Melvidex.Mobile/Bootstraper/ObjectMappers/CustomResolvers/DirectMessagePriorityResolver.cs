/*
 * Maps free-text priority to DirectMessagePriority. After trimming and upper-casing, only
 * "IMPORTANT" (so " important " too) becomes Priority; blank, null or any other text becomes
 * Normal.
 */
using Melvidex.Mobile.Models.Messages;
using System;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
    public static class DirectMessagePriorityResolver
    {
        public static DirectMessagePriority Resolve(string sourceMember)
        {
            if (string.IsNullOrWhiteSpace(sourceMember))
                return DirectMessagePriority.Normal;

            string resultPriority = sourceMember.Trim().ToUpper();
            switch(resultPriority)
            {
                case "IMPORTANT":
                    return DirectMessagePriority.Priority;
                default:
                    return DirectMessagePriority.Normal;
            }
        }
    }
}
