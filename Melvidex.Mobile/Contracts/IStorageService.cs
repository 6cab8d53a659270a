using System;
using System.Linq;

namespace Melvidex.Mobile.Contracts
{
    /// <summary>
    /// String key/value store. TryGet reports a missing key through its return value, so reads need
    /// no ContainsKey call first.
    /// </summary>
    public interface IStorageService
    {
        /// <summary>
        /// Whether or not a particular key is in storage.
        /// </summary>
        /// <param name="key">Key to check.</param>
        bool ContainsKey(System.String key);

        /// <summary>
        /// Removes a key from storage.
        /// </summary>
        /// <param name="key">Key to remove.</param>
        void Remove(System.String key);

        /// <summary>
        /// Stores a string value in storage.
        /// </summary>
        /// <param name="key">Key to store under.</param>
        /// <param name="value">Value to store.</param>
        void Save(System.String key, System.String value);

        /// <summary>
        /// Attempts to get a value from stroage.
        /// </summary>
        /// <param name="key">Key to look under.</param>
        /// <param name="value">Variable to store value in.</param>
        /// <returns>Whether or not the a value was retrieved.</returns>
        bool TryGet(System.String key, out System.String value);
    }
}
