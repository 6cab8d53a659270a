/*
 * Keeps the known organizations and the selected one in the key-value store, and pushes the
 * selected organization's authentication API URL into the URL service and the current user. Saved
 * organizations occupy numbered slots of three keys each (id, name, auth URL). Reading stops at
 * the first slot with no id. Adding an organization writes it into the first free slot and makes
 * it current, which copies its three values into the current-org keys. The constructor reapplies a
 * stored auth URL at startup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Org;

namespace Melvidex.Mobile.Services
{
    public class OrgService : IOrgService
    {
        public const int OrgCodeLength = 6;
        private const string CurrentOrgIdStorageKey = "CurrentOrgId_16755a79-2754-44a0-8024-f4c7c3a95948";
        private const string CurrentOrgNameStorageKey = "CurrentOrgName_16755a79-2754-44a0-8024-f4c7c3a95948";
        private const string CurrentAuthApiUrlStorageKey = "CurrentAuthApiUrl_16755a79-2754-44a0-8024-f4c7c3a95948";

        /// <summary>
        /// In these templates {0} is the slot index, so slot 2's name is stored under OrgName2
        /// followed by the shared suffix.
        /// </summary>
        private const string AvailableOrgIdStorageKey = "OrgId{0}_16755a79-2754-44a0-8024-f4c7c3a95948";
        private const string AvailableOrgNameStorageKey = "OrgName{0}_16755a79-2754-44a0-8024-f4c7c3a95948";
        private const string OrgAuthApiUrlStorageKey = "Org{0}AuthApiUrl_16755a79-2754-44a0-8024-f4c7c3a95948";

        private readonly IStorageService _storageService;
        private readonly IUrlService _urlService;
        private readonly ICurrentUser _currentUser;

        private string GetCurrentOrgId => _storageService.TryGet(CurrentOrgIdStorageKey, out string orgId) ? orgId : null;
        private string GetCurrentOrgName => _storageService.TryGet(CurrentOrgNameStorageKey, out string orgName) ? orgName : null;
        private string GetCurrentAuthApiUrl => _storageService.TryGet(CurrentAuthApiUrlStorageKey, out string authApiUrl) ? authApiUrl : null;

        private string GetAvailableOrgIdKey(int i) => string.Format(AvailableOrgIdStorageKey, i);
        private string GetOrgId(int i) => _storageService.TryGet(GetAvailableOrgIdKey(i), out string orgId) ? orgId : null;

        private string GetAvailableOrgNameKey(int i) => string.Format(AvailableOrgNameStorageKey, i);
        private string GetOrgName(int i) => _storageService.TryGet(GetAvailableOrgNameKey(i), out string orgName) ? orgName : null;

        private string GetOrgAuthApiUrlKey(int i) => string.Format(OrgAuthApiUrlStorageKey, i);
        private string GetOrgAuthUrl(int i) => _storageService.TryGet(GetOrgAuthApiUrlKey(i), out string authApiUrl) ? authApiUrl : null;
        /// <summary>
        /// An organization counts as selected once its auth URL is stored, whether or not the id
        /// and name keys exist.
        /// </summary>
        public bool HasOrg => GetCurrentAuthApiUrl != null;

        public static bool VerifyShortCode(string shortCode)
        {
            // The pattern is built from OrgCodeLength and accepts exactly six ASCII letters or
            // digits. For example, "Ab12Cd" passes, while "Ab12C" (too short) and "Ab12C!" (bad
            // character) fail.
            Regex regex = new Regex("^[a-zA-Z0-9]{" + OrgCodeLength + "}$");
            return !string.IsNullOrEmpty(shortCode) && regex.IsMatch(shortCode);
        }

        public OrgService(IStorageService storageService, IUrlService urlService, ICurrentUser currentUser)
        {
            _storageService = storageService;
            _urlService = urlService;
            _currentUser = currentUser;

            // At startup this restores the saved auth URL into the shared services, so API calls
            // use it without the organization being chosen again.
            if (HasOrg)
                UpdateAppsCurrentAuthUrl(GetCurrentAuthApiUrl);
        }

        void UpdateAppsCurrentAuthUrl(string authUrl)
        {
            // Both targets receive the URL with a trailing slash appended only when one is
            // missing, so "x/auth" becomes "x/auth/" and "x/auth/" stays as it is. A null authUrl
            // throws here.
            _urlService.AuthenticationApiUrl = authUrl + (authUrl.EndsWith("/", StringComparison.OrdinalIgnoreCase) ? "" : "/");
            _currentUser.AuthenticationApiUrl = authUrl + (authUrl.EndsWith("/", StringComparison.OrdinalIgnoreCase) ? "" : "/");
        }

        private int FindNextOrgIndex()
        {
            // Returns the lowest slot with no stored id. Because GetSavedOrgs stops at the first
            // empty slot, filling from the bottom keeps the saved list contiguous.
            for (int i = 0; i < 256; i++)
            {
                if (GetOrgId(i) == null)
                    return i;
            }
            // hit limit
            throw new Exception("FindNextOrgIndex() hit upper limit of 256...");
        }

        public void AddOrg(Customer customer)
        {
            // do we already have it?
            if (GetSavedOrgs().Any(a => a.Id == customer.Id))
                return;

            int index = FindNextOrgIndex();
            _storageService.Save(GetAvailableOrgIdKey(index), customer.Id.ToString());
            _storageService.Save(GetAvailableOrgNameKey(index), customer.Name);
            _storageService.Save(GetOrgAuthApiUrlKey(index), customer.AuthenticationUrl);
            // Reads back the slot just written, so the current-org keys hold exactly the strings
            // stored in the slot.
            SetCurrentOrg(index);
        }

        public void SetCurrentOrg(Customer customer)
        {
            SetCurrentOrg(customer.Id.ToString(), customer.Name, customer.AuthenticationUrl);
        }

        private void SetCurrentOrg(int i)
        {
            SetCurrentOrg(GetOrgId(i), GetOrgName(i), GetOrgAuthUrl(i));
        }

        private void SetCurrentOrg(string id, string orgName, string authUrl)
        {
            _storageService.Save(CurrentOrgIdStorageKey, id);
            _storageService.Save(CurrentOrgNameStorageKey, orgName);
            _storageService.Save(CurrentAuthApiUrlStorageKey, authUrl);

            UpdateAppsCurrentAuthUrl(authUrl);
        }

        public Customer GetCurrentOrg
        {
            get
            {
                return new Customer
                {
                    Id = new Guid(GetCurrentOrgId),
                    Name = GetCurrentOrgName,
                    AuthenticationUrl = GetCurrentAuthApiUrl
                };
            }
        }

        /// <summary>
        /// Lazily yields slots from 0 upward, reading storage again for each one. It ends at the
        /// first slot without an id, or after 256 slots.
        /// </summary>
        public IEnumerable<Customer> GetSavedOrgs()
        {
            for(int i=0; i < 256; i++)
            {
                if (GetOrgId(i) == null)
                    yield break;

                yield return new Customer
                {
                    Id = new Guid(GetOrgId(i)),
                    Name = GetOrgName(i),
                    AuthenticationUrl = GetOrgAuthUrl(i)
                };
            }
        }
    }
}
