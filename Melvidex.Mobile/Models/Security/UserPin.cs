/*
 * Holds a user's PIN under the key "UserPin", and passing Guid.Empty to the two-argument
 * constructor throws through the base setter.
 */
using System;

namespace Melvidex.Mobile.Models.Security
{
    public class UserPin : BaseSecureData
    {
        public UserPin()
        {
        }

        public UserPin(string value, Guid userId)
        {
            Value = value;
            UserId = userId;
        }

        public override string Key
        {
            get
            {
                return "UserPin";
            }
        }
    }
}
