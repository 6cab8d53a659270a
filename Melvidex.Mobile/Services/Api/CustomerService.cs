/*
 * Looks up a customer by short code through the license API client. The code is checked with
 * OrgService.VerifyShortCode, then requested from the Customer/ShortCode endpoint and returned as
 * the typed ApiResult without further mapping.
 */
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Org;
using System;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Services.Api
{
    public class CustomerService : ApiServiceBase, ICustomerService
    {
        private readonly ILicenseApiHttpClient _licenseApiHttpClient;

        public CustomerService(ILicenseApiHttpClient licenseApiHttpClient) : base(licenseApiHttpClient, null)
        {
            _licenseApiHttpClient = licenseApiHttpClient;
        }

        public async Task<ApiResult<Customer>> GetCustomerInfo(string shortCode)
        {
            // A rejected code throws before any request is made, so callers must handle
            // ArgumentException as well as a failed result.
            if (!OrgService.VerifyShortCode(shortCode))
            {
                throw new ArgumentException("shortCode must be 6 digit alpha numeric");
            }

            var url = $"api/Customer/ShortCode/{shortCode}";
            return await Get<Customer>(url);
        }
    }
}
