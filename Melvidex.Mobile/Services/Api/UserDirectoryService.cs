/*
 * Queries and updates the staff directory through the messaging API: single user profiles, paged
 * and searchable staff lists, and favorite marking. Staff lists are requested with OData-style
 * query strings. Each mapped entry is given a reference back to this service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelneRa.Api.Contract.Commands;
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Directory;

namespace Melvidex.Mobile.Services.Api
{
	public class UserDirectoryService : ApiServiceBase, IUserDirectoryService
	{
		public UserDirectoryService(IMessagingApiHttpClient messagingApiHttpClient, ICurrentUser currentUser) : base(messagingApiHttpClient, currentUser)
		{
		}

		public async Task<UserDirectoryInfo> GetUserProfile(Guid userId)
		{
			var result = await Get<UserDirectoryInfoReadModelDto>($"api/directoryInfo/userId?userId={userId}");

			return result.Data == null ? null : DirectoryProfile.Map(result.Data);
		}

		public async Task<IEnumerable<StaffDirectoryInfo>> GetUsers(string search, int topCount, int skipCount)
		{
			string url = "";
			if (string.IsNullOrWhiteSpace(search))
			{
				// skipCount is a page index, not a row count. For example, topCount 20 and
				// skipCount 3 give $skip=60.
				url = $"api/directory/staff/mobile?$top={topCount}&$skip={skipCount * topCount}&$orderby=IsFavorite desc, FirstName asc, IsOnline asc";
			}
			else
			{
				// Single quotes are doubled so the text stays inside the quoted filter literal,
				// and then the whole value is URL-escaped. For example, O'Neil becomes O''Neil
				// before escaping.
				var escapedSearch = Uri.EscapeDataString(search.Replace("'", "''"));
				url = $"api/directory/staff/mobile?$top={topCount}&$skip={skipCount * topCount}&$orderby=Name&$filter=substringof(tolower('{escapedSearch}'), tolower(Name))";
			}

			var result = await GetList<StaffDirectoryInfoReadModelDto>(url);

			var directoryInfos = result.Data == null
				? new List<StaffDirectoryInfo>()
				: result.Data.Select(a => DirectoryProfile.Map(a)).ToList();

			foreach (var info in directoryInfos)
			{
				// The ToList above makes these assignments stay on the returned objects.
				info.UserDirectoryService = this;
			}

			return directoryInfos;
		}

		public async Task<ApiResult> FavoriteStaff(Guid userId, string staffId)
		{
            var command = new AddFavoriteCommandDto()
            {
                UserId = CurrentUser.UserId,
                StaffId = staffId
            };

            var commandString = Serialize(command);

			return await Post($"api/staff/favorite/", commandString);
		}

		public async Task<ApiResult> UnfavoriteStaff(string staffId)
		{
            return await Delete($"api/staff/favorite/{staffId}");
		}
    }
}
