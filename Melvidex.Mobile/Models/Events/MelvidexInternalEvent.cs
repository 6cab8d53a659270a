/*
 * Abstract base for internal events; each subclass returns one constant EventName string.
 */
namespace Melvidex.Mobile.Models.Events
{
    public abstract class MelvidexInternalEvent
    {
        public abstract string EventName { get; }
    }
}
