/*
 * A BaseListView of cell view models that handles its own selection, with a light grey background
 * and dividers on. Every ItemSelected immediately clears the selection, and for content cells it
 * then calls the cell's OnSelected.
 */
using System.Collections.ObjectModel;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class HeadersItemsListView : BaseListView
    {
        /// <summary>
        /// The default collection is shared across instances that leave Items unset. Forwarding
        /// starts only when Items is assigned.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
            propertyName: nameof(Items),
            returnType: typeof(ObservableCollection<HeadersItemsListViewCellViewModel>),
            declaringType: typeof(PatientMessageListView),
            defaultValue: new ObservableCollection<HeadersItemsListViewCellViewModel>(),
            defaultBindingMode: BindingMode.Default,
            propertyChanged: BaseHandleItemsChanged
        );
        public ObservableCollection<HeadersItemsListViewCellViewModel> Items
        {
            get => (ObservableCollection<HeadersItemsListViewCellViewModel>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public HeadersItemsListView()
        {
            // Subscribed in the constructor, so this handler runs first. Handlers subscribed later
            // still run, in the order they were added.
            ItemSelected += HeadersItemsListView_ItemSelected;
            BackgroundColor = ColorResources.LightGreyBackground;
            HasDividers = true;
        }

        /// <summary>
        /// Unselects before calling OnSelected. The sender cast holds because NotifyItemSelected
        /// passes this view as the sender.
        /// </summary>
        void HeadersItemsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((HeadersItemsListView)sender).UnselectAllItems();

            // Any other item, including null, is only unselected.
            if (e.SelectedItem is HeadersItemsListViewBaseContentCellViewModel item)
                item.OnSelected();
        }
    }
}
