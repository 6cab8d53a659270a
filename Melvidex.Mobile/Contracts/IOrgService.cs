/*
 * Declares organization handling through Customer records: a saved list that AddOrg extends, one
 * current org chosen with SetCurrentOrg and read through the GetCurrentOrg property, and a HasOrg
 * flag.
 */
using System.Collections.Generic;
using Melvidex.Mobile.Models.Org;


namespace Melvidex.Mobile.Contracts
{
    public interface IOrgService
    {
        bool HasOrg { get; }

        void SetCurrentOrg(Customer customer);

		void AddOrg(Customer customer);

        Customer GetCurrentOrg { get; }

        IEnumerable<Customer> GetSavedOrgs();
    }
}
