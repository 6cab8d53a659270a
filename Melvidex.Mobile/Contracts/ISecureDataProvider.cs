/*
 * Splits secure data access into two roles. The reader fetches an ISecureData type by user Guid.
 * The writer saves, reporting success as a bool, or deletes.
 */
using System;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Contracts
{
    public interface ISecureDataProviderReader
    {
        T Get<T>(Guid userId) where T : ISecureData;
    }

    public interface ISecureDataProviderWriter
    {
        bool Save<T>(T secureData) where T : ISecureData;
        void Delete<T>(T secureData) where T : ISecureData;
    }
}
