/*
 * Carries the item reported by BaseListView's ItemDeleted event. Unlike LongPressedEventArgs, it
 * does not derive from EventArgs.
 */
namespace Melvidex.Mobile.Views.EventArguments
{
    public class ItemDeletedEventArgs
    {
        public object Item { get; set; }

        public ItemDeletedEventArgs(object item)
        {
            Item = item;
        }
    }
}
