/*
 * Shows one patient conversation with a message sender view below it, and keeps the unsent draft
 * text and priority in a user session keyed by the conversation id. The constructor binds the
 * conversation view model and starts loading without awaiting it. It then restores any locally
 * saved draft and wires up the list, toolbar and participant events. When loading succeeds,
 * GetUserSession may restore a remote draft and then starts watching the sender view model, so
 * each edit is saved locally at once and remotely after a five-second delay. Backgrounding forces
 * the remote save, and the iOS keyboard hooks pad the layout so the input stays visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Services;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Melvidex.Mobile.Views.MessageSender;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientConversationPage : MelvidexContentPage, ISavePageState<PatientConversationPage.PatientMessageSaveData>
	{
        /// <summary>
        /// Created in the constructor and added to the page toolbar; tapping it opens the
        /// conversation detail page.
        /// </summary>
        private ToolbarItem _toolbarConversationDetail;

        INavigationService _navigationService;
        IEventSubscriber _eventSubscriber;

        protected override AbsoluteLayout RootLayout { get { return _rootAbsoluteLayout; }}
        /// <summary>
        /// Reads through BindingContext, so it is Guid.Empty until a PatientConversationViewModel
        /// is bound; the save and reload paths throw in that case.
        /// </summary>
        protected override Guid ConversationId {
            get { return ViewModel != null ? ViewModel.ConversationId : Guid.Empty; }
        }

        PatientMessageSenderViewModel _messageSenderViewModel;

        #region User Session Handling

        /// <summary>
        /// Built fresh on each read, so it captures the sender's text and priority at that moment,
        /// keyed by the conversation id string so a saved draft can later be matched to its
        /// conversation.
        /// </summary>
        public PageSaveState<PatientMessageSaveData> PageSaveState {
            get {
                if (ConversationId == Guid.Empty) {
                    throw new ArgumentException("ReloadPageState() ConversationId == Guid.Empty");
                }
                return new PageSaveState<PatientMessageSaveData>(
                    ConversationId.ToString(),
                    new PatientMessageSaveData(_messageSenderViewModel.MessageText, _messageSenderViewModel.SelectedPriority)
                    );
            }
        }

        /// <summary>
        /// Pulls the locally stored session for this page from the navigation service and applies
        /// it through the overload below.
        /// </summary>
        void ReloadPageState() {
            if (ConversationId == Guid.Empty) {
                throw new ArgumentException("ReloadPageState() ConversationId == Guid.Empty");
            }

            var savedSessionState = _navigationService.GetLocalUserSession<PatientMessageSaveData>(this);
            ReloadPageState(savedSessionState);
        }

        /// <summary>
        /// A null state or null payload leaves the sender untouched; otherwise both text and
        /// priority are overwritten together.
        /// </summary>
        void ReloadPageState(PageSaveState<PatientMessageSaveData> state) {
            if (state != null) {
                var data = state.State;

                if (data != null) {
                    _messageSenderViewModel.MessageText = data.SavedMessage;
                    _messageSenderViewModel.SelectedPriority = data.SavedPriority;
                }
            }
        }

        #endregion

        public IDialogService DialogService { get; private set; }
        public PatientConversationViewModel ViewModel { get { return BindingContext as PatientConversationViewModel; } }

        /// <summary>
        /// Returns a new list on each read holding only the sender view.
        /// </summary>
        protected override List<MelvidexContentView> MelvidexSubviews 
        {
            get {
                var subviews = new List<MelvidexContentView>();
                subviews.Add(_messageSenderView);
                return subviews;
            }
        }

        public PatientConversationPage(PatientConversationViewModel viewModel, PatientMessageSenderViewModel messageSenderViewModel, INavigationService navigationService, IEventSubscriber eventSubscriber, IDialogService dialogService, ILogService logger, Guid conversationId)
		{
            // Must happen before binding and before ReloadPageState, which reads ConversationId
            // through the bound view model and throws on an empty id.
            viewModel.ConversationId = conversationId;

			BindingContext         = viewModel;
            _messageSenderViewModel = messageSenderViewModel;
            _eventSubscriber        = eventSubscriber;
            _navigationService      = navigationService;
            DialogService           = dialogService;

            // Not awaited: the constructor carries on while the view model loads, and GetData
            // continues on its own when the load finishes.
            GetData();

            // Applies the local draft to the sender view model before it is handed to the sender
            // view below.
            ReloadPageState();

            logger.Track("Opened Patient Convo.", new Dictionary<string, string> { { "conversationId", conversationId.ToString() }});

            InitializeComponent();

            _messageSenderView.Init(this);

            _messageSenderViewModel.ParentViewModel = ViewModel;
            _messageSenderView.SetViewModel(_messageSenderViewModel, conversationId);
            _messageSenderView.Logger = logger;

            AddLoadingView();

            _patientMessagesListView.ItemSelected       += HandleItemSelected;
            _patientMessagesListView.ItemLongPressed    += HandleItemLongPressed;

            _toolbarConversationDetail = new ToolbarItem("View Conversation Details", "nav_bar_details", OnViewConverationDetailsClicked);
            base.ToolbarItems.Add(_toolbarConversationDetail);

            // Registered with this page as owner, which is what Dispose passes to Unsubscribe.
            _eventSubscriber.SubscribesTo<ParticipantAddedEvent, RecipientForPatientConversation>(this, staff => {
                ViewModel.AddParticipant(staff);
            });


            // The list raises this when it needs older messages, and the view model fetches the
            // next batch.
            _patientMessagesListView.NotifyLoadMoreData += _patientMessagesListView_NotifyLoadMoreData;
        }

        void _patientMessagesListView_NotifyLoadMoreData(object sender, EventArgs e)
        {
            ViewModel.GetMoreData();
        }


        /// <summary>
        /// Attached only after a successful load. Every text or priority change is saved locally at
        /// once. At most one remote save is pending: the first change starts a five-second timer,
        /// and later changes in that window only save locally. When the timer fires, it saves the
        /// state as it is then. For example, edits at 0s, 2s and 4s give three local saves and one
        /// remote save at 5s.
        /// </summary>
        void _messageSenderViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == PatientMessageSenderViewModel.MessageTextPropertyName ||
                e.PropertyName == PatientMessageSenderViewModel.SelectedPriorityPropertyName)
            {
                // sub properties saved right away

                _navigationService.SaveLocalUserSession<PatientConversationPage.PatientMessageSaveData>(this);

                if (_inTimer)
                {
                    return;
                }

                _inTimer = true;

                // Returning false from the callback makes the timer fire only once.
                Device.StartTimer(TimeSpan.FromSeconds(5), () => {
                    if (!_cancelTimer) {
                        _navigationService.SaveUserSession<PatientConversationPage.PatientMessageSaveData>(this);
                    }

                    _inTimer = false;
                    return false;
                });
            }
        }

        /// <summary>
        /// True while a delayed remote save is pending; backgrounding also sets it so that no new
        /// timer starts.
        /// </summary>
        private bool _inTimer;

        /// <summary>
        /// Set on backgrounding so that a timer firing afterwards skips its remote save, because
        /// OnBackgroundingApp has already done it.
        /// </summary>
        private bool _cancelTimer;

        public override void OnBackgroundingApp()
        {
            base.OnBackgroundingApp();

            _inTimer = true;
            _cancelTimer = true;

            _navigationService.SaveUserSession<PatientConversationPage.PatientMessageSaveData>(this);
        }

        /// <summary>
        /// Stops repeated selections from pushing several media pages; OnAppearing clears it when
        /// this page shows again.
        /// </summary>
        private bool _goingToMedia;

        void HandleItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var patientMsg = e.SelectedItem as PatientMessage;

            if (patientMsg != null && patientMsg.IsMedia && !_goingToMedia)
            {
                var mediaUri = new Uri(patientMsg.MediaUrl);

                // Lowercased and trimmed so that, for example, "Scan.JPG " becomes ".jpg". Only
                // the extensions listed below open the media page; other attachments are ignored.
                var ext = Path.GetExtension(patientMsg.FileName).ToLower().Trim();

                if (ext.Equals(".txt") || 
                    ext.Equals(".png") ||
                    ext.Equals(".jpg") ||
                    ext.Equals(".gif") ||
                    ext.Equals(".bmp") ||
                    ext.Equals(".tiff") ||
                    ext.Equals(".tiff2") ||
                    ext.Equals(".jpeg") ||
                    ext.Equals(".jpeg2")
                    )
                {
                    _goingToMedia = true;
                    _navigationService.PushMediaPage(patientMsg.MediaUrl, patientMsg.FileName);
                }
            }
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            _goingToMedia = false;
        }

        /// <summary>
        /// A long press shows the message's received-by text in a dialog, and only when that text
        /// is not blank.
        /// </summary>
        void HandleItemLongPressed(object sender, LongPressedEventArgs e)
        {
            var message = e.Item as PatientMessage;

            if (message != null)
            {
                var receipt = message.FormattedReceivedBy;
                if (!string.IsNullOrWhiteSpace(receipt))
                {
                    DialogService.ShowMessage(null, receipt);
                }
            }
        }

        /// <summary>
        /// Starts the async navigation without awaiting it, because the toolbar callback is
        /// synchronous.
        /// </summary>
        void OnViewConverationDetailsClicked()
        {
            var openPage = OnViewConversationDetailsClickedAsync();
        }

        bool _loading;

        /// <summary>
        /// _loading ignores repeated taps while the detail page push is still in progress.
        /// </summary>
        async Task OnViewConversationDetailsClickedAsync() {
            if (_loading)
                return;

            _loading = true;

            await _navigationService.PushPatientConversationDetailPage(ViewModel.ConversationId);

            _loading = false;
        }

        /// <summary>
        /// Get Subject line and interaction state
        /// </summary>
        /// <returns></returns>
        async Task GetData() {
            // On Success, restores any remote draft, refreshes the sender view and sets the title.
            // On Error, shows a dialog and pops the page when it is dismissed. Any other response
            // does nothing.
            var state = await ViewModel.GetData();
            switch (state) {
                case ConversationDataResponse.Success:
                    await GetUserSession();
                    _messageSenderView.ViewModelUpdated();
                    Title = ViewModel.Subject;
                    break;
                case ConversationDataResponse.Error:
                    DialogService.ShowMessage(null, "Failed to open message. Contact support.", "Ok", () => {
                        _navigationService.PopPageAsync(true);
                    });
                    break;
            }
        }

        /// <summary>
        /// A remote draft is fetched only when there is no local session but a remote one exists.
        /// It is applied only if its key matches this conversation, since the stored remote session
        /// may belong to another one. The PropertyChanged handler is attached afterwards, so
        /// restoring a draft does not itself trigger a save.
        /// </summary>
        async Task GetUserSession()
        {
            if (!_navigationService.HasLocalUserSession<PatientMessageSaveData>(this) &&
                _navigationService.HasUserSession<PatientMessageSaveData>(this))
            {
                ViewModel.IsLoading = true;

                var state = await _navigationService.GetUserSession<PatientMessageSaveData>();

                if (state != null)
                {
                    if (state.Key == ConversationId.ToString())
                    {
                        ReloadPageState(state);
                    }
                }

                ViewModel.IsLoading = false;
            }

            _messageSenderViewModel.PropertyChanged += _messageSenderViewModel_PropertyChanged;
        }

        #region Keyboard (WORKAROUND for Xamarin Forum bug)
        

        /// <summary>
        /// Pads the bottom by the keyboard height so the content sits above it, shows the tap-off
        /// overlay and tells the list the keyboard appeared.
        /// </summary>
        public override void OnKeyboardAppeared_iOS(KeyboardEventArgs args)
        {
            if (Device.OS == TargetPlatform.iOS)
            {
                _rootGrid.Padding = new Thickness(0, 0, 0, args.Height);
                _tapOff.IsVisible = true;

                _patientMessagesListView.InvokeNotifyKeyboardAppeared(args);
            }
        }

        /// <summary>
        /// Keeps the padding in step with the keyboard height when its frame changes.
        /// </summary>
        public override void OnKeyboardChangedFrame_iOS(KeyboardEventArgs args)
        {
            if (Device.OS == TargetPlatform.iOS)
            {
                _rootGrid.Padding = new Thickness(0, 0, 0, args.Height);
            }
        }

        /// <summary>
        /// Removes the padding and hides the overlay, undoing OnKeyboardAppeared_iOS.
        /// </summary>
        public override void OnKeyboardDisappeared_iOS()
        {
            if (Device.OS == TargetPlatform.iOS)
            {
                _rootGrid.Padding = new Thickness();
                _tapOff.IsVisible = false;

                _patientMessagesListView.InvokeNotifyKeyboardDisappeared();
            }
        }

        #endregion

        /// <summary>
        /// Asks the sender view to give up focus.
        /// </summary>
        public void OnButtonClicked(object sender, EventArgs args)
        {
            _messageSenderView.RequestLoseFocus();
        }

        /// <summary>
        /// The sender view is notified before the default back handling runs.
        /// </summary>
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
        /// Removes the participant subscription made in the constructor.
        /// </summary>
        public override void Dispose()
        {
            if (_eventSubscriber != null) {
                _eventSubscriber.Unsubscribe(this);
            }

            base.Dispose();
        }

        #region Supporting Classes

        /// <summary>
        /// Holds the draft text and priority that are stored in the user session for one
        /// conversation.
        /// </summary>
        public class PatientMessageSaveData
        {
            public string SavedMessage { get; set; }
            public MessagePriority SavedPriority { get; set; }

            public PatientMessageSaveData(string savedMessage, MessagePriority savedPriority) 
            {
                SavedMessage = savedMessage;
                SavedPriority = savedPriority;
            }
        }

        #endregion


    }
}
