/*
 * Provides a string key-value store in a SQLite table named KeyValuePairs, with the key as primary
 * key. Every operation holds the shared connection lock. Saving an existing key overwrites its
 * value, and TryGet returns false with a null value when the key is missing.
 */
using System.Linq;
using SQLite;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Services
{
    [Table("KeyValuePairs")]
    public class KeyValueItem
    {
        /// <summary>
        /// The parameterless constructor lets SQLite create instances when it reads rows from the
        /// table.
        /// </summary>
        public KeyValueItem() { }

        public KeyValueItem(string key, string value)
        {
            Key = key;
            Value = value;
        }

        [PrimaryKey] public string Key { get; set; }
        public string Value { get; set; }
    }

    public class StorageService : IStorageService
    {
        private readonly ISQLite _sqlite;

        public StorageService(ISQLite sqlite)
        {
            _sqlite = sqlite;
            lock (_sqlite.ConnectionLock)
            {
                _sqlite.Connection.CreateTable<KeyValueItem>();
            }
        }

        public bool ContainsKey(string key)
        {
            lock (_sqlite.ConnectionLock)
            {
                return _sqlite.Connection.Table<KeyValueItem>().Where(x => x.Key == key).Any();
            }
        }

        public void Remove(string key)
        {
            lock (_sqlite.ConnectionLock)
            {
                _sqlite.Connection.Delete<KeyValueItem>(key);
            }
        }

        public void Save(string key, string value)
        {
            lock (_sqlite.ConnectionLock)
            {
                // InsertOrReplace on the primary key keeps at most one row per key, so repeated
                // saves simply replace the value.
                _sqlite.Connection.InsertOrReplace(new KeyValueItem(key, value));
            }
        }

        public bool TryGet(string key, out string value)
        {
            KeyValueItem foundValue;
            lock (_sqlite.ConnectionLock)
            {
                // Only the lookup runs under the lock. The null check and the copy run after it,
                // on the row object already loaded.
                foundValue = _sqlite.Connection.Table<KeyValueItem>().FirstOrDefault(x => x.Key == key);
            }
            // A key stored with a null value still returns true, so callers can tell a missing key
            // from one saved as null.
            if (foundValue == null)
            {
                value = null;
                return false;
            }

            value = foundValue.Value;
            return true;
        }
    }
}
