/*
 * Adds no members to IMelvidexHttpClient; being a separate type, it is registered on its own.
 */
namespace Melvidex.Mobile.Contracts.Http
{
    public interface IMessagingApiHttpClient : IMelvidexHttpClient
    {
    }
}
