/*
 * Record for SQLite storage whose string PrimaryKey property is the table key.
 */
using SQLite;

namespace Melvidex.Mobile.Models
{
    public class StorableData
    {
        public StorableData()
        {
        }

        [PrimaryKey]
        public string PrimaryKey { get; set; }
    }
}
