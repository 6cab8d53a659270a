/*
 * Declares async staff directory calls: one user's profile, a paged user search, and adding or
 * removing a favorite staff entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Directory;

namespace Melvidex.Mobile.Contracts.Api
{
    public interface IUserDirectoryService
    {
        Task<UserDirectoryInfo> GetUserProfile(Guid userId);

        /// <summary>
        /// Paged search: skipCount entries are skipped, then up to topCount are requested.
        /// </summary>
        Task<IEnumerable<StaffDirectoryInfo>> GetUsers(string search, int topCount, int skipCount);

        /// <summary>
        /// Favoriting takes both a user id and a staff id, but unfavoriting takes only the staff
        /// id.
        /// </summary>
        Task<ApiResult> FavoriteStaff(Guid userId, string staffId);

        Task<ApiResult> UnfavoriteStaff(string staffId);
    }
}
