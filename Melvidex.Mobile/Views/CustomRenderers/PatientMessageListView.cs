/*
 * Specializes BaseListView for MessageBase items. It backs the overridden ScrollOnReload flag and
 * an Items collection with bindable properties. Changes to Items are passed to
 * BaseHandleItemsChanged, and dividers are turned off at construction.
 */
using System.Collections.ObjectModel;
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms;
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class PatientMessageListView : BaseListView
    {
		/// <summary>
		/// Defaults to true, with TwoWay binding.
		/// </summary>
		public static readonly BindableProperty ScrollOnReloadProperty =
			BindableProperty.Create(
				"ScrollOnReload",
                typeof(bool),
                typeof(MessageAnyoneMessageListView),
                true,
				BindingMode.TwoWay);

        public override bool ScrollOnReload
		{
			get { return (bool)GetValue(ScrollOnReloadProperty); }
			set { SetValue(ScrollOnReloadProperty, value); }
		}

        /// <summary>
        /// The default collection is built once, when the property is created. Every instance that
        /// never sets Items shares that same collection.
        /// </summary>
        public static readonly BindableProperty ItemsProperty =
			BindableProperty.Create(
				"Items",
                typeof(ObservableCollection<MessageBase>),
                typeof(PatientMessageListView),
                new ObservableCollection<MessageBase>(),
				BindingMode.Default,
				null, 
                BaseHandleItemsChanged);
		
        public ObservableCollection<MessageBase> Items
		{
            get { return (ObservableCollection<MessageBase>)GetValue(ItemsProperty); }
			set { SetValue(ItemsProperty, value); }
		} 

		public PatientMessageListView()
		{
            // Every new list starts without dividers.
            HasDividers = false;
		}
    }
}
