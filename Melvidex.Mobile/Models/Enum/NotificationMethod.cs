/*
 * Ways to notify a user. None is 0, the default.
 */
using System;

namespace Melvidex.Mobile.Models.Enum
{
    public enum NotificationMethod
    {
        None,
        MELVIDEX,
        SMS,
        Email,
        Page,
        Phone
    }
}
