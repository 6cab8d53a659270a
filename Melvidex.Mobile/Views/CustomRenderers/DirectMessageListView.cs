/*
 * A BaseListView of message models whose ScrollOnReload is a bindable property defaulting to true,
 * unlike the base's fixed value. It also has an Items collection wired through
 * BaseHandleItemsChanged and turns dividers off.
 */
using System.Collections.ObjectModel;
using Melvidex.Mobile.Models.Messages;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class DirectMessageListView : BaseListView
    {
        /// <summary>
        /// One default collection instance is shared by all instances that leave Items unset.
        /// Forwarding of ListChanged and CollectionChanged begins only once Items is assigned.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
            propertyName: nameof(Items),
            returnType: typeof(ObservableCollection<MessageBase>),
            declaringType: typeof(DirectMessageListView),
            defaultValue: new ObservableCollection<MessageBase>(),
            defaultBindingMode: BindingMode.Default,
            propertyChanged: BaseHandleItemsChanged
        );        
        public static readonly BindableProperty ScrollOnReloadProperty = BindableProperty.Create(
            propertyName: nameof(ScrollOnReload),
            returnType: typeof(bool),
            declaringType: typeof(DirectMessageListView),
            defaultValue: true
        );

        public ObservableCollection<MessageBase> Items
        {
            get => (ObservableCollection<MessageBase>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        /// <summary>
        /// The base property is virtual, so code holding a BaseListView or IScrollOnReload reads
        /// this bindable value as well.
        /// </summary>
        public override bool ScrollOnReload
        {
            get => (bool)GetValue(ScrollOnReloadProperty);
            set => SetValue(ScrollOnReloadProperty, value);
        }

        public DirectMessageListView()
        {
            HasDividers = false;
        }
    }
}
