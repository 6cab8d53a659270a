/*
 * Feeds the onboarding wizard from the messaging API: it fetches terms, wizard info, roles and tag
 * categories, runs name searches for tags and teams, and posts the collected WizardData. Reads map
 * DTOs through WizardProfile and fall back to an empty list, an empty string or null when no data
 * comes back. The three search methods build OData-style queries capped at 20 results ordered by
 * name, with single quotes doubled inside quoted literals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelneRa.Api.Contract.Commands;
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Wizard;

namespace Melvidex.Mobile.Services.Api
{
    public class WizardService : ApiServiceBase, IWizardService
    {
        private readonly IDeviceInfoProvider _deviceInfoProvider;
        private readonly ILogService _logService;

        public WizardService(IMessagingApiHttpClient messagingApiHttpClient, ICurrentUser currentUser, IDeviceInfoProvider deviceInfoProvider, ILogService logService) : base(messagingApiHttpClient, currentUser)
        {
            _deviceInfoProvider = deviceInfoProvider;
            _logService = logService;
        }

        public async Task<string> GetTermsAndConditions()
        {
            var result = await GetString($"api/wizard/tc?textOnly=True");
            // A null or unsuccessful result yields an empty string, never null.
            if (result != null && result.Result)
            {
                return result.Data;
            }
            return "";
        }
        public async Task<UserWizardInfoReadModel> GetUsersWizardInfo()
        {
            var results = await Get<UserWizardInfoReadModelDto>($"api/wizard/info");

            // Null is returned when the server sends no wizard info.
            return results.Data == null ? null : WizardProfile.Map(results.Data);
        }
        public async Task<IEnumerable<RoleItemReadModel>> GetRoles()
        {
            var results = await GetList<RoleItemReadModelDto>("api/wizard/roles");

            // Select is not materialized here, so WizardProfile.Map runs each time the caller
            // enumerates the result; the same holds for every list read in this class.
            return results.Data == null ? new List<RoleItemReadModel>() : results.Data.Select(a => WizardProfile.Map(a));
        }

        public async Task<IEnumerable<TagCategoryReadModel>> GetTagCategories()
        {
            var results = await GetList<TagCategoryReadModelDto>("api/wizard/tagCategories");

            return results.Data == null ? new List<TagCategoryReadModel>() : results.Data.Select(a => WizardProfile.Map(a));
        }

        public async Task<IEnumerable<TagReadModel>> SearchRequiredTags(string userSearch, string tagCategoryName)
        {
            // A null search becomes empty. Because indexof of an empty string is 0 for every name,
            // the first 20 tags of the category by name come back.
            userSearch = userSearch ?? "";
            // Both values have single quotes doubled; a null category name interpolates as empty,
            // giving Category eq ''.
            var url = $"api/wizard/tags?$top=20&$orderby=Name&$filter=indexof(tolower(Name), tolower('{userSearch.Replace("'", "''")}')) gt -1 and Category eq '{tagCategoryName?.Replace("'", "''")}'";
            var results = await GetList<TagReadModelDto>(url);
            return results.Data == null ? new List<TagReadModel>() : results.Data.Select(a => WizardProfile.Map(a));
        }

        public async Task<IEnumerable<TagReadModel>> SearchOptionalTags(string userSearch)
        {
            userSearch = userSearch ?? "";
            // Only tags with Required false are matched, which separates these results from the
            // category-bound required search.
            var url = $"api/wizard/tags?$top=20&$orderby=Name&$filter=indexof(tolower(Name), tolower('{userSearch.Replace("'", "''")}')) gt -1 and Required eq false";
            var results = await GetList<TagReadModelDto>(url);
            return results.Data == null ? new List<TagReadModel>() : results.Data.Select(a => WizardProfile.Map(a));
        }

        public async Task<IEnumerable<TeamListItemReadModel>> SearchForTeam(string userSearch)
        {
            userSearch = userSearch ?? "";
            // Same name match as the tag searches, over teams with no extra condition.
            var url = $"api/wizard/teams?$top=20&$orderby=Name&$filter=indexof(tolower(Name), tolower('{userSearch.Replace("'", "''")}')) gt -1";
            var results = await GetList<TeamListItemReadModelDto>(url);
            return results.Data == null ? new List<TeamListItemReadModel>() : results.Data.Select(a => WizardProfile.Map(a));
        }

        public async Task<ApiResult> Save(WizardData data)
        {

            var command = WizardProfile.Map(data);
            var payload = Serialize(command);

            var uri = "api/wizard";
            try
            {
                var result = await Post(uri, payload);
                return result;
            }
            catch (Exception e)
            {
                _logService.LogFatal($"Uri: {uri}", e);
                return null;
            }
        }
    }
}
