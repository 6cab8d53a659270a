/*
 * Declares an asynchronous lookup of a Customer by its short code string, with the result wrapped
 * in an ApiResult.
 */
using System.Threading.Tasks;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Org;

namespace Melvidex.Mobile.Contracts.Api
{
    public interface ICustomerService
    {
        Task<ApiResult<Customer>> GetCustomerInfo(string shortCode);
    }
}
