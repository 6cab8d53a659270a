/*
 * Shows a single message-anyone conversation and keeps the unsent draft from being lost.
 * Construction binds the view model, starts loading messages and restores any saved draft text
 * into the sender view model. Once loading succeeds, each draft edit saves the local session at
 * once and starts a single 5-second timer that saves the full session. Backgrounding saves the
 * full session immediately and stops further timed saves. The page also opens media messages,
 * shows recipient text on long press, opens conversation details from the toolbar, and pads the
 * layout around the iOS keyboard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Views.MessageSender;

namespace Melvidex.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MessageAnyoneConversationPage : MelvidexContentPage, ISavePageState<MessageAnyoneConversationPage.MessageAnyoneMessageSaveData>
	{
		private readonly ToolbarItem _toolbarConversationDetail;
		private readonly INavigationService _navigationService;
		private readonly IEventSubscriber _eventSubscriber;
		private readonly MessageAnyoneMessageSenderViewModel _messageSenderViewModel;
		/// <summary>
		/// True while a 5-second save timer is pending, so further text edits start no second
		/// timer.
		/// </summary>
		private bool _inTimer;
		/// <summary>
		/// Set when the app backgrounds, so a pending timer skips its full-session save.
		/// </summary>
		private bool _cancelTimer;
		/// <summary>
		/// Blocks a second media page push from repeated selections until this page appears again.
		/// </summary>
		private bool _goingToMedia;
		private bool _loading;

		protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

		/// <summary>
		/// Guid.Empty stands for no bound view model and makes the save-state members throw.
		/// </summary>
		protected override Guid ConversationId => ViewModel != null ? ViewModel.ConversationId : Guid.Empty;

		/// <summary>
		/// The state is keyed by the conversation id string, which lets GetUserSession ignore a
		/// full session saved for another conversation.
		/// </summary>
		public PageSaveState<MessageAnyoneMessageSaveData> PageSaveState {
			get {
				if (ConversationId == Guid.Empty)
					throw new ArgumentException("ReloadPageState() ConversationId == Guid.Empty");

				return new PageSaveState<MessageAnyoneMessageSaveData>(ConversationId.ToString(), new MessageAnyoneMessageSaveData(_messageSenderViewModel.MessageText));
			}
		}
			
		private void ReloadPageState()
		{
			if (ConversationId == Guid.Empty)
				throw new ArgumentException("ReloadPageState() ConversationId == Guid.Empty");

			var state = _navigationService.GetLocalUserSession<MessageAnyoneMessageSaveData>(this);
			ReloadPageState(state);
		}

		/// <summary>
		/// A null state or null payload leaves the draft text unchanged.
		/// </summary>
		private void ReloadPageState(PageSaveState<MessageAnyoneMessageSaveData> state)
		{
			if (state != null && state.State != null)
			{
				_messageSenderViewModel.MessageText = state.State.SavedMessage;
			}
		}

		public IDialogService DialogService { get; private set; }

		public MessageAnyoneConversationViewModel ViewModel => BindingContext as MessageAnyoneConversationViewModel;

		protected override List<MelvidexContentView> MelvidexSubviews => new List<MelvidexContentView> 
		{
			_messageSenderView
		};

		public MessageAnyoneConversationPage(
			MessageAnyoneConversationViewModel viewModel,
			MessageAnyoneMessageSenderViewModel messageSenderViewModel,
			INavigationService navigationService,
			IEventSubscriber eventSubscriber,
			IDialogService dialogService,
			ILogService logger,
			Guid conversationId)
		{
			viewModel.ConversationId = conversationId;
			BindingContext = viewModel;

			_messageSenderViewModel = messageSenderViewModel;
			_eventSubscriber = eventSubscriber;
			_navigationService = navigationService;
			DialogService = dialogService;

			// Not awaited; it runs synchronously up to the view model's first await and then
			// completes later, after the constructor has returned.
			GetData();

			// Restores the draft from the local session.
			ReloadPageState();

			logger.Track("Opened Message Anyone Convo.", new Dictionary<string, string> { { "conversationId", conversationId.ToString() } });

			InitializeComponent();

			// Must follow InitializeComponent, because _messageSenderView exists only after the
			// XAML is loaded.
			_messageSenderViewModel.ParentViewModel = ViewModel;
			_messageSenderView.SetViewModel(_messageSenderViewModel, conversationId);

			AddLoadingView();

			// Listeners
			_messageAnyoneMessagesListView.ItemSelected += HandleItemSelected;
			_messageAnyoneMessagesListView.ItemLongPressed += HandleItemLongPressed;

			_toolbarConversationDetail = new ToolbarItem("View Conversation Details", "nav_bar_details", OnViewConverationDetailsClicked);
			ToolbarItems.Add(_toolbarConversationDetail);

			_messageAnyoneMessagesListView.NotifyLoadMoreData += _messageAnyoneMessagesListView_NotifyLoadMoreData;
		}

		private void _messageAnyoneMessagesListView_NotifyLoadMoreData(object sender, EventArgs e)
		{
			ViewModel.GetMoreData();
		}

		/// <summary>
		/// Attached only after a successful load, so loading a restored draft does not trigger a
		/// save.
		/// </summary>
		private void _messageSenderViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == MessageAnyoneMessageSenderViewModel.MessageTextPropertyName)
			{
				// Save message sender page state only
				_navigationService.SaveLocalUserSession(this);

				// Tap into timer so multiple backup events can't happen at once
				if (_inTimer)
					return;

				_inTimer = true;

				// One-shot timer: the callback returns false, so it does not repeat. For example,
				// edits at 0 s and 2 s both save locally, but only the 0 s edit starts the timer,
				// which does one full save at 5 s.
				Device.StartTimer(TimeSpan.FromSeconds(5), () =>
				{
					if (!_cancelTimer)
					{
						// Save everything
						_navigationService.SaveUserSession(this);
					}

					_inTimer = false;
					return false;
				});
			}
		}

		/// <summary>
		/// Leaves _inTimer set, so later text edits start no new timer and only save the local
		/// session.
		/// </summary>
		public override void OnBackgroundingApp()
		{
			base.OnBackgroundingApp();

			_inTimer = true;
			_cancelTimer = true;

			// Save everything
			_navigationService.SaveUserSession(this);
		}

		void HandleItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem is MessageAnyoneMessage message && message.IsMedia && !_goingToMedia)
			{
				_goingToMedia = true;
				_navigationService.PushMediaPage(message.MediaUrl, message.FileName);
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			_goingToMedia = false;
		}

		/// <summary>
		/// Shows FormattedReceivedBy in a dialog, skipping null or whitespace text.
		/// </summary>
		void HandleItemLongPressed(object sender, LongPressedEventArgs e)
		{
			if (e.Item is MessageAnyoneMessage message)
			{
				var str = message.FormattedReceivedBy;
				if (!string.IsNullOrWhiteSpace(str))
					DialogService.ShowMessage(null, str);
			}
		}

		private void OnViewConverationDetailsClicked()
		{
			OnViewConversationDetailsClickedAsync();
		}

		/// <summary>
		/// _loading stops a second detail page push while the first is still awaited.
		/// </summary>
		private async Task OnViewConversationDetailsClickedAsync()
		{
			if (_loading)
				return;
			_loading = true;
			await _navigationService.PushMessageAnyoneConversationDetailPage(ViewModel.ConversationId);
			_loading = false;
		}

		async Task GetData()
		{
			var response = await ViewModel.GetData();

			switch (response)
			{
				case ConversationDataResponse.Success:

					// Get local page state
					await GetUserSession();

					Title = ViewModel.Subject;
					break;
				case ConversationDataResponse.Error:
					// Closing the dialog pops this page.
					DialogService.ShowMessage(null, "Failed to open message. Contact support.", "Ok", () => _navigationService.PopPageAsync(true));
					break;
			}
		}

		private async Task GetUserSession()
		{
			// Falls back to the full session only when no local draft exists but a full session
			// does.
			if (!_navigationService.HasLocalUserSession<MessageAnyoneMessageSaveData>(this) && _navigationService.HasUserSession<MessageAnyoneMessageSaveData>(this))
			{
				// Serious issue with app or OS preventing drafting message and was last page user was on survived
				ViewModel.IsLoading = true;
				var state = await _navigationService.GetUserSession<MessageAnyoneMessageSaveData>();

				if (state != null)
				{
					// A full session saved by another conversation is ignored.
					if (state.Key == ConversationId.ToString())
					{
						ReloadPageState(state);
					}
				}
				ViewModel.IsLoading = false;
			}

			_messageSenderViewModel.PropertyChanged += _messageSenderViewModel_PropertyChanged;
		}

		#region Keyboard management

		public override void OnKeyboardAppeared_iOS(KeyboardEventArgs args)
		{
			if (Device.OS == TargetPlatform.iOS)
			{
				// Bottom padding equal to the keyboard height keeps the content above the
				// keyboard. _tapOff is shown only while the keyboard is up.
				_rootGrid.Padding = new Thickness(0, 0, 0, args.Height);
				_tapOff.IsVisible = true;
				_messageAnyoneMessagesListView.InvokeNotifyKeyboardAppeared(args);
			}
		}

		public override void OnKeyboardChangedFrame_iOS(KeyboardEventArgs args)
		{
			if (Device.OS == TargetPlatform.iOS)
				_rootGrid.Padding = new Thickness(0, 0, 0, args.Height);
		}

		public override void OnKeyboardDisappeared_iOS()
		{
			if (Device.OS == TargetPlatform.iOS)
			{
				_rootGrid.Padding = new Thickness(0, 0, 0, 0);
				_tapOff.IsVisible = false;
				_messageAnyoneMessagesListView.InvokeNotifyKeyboardDisappeared();
			}
		}

		/// <summary>
		/// Takes focus away from the sender view.
		/// </summary>
		public void OnButtonClicked(object sender, EventArgs args)
		{
			_messageSenderView.RequestLoseFocus();
		}

		#endregion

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
		/// Removes this page's event subscriptions before the base class disposes.
		/// </summary>
		public override void Dispose()
		{
			if (_eventSubscriber != null)
				_eventSubscriber.Unsubscribe(this);

			base.Dispose();
		}

		/// <summary>
		/// Holds the draft text that is saved and restored for a conversation.
		/// </summary>
		public class MessageAnyoneMessageSaveData
		{
			public string SavedMessage { get; set; }

			public MessageAnyoneMessageSaveData(string savedMessage)
			{
				this.SavedMessage = savedMessage;
			}
		}
	}
}
