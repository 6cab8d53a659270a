/*
 * Keeps avatar bytes in memory, keyed by URL, and each entry expires 30 seconds after it is added.
 */
using System;
using System.Collections.Generic;
using Melvidex.Mobile.Contracts;
using Xamarin.Forms;

namespace Melvidex.Mobile.Services
{
    public class AvatarCacheService : IAvatarCache
    {
        private Dictionary<string, byte[]> _avatarCache = new Dictionary<string, byte[]>();

        public void AddAvatar(string url, byte[] data)
        {
            // A URL that is already cached is ignored, so its bytes and its expiry timer stay as
            // they were.
            if(_avatarCache.ContainsKey(url)) return;

            // Once 151 entries exist, the whole cache is emptied before the new entry is added,
            // which leaves one entry.
            if(_avatarCache.Count > 150) _avatarCache.Clear();

            _avatarCache.Add(url, data);
            
            Device.StartTimer(TimeSpan.FromSeconds(30), () =>
            {
                _avatarCache.Remove(url);
                // Returning false stops the timer, so the removal runs only once.
                return false;
            });
        }

        public bool TryGetAvatar(string url, out byte[] data)
        {
            if(_avatarCache.ContainsKey(url)) {
                data = _avatarCache[url];
                return true;
            }
            // On a miss, callers get an empty array rather than null.
            data = new byte[0];
            return false;
        }
    }
}
