/*
 * Pairs a role id with a user id. The empty constructor leaves both as Guid.Empty until they are
 * set.
 */
using System;

namespace Melvidex.Mobile.Models.Team
{
    public class UserRoleModel
    {
        public Guid RoleId { get; set; }
        public Guid UserId { get; set; }
        public UserRoleModel()
        {
        }

        public UserRoleModel(Guid roleId, Guid userId)
        {
            RoleId = roleId;
            UserId = userId;
        }
    }
}
