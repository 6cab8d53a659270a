/*
 * Outcome of loading conversation data: success, skipped, or error.
 */
namespace Melvidex.Mobile.ViewModels
{
    public enum ConversationDataResponse
    {
        Success,
        Skipped,
        Error
    }
}
