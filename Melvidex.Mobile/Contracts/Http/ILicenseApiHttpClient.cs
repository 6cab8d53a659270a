/*
 * Adds no members to IMelvidexHttpClient; a separate type gets its own registration.
 */
namespace Melvidex.Mobile.Contracts.Http
{
    public interface ILicenseApiHttpClient : IMelvidexHttpClient
    {
    }
}
