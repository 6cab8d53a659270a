/*
 * Adds no members to IMelvidexHttpClient; a distinct type gets its own singleton registration.
 */
namespace Melvidex.Mobile.Contracts.Http
{
    public interface IMassNotificationApiHttpClient : IMelvidexHttpClient
    {
    }
}
