/*
 * Keeps a shared current-user object filled from the user service and registers the device for
 * push once both a user and a device token are known. The constructor subscribes to a
 * user-initialized event and a device-token event. The user path loads info and permissions in
 * parallel, sets the analytics user id and loads preferences. It then starts the badge count and
 * device registration without awaiting them, and subscribes WebRTC. The token path stores the new
 * token on the shared user and calls the same registration. The IsTokenGenerated flag on that user
 * stops repeat registrations until the token changes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Constants;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Events;
using Flurry.Analytics.Portable;
using Melvidex.Mobile.Models;

namespace Melvidex.Mobile.Services
{
    public class CurrentUserManager : ICurrentUserManager
    {
        private readonly IEventSubscriber _eventSubscriber;
        private readonly IEventPublisher _eventPublisher;
        private readonly IUserService _userService;
        private readonly ICurrentUser _currentUser;
        private readonly ILogService _logger;
        private readonly IUrlService _urlService;
        private IWebRTCService _webRTCService;

        public CurrentUserManager(
        IUrlService urlService,
            IEventSubscriber eventSubscriber,
            IEventPublisher eventPublisher,
            IUserService userService,
            ICurrentUser currentUser,
            ILogService logger,
            IWebRTCService webRTCService)
        {
            _urlService = urlService;
            _currentUser = currentUser;
            _logger = logger;
            _eventSubscriber = eventSubscriber;
            _eventPublisher = eventPublisher;
            _userService = userService;
            _webRTCService = webRTCService;
            // Both subscriptions are keyed by this instance, which lets Dispose remove them with
            // one call.
            _eventSubscriber.SubscribesTo<UserInitializedEvent, ICurrentUser>(this, HandleUserInitialized);
            _eventSubscriber.SubscribesTo<FoundDeviceTokenEvent, DeviceTokenDetail>(this, HandleDeviceTokenRegistration);
        }

        private void HandleUserInitialized(ICurrentUser currentUser)
        {
            // The synchronous event callback starts the async sequence and returns at once; the
            // returned task is not observed here.
            HandleUserInitializedAsync(currentUser);
        }

        private async Task HandleUserInitializedAsync(ICurrentUser currentUser)
        {
            // The bool result is not checked, so the later steps still run when the user info call
            // returns nothing.
            await GetUserInfo();

            SetupFlurry(currentUser);

            await GetUserPreferences();
            // Neither call is awaited, so the WebRTC subscription can happen before the badge
            // count or registration finishes.
            GetBadgeCount();
            RegisterDevice();
            _webRTCService.Subscribe();
        }

        private void SetupFlurry(ICurrentUser currentUser)
        {
            AnalyticsApi.SetUserId(currentUser.UserId.ToString());
            _logger.LogInfo(string.Format("Setup Flurry."));
        }

        private void HandleDeviceTokenRegistration(DeviceTokenDetail deviceDetail)
        {
            // A token that differs from the one already registered clears the flag so
            // RegisterDevice sends it again. For example, with the flag true and the token
            // changing from A to B, the flag becomes false and registration runs for B. If the
            // token is unchanged, the flag stays true and the registration call is skipped.
            if (_currentUser.IsTokenGenerated && deviceDetail.DeviceToken != _currentUser.Device.Token)
            {
                _currentUser.IsTokenGenerated = false;
            }

            _currentUser.Device.Token = deviceDetail.DeviceToken;
            _currentUser.Device.Id = deviceDetail.UniqueDeviceId;
            RegisterDevice();
        }

        public async Task<bool> GetUserInfo()
        {
            var getUserInfoTask = _userService.GetUserInfo();
            var getUserPermissionTask = _userService.GetUserPermissions();

            // Both requests were started before this await, so they run concurrently, and reading
            // Result afterwards does not block.
            await Task.WhenAll(getUserInfoTask, getUserPermissionTask);
            var getUserInfoTaskResult = getUserInfoTask.Result;
            var getUserPermissionTaskResult = getUserPermissionTask.Result;

            // When the info is missing, nothing on _currentUser changes and the fetched
            // permissions are dropped.
            if (getUserInfoTaskResult == null || getUserInfoTaskResult.Data == null)
            {
                _logger.LogError("_userService.GetUserInfo(); returned null");

                return false;
            }

            // An empty permission list is only logged, and only for messaging API version 2 or
            // higher; the empty list is still assigned below.
            if (_urlService.MessagingApiVersion >= 2 && !getUserPermissionTaskResult.Any())
            {
                _logger.LogWarning("_userService.GetUserPermissions() returned empty");
            }

            _currentUser.StaffId = getUserInfoTaskResult.Data.StaffId;
            _currentUser.Name = getUserInfoTaskResult.Data.Name;
            _currentUser.IsSuperAdmin = getUserInfoTaskResult.Data.IsSuperAdmin;
            _currentUser.IsTeamManagerAdmin = getUserInfoTaskResult.Data.IsTeamManagerAdmin;
            _currentUser.IsCareTeamAdmin = getUserInfoTaskResult.Data.IsCareTeamAdmin;
            _currentUser.SetLicenses(getUserInfoTaskResult.Data.Licenses.ToList());
            _currentUser.NeedsToShowWizard = getUserInfoTaskResult.Data.WizardRequired;
            _currentUser.Permissions = getUserPermissionTaskResult;
            // The version request runs only after the info and permission requests have completed,
            // not alongside them.
            _currentUser.SetMobileVersionInfo(await _userService.GetVersion());

            return true;
        }

        public async Task GetUserPreferences()
        {
            var userPreferences = await _userService.GetPreferences();
            // A null response keeps whatever preferences were set before.
            if (userPreferences != null)
            {
                _currentUser.Preferences = userPreferences;
            }
        }

        private async Task GetBadgeCount()
        {
            var userBadges = await _userService.GetBadgeCount();
            if (userBadges != null)
            {
                _currentUser.BadgeCount = userBadges.TotalCount;
                // Subscribers receive the whole badge object, not just the total stored above.
                _eventPublisher.Publish<BadgeCountUpdatedEvent, Models.User.UserBadgesCount>(userBadges);
            }
        }

        private async Task RegisterDevice()
        {
            // Without both API URLs the method returns silently and leaves the flag unchanged.
            if (string.IsNullOrEmpty(_urlService.AuthenticationApiUrl) || string.IsNullOrEmpty(_urlService.MessagingApiUrl))
            {
                return;
            }

            // Both the user-initialized path and the token path call this method, so whichever of
            // them completes second does the registration.
            if (_currentUser.UserId != Guid.Empty && !string.IsNullOrWhiteSpace(_currentUser.Device.Token))
            {
                _logger.LogDebug($"RegisterDevice: Registering device with MELVIDEX. {_currentUser.Device}");
                // The flag is set only on success, so a failed registration leaves it false and
                // the next call tries again.
                if (!_currentUser.IsTokenGenerated)
                {
                    var registerDeviceResult = await _userService.RegisterDevice();
                    if (registerDeviceResult.Result)
                    {
                        _logger.LogInfo($"RegisterDevice: Device registered. {registerDeviceResult.StatusCode}");
                        _currentUser.IsTokenGenerated = true;
                    }
                    else
                    {
                        _logger.LogWarning($"RegisterDevice: Device registration failed. {registerDeviceResult.StatusCode}");
                    }
                }
            }
            else
            {
                // When both the user id and the token are missing, only the empty user id is
                // reported.
                if (_currentUser.UserId == Guid.Empty)
                    _logger.LogWarning($"RegisterDevice: Not called because UserId is empty");
                else
                    _logger.LogWarning($"RegisterDevice: Not called because token is not set");
            }
        }

        public void Dispose()
        {
            _eventSubscriber.Unsubscribe(this);
        }
    }
}
