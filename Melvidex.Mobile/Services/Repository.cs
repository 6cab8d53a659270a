/*
 * Provides generic SQLite table access for a StorableData type. The constructor creates the table
 * for T. The methods read rows, insert or replace them, bulk-insert them and delete them by
 * primary key through the shared connection. Most calls hold the connection's shared lock, so they
 * do not interleave with other users of that connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models;

namespace Melvidex.Mobile.Services
{
    public class Repository<T> : Contracts.IRepository<T>
        where T : StorableData, new()
    {
        private readonly ISQLite _sqlite;

        public Repository(ISQLite sqlite)
        {
            _sqlite = sqlite;
            _sqlite.Connection.CreateTable<T>();
        }

        public IEnumerable<T> GetAll()
        {
            lock (_sqlite.ConnectionLock)
            {
                // The lock covers only building the query. Rows are read when the caller
                // enumerates the result, after the lock is released.
                return _sqlite.Connection.Table<T>().AsEnumerable();
            }
        }

        public T Get(string key)
        {
            return _sqlite.Connection.Get<T>(key);
        }

        public void Save(T objectToSave)
        {
            lock(_sqlite.ConnectionLock)
            {
                // Replaces any existing row with the same primary key, so saving the same key
                // twice leaves one row.
                _sqlite.Connection.InsertOrReplace(objectToSave);
            }
        }

        public void InsertAll(IEnumerable<T> source)
        {
            lock (_sqlite.ConnectionLock)
            {
                _sqlite.Connection.InsertAll(source);
            }
        }

        public void Delete(string key)
        {
            lock (_sqlite.ConnectionLock)
            {
                _sqlite.Connection.Delete<T>(key);
            }
        }

        public void DeleteAll()
        {
            lock (_sqlite.ConnectionLock)
            {
                _sqlite.Connection.DeleteAll<T>();
            }
        }

        public int Count => _sqlite.Connection.Table<T>().Count();
    }
}
