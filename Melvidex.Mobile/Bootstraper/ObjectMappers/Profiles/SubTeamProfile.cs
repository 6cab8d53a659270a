/*
 * Converts sub-team API DTOs into the mobile models, and back again for the user-role and
 * patient-routing-template pairs. It also maps three member types into the RoleUser type used by
 * the custom renderers. As in the patient mappings, every overload returns null for a null source
 * and turns a null nested list into an empty one. A sub-team maps its roles to RoleMember, each
 * role maps its members to SubTeamMemberReadModel, and its team members go through
 * DirectoryProfile.Map. Inside the lambdas, the overload is chosen by the element's static type.
 */
using System.Linq;
using Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.Team;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles
{
    public class SubTeamProfile 
    {
        public static SubTeamReadModel Map(WelneRa.Api.Contract.Models.SubTeams.SubTeamReadModelDto source)
        {
            return source is null ? null : new SubTeamReadModel
            {
                Roles = source.Roles is null ? new System.Collections.Generic.List<RoleMember>() : source.Roles.Select(a=> Map(a)).ToList(),
                SubTeamId = source.SubTeamId,
                SubTeamName = source.SubTeamName,
                TeamId = source.TeamId,
                TeamMembers = source.TeamMembers is null ? new System.Collections.Generic.List<UserDirectoryTeamMember>() : source.TeamMembers.Select(a => DirectoryProfile.Map(a)).ToList(),
                TeamName = source.TeamName
            };
        }

        public static RoleMember Map(WelneRa.Api.Contract.Models.SubTeams.RoleMemberDto source)
        {
            return source is null ? null : new RoleMember
            {
                DisplayOrder = source.DisplayOrder,
                Members = source.Members is null ? new System.Collections.Generic.List<SubTeamMemberReadModel>() : source.Members.Select(a => Map(a)).ToList(),
                RoleId = source.RoleId,
                RoleName = source.RoleName
            };
        }

        public static SubTeamMemberReadModel Map(WelneRa.Api.Contract.Models.SubTeams.SubTeamMemberReadModelDto source)
        {
            return source is null ? null : new SubTeamMemberReadModel
            {
                RoleId = source.RoleId,
                RoleName = source.RoleName,
                SubTeamId = source.SubTeamId,
                UserFullName = source.UserFullName,
                UserId = source.UserId
            };
        }

        public static SubTeamPatientModel Map(WelneRa.Api.Contract.Models.SubTeams.SubTeamPatientDto source)
        {
            return source is null ? null : new SubTeamPatientModel
            {
                IsMelvidexPatient = source.IsMelvidexPatient,
                IsVIP = source.IsVIP,
                IsConfidential = source.IsConfidential,
                ServiceType = source.ServiceType,
                Location = source.Location,
                Name = source.Name,
                PatientId = source.PatientId,
                RoutingTemplates = source.RoutingTemplates is null ? new System.Collections.Generic.List<PatientRoutingTemplateSelection>() : source.RoutingTemplates.Select(a => Map(a)).ToList(),
                FirstName = source.FirstName,
                LastName = source.LastName,
                MiddleName = source.MiddleName
            };
        }

        public static PatientRoutingTemplateSelection Map(WelneRa.Api.Contract.Models.SubTeams.PatientRoutingTemplateSelectionDto source)
        {
            return source is null ? null : new PatientRoutingTemplateSelection
            {
                PatientId = source.PatientId,
                RoutingTemplateId = source.RoutingTemplateId,
                RoutingTemplateName = source.RoutingTemplateName,
                Selected = source.Selected,
                TemplateType = TemplateTypeResolver.Resolve(source.TemplateType)
            };
        }

        public static UserRoleModel Map(WelneRa.Api.Contract.Models.SubTeams.UserRoleDto source)
        {
            return source is null ? null : new UserRoleModel
            {
                RoleId = source.RoleId,
                UserId = source.UserId
            };
        }

        /// <summary>
        /// Mirrors the overload above. Both copy only RoleId and UserId, so a model mapped to a DTO
        /// and back keeps the same values.
        /// </summary>
        public static WelneRa.Api.Contract.Models.SubTeams.UserRoleDto Map(UserRoleModel source)
        {
            return source is null ? null : new WelneRa.Api.Contract.Models.SubTeams.UserRoleDto
            {
                RoleId = source.RoleId,
                UserId = source.UserId
            };
        }

        public static PatientRoutingTemplateModel Map(WelneRa.Api.Contract.Models.SubTeams.PatientRoutingTemplateDto source)
        {
            return source is null ? null : new PatientRoutingTemplateModel
            {
                PatientId = source.PatientId,
                RoutingTemplateId = source.RoutingTemplateId
            };
        }

        /// <summary>
        /// Reverse of the overload above. Both copy only PatientId and RoutingTemplateId, so the
        /// pair round-trips without loss.
        /// </summary>
        public static WelneRa.Api.Contract.Models.SubTeams.PatientRoutingTemplateDto Map(PatientRoutingTemplateModel source)
        {
            return source is null ? null : new WelneRa.Api.Contract.Models.SubTeams.PatientRoutingTemplateDto
            {
                PatientId = source.PatientId,
                RoutingTemplateId = source.RoutingTemplateId
            };

        }

        
        /// <summary>
        /// The three RoleUser overloads bring directory team members, staff directory entries and
        /// sub-team members into one shape. This one takes its Id from UserId and copies Name and
        /// Title.
        /// </summary>
        public static Melvidex.Mobile.Views.CustomRenderers.RoleUser Map(UserDirectoryTeamMember source)
        { 
            return source is null ? null : new Views.CustomRenderers.RoleUser
            {
                Name = source.Name,
                Title = source.Title,
                Id = source.UserId
            };
        }

        /// <summary>
        /// Staff directory entries already carry Id, so it is copied without renaming, along with
        /// Name and Title.
        /// </summary>
        public static Melvidex.Mobile.Views.CustomRenderers.RoleUser Map(StaffDirectoryInfo source)
        {
            return source is null ? null : new Views.CustomRenderers.RoleUser
            {
                Name = source.Name,
                Title = source.Title,
                Id = source.Id
            };
        }
        
        public static Melvidex.Mobile.Views.CustomRenderers.RoleUser Map(SubTeamMemberReadModel source)
        {
            // Title is not set, so it keeps its default value. Name comes from UserFullName and Id
            // from UserId.
            return source is null ? null : new Views.CustomRenderers.RoleUser
            {
                Name = source.UserFullName,
                Id = source.UserId
            };
        }

    }
}
