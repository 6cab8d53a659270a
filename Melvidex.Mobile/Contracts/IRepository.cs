/*
 * Declares string-keyed storage of StorableData records; the new() constraint lets implementations
 * construct T themselves.
 */
using System.Collections.Generic;
using Melvidex.Mobile.Models;

namespace Melvidex.Mobile.Contracts
{
    public interface IRepository<T> where T : StorableData, new()
    {
        IEnumerable<T> GetAll();
        T Get(string key);
        void Delete(string key);
        void DeleteAll();
        void Save(T objectToSave);
        void InsertAll(IEnumerable<T> source);
        int Count { get; }
    }
}
