/*
 * Converts directory read models from the API contract into the app's user, staff, tag, role and
 * team models. The user mapper calls the tag, role-membership and team overloads for its lists,
 * and the team mapper calls the member overload, so one call copies a user's whole nested graph.
 * Null input returns null, and null collections become empty lists. All methods are static and
 * share no state.
 */
using System.Linq;
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Models.Directory;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles
{
    public class DirectoryProfile
    {
        /// <summary>
        /// Each nested collection is mapped item by item through the overloads below. A null
        /// collection becomes an empty list, so consumers can enumerate it without null checks. A
        /// null item maps to a null entry rather than being dropped. LastModified goes through
        /// UtcDateTimeResolver, but UserLastSeenTimestamp and DNDEndDate are copied unchanged.
        /// </summary>
        public static UserDirectoryInfo Map(UserDirectoryInfoReadModelDto source)
        {
            if (source == null) return null;
            return new UserDirectoryInfo
            {
                CanCommunicate = source.CanCommunicate,
                DisabledFromAd = source.DisabledFromAd,
                DisabledFromMelvidex = source.DisabledFromMelvidex,
                Email = source.Email,
                FirstName = source.FirstName,
                Id = source.Id,
                LastModified = CustomResolvers.UtcDateTimeResolver.Resolve(source.LastModified),
                LastName = source.LastName,
                Name = source.Name,
                OfficePhone = source.OfficePhone,
                Pager = source.Pager,
                Phone = source.Phone,
                StaffId = source.StaffId,
                Tags = source.Tags == null ? new System.Collections.Generic.List<UserTag>() : source.Tags.Select(a => Map(a)).ToList(),
                Title = source.Title,
                UserLastSeenTimestamp = source.UserLastSeenTimestamp,
                UserRoles = source.UserRoles == null ? new System.Collections.Generic.List<RoleUserMembership>() : source.UserRoles.Select(a => Map(a)).ToList(),
                UserTeams = source.UserTeams == null ? new System.Collections.Generic.List<UserDirectoryTeamModel>() : source.UserTeams.Select(a => Map(a)).ToList(),
                DND = source.DND,
                DNDEndDate = source.DNDEndDate,
                IsUserWebOnly = source.IsUserWebOnly
            };
        }

        /// <summary>
        /// Created goes through UtcDateTimeResolver and StaffType through StaffTypeResolver. Roles
        /// is assigned directly rather than mapped item by item, unlike the user mapping's role
        /// memberships.
        /// </summary>
        public static StaffDirectoryInfo Map(StaffDirectoryInfoReadModelDto source)
        {
            if (source == null) return null;
            return new StaffDirectoryInfo
            {
                IsFavorite = source.IsFavorite,
                Created = CustomResolvers.UtcDateTimeResolver.Resolve(source.Created),
                DisabledFromAd = source.DisabledFromAd,
                DisabledFromMelvidex = source.DisabledFromMelvidex,
                Email = source.Email,
                FirstName = source.FirstName,
                FrequentContactSortOrder = source.FrequentContactSortOrder,
                Id = source.Id,
                IsOnline = source.IsOnline,
                LastName = source.LastName,
                Name = source.Name,
                OfficePhone = source.OfficePhone,
                Pager = source.Pager,
                Phone = source.Phone,
                Sex = source.Sex,
                StaffId = source.StaffId,
                Title = source.Title,
                StaffType = CustomResolvers.StaffTypeResolver.Resolve(source.StaffType),
                DND = source.DND,
                Roles = source.Roles
            };
        }

        /// <summary>
        /// Flat field copy; used per item for the user's Tags list.
        /// </summary>
        public static UserTag Map(UserTagReadModelDto source)
        {
            if (source == null) return null;
            return new UserTag
            {
                TagCategory = source.TagCategory,
                TagCategoryAbbreviation = source.TagCategoryAbbreviation,
                TagId = source.TagId,
                TagName = source.TagName,
                UserId = source.UserId
            };
        }

        /// <summary>
        /// Flat field copy; used per item for the user's UserRoles list.
        /// </summary>
        public static RoleUserMembership Map(RoleUserMembershipReadModelDto source)
        {
            if (source == null) return null;
            return new RoleUserMembership
            {
                FirstName = source.FirstName,
                LastName = source.LastName,
                Name = source.Name,
                RoleId = source.RoleId,
                RoleName = source.RoleName,
                RoleType = source.RoleType,
                RoleTypeName = source.RoleTypeName,
                StaffId = source.StaffId,
                Title = source.Title,
                UserId = source.UserId
            };
        }

        /// <summary>
        /// Team members go through the member overload, and a null Members becomes an empty list,
        /// as with the user-level collections.
        /// </summary>
        public static UserDirectoryTeamModel Map(WelneRa.Api.Contract.Models.Teams.TeamReadModelDto source)
        {
            if (source == null) return null;
            return new UserDirectoryTeamModel
            {
                Name = source.Name,
                TeamId = source.TeamId,
                Members = source.Members == null ? new System.Collections.Generic.List<UserDirectoryTeamMember>() : source.Members.Select(a => Map(a)).ToList()
            };
        }

        /// <summary>
        /// Leaf of the team graph: a flat copy of the member fields with no further nesting.
        /// </summary>
        public static UserDirectoryTeamMember Map(WelneRa.Api.Contract.Models.Teams.TeamMemberReadModelDto source)
        {
            if (source == null) return null;
            return new UserDirectoryTeamMember
            {
                FirstName = source.FirstName,
                LastName = source.LastName,
                StaffId = source.StaffId,
                TeamRole = source.TeamRole,
                Title = source.Title,
                UserId = source.UserId
            };
        }
    }
}
