/*
 * A BaseListView of message models with a bindable ScrollOnReload defaulting to true. Its Items
 * collection is wired through BaseHandleItemsChanged, and dividers are off.
 */
using System.Collections.ObjectModel;
using Melvidex.Mobile.Models.Messages;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class MessageAnyoneMessageListView : BaseListView
    {
        public static readonly BindableProperty ScrollOnReloadProperty = BindableProperty.Create(
            propertyName: nameof(ScrollOnReload),
            returnType: typeof(bool),
            declaringType: typeof(MessageAnyoneMessageListView),
            defaultValue: true
        );   
        /// <summary>
        /// The default collection is shared by instances that never set Items. Forwarding of
        /// collection edits begins only when Items is assigned.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
            propertyName: nameof(Items),
            returnType: typeof(ObservableCollection<MessageBase>),
            declaringType: typeof(MessageAnyoneMessageListView),
            defaultValue: new ObservableCollection<MessageBase>(),
            defaultBindingMode: BindingMode.Default,
            propertyChanged: BaseHandleItemsChanged
        );
        /// <summary>
        /// Overriding the virtual base property routes BaseListView and IScrollOnReload access to
        /// this bindable value.
        /// </summary>
        public override bool ScrollOnReload
        {
            get => (bool)GetValue(ScrollOnReloadProperty);
            set => SetValue(ScrollOnReloadProperty, value);
        }

        public ObservableCollection<MessageBase> Items
        {
            get => (ObservableCollection<MessageBase>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public MessageAnyoneMessageListView()
        {
            // Set in the constructor, so a HasDividers value given in XAML still overrides it.
            HasDividers = false;
        }
    }
}
