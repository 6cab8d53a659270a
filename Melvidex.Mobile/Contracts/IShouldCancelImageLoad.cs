/*
 * Declares one settable Guid, ShouldCancelImageLoadGuid.
 */
using System;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Services.SignalR;


namespace Melvidex.Mobile.Contracts
{
    public interface IShouldCancelImageLoad
    {
        Guid ShouldCancelImageLoadGuid { get; set; }

    }
}
