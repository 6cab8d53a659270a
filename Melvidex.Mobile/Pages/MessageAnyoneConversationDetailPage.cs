/*
 * Shows a conversation's details on a Xamarin.Forms page. The constructor binds the supplied view
 * model, sets its conversation id, builds the XAML UI and starts data loading. The participant
 * list is sized to fit its rows, and is sized again whenever the view model reports a Participants
 * change. The name button pushes the patient's profile page, with a flag that ignores taps while
 * that push is running.
 */
using System;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MessageAnyoneConversationDetailPage
  {
    readonly ICurrentUser _currentUser;
    readonly IEventPublisher _eventPublisher;
    readonly IEventSubscriber _eventSubscriber;
    readonly INavigationService _navigationService;
    /// <summary>
    /// Height per participant row; for example, 3 participants give a list height of 165.
    /// </summary>
    const int rowHeight = 55;
    /// <summary>
    /// True while a profile push is awaited; the finally block resets it, so a failed push does not
    /// disable the button.
    /// </summary>
    bool _clicked;

    protected override AbsoluteLayout RootLayout
    {
      get { return _rootAbsoluteLayout; }
    }

    public MessageAnyoneConversationDetailViewModel ViewModel
    {
      get { return BindingContext as MessageAnyoneConversationDetailViewModel; }
    }

    public MessageAnyoneConversationDetailPage(Guid conversationId,
                                               ICurrentUser currentUser,
                                               IEventPublisher eventPublisher,
                                               IEventSubscriber eventSubscriber,
                                               INavigationService navigationService,
                                               MessageAnyoneConversationDetailViewModel viewModel)
    {
      BindingContext = viewModel;
      _currentUser = currentUser;
      _eventSubscriber = eventSubscriber;
      _eventPublisher = eventPublisher;
      _navigationService = navigationService;

      ViewModel.ConversationId = conversationId;
      BindingContext = ViewModel;

      // Subscribed before GetData, so a Participants change raised by loading still resizes the
      // list.
      ViewModel.PropertyChanged += ViewModel_PropertyChanged;

      InitializeComponent();

      _participantList.Effects.Add(Effect.Resolve("Melvidex.NotScrollableListViewEffect"));
      ResizeListView();
      AddLoadingView();
      ViewModel.GetData();
    }

    void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(ViewModel.Participants))
      {
        ResizeListView();
      }
    }

    void ResizeListView()
    {
      // Null Participants counts as zero rows, so the list height becomes 0.
      var participantCount = ViewModel.Participants == null ? 0 : ViewModel.Participants.Count;

      _participantList.HeightRequest = participantCount * rowHeight;
    }
    
    void HandleParticipantItemTapped(object sender, ItemTappedEventArgs e)
    {
      // Clearing the selection after each tap keeps the tapped row from staying selected.
      _participantList.SelectedItem = null;
    }

    async void OnNameButtonClicked(object sender, EventArgs e)
    {
      // The event handler must return void, so the guarded work sits in a method that returns a
      // Task.
      await OnNameButtonClickedAsync();
    }

    async Task OnNameButtonClickedAsync()
    {
      if (_clicked)
      {
        return;
      }
      _clicked = true;

      try
      {
        await _navigationService.PushPatientProfilePage(ViewModel.Patient.Id);
      }
      finally
      {
        _clicked = false;
      }
    }

    public override void Dispose()
    {
      _eventSubscriber.Unsubscribe(this);
      base.Dispose();
    }
  }
}
