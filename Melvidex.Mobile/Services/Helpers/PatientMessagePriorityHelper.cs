/*
 * Parses a patient-message priority string into MessagePriority by trimming and uppercasing it,
 * then matching fixed codes. Null, blank and unrecognised text all give None, so the method never
 * throws on bad input.
 */
using WelneRa.Api.Contract.Enums;

using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Messages;

using System;

namespace Melvidex.Mobile.Services.Helpers
{
    public static class PatientMessagePriorityHelper
    {
        public static MessagePriority ConvertPriority(string source)
        {
            if (string.IsNullOrWhiteSpace(source))
                return MessagePriority.None;
            // Example: " asap" becomes "ASAP" and returns MessagePriority.ASAP.
            string processedSource = source.Trim().ToUpper();
            switch (processedSource)
            {
                case "FYI":
                    return MessagePriority.FYI;
                case "AYC":
                    return MessagePriority.AYC;
                case "ASAP":
                    return MessagePriority.ASAP;
                case "STAT":
                    return MessagePriority.STAT;
                // The match has no space in it, so "on it" becomes "ON IT" and returns None.
                case "ONIT":
                    return MessagePriority.OnIt;
                // Only the full word matches; "decline" alone gives None even though the enum
                // member is Decline.
                case "DECLINED":
                    return MessagePriority.Decline;
                default:
                    return MessagePriority.None;
            }

        }

    }
}
