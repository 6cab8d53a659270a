/*
 * Shows a person's details bound to a PersonViewModel, with the page title following the view
 * model's Name. When a new-conversation event arrives, it navigates to that direct message
 * conversation. The constructor sets the binding context first, subscribes to the event only when
 * a static flag shows no page has yet, and then calls Setup with the user id. Dispose unsubscribes
 * and clears the flag so a later page can subscribe.
 */
using Xamarin.Forms;

namespace Melvidex.Mobile.Pages.Directory
{
    public partial class PersonPage : Views.CustomRenderers.MelvidexContentPage
    {
        /// <summary>
        /// Static, so it is shared by every PersonPage instance; only a page constructed while it
        /// is false subscribes, and Dispose resets it.
        /// </summary>
        public static bool EventHasSubscribers = false;
        private readonly Contracts.IEventSubscriber _eventSubscriber;
        private readonly Contracts.IEventPublisher _eventPublisher;
        private readonly Contracts.INavigationService _navigationService;
        private readonly Contracts.ILogService _logger;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

        /// <summary>
        /// ViewModel Property.
        /// </summary>
        private ViewModels.PersonViewModel ViewModel => BindingContext as ViewModels.PersonViewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="personViewModel"></param>
        /// <param name="logger"></param>
        /// <param name="navigationService"></param>
        /// <param name="eventSubscriber"></param>
        /// <param name="eventPublisher"></param>
        /// <param name="userId"></param>
        public PersonPage
        (
            ViewModels.PersonViewModel personViewModel,
            Contracts.ILogService logger,
            Contracts.INavigationService navigationService,
            Contracts.IEventSubscriber eventSubscriber,
            Contracts.IEventPublisher eventPublisher,
            System.Guid userId
        )
        {
            // Set before the Title binding and the Setup call, so both resolve against this view
            // model.
            BindingContext = personViewModel;

            _eventSubscriber = eventSubscriber;
            _eventPublisher = eventPublisher;
            _navigationService = navigationService;

            this.SetBinding(TitleProperty, nameof(ViewModels.PersonViewModel.Name));

            _logger = logger;

            InitializeComponent();

            AddLoadingView();

            // A second page built before the first is disposed gets no subscription, so events
            // reach only the first page's handler.
            if (!EventHasSubscribers)
            {
                EventHasSubscribers = true;

                _eventSubscriber.SubscribesTo<Models.Events.NewConversationCreatedEvent, System.Guid>
                (
                    this,
                    HandleNewConversationCreatedEvent
                );
            }

            ViewModel.Setup(userId);
        }

        private void HandleNewConversationCreatedEvent(System.Guid conversationId)
        {
            NavigateToConversation(conversationId);
        }

        private void NavigateToConversation(System.Guid conversationId)
        {
            // Guid.Empty is ignored: nothing is published and no navigation happens.
            if (conversationId != System.Guid.Empty)
            {
                // The read event for this id is published before the conversation page is pushed.
                _eventPublisher.Publish<Models.Events.ConversationMessageReadEvent, System.Guid>(conversationId);
                _navigationService.PushDirectMessageConversationPage(conversationId);
            }
        }

        /// <summary>
        /// Override.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            // Each layout pass stretches the scroll view over the whole page from the origin;
            // flags None make these absolute units rather than proportions.
            AbsoluteLayout.SetLayoutBounds(_scrollView, new Rectangle(0, 0, width, height));
            AbsoluteLayout.SetLayoutFlags(_scrollView, AbsoluteLayoutFlags.None);
        }

        /// <summary>
        /// Override.
        /// </summary>
        public override void Dispose()
        {
            // Clearing the flag lets the next constructed page subscribe again, even if this page
            // never subscribed itself.
            _eventSubscriber.Unsubscribe(this);
            EventHasSubscribers = false;

            base.Dispose();
        }
    }
}
