/*
 * Event data that carries one access token string, set in the constructor and still writable
 * afterwards.
 */
using System;

namespace Melvidex.Mobile.Models.User
{
    public class AccessTokenEventArgs : EventArgs
    {
        public AccessTokenEventArgs(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; set; }
    }
}
