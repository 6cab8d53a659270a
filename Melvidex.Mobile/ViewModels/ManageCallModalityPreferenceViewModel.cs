/*
 * Shows the current user's notification methods, in either second-call order or mass-notification
 * order, as a list the user can reorder, and saves every change. Init checks the mode and builds
 * one CallOrder row per method from the user's preferences. Each row's commands call back into the
 * parent's MoveTowardsTop or MoveTowardsBottom. Those methods swap the row with its neighbour in a
 * new copy of the collection, renumber the two rows that moved, and replace CallOrders. Save then
 * sends the new method sequence to the user service. Init must run before any move, because it
 * sets Mode and CallOrders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Enum;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class ManageCallModalityPreferenceViewModel : MelvidexBaseViewModel
    {
        private readonly ICurrentUser _currentUser;
        private readonly IUserService _userService;
		private readonly ILogService _logger;

		public ManageCallModalityPreferenceViewModel(ICurrentUser currentUser, IUserService userService, ILogService logger)
		{
			_currentUser = currentUser;
			_userService = userService;
			_logger = logger;
		}

		/// <summary>
		/// Only the two order modes are accepted. Any other mode throws before Mode or CallOrders
		/// change.
		/// </summary>
		public void Init(ManagePreferenceMode mode)
		{
			if (mode != ManagePreferenceMode.ChangeMassNotificationOrder && mode != ManagePreferenceMode.ChangeSecondCallModality)
			{
				throw new NotSupportedException($"{GetType()} does not support showing preference mode of {mode}");
			}
			Mode = mode;
			CreateListSource();
		}

		public override void Dispose()
        {

        }

        /// <summary>
        /// The preference list is copied with ToList, and each index becomes the row's Order. For
        /// methods [A, B, C] this gives Orders 0, 1, 2 and DisplayPositions 1, 2, 3.
        /// </summary>
        private void CreateListSource()
        {
	        var methods = Mode == ManagePreferenceMode.ChangeSecondCallModality
		        ? _currentUser.Preferences.SecondCallModalityPreferences.ToList()
		        : _currentUser.Preferences.MassNotifyModalityPreferences.ToList();

	        var co = new ObservableCollection<CallOrder>();
	        for (var i = 0; i < methods.Count(); i++)
	        {
				co.Add(new CallOrder(this, i, methods[i]));
	        }
			CallOrders = co;
		}

		public ManagePreferenceMode Mode { get; set; }

		public string CaptionText => ManagePreferenceModeConverter.GetTitle(Mode);

		/// <summary>
		/// One row in the list. It keeps a reference to its parent so that its commands leave
		/// reordering to the view model that owns the collection.
		/// </summary>
		public class CallOrder : MelvidexBaseViewModel
		{
			public const string DisplayPositionPropertyName = "DisplayPosition";

			private readonly ICommand _moveTowardsTopCommand;
			private readonly ICommand _moveTowardsBottomCommand;

			private readonly ManageCallModalityPreferenceViewModel _parent;
			private int _order;
			private NotificationMethod _method;

			public ICommand MoveTowardsTopCommand
			{
				get { return _moveTowardsTopCommand; }
			}

			public ICommand MoveTowardsBottomCommand
			{
				get { return _moveTowardsBottomCommand; }
			}

			public int Order
			{
				get
				{
					return _order;
				}
				// DisplayPosition is derived from Order, so a change notification is raised for
				// both.
				set
				{
					_order = value;
					RaisePropertyChanged("Order");
					RaisePropertyChanged(DisplayPositionPropertyName);
				}
			}

			public int DisplayPosition => Order + 1;

			public NotificationMethod Method => _method;

			public CallOrder(ManageCallModalityPreferenceViewModel parent, int initialOrder, NotificationMethod method)
			{
				_parent = parent;
				Order = initialOrder;

				_method = method;

				_moveTowardsTopCommand = new Command(OnMoveTowardsTopCommand);
				_moveTowardsBottomCommand = new Command(OnMoveTowardsBottomCommand);
			}

			private void OnMoveTowardsTopCommand(object s)
			{
				_parent.MoveTowardsTop(this);
			}

			private void OnMoveTowardsBottomCommand(object s)
			{
				_parent.MoveTowardsBottom(this);
			}

			public override string ToString()
			{
				return $"{Order}.{Method} DisplayPosition:{DisplayPosition}";
			}

			public override void Dispose()
			{
					
			}
		}

		public const string CallOrdersPropertyName = "CallOrders";
		private ObservableCollection<CallOrder> _callOrders = new ObservableCollection<CallOrder>();

		public ObservableCollection<CallOrder> CallOrders
		{
			get
			{
				return _callOrders;
			}
			private set
			{
				_callOrders = value;
				RaisePropertyChanged(CallOrdersPropertyName);
			}
		}

		/// <summary>
		/// Moving the last row down does nothing and saves nothing.
		/// </summary>
		public void MoveTowardsBottom(CallOrder callOrder)
		{
			_logger.LogDebug($"{callOrder} moved towards bottom.");

			var oldIndex = CallOrders.IndexOf(callOrder);

			if (oldIndex ==CallOrders.Count - 1)
				return;

			var newIndex = oldIndex + 1;
			ResetSource(callOrder, oldIndex, newIndex);
			Save();
		}

		/// <summary>
		/// Moving the first row up does nothing and saves nothing.
		/// </summary>
		public void MoveTowardsTop(CallOrder callOrder)
		{
			_logger.LogDebug($"{callOrder} moved towards top.");

			var oldIndex = CallOrders.IndexOf(callOrder);

			if (oldIndex == 0)
				return;

			var newIndex = oldIndex - 1;
			ResetSource(callOrder, oldIndex, newIndex);
			Save();
		}

		/// <summary>
		/// Works on a copy so that bindings see a single replacement of CallOrders. Because a move
		/// covers one step, only the rows at oldIndex and newIndex need new Orders. Example: [A, B,
		/// C] with B moved down (1 to 2) becomes [A, C, B], and C.Order becomes 1 and B.Order
		/// becomes 2.
		/// </summary>
		private void ResetSource(CallOrder callOrder, int oldIndex, int newIndex)
		{
			var copy = new ObservableCollection<CallOrder>(CallOrders);
			copy.Remove(callOrder);
			copy.Insert(newIndex, callOrder);

			copy[oldIndex].Order = oldIndex;
			copy[newIndex].Order = newIndex;

			CallOrders = copy;
		}

		private void Save()
		{
			// The method sequence is captured before the task starts, so a later reorder cannot
			// change what this task sends. The task is not awaited, so Save returns before the
			// update runs.
			var callOrders = CallOrders.Select(co => co.Method).ToList();

			Task.Factory.StartNew(
				() =>
				{
					if (Mode == ManagePreferenceMode.ChangeSecondCallModality)
					{
						_userService.UpdateSecondCallOrderPreference(callOrders);
					}
					else if (Mode == ManagePreferenceMode.ChangeMassNotificationOrder)
					{
						_userService.UpdateMassNotificationOrderPreference(callOrders);
					}
				});
		}
	}
}
