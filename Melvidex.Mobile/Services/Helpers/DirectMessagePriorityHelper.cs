/*
 * Maps free-text priority to a direct-message priority. Only "IMPORTANT", compared after trimming
 * and uppercasing, gives Priority; anything else gives Normal.
 */
using WelneRa.Api.Contract.Enums;

using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Messages;

using System;

namespace Melvidex.Mobile.Services.Helpers
{
    public static class DirectMessagePriorityHelper
    {
        public static DirectMessagePriority ConvertPriority(string source)
        {
            // Null, empty and whitespace-only input give Normal before Trim could be called on
            // null.
            if (string.IsNullOrWhiteSpace(source))
                return DirectMessagePriority.Normal;
            // Example: " important " becomes "IMPORTANT" and returns Priority.
            string processedSource = source.Trim().ToUpper();
            switch (processedSource)
            {
                case "IMPORTANT":
                    return DirectMessagePriority.Priority;
            }
            return DirectMessagePriority.Normal;
        }

    }
}
