/*
 * Base for stored security values: each subclass fixes its own Key string, while Value and UserId
 * are shared and UserId refuses Guid.Empty.
 */
using System;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Exceptions;

namespace Melvidex.Mobile.Models.Security
{
    public abstract class BaseSecureData : ISecureData
    {
        public abstract string Key { get; }
        public string Value { get; set; }
        public Guid UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                // Guid.Empty throws, so the field holds it only when the setter has never run.
                if (value == Guid.Empty)
                {
                    throw new InvalidUserIdException();
                }
                _userId = value;
            }
        }
        private Guid _userId;
    }

}
