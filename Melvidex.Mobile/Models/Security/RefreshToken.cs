/*
 * Holds a refresh token value for a user under the fixed key "OAuthRefreshToken", and the
 * two-argument constructor rejects an empty userId through the base setter.
 */
using System;

namespace Melvidex.Mobile.Models.Security
{
    public class RefreshToken : BaseSecureData
    {
        public RefreshToken()
        {
        }

        public RefreshToken(string value, Guid userId)
        {
            Value = value;
            UserId = userId;
        }

        public override string Key
        {
            get
            {
                return "OAuthRefreshToken";
            }
        }
    }
}
