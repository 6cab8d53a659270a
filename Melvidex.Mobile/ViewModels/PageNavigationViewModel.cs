/*
 * Holds three bindable values for a navigation page: online status, do-not-disturb flag and badge
 * count. The constructor seeds them from the hub status and current user, then subscribes handlers
 * that overwrite them as events arrive. Every change goes through a property setter that raises a
 * change notice, so bound views refresh.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.User;
using Xamarin.Forms.Internals;

namespace Melvidex.Mobile.ViewModels
{
    public class PageNavigationViewModel : MelvidexBaseViewModel
    {
        private readonly IEventSubscriber _eventSubscriber;

        private readonly ICurrentUser _currentUser;

        bool _onlineStatus;
        public bool OnlineStatus
        {
            get { return _onlineStatus; }
            set
            {
                _onlineStatus = value;
                // The notice is raised on every assignment, even when the value is unchanged.
                RaisePropertyChanged(nameof(OnlineStatus));
            }
        }

        bool _isDNDEnabled;
        public bool IsDNDEnabled
        {
            get { return _isDNDEnabled; }
            set
            {
                _isDNDEnabled = value;
                RaisePropertyChanged(nameof(IsDNDEnabled));
            }
        }

        int _badgeCount;
        public int BadgeCount
        {
            get { return _badgeCount; }
            set
            {
                _badgeCount = value;
                RaisePropertyChanged(nameof(BadgeCount));
            }
        }

        public PageNavigationViewModel(IHubStatus hubStatus, ICurrentUser currentUser, IEventSubscriber eventSubscriber)
        {
            _currentUser = currentUser;
            _eventSubscriber = eventSubscriber;

            // Seeding from current snapshots makes the page correct before any event arrives.
            OnlineStatus = hubStatus.IsOnline;
            BadgeCount = _currentUser.BadgeCount;

            // With no preferences, IsDNDEnabled keeps its default of false.
            if (_currentUser.Preferences != null)
                IsDNDEnabled = _currentUser.Preferences.DND;

            _eventSubscriber.SubscribesTo<DNDStateChangedEvent, bool>(this, (dndStatus) =>
            {
                IsDNDEnabled = dndStatus;
            });
            _eventSubscriber.SubscribesTo<HubStateChangedEvent, HubConnectionStatus>(this, (connectionStatus) =>
            {
                // Any connection status other than Connected shows as offline.
                OnlineStatus = connectionStatus == HubConnectionStatus.Connected;
            });
            _eventSubscriber.SubscribesTo<BadgeCountUpdatedEvent, UserBadgesCount>(this, (userBadgesCount) =>
            {
                // Only the total count is kept.
                BadgeCount = userBadgesCount.TotalCount;
            });

        }

        public override void Dispose()
        {
            // Removes the handlers registered with this instance for these two event types.
            _eventSubscriber.Unsubscribe<HubStateChangedEvent>(this);
            _eventSubscriber.Unsubscribe<DNDStateChangedEvent>(this);
        }
    }
}
