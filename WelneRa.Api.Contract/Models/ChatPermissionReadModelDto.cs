/*
 * Lists the chat and direct-message permissions for one role type.
 */
namespace WelneRa.Api.Contract.Models
{
    using WelneRa.Api.Contract.Enums;
    using WelneRa.Api.Contract.Helpers;

    public class ChatPermissionReadModelDto
    {
        public RoleTypeDto RoleType { get; set; }
        /// <summary>
        /// Looked up through EnumHelper from the enum's integer value on each read; it is not
        /// stored.
        /// </summary>
        public string RoleTypeName => EnumHelper.GetMappingByValue<RoleTypeDto>((int)this.RoleType).Display;
        public bool PatientChatAnyone { get; set; }
        public bool DirectMessageSameRole { get; set; }
        public bool DirectMessageSameUnit { get; set; }
        public bool DirectMessageAnyone { get; set; }
    }
}
