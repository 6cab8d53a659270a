/*
 * Abstract base for list views that re-raise item and interaction notifications as plain events.
 * Subclasses declare an Items bindable property whose propertyChanged callback is
 * BaseHandleItemsChanged. That callback moves the CollectionChanged subscription from the old
 * collection to the new one and raises ListChanged. After that, each edit to the collection is
 * re-raised as this view's CollectionChanged. The remaining public methods each raise exactly one
 * event, so code holding the view can drive selection, long-press, swipe-delete, keyboard,
 * unselect and load-more notifications through it.
 */
using System;
using System.Collections.Specialized;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.EventArguments;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public abstract class BaseListView : View, IScrollOnReload
    {
        /// <summary>
        /// Always returns true and ignores writes. Subclasses override it with either a fixed value
        /// or their own bindable property.
        /// </summary>
        public virtual bool ScrollOnReload
        {
            get => true;
            set { }
        }

        public static readonly BindableProperty DividerColorProperty = BindableProperty.Create(
            propertyName: nameof(DividerColor),
            returnType: typeof(Color),
            declaringType: typeof(BaseListView),
            defaultValue: ColorResources.ListDividerColor
        );
        public Color DividerColor
        {
            get => (Color)GetValue(DividerColorProperty);
            set => SetValue(DividerColorProperty, value);
        }

        public static readonly BindableProperty HasDividersProperty = BindableProperty.Create(
            propertyName: nameof(HasDividers),
            returnType: typeof(bool),
            declaringType: typeof(BaseListView),
            defaultValue: true
        );
        public bool HasDividers
        {
            get => (bool)GetValue(HasDividersProperty);
            set => SetValue(HasDividersProperty, value);
        }

        /// <summary>
        /// It is static because BindableProperty's propertyChanged callback receives the instance
        /// as a parameter. The cast throws InvalidCastException if this callback is attached to a
        /// property on a type that is not a BaseListView.
        /// </summary>
        protected static void BaseHandleItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((BaseListView)bindable).HandleItemsChanged(oldValue, newValue);
        }
        
        protected void HandleItemsChanged(object oldValue, object newValue)
        {
            // Unhooking first stops a replaced collection from still forwarding edits here and
            // from holding a reference to this view. The cast throws if the value does not
            // implement INotifyCollectionChanged.
            if (oldValue != null)
                ((INotifyCollectionChanged)oldValue).CollectionChanged -= ItemCollectionChanged;

            if (newValue != null)
            {
                ((INotifyCollectionChanged)newValue).CollectionChanged += ItemCollectionChanged;

                // ListChanged fires only for a non-null new value, so setting Items to null
                // detaches silently.
                NotifyListChanged();
            }
        }
        
        public event EventHandler  ListChanged;
        public void NotifyListChanged()
        {
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot cause a NullReferenceException.
            EventHandler  handler = ListChanged;
            handler?.Invoke(this, EventArgs.Empty );
        }
        
        /// <summary>
        /// Passes the original args through unchanged, but with this view as the sender instead of
        /// the collection.
        /// </summary>
        protected void ItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyItemsChanged(e);
        }

        public event EventHandler<NotifyCollectionChangedEventArgs> CollectionChanged;
        public void NotifyItemsChanged(NotifyCollectionChangedEventArgs args)
        {
            EventHandler<NotifyCollectionChangedEventArgs> handler = CollectionChanged;
            handler?.Invoke(this, args);
        }
        
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public void NotifyItemSelected(object item)
        {
            EventHandler<SelectedItemChangedEventArgs> handler = ItemSelected;
            // A null item is passed through as the SelectedItem.
            handler?.Invoke(this, new SelectedItemChangedEventArgs(item));
        }        
        public event EventHandler<LongPressedEventArgs> ItemLongPressed;
        public void NotifyItemLongClicked(object item)
        {
            EventHandler<LongPressedEventArgs> handler = ItemLongPressed;
            handler?.Invoke(this, new LongPressedEventArgs(item));
        }
        
        public event EventHandler<ItemDeletedEventArgs> ItemDeleted;
        public void NotifyItemSwipeDeleted(object item)
        {
            EventHandler<ItemDeletedEventArgs> handler = ItemDeleted;
            handler?.Invoke(this, new ItemDeletedEventArgs(item));
        }

        
        public event EventHandler<KeyboardEventArgs> NotifyKeyboardAppeared;
        public void InvokeNotifyKeyboardAppeared(KeyboardEventArgs args)
        {
            NotifyKeyboardAppeared?.Invoke(this, args);
        }
        
        public event EventHandler<EventArgs> NotifyKeyboardDisappeared;
        public void InvokeNotifyKeyboardDisappeared()
        {
            NotifyKeyboardDisappeared?.Invoke(this, EventArgs.Empty);
        }
        
        public event EventHandler<EventArgs> RendererUnselectAllItems;
        public void UnselectAllItems()
        {
            // Raising the event is all this method does; any actual clearing of selection is up to
            // the subscribers.
            EventHandler<EventArgs> handler = RendererUnselectAllItems;
            handler?.Invoke(this, EventArgs.Empty );
        }
        
        public event EventHandler<EventArgs> NotifyLoadMoreData;
        public void InvokeNotifyLoadMoreData()
        {
            EventHandler<EventArgs> handler = NotifyLoadMoreData;
            handler?.Invoke(this, EventArgs.Empty );
        }
    }

    /// <summary>
    /// Carries the long-pressed item passed to NotifyItemLongClicked; the item may be null.
    /// </summary>
    public class LongPressedEventArgs : EventArgs
    {
        public object Item { get; set; }
        
        public LongPressedEventArgs(object item)
        {
            Item = item;
        }
    }
}
