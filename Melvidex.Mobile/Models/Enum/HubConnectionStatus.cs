/*
 * States of a hub connection. Connected is 0, so it is the default value.
 */
using System;

namespace Melvidex.Mobile.Models.Enum
{
    public enum HubConnectionStatus
    {
        Connected,
        Disconnected,
        Connecting
    }
}
