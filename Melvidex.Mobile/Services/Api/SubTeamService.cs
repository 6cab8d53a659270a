/*
 * Wraps the messaging API's sub-team endpoints for the mobile app. Each public method builds a
 * relative URL, adding OData query options for searches, and calls the Get, GetList, Put or Post
 * helper of ApiServiceBase. Returned DTOs are mapped to app models through the profile Map
 * methods. List reads return an empty list when the result has no data, and write methods
 * serialize a command DTO and hand back the ApiResult unchanged. JoinRole and JoinRoleNoTeam
 * reduce each patient to its selected routing template, then delegate to SaveTeamAssignment and
 * SaveNoTeam.
 */
using WelneRa.Api.Contract.Commands;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.PatientCensus;
using Melvidex.Mobile.Models.Team;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelneRa.Api.Contract.Models.SubTeams;

namespace Melvidex.Mobile.Services.Api
{
    /// <summary>
    /// Gets its HTTP client and CurrentUser from ApiServiceBase, and SaveNoTeam reads the user id
    /// from CurrentUser.
    /// </summary>
    public class SubTeamService : ApiServiceBase, ISubTeamService
    {
        public SubTeamService(IMessagingApiHttpClient messagingApiHttpClient, ICurrentUser currentUser) :
            base(messagingApiHttpClient, currentUser)
        {
        }
        
        public async Task<SubTeamReadModel> GetSubTeamRolesAndTeamMembers(Guid subTeamId)
        { 
            var url = $"api/subTeam/{subTeamId}";
            var result = await Get<WelneRa.Api.Contract.Models.SubTeams.SubTeamReadModelDto>(url);

            // Unlike the list methods, this returns null when the response has no data, so callers
            // must check for null.
            return result.Data != null ? SubTeamProfile.Map(result.Data) : null;
        }

        public async Task<IEnumerable<StaffDirectoryInfo>> FindTeamMembersForRole(Guid teamId, Guid roleId, string query)
        {
            // A null query becomes an empty string, so the filter literal is always well formed.
            query = (query ?? "").ToLower();
            // Asks for at most 30 matches ordered by Name, keeping names that contain the query in
            // any case. For example, "Ann" becomes "ann" and matches "Joanna".
            var queryString = $"?$top=30&$orderby=Name&$filter=indexof(tolower(Name),tolower('{EscapeODataLiteral(query)}')) gt -1";
            var url = $"api/subteam/search/team/{teamId}/role/{roleId}{queryString}";
            var result = await GetList<WelneRa.Api.Contract.Models.StaffDirectoryInfoReadModelDto>(url);

            // Select is lazy, so DirectoryProfile.Map runs each time the caller enumerates the
            // result, not here.
            return result.Data == null ? 
                new List<StaffDirectoryInfo>() : 
                result.Data.Select(a => DirectoryProfile.Map(a)); ;
        }

        public async Task<ApiResult> SaveTeamAssignment(Guid subTeamId,
            IEnumerable<UserRoleModel> members,
            IEnumerable<PatientRoutingTemplateModel> patients)
        { 
            // ToList forces both projections to run now, before serialization. Both sequences must
            // be non-null.
            var m = new SaveSubTeamAssignmentCommandDto()
            {
                SubTeamId = subTeamId,
                Members = members.Select(a => SubTeamProfile.Map(a)).ToList(),
                Patients = patients.Select(a => SubTeamProfile.Map(a)).ToList()
            };

            var data = Serialize(m);

            var url = $"api/subteam/{subTeamId}";
            // Sends the whole assignment with PUT to the sub-team resource. The ApiResult is
            // returned as is, so success is for the caller to check.
            var result = await Put(url, data);

            return result;
        }

        public async Task<ApiResult> SaveNoTeam(Guid noTeamRoleId, IEnumerable<PatientRoutingTemplateModel> patients)
        {
            // The signed-in user's id is sent with the role, so the request joins that user to the
            // role for the listed patients.
            var m = new JoinPatientCareTeamCommandDto()
            {
                UserId = CurrentUser.UserId,
                RoleId = noTeamRoleId,
                Patients = patients.Select(a => SubTeamProfile.Map(a)).ToList()
            };

            var data = Serialize(m);

            var url = $"api/patient/joinCareTeam";
            var result = await Post(url, data);

            return result;
        }

        public async Task<ApiResult> JoinRole(Guid subteamId, IEnumerable<UserRoleModel> members, List<SubTeamPatientModel> patients)
        {
            // First throws InvalidOperationException for a patient with no selected routing
            // template, and takes the first one when several are selected. Because Select is lazy,
            // the throw happens inside SaveTeamAssignment when it calls ToList.
            var savePatients = patients.Select(a => new PatientRoutingTemplateModel(a.PatientId, a.RoutingTemplates.First(b => b.Selected).RoutingTemplateId));

            return await SaveTeamAssignment(subteamId, members, savePatients);
        }

        public async Task<ApiResult> JoinRoleNoTeam(Guid roleId, List<SubTeamPatientModel> patients)
        {
            // Uses the same selected-template rule and has the same deferred exception as
            // JoinRole.
            var savePatients = patients.Select(a => new PatientRoutingTemplateModel(a.PatientId, a.RoutingTemplates.First(b => b.Selected).RoutingTemplateId));

            return await SaveNoTeam(roleId, savePatients);
        }

