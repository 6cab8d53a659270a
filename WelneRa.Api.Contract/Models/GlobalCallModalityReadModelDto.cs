/*
 * Flags Stat, Asap, Ayc and Fyi for one notification method, with a display name and an icon.
 */
namespace WelneRa.Api.Contract.Models
{
    using WelneRa.Api.Contract.Attributes;
    using WelneRa.Api.Contract.Enums;
    using WelneRa.Api.Contract.Helpers;

    public class GlobalCallModalityReadModelDto
    {
        public NotificationMethodDto NotificationMethod { get; set; }

        public string NotificationMethodName => EnumHelper.GetMappingByValue<NotificationMethodDto>((int)this.NotificationMethod).Display;

        /// <summary>
        /// Read again on each access: the name comes from EnumHelper's mapping, and the icon from
        /// the enum member's NotificationMethodIconAttribute.
        /// </summary>
        public string NotificationMethodIcon => EnumHelper.GetAttributeValue<NotificationMethodIconAttribute, string>(this.NotificationMethod, x => x.Icon);

        public bool Stat { get; set; }

        public bool Asap { get; set; }

        public bool Ayc { get; set; }

        public bool Fyi { get; set; }
    }
}
