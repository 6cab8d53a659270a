/*
 * Wraps a SignalR hub proxy so that each server call first awaits a credential refresh for the
 * current user, then forwards the call to the hub. All four Invoke overloads share this check, so
 * a refresh failure stops the call before it is sent. Subscriptions and event handlers pass
 * straight to the hub with no credential check.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Services.SignalR
{
    public class HubProxyWrapper
    {
        private readonly ICurrentUser _currentUser;

        private readonly IHubProxy _hub;

        public HubProxyWrapper(IHubProxy hub, ICurrentUser currentUser)
        {
            _hub = hub;
            _currentUser = currentUser;
        }

        /// <summary>
        /// Awaiting the refresh before forwarding means the hub call goes out only after the
        /// refresh has finished. Any exception from the refresh reaches the caller instead.
        /// </summary>
        private async Task PreInvokeCheck()
        {
            await _currentUser.RefreshCredentialsIfExpired();
        }

        public async Task Invoke(string method, params object[] args)
        {
            await PreInvokeCheck();
            await _hub.Invoke(method, args);
        }

        public async Task<T> Invoke<T>(string method, params object[] args)
        {
            await PreInvokeCheck();
            return await _hub.Invoke<T>(method, args);
        }

        /// <summary>
        /// In this overload T is the progress type: progress values reach onProgress, and the
        /// caller gets no result.
        /// </summary>
        public async Task Invoke<T>(string method, Action<T> onProgress, params object[] args)
        {
            await PreInvokeCheck();
            await _hub.Invoke<T>(method, onProgress, args);
        }

        public async Task<TResult> Invoke<TResult, TProgress>(string method, Action<TProgress> onProgress, params object[] args)
        {
            await PreInvokeCheck();
            return await _hub.Invoke<TResult, TProgress>(method, onProgress, args);
        }
        
        /// <summary>
        /// An ArgumentException from the hub becomes null, so callers must null-check the result.
        /// </summary>
        public Subscription Subscribe(string eventName)
        {
            try
            {
                return _hub.Subscribe(eventName);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// The handler is registered directly on the hub without a credential check. Disposing the
        /// returned object removes the handler.
        /// </summary>
        public IDisposable On(string eventName, Action onData)
        {
            return Microsoft.AspNet.SignalR.Client.HubProxyExtensions.On(_hub, eventName, onData);
        }

        public IDisposable On<T>(string eventName, Action<T> onData)
        {
            return Microsoft.AspNet.SignalR.Client.HubProxyExtensions.On(_hub, eventName, onData);
        }

        public IDisposable On<T1, T2>(string eventName, Action<T1, T2> onData)
        {
            return Microsoft.AspNet.SignalR.Client.HubProxyExtensions.On(_hub, eventName, onData);
        }

        public IDisposable On<T1, T2, T3>(string eventName, Action<T1, T2, T3> onData)
        {
            return Microsoft.AspNet.SignalR.Client.HubProxyExtensions.On(_hub, eventName, onData);
        }

        public IDisposable On<T1, T2, T3, T4>(string eventName, Action<T1, T2, T3, T4> onData)
        {
            return Microsoft.AspNet.SignalR.Client.HubProxyExtensions.On(_hub, eventName, onData);
        }
    }
}
