/*
 * Shows one direct-message conversation and keeps the unsent draft text and priority across
 * navigation and app backgrounding. The constructor binds the view model, starts loading
 * conversation data, restores any local draft, then builds the UI and wires list events. After a
 * successful load, a remote saved session is restored if no local one exists and its key matches,
 * and only then are draft changes watched. Each draft change saves locally at once and schedules
 * at most one remote save five seconds later. On iOS, keyboard callbacks resize a bottom grid row
 * so the input stays above the keyboard.
 */
using System;
using System.Collections.Generic;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.MessageSender;
using Xamarin.Forms;
using Melvidex.Mobile.Models.User;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Melvidex.Mobile.Pages
{
	public partial class DirectMessageConversationPage : MelvidexContentPage, ISavePageState<DirectMessageConversationPage.DirectMessageSaveData>
	{
		private readonly INavigationService _navigationService;
		private readonly IDialogService _dialogService;
		private readonly ToolbarItem _toolbarConversationDetail;

		private readonly Guid _conversationId;

		private readonly DirectMessageSenderViewModel _messageSenderViewModel;


		/// <summary>
		/// True while a delayed remote save is pending, so further draft changes in that window
		/// start no second timer.
		/// </summary>
		private bool _inTimer = false;
		/// <summary>
		/// Set on backgrounding and never cleared, so any timer that fires afterwards skips its
		/// remote save.
		/// </summary>
		private bool _cancelTimer = false;
		/// <summary>
		/// Blocks a second media push until OnAppearing resets it when this page shows again.
		/// </summary>
		private bool _goingToMedia = false;
		private bool _loading = false;

		protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

		/// <summary>
		/// Falls back to Guid.Empty when BindingContext is not a
		/// DirectMessageConversationViewModel.
		/// </summary>
		protected override Guid ConversationId
		{
			get
			{
				if (ViewModel != null) {
					return ViewModel.ConversationId;
				}
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Keyed by the conversation id string, so each conversation keeps its own draft; throws
		/// until the view model holds a non-empty id.
		/// </summary>
		public PageSaveState<DirectMessageSaveData> PageSaveState
		{
			get
			{
				if (ConversationId == Guid.Empty)
				{
					throw new ArgumentException("ReloadPageState() ConversationId == Guid.Empty");
				}
				return new PageSaveState<DirectMessageSaveData>(
					ConversationId.ToString(),
					new DirectMessageSaveData(
						_messageSenderViewModel.MessageText,
						_messageSenderViewModel.SelectedPriority));
			}
		}

		/// <summary>
		/// Applies the locally stored draft for this page; requires the conversation id to be set
		/// first.
		/// </summary>
		private void ReloadPageState()
		{
			if (ConversationId == Guid.Empty)
			{
				throw new ArgumentException("ReloadPageState() ConversationId == Guid.Empty");
			}
			var pageState = _navigationService.GetLocalUserSession<DirectMessageSaveData>(this);
			ReloadPageState(pageState);
		}
		private void ReloadPageState(PageSaveState<DirectMessageSaveData> state)
		{
			// A null state or null payload leaves the current draft untouched.
			if ((state != null) && (state.State != null))
			{
				var saveData = state.State;
				_messageSenderViewModel.MessageText = saveData.SavedMessage;
				_messageSenderViewModel.SelectedPriority = saveData.SavedPriority;
			}
		}

		public DirectMessageConversationViewModel ViewModel => BindingContext as DirectMessageConversationViewModel;

		protected override List<MelvidexContentView> MelvidexSubviews
		{
			get
			{
				return new List<MelvidexContentView> { _messageSenderView };
			}
		}


		public DirectMessageConversationPage(
			DirectMessageConversationViewModel viewModel,
			DirectMessageSenderViewModel messageSenderViewModel,
			INavigationService navigationService,
			ILogService logger,
			IDialogService dialogService,
			Guid conversationId)
		{

			// The id is set before binding so that ConversationId, used by ReloadPageState and
			// PageSaveState below, is already non-empty.
			viewModel.ConversationId = conversationId;
			BindingContext = viewModel;

			this._navigationService = navigationService;
			this._conversationId = conversationId;
			this._messageSenderViewModel = messageSenderViewModel;
			this._dialogService = dialogService;

			// Not awaited: GetData runs up to its first await and the constructor continues, so
			// its remaining steps happen after the UI below is built.
			GetData();
			// Runs before GetUserSession subscribes to PropertyChanged, so restoring the draft
			// does not trigger saves.
			ReloadPageState();

			logger.Track(
				"Opened Direct Convo.",
				new Dictionary<string, string>() { { "conversationId", conversationId.ToString() } }
			);

			InitializeComponent();
			AddLoadingView();

			_directMessagesListView.ItemLongPressed += HandleItemLongPressed;

			_toolbarConversationDetail = new ToolbarItem(
				"View Conversation Details",
				"nav_bar_details",
				OnViewConverationDetailsClicked
			);
			ToolbarItems.Add(_toolbarConversationDetail);

			_directMessagesListView.NotifyLoadMoreData += _directMessagesListView_NotifyLoadMoreData;
		}

		void _directMessagesListView_NotifyLoadMoreData(object sender, EventArgs e)
		{
			ViewModel.GetMoreData();
		}

		void _messageSenderViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == DirectMessageSenderViewModel.MessageTextPropertyName ||
				e.PropertyName == DirectMessageSenderViewModel.SelectedPriorityPropertyName)
			{
				// The local save runs on every text or priority change; only the remote save below
				// is throttled.
				_navigationService.SaveLocalUserSession<DirectMessageSaveData>(this);

				if (_inTimer)
				{
					return;
				}
				_inTimer = true;
				// Returning false makes the timer fire once; a change at 0s and another at 2s lead
				// to one remote save at about 5s.
				Device.StartTimer(
					TimeSpan.FromSeconds(5),
					() =>
					{
						if (!_cancelTimer)
						{
							_navigationService.SaveUserSession<DirectMessageSaveData>(this);
						}
						_inTimer = false;
						return false;
					});
			}
		}


		public override void OnBackgroundingApp()
		{
			base.OnBackgroundingApp();
			// Marking a timer as pending stops new timers from being started after backgrounding.
			_inTimer = true;
			_cancelTimer = true;

			_navigationService.SaveUserSession<DirectMessageSaveData>(this);
		}


		void HandleItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var dm = e.SelectedItem as DirectMessage;
			// Only media messages open the media page.
			if ((dm != null) && dm.IsMedia && !_goingToMedia)
			{
				_goingToMedia = true;
				_navigationService.PushMediaPage(dm.MediaUrl, dm.FileName);
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			_goingToMedia = false;
		}


		void HandleItemLongPressed(object sender, LongPressedEventArgs e)
		{
			var dm = e.Item as DirectMessage;
			if (dm != null)
			{
				// A long press shows who received the message, and only when that text has
				// content.
				var readBy = dm.FormattedReceivedBy;
				if (!string.IsNullOrWhiteSpace(readBy))
				{
					_dialogService.ShowMessage(null, readBy);
				}
			}
		}

		void OnViewConverationDetailsClicked()
		{
			// Not awaited; the async method guards itself against repeated taps with _loading.
			OnViewConverationDetailsClickedAsync();
		}

		async Task OnViewConverationDetailsClickedAsync()
		{
			if (_loading)
			{
				return;
			}
			// Taps made while the detail page push is still awaited return early.
			_loading = true;
			await _navigationService.PushDirectMessageDetailPage(ViewModel.ConversationId);
			_loading = false;
		}

		async Task GetData()
		{
			var response = await ViewModel.GetData();
			if (response == ConversationDataResponse.Success)
			{
				await GetUserSession();
				// The title is the members string with two leading spaces.
				Title = $"  {ViewModel.ConversationMembersString}";
				_messageSenderView.SetViewModel(
					_messageSenderViewModel,
					_conversationId,
					ViewModel.ConversationMembers);
			}
			else if (response == ConversationDataResponse.Error)
			{
				// Only Success and Error are handled; on Error, tapping Ok pops this page.
				_dialogService.ShowMessage(
					null,
					"Failed to open message. Contact support.",
					"Ok",
					() => { _navigationService.PopPageAsync(); });
			}
		}

		async Task GetUserSession()
		{
			// A remote session is fetched only when no local draft exists, and it is applied only
			// if its key matches this conversation.
			if (!_navigationService.HasLocalUserSession<DirectMessageSaveData>(this) &&
				_navigationService.HasUserSession<DirectMessageSaveData>(this))
			{

				ViewModel.IsLoading = true;
				var state = await _navigationService.GetUserSession<DirectMessageSaveData>();
				if (state != null &&
					(state.Key == ConversationId.ToString()))
					{
						ReloadPageState(state);
					}
				ViewModel.IsLoading = false;
			}
			// Subscribed whether or not a session was restored, so draft saving starts only after
			// loading succeeds.
			_messageSenderViewModel.PropertyChanged += _messageSenderViewModel_PropertyChanged;
		}


		/// <summary>
		/// Overridden from MelvidexContentPage to respond when the keyboard appears on the screen
		/// </summary>
		public override void OnKeyboardAppeared_iOS(KeyboardEventArgs args)
		{
			// The keyboard height becomes the bottom row height, e.g. a 300-unit keyboard adds a
			// 300-unit row that pushes the content up.
			if (Device.OS == TargetPlatform.iOS)
			{
				//Remove the bottom  row if it was already there
				if (_rootGrid.RowDefinitions.Contains(_bottomRow))
					_rootGrid.RowDefinitions.Remove(_bottomRow);

				//Add new and update the page content frame
				_bottomRow.Height = args.Height;
				_rootGrid.RowDefinitions.Add(_bottomRow);
				// Shows the tap-off element while the keyboard is up.
				_tapOff.IsVisible = true;

				_directMessagesListView.InvokeNotifyKeyboardAppeared(args);
			}
		}

		/// <summary>
		/// Overridden from MelvidexContentPage to respond when the keyboard changes its shape
		/// </summary>
		public override void OnKeyboardChangedFrame_iOS(KeyboardEventArgs args)
		{
			// Same row swap as on appearance, so a resized keyboard updates the row height without
			// adding a second row.
			if (Device.OS == TargetPlatform.iOS)
			{
				//Remove the bottom  row if it was already there
				if (_rootGrid.RowDefinitions.Contains(_bottomRow))
					_rootGrid.RowDefinitions.Remove(_bottomRow);

				//Add new and update the page content frame
				_bottomRow.Height = args.Height;
				_rootGrid.RowDefinitions.Add(_bottomRow);
			}
		}

		/// <summary>
		/// Overridden from MelvidexContentPage to respond when the keyboard disappears from the screen
		/// </summary>
		public override void OnKeyboardDisappeared_iOS()
		{
			if (Device.OS == TargetPlatform.iOS)
			{
				//Remove the bottom  row if it was already there
				if (_rootGrid.RowDefinitions.Contains(_bottomRow))
					_rootGrid.RowDefinitions.Remove(_bottomRow);

				// Removing the row and hiding tap-off returns the layout to its no-keyboard state.
				_tapOff.IsVisible = false;

				_directMessagesListView.InvokeNotifyKeyboardDisappeared();
			}
		}

		public void OnButtonClicked(Object sender, EventArgs args)
		{
			_messageSenderView.RequestLoseFocus();
		}

		protected override bool OnBackButtonPressed()
		{
			_messageSenderView.OnBackButtonPressed();
			return base.OnBackButtonPressed();
		}
		protected override void OnDisappearing()
		{
			_messageSenderView.OnDisappearing();
			base.OnDisappearing();
		}

		/// <summary>
		/// Payload stored in page sessions: the draft text and its chosen priority.
		/// </summary>
		public class DirectMessageSaveData
		{
			public string SavedMessage { get; set; }
			public DirectMessagePriority SavedPriority { get; set; }
			public DirectMessageSaveData(string savedMessage, DirectMessagePriority savedPriority)
			{
				SavedMessage = savedMessage;
				SavedPriority = savedPriority;
			}
		}

		/// <summary>
		/// One shared row instance; each handler removes it before adding it, so the grid never
		/// holds it twice.
		/// </summary>
		RowDefinition _bottomRow = new RowDefinition();
	}
}
