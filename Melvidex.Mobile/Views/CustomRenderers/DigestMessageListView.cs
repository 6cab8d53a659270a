/*
 * A BaseListView of digest cell view models, with dividers off and ScrollOnReload fixed at false.
 */
using System.Collections.ObjectModel;
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class DigestMessageListView : BaseListView
    {
        /// <summary>
        /// The default collection is created once and shared by every instance that never sets
        /// Items. The propertyChanged callback does not run for a default value, so collection
        /// forwarding starts only when Items is assigned.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
            propertyName: nameof(Items),
            returnType: typeof(ObservableCollection<DigestCellViewModel>),
            declaringType: typeof(DigestMessageListView),
            defaultValue: new ObservableCollection<DigestCellViewModel>(),
            defaultBindingMode: BindingMode.Default,
            propertyChanged: BaseHandleItemsChanged
        );
        public ObservableCollection<DigestCellViewModel> Items
        {
            get => (ObservableCollection<DigestCellViewModel>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }
        public override bool ScrollOnReload
        {
            // Always returns false and discards writes, so bindings to ScrollOnReload have no
            // effect here.
            get => false;
            set { }
        }

        public DigestMessageListView()
        {
            HasDividers = false;
        }
    }
}
