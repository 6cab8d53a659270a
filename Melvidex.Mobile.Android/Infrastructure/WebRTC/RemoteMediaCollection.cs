/*
 * Keeps a dictionary from connection id to RemoteMedia. Each read and write of the dictionary is
 * taken under a lock on it, so callers on different threads do not touch it at the same time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Melvidex.Infrastructure.WebRTC
{
    /// <summary>
    /// The remote media of the open connections, by connection id.
    /// </summary>
    public class RemoteMediaCollection : IEnumerable<RemoteMedia>
    {
        private readonly Dictionary<string, RemoteMedia> _remoteMedias = new Dictionary<string, RemoteMedia>();

        public IEnumerable<RemoteMedia> Values
        {
            get
            {
                lock (_remoteMedias)
                {
                    // Enumeration runs over this copied array outside the lock, so an Add or
                    // Remove during a loop does not affect it.
                    return _remoteMedias.Values.ToArray();
                }
            }
        }

        public void Add(string connectionId, RemoteMedia remoteMedia)
        {
            lock (_remoteMedias)
            {
                // A duplicate id replaces the earlier media.
                _remoteMedias[connectionId] = remoteMedia;
            }
        }

        public void Remove(string connectionId)
        {
            lock (_remoteMedias)
            {
                _remoteMedias.Remove(connectionId);
            }
        }

        public IEnumerator<RemoteMedia> GetEnumerator()
        {
            return Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
