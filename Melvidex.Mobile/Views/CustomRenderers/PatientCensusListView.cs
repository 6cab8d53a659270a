/*
 * Defines a patient census list with bindable Items, IsRefreshing and RefreshCommand, and turns
 * dividers off when an instance is constructed. Changes to Items are passed to
 * BaseHandleItemsChanged from BaseListView. SendRefreshing sets IsRefreshing, raises Refreshing
 * and then runs any bound RefreshCommand.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class PatientCensusListView : BaseListView
    {
		/// <summary>
		/// This default collection is created once, so all instances that leave Items unset share
		/// it.
		/// </summary>
		public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(
				"Items",
                typeof(ObservableCollection<PatientCensusListItemViewModel>),
                typeof(PatientCensusListView),
                new ObservableCollection<PatientCensusListItemViewModel>(),
				BindingMode.Default,
				null, 
                BaseHandleItemsChanged);

        /// <summary>
        /// Starts as true and binds two-way, so the value SendRefreshing writes reaches the bound
        /// source.
        /// </summary>
        public static readonly BindableProperty IsRefreshingProperty =
				BindableProperty.Create(
					"IsRefreshing",
					typeof(bool),
					typeof(PatientCensusListView),
                    true,
					BindingMode.TwoWay);

        /// <summary>
        /// Null by default, in which case SendRefreshing only sets the flag and raises the event.
        /// </summary>
        public static readonly BindableProperty RefreshCommandProperty =
            BindableProperty.Create(
            nameof(RefreshCommand),
            typeof(ICommand),
            typeof(PatientCensusListView),
            null,
            defaultBindingMode: BindingMode.TwoWay);

        #region Bindable Props

        public PatientCensusListView()
		{
            // Every instance starts without dividers, though later code can still change
            // HasDividers.
            HasDividers = false;
		}

		public ObservableCollection<PatientCensusListItemViewModel> Items
		{
			get { return (ObservableCollection<PatientCensusListItemViewModel>)GetValue(ItemsProperty); }
			set { SetValue(ItemsProperty, value); }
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
        /// Handlers of Refreshing already see IsRefreshing as true; the command then runs with a
        /// null parameter and without a CanExecute check.
        /// </summary>
        public void SendRefreshing()
        {
            IsRefreshing = true;
            OnRefreshing(EventArgs.Empty);
            // Read into a local once, so the null check and Execute use the same command.
            var command = RefreshCommand;
            command?.Execute(null);
        }

        private void OnRefreshing(EventArgs e)
        {
            Refreshing?.Invoke(this, e);
        }

        public event EventHandler Refreshing;
        #endregion
    }
}
