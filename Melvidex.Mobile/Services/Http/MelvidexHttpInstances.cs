/*
 * Keeps one lazily created HttpClient per service in static fields, so every instance of every
 * subclass shares the same five clients. Each getter uses double-checked locking on its own lock
 * object and creates the client on first use with the caller's address and timeout. Dispose
 * disposes and clears all five, after which the next getter call builds a fresh client.
 */
namespace Melvidex.Mobile.Services.Http
{
    using Contracts;
    using System;
    using System.Net.Http;
    using Xamarin.Forms;
    public abstract class MelvidexHttpInstances : IDisposable
    {
        /// <summary>
        /// Each client has its own lock, so creating one never waits on another. Volatile makes a
        /// client assigned inside the lock visible to the unlocked check on other threads.
        /// </summary>
        private static readonly object _authenticationlocker = new object();
        private static volatile HttpClient _authenticationSingleton;
        private static readonly object _messaginglocker = new object();
        private static volatile HttpClient _messagingSingleton;
        private static readonly object _licenselocker = new object();
        private static volatile HttpClient _licenseSingleton;
        private static readonly object _handofflocker = new object();
        private static volatile HttpClient _handoffSingleton;
        private static readonly object _massnotificationlocker = new object();
        private static volatile HttpClient _massnotificationSingleton;

        protected static HttpClient AuthenticationSingleton(string baseAddress, TimeSpan timeout)
        {
            // This unlocked check skips locking once the client exists.
            if (_authenticationSingleton == null)
            {
                lock (_authenticationlocker)
                {
                    // Checked again under the lock because another thread may have created the
                    // client between the first check and acquiring the lock.
                    if (_authenticationSingleton == null)
                    {
                        // Shared clients use the default handler, without the gzip handling that
                        // HttpClientFactory gives its fallback clients.
                        _authenticationSingleton = new HttpClient
                        {
                            BaseAddress = new Uri(baseAddress),
                            Timeout = timeout
                        };
                    }
                }
            }

            return _authenticationSingleton;
        }

        protected static HttpClient MessagingSingleton(string baseAddress, TimeSpan timeout)
        {
            if (_messagingSingleton == null)
            {
                lock (_messaginglocker)
                {
                    if (_messagingSingleton == null)
                    {
                        _messagingSingleton = new HttpClient
                        {
                            BaseAddress = new Uri(baseAddress),
                            Timeout = timeout
                        };
                    }
                }
            }

            return _messagingSingleton;
        }

        protected static HttpClient LicenseSingleton(string baseAddress, TimeSpan timeout)
        {
            if (_licenseSingleton == null)
            {
                lock (_licenselocker)
                {
                    if (_licenseSingleton == null)
                    {
                        _licenseSingleton = new HttpClient
                        {
                            BaseAddress = new Uri(baseAddress),
                            Timeout = timeout
                        };
                    }
                }
            }

            return _licenseSingleton;
        }

        protected static HttpClient HandoffSingleton(string baseAddress, TimeSpan timeout)
        {
            if (_handoffSingleton == null)
            {
                lock (_handofflocker)
                {
                    if (_handoffSingleton == null)
                    {
                        _handoffSingleton = new HttpClient
                        {
                            BaseAddress = new Uri(baseAddress),
                            Timeout = timeout
                        };
                    }
                }
            }

            return _handoffSingleton;
        }

        protected static HttpClient MassNotificationSingleton(string baseAddress, TimeSpan timeout)
        {
            if (_massnotificationSingleton == null)
            {
                lock (_massnotificationlocker)
                {
                    if (_massnotificationSingleton == null)
                    {
                        _massnotificationSingleton = new HttpClient
                        {
                            BaseAddress = new Uri(baseAddress),
                            Timeout = timeout
                        };
                    }
                }
            }

            return _massnotificationSingleton;
        }

        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Because the fields are static, disposing any instance releases the clients for
                // all instances.
                if (_authenticationSingleton != null)
                {
                    _authenticationSingleton.Dispose();
                }

                // Clearing the field makes the next getter call create a new client instead of
                // returning a disposed one.
                _authenticationSingleton = null;

                if (_messagingSingleton != null)
                {
                    _messagingSingleton.Dispose();
                }

                _messagingSingleton = null;

                if (_licenseSingleton != null)
                {
                    _licenseSingleton.Dispose();
                }

                _licenseSingleton = null;

                if (_handoffSingleton != null)
                {
                    _handoffSingleton.Dispose();
                }

                _handoffSingleton = null;

                if (_massnotificationSingleton != null)
                {
                    _massnotificationSingleton.Dispose();
                }

                _massnotificationSingleton = null;
            }
        }
        #endregion
    }
}
