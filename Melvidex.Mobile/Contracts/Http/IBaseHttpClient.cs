/*
 * Base contract that exposes the address an HTTP client targets.
 */
using System;

namespace Melvidex.Mobile.Contracts.Http
{
    public interface IBaseHttpClient
    {
        String BaseAddress { get; }
    }
}
