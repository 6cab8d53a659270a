/*
 * Defines a list of message summaries with bindable Items, ScrollOnReload, IsRefreshing and
 * RefreshCommand; changes to Items are passed to BaseHandleItemsChanged from BaseListView.
 * SendRefreshing marks the list as refreshing, raises Refreshing and then executes any bound
 * RefreshCommand. EditModeOn and EditModeOff only raise events for listeners. Whether
 * swipe-to-delete can be used is derived from the messaging API version reported by the injected
 * URL service.
 */
using System;
using System.Windows.Input;
using Melvidex.Mobile.Contracts;
using Xamarin.Forms;
using Melvidex.Mobile.Models.Messages;
using System.Collections.ObjectModel;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class MessageSummaryListView : BaseListView, IScrollOnReload
    {
        private IUrlService _urlService;

        /// <summary>
        /// The default collection is created once here, so every instance that never sets Items
        /// shares that same collection.
        /// </summary>
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(
                "Items",
                typeof(ObservableCollection<MessageSummary>),
                typeof(MessageSummaryListView),
                new ObservableCollection<MessageSummary>(),
                BindingMode.Default,
                null,
                BaseHandleItemsChanged);
		
        /// <summary>
        /// Defaults to true and binds two-way, so a change made by the view flows back to its
        /// source.
        /// </summary>
        public static readonly BindableProperty ScrollOnReloadProperty =
			BindableProperty.Create(
				"ScrollOnReload",
				typeof(bool),
				typeof(MessageSummaryListView),
				true,
				BindingMode.TwoWay);

        /// <summary>
        /// Defaults to true; the two-way mode lets the value set in SendRefreshing reach a bound
        /// view-model property.
        /// </summary>
        public static readonly BindableProperty IsRefreshingProperty =
            BindableProperty.Create(
                "IsRefreshing",
                typeof(bool),
                typeof(MessageSummaryListView),
                true,
                BindingMode.TwoWay);

        public static readonly BindableProperty RefreshCommandProperty =
            BindableProperty.Create(
                nameof(RefreshCommand),
                typeof(ICommand),
                typeof(MessageSummaryListView),
                null,
                defaultBindingMode: BindingMode.TwoWay);

        #region Bindable Props

        public ObservableCollection<MessageSummary> Items
        {
            get { return (ObservableCollection<MessageSummary>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        } 
 
        public bool ScrollOnReload
        {
            get { return (bool)GetValue(ScrollOnReloadProperty); }
            set { SetValue(ScrollOnReloadProperty, value); }
        }

        public bool IsRefreshing
        {
            get { return (bool)GetValue(IsRefreshingProperty); }
            set { SetValue(IsRefreshingProperty, value); }
        }

        public ICommand RefreshCommand
        {
            get { return (ICommand)GetValue(RefreshCommandProperty); }
            set { SetValue(RefreshCommandProperty, value); }
        }


        #endregion

        #region Prop Methods

        /// <summary>
        /// The flag is set before the event and the command run, so handlers already see
        /// IsRefreshing as true; the command receives null and its CanExecute is not consulted.
        /// </summary>
        public void SendRefreshing()
        {
            IsRefreshing = true;
            OnRefreshing(EventArgs.Empty);
            // Copied to a local before the null-conditional call.
            var command = RefreshCommand;
            command?.Execute(null);
        }

        private void OnRefreshing(EventArgs e)
        {
            Refreshing?.Invoke(this, e);
        }

        public event EventHandler Refreshing;
        #endregion

        public void EditModeOn()
        {
            OnEditModeOn?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler OnEditModeOn;

        public void EditModeOff()
        {
            OnEditModeOff?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler OnEditModeOff;

        /// <summary>
        /// True for version 4 or higher; for example, version 3 gives false.
        /// </summary>
        public bool IsServerVersionHighEnoughToUseSwipeToDelete
        {
            get
            {
                return _urlService.MessagingApiVersion >= 4;
            }
        }

        /// <summary>
        /// The URL service must be passed in, and the version check above depends on it.
        /// </summary>
        public MessageSummaryListView(IUrlService urlService)
        {
            _urlService = urlService;
        }
    }
}
