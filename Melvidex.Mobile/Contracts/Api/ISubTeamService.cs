/*
 * Declares async calls for subteam staffing. They read a subteam's roles and members, its patients
 * and filters, and the teams and roles open to the caller. They save assignments or joins, each
 * taking member and patient collections and returning an ApiResult. Each subteam operation has a
 * "no team" twin keyed by a role id instead of a subteam id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Models.Team;

namespace Melvidex.Mobile.Contracts.Api
{
    public interface ISubTeamService
    {
        Task<SubTeamReadModel> GetSubTeamRolesAndTeamMembers(Guid subTeamId);
        /// <summary>
        /// Searches members of a team for one role, narrowed by the query text.
        /// </summary>
        Task<IEnumerable<StaffDirectoryInfo>> FindTeamMembersForRole(Guid teamId, Guid roleId, string query);
        Task<ApiResult> SaveTeamAssignment(Guid subTeamId, IEnumerable<UserRoleModel> members, IEnumerable<PatientRoutingTemplateModel> patients);
        /// <summary>
        /// Mirrors SaveTeamAssignment without members, with the target identified by a no-team role
        /// id.
        /// </summary>
        Task<ApiResult> SaveNoTeam(Guid noTeamRoleId, IEnumerable<PatientRoutingTemplateModel> enumerable);
        /// <summary>
        /// Unlike the save calls, the patients here are a List of SubTeamPatientModel rather than
        /// routing templates.
        /// </summary>
        Task<ApiResult> JoinRole(Guid subTeamId, IEnumerable<UserRoleModel> members, List<SubTeamPatientModel> patients);
        Task<ApiResult> JoinRoleNoTeam(Guid roleId, List<SubTeamPatientModel> patients);
        Task<IEnumerable<SubTeamPatientModel>> GetSubTeamsPatients(Guid subTeamId);
        Task<IEnumerable<SubTeamPatientModel>> GetNoTeamPatients(Guid roleId);
        /// <summary>
        /// The current filter ids travel with the search text, so the results depend on both.
        /// </summary>
        Task<IEnumerable<SubTeamPatientModel>> GetTeamPatientsForAddingToSubteam(Guid teamId, string searchText, List<Guid> currentFilters);
        Task<IEnumerable<SubTeamPatientModel>> GetTeamPatientsForAddingToNoTeam(Guid noTeamRoleId, string searchText, List<Guid> currentFilters);
        Task<IEnumerable<SubTeamReadModel>> GetSubTeamsICanJoin();
        Task<IEnumerable<RoleUserMembership>> GetMyRoles();
        Task<IEnumerable<PatientPopulationFilterModel>> GetFilters(Guid subTeamId);
        /// <summary>
        /// The filter id is a string here, while the subteam is still identified by a Guid.
        /// </summary>
        Task<IEnumerable<FilterDescription>> GetFilterDescription(Guid subTeamId, string filterId);
    }
}
