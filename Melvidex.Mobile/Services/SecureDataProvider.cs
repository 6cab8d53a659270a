/*
 * Reads, writes and deletes per-user secure values. Each ISecureData type supplies its own storage
 * key, and that key together with the user id addresses one value in secure storage.
 */
using System;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models;

namespace Melvidex.Mobile.Services
{
    public class SecureDataProvider : ISecureDataProviderReader, ISecureDataProviderWriter
    {
        private readonly ISecureStorage _secureStorage;

        public SecureDataProvider(ISecureStorage secureStorage)
        {
            _secureStorage = secureStorage;
        }

        public T Get<T>(Guid userId)
            where T : ISecureData
        {
            // T needs a public parameterless constructor, because an instance is created first to
            // learn its Key before the value is looked up.
            var secureData = Activator.CreateInstance<T>();
            secureData.UserId = userId;
            secureData.Value = _secureStorage.GetValue(secureData.Key, userId);

            return secureData;
        }

        public bool Save<T>(T secureData)
            where T : ISecureData
        {
            return _secureStorage.StoreKey(secureData.Key, secureData.UserId, secureData.Value);
        }

        public void Delete<T>(T secureData)
            where T : ISecureData
        {
            _secureStorage.Delete(secureData.Key, secureData.UserId);
        }
    }
}
