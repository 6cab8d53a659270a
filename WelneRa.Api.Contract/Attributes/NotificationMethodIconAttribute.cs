/*
 * Marks a field with an icon string, given in the constructor and exposed read-only through Icon.
 */
using System;
namespace WelneRa.Api.Contract.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class NotificationMethodIconAttribute : Attribute
    {
        public NotificationMethodIconAttribute(string icon)
        {
            Icon = icon;
        }
        public string Icon { get; private set; }
    }
}
