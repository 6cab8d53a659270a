/*
 * Declares string storage addressed by a key and user Guid pair, where StoreKey reports success as
 * a bool.
 */
using System;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Contracts
{
    public interface ISecureStorage
    {
        bool StoreKey(string key, Guid userId, string value);
        string GetValue(string key, Guid userId);
        void Delete(string key, Guid userId);
    }
}
