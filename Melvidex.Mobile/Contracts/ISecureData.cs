/*
 * Describes one secure value: a read-only Key, a settable string Value, and the Guid of the owning
 * user.
 */
using System;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Contracts
{
    public interface ISecureData
    {
        string Key { get; }
        string Value { get; set; }
        Guid UserId { get; set; }
    }
}