        public async Task<IEnumerable<SubTeamPatientModel>> GetSubTeamsPatients(Guid subTeamId)
        {
            var url = $"api/subTeam/{subTeamId}/patients";
            var result = await GetList<WelneRa.Api.Contract.Models.SubTeams.SubTeamPatientDto>(url);
            return result.Data == null ? 
                new List<SubTeamPatientModel>() : 
                result.Data.Select(a => SubTeamProfile.Map(a));
        }

        public async Task<IEnumerable<SubTeamPatientModel>> GetNoTeamPatients(Guid roleId)
        {
            var url = $"api/me/role/{roleId}/patients";
            var result = await GetList<WelneRa.Api.Contract.Models.SubTeams.SubTeamPatientDto>(url);
            return result.Data == null ? 
                new List<SubTeamPatientModel>() : 
                result.Data.Select(a => SubTeamProfile.Map(a));
        }

        public async Task<IEnumerable<SubTeamPatientModel>> GetTeamPatientsForAddingToSubteam(
            Guid teamId, string searchText, List<Guid> currentFilters)
        {
            
            // Guid.Empty fills the role id that the sub-team search does not use.
            return await GetTeamPatientsForAddingInternal(false, Guid.Empty, teamId, searchText, currentFilters);
        }

        public async Task<IEnumerable<SubTeamPatientModel>> GetTeamPatientsForAddingToNoTeam(
            Guid noTeamRoleId, string searchText, List<Guid> currentFilters)
        { 
            // Guid.Empty fills the team id that the role-based search does not use.
            return await GetTeamPatientsForAddingInternal(true, noTeamRoleId, Guid.Empty, searchText, currentFilters);
        }

        private async Task<IEnumerable<SubTeamPatientModel>> GetTeamPatientsForAddingInternal(
            bool isNoTeam, Guid noTeamRoleId, Guid teamId, string searchText, List<Guid> currentFilters)
        { 
            // Lowercases the search text, and a null search becomes an empty string.
            searchText = searchText?.ToLower() ?? "";
            // Returns at most 150 patients ordered by Name.
            var queryString = $"?$top=150&$orderby=Name";
            // Adds a filter only for non-blank text, matching patients whose Name or Location
            // contains it. substringof takes the text being sought as its first argument.
            if(!string.IsNullOrWhiteSpace(searchText))
                queryString += $"&$filter=substringof(tolower('{EscapeODataLiteral(searchText)}'), tolower(Name)) or substringof(tolower('{EscapeODataLiteral(searchText)}'), tolower(Location))";

            // currentFilters must not be null. The ids are joined with commas, so [A, B, C] gives
            // "&filters=A,B,C".
            if (currentFilters.Count > 0)
            { 
                queryString += $"&filters={currentFilters[0].ToString()}";

                for (int i = 1; i < currentFilters.Count; i++)
                    queryString += $",{currentFilters[i].ToString()}";
            }

            // isNoTeam picks the endpoint, and the id for the other endpoint is ignored.
            var url = isNoTeam
                ? $"api/patientCensus/searchByRole/{noTeamRoleId}{queryString}" 
                : $"api/subteam/search/team/{teamId}/patients{queryString}";

            var result = await GetList<WelneRa.Api.Contract.Models.SubTeams.SubTeamPatientDto>(url);
            return result.Data == null ? 
                new List<SubTeamPatientModel>() : 
                result.Data.Select(a => SubTeamProfile.Map(a));
        }

        public async Task<IEnumerable<SubTeamReadModel>> GetSubTeamsICanJoin()
        {
            // The "me" route returns the sub-teams the signed-in user can join.
            var url = $"api/me/subteams";

            var result = await GetList<WelneRa.Api.Contract.Models.SubTeams.SubTeamReadModelDto>(url);
            return result.Data == null ? 
                new List<SubTeamReadModel>() : 
                result.Data.Select(a => SubTeamProfile.Map(a));
        }

        public async Task<IEnumerable<RoleUserMembership>> GetMyRoles()
        {
            var url = $"api/me/roles";

            var result = await GetList<WelneRa.Api.Contract.Models.RoleUserMembershipReadModelDto>(url);
            return result.Data == null ? 
                new List<RoleUserMembership>() :
                result.Data.Select(a => DirectoryProfile.Map(a));
        }

        public async Task<IEnumerable<PatientPopulationFilterModel>> GetFilters(Guid subTeamId)
        { 
            var url = $"api/subteam/{subTeamId}/patientPopulationFilters";
            var result = await GetList<WelneRa.Api.Contract.Models.Teams.PatientPopulationFilterReadModelDto>(url);

            // Passes the Map method group straight to Select, which has the same effect as a
            // lambda.
            return result.Data == null ? 
                new List<PatientPopulationFilterModel>() :
                result.Data.Select(PatientCensusProfile.Map);
        }

        public async Task<IEnumerable<FilterDescription>> GetFilterDescription(Guid subTeamId, string filterId)
        {
            var url = $"api/subteam/{subTeamId}/patientPopulationFilters/{filterId}/description";
            var result = await GetList<WelneRa.Api.Contract.Models.FilterDescriptionDto>(url);

            return result.Data == null ? 
                new List<FilterDescription>() :
                result.Data.Select(PatientCensusProfile.Map); ;
        }

        private static string EscapeODataLiteral(string value)
        {
            // Doubles each single quote so the text stays inside the OData string literal, turning
            // O'Neil into O''Neil. It then percent-encodes the result so characters such as & or #
            // cannot end the query option early.
            return Uri.EscapeDataString((value ?? "").Replace("'", "''"));
        }
    }
}
