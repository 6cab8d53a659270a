/*
 * Exposes a shared SQLiteConnection together with a ConnectionLock object that callers can lock on
 * to serialize use of that connection.
 */
using SQLite;

namespace Melvidex.Mobile.Contracts
{
    public interface ISQLite
    {
        object ConnectionLock { get; }
        SQLiteConnection Connection { get; }
    }
}
