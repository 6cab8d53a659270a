/*
 * Adds no members to IMelvidexHttpClient; being its own type, the container can register it
 * separately.
 */
namespace Melvidex.Mobile.Contracts.Http
{
    public interface IHandoffApiHttpClient : IMelvidexHttpClient
    {
    }
}
