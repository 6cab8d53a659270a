/*
 * Two direct-message priorities: Normal is zero, and High aliases Priority at 1.
 */
namespace Melvidex.Mobile.Models.Messages
{
    public enum DirectMessagePriority
    {
        Normal,
        Priority,
        High = Priority
    }
}
