/*
 * Holds the signed-in user's session state and keeps the API clients pointed at the servers named
 * in the login response. A login or refresh result goes through SetAuthorizationInfo. It updates
 * the access token and its expiry, sets the service URLs on the HTTP clients and the URL service,
 * and persists the user id, refresh token and PIN requirement. Plain storage keeps the last user
 * id, licenses, last username and disabled flag, and the constructor reads the id and licenses
 * back. Secure storage keeps the refresh token, PIN requirement and PIN, keyed by UserId.
 * TryHydrateSession and RefreshCredentialsIfExpired use the stored refresh token to renew an
 * expired access token, and Logout clears the in-memory session and that token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Security;
using Melvidex.Mobile.Services.SignalR;
using Xamarin.Forms;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Http;
using System.Net.Http;
using WelneRa.Api.Contract;
using Melvidex.Mobile.Models;

namespace Melvidex.Mobile.Models.User
{
	public class CurrentUser : ICurrentUser
	{
		/// <summary>
		/// Keys in the plain storage service; the secure values are typed records looked up by
		/// UserId instead.
		/// </summary>
		private const string KeyLastLogOnUsername = "LastLogOnUsername";
		private const string KeyLastUserId = "LastUserId";
		private const string KeyLastAuthenticationApiUrl = "LastAuthenticationApiUrl";
		private const string KeyLastUserLicenses = "LastUserLicenses";
        private const string KeyIsUserDisabled = "IsUserDisabled";
		private readonly ISecureDataProviderWriter _secureDataWriter;
		private readonly ISecureDataProviderReader _secureDataReader;
		private readonly IStorageService _storageService;
        private readonly ILogService _logger;
        private readonly IEventPublisher _eventPublisher;
        private readonly DeviceInfo _deviceInfo;
        private readonly IUrlService _urlService;
        private readonly IAuthenticationApiHttpClient _authenticationApiHttpClient;
        private readonly IMessagingApiHttpClient _messagingApiHttpClient;
        private readonly IMassNotificationApiHttpClient _massNotificationApiHttpClient;
        private readonly IHandoffApiHttpClient _handoffApiHttpClient;
        private string _authenticationApiUrl;
        private string _currentTimeZone;
        private string _cdnUrl;
        private int maxAllowedRecipient;
        private string _defaultMessagePriority;
        private string _massNotificationApiUrl;
        private string _messagingApiUrl;
        private string _handoffApiUrl;
        /// <summary>
        /// Cached PIN record; the UserPin getter reloads it when it is missing, has no value or
        /// belongs to another user, and Logout drops it.
        /// </summary>
        private UserPin _userPin;
        /// <summary>
        /// Raised by SetAuthorizationInfo with each new access token, before
        /// AccessTokenExpirationDate is updated.
        /// </summary>
        public event EventHandler<AccessTokenEventArgs> OnAccessTokenSet;
        public CurrentUser (
            ISecureDataProviderWriter secureDataWriter,
            ISecureDataProviderReader secureDataReader,
            IStorageService storageService,
            IAuthenticationApiHttpClient authenticationApiHttpClient,
            IMessagingApiHttpClient messagingApiHttpClient,
            IMassNotificationApiHttpClient massNotificationApiHttpClient,
            IHandoffApiHttpClient handoffApiHttpClient,
            ILogService logger,
            IEventPublisher eventPublisher,
            IDeviceInfoProvider deviceInfoProvider,
            IUrlService urlService)
		{
            _urlService = urlService;
            _handoffApiHttpClient = handoffApiHttpClient;
            _messagingApiHttpClient = messagingApiHttpClient;
            _massNotificationApiHttpClient = massNotificationApiHttpClient;
			_authenticationApiHttpClient = authenticationApiHttpClient;
            _eventPublisher = eventPublisher;
			_storageService = storageService;
			_secureDataWriter = secureDataWriter;
			_secureDataReader = secureDataReader;
            _logger = logger;
            // Device info is taken once here; the Device property returns this same snapshot.
            _deviceInfo = deviceInfoProvider.GetDeviceInfo();
			// Restores the last user id and licenses so TryHydrateSession can find that user's
			// refresh token after a restart. The expiry stays at its default, so the first hydrate
			// goes to the refresh path.
			RehydradePreviousValues();
		}

		private void RehydradePreviousValues()
		{
			string savedValue = "";

			_storageService.TryGet(KeyLastUserId, out savedValue);
			if (!string.IsNullOrWhiteSpace(savedValue))
			{
				// The stored text is the Guid.ToString form written by SetAuthorizationInfo.
				UserId = new Guid(savedValue);
			}
            
            _storageService.TryGet(KeyLastUserLicenses, out savedValue);
            if (!string.IsNullOrWhiteSpace(savedValue))
            {
                // Parses the comma-joined enum names written by SetLicenses: two names separated
                // by a comma become a two-item list. When nothing is stored, Licenses stays null.
                Licenses = savedValue.Split(',')
                            .Select(a => (LicenseType)System.Enum.Parse(typeof(LicenseType), a))
                            .ToList();
            }
		}

		public Guid UserId { get; set; }
		public string StaffId { get; set; }
		public string Name { get; set; }
		public int BadgeCount { get; set; }
		/// <summary>
		/// Setting any of the four API URL properties also repoints the matching HTTP client, so it
		/// must happen before that client is used.
		/// </summary>
		public string AuthenticationApiUrl
		{
			get
			{
				return _authenticationApiUrl;
			}
			set
			{
				_authenticationApiUrl = value;
				_authenticationApiHttpClient.SetServerUrl(value);
			}
		}
		public string CurrentTimeZone
		{
			get
			{
				return _currentTimeZone;
			}
			set
			{
				_currentTimeZone = value;
			}
		}
		public string CDNUrl
		{
			get
			{
				return _cdnUrl;
			}
			set
			{
				_cdnUrl = value;
			}
		}
		public int MaxAllowedRecipient
		{
			get
			{
				return maxAllowedRecipient;
			}
			set
			{
				maxAllowedRecipient = value;
			}
		}
		public string DefaultMessagePriority
		{
			get
			{
				return _defaultMessagePriority;
			}
			set
			{
				_defaultMessagePriority = value;
			}
		}
		public string MassNotificationApiUrl
		{
			get
			{
				return _massNotificationApiUrl;
			}
			set
			{
				_massNotificationApiUrl = value;
				_massNotificationApiHttpClient.SetServerUrl(value);
			}
		}
		public string MessagingApiUrl
		{
			get
			{
				return _messagingApiUrl;
			}
			set
			{
				_messagingApiUrl = value;
				_messagingApiHttpClient.SetServerUrl(value);
			}
		}
		public string HandoffApiUrl
		{
			get
			{
				return _handoffApiUrl;
			}
			set
			{
				_handoffApiUrl = value;
				_handoffApiHttpClient.SetServerUrl(value);
			}
		}
		public Version SoftwareVersion { get; set; }
		public Version LatestVersion { get; private set; }
		public Version MinimumVersion { get; private set; }
		public string AppDownloadUrl { get; private set; }
		public string AccessToken { get; private set; }
		public DateTime AccessTokenExpirationDate { get; private set; }
		/// <summary>
		/// Copies the delegate to a local before the null check, so an unsubscribe between the
		/// check and the call cannot invoke null.
		/// </summary>
		private void InvokeOnAccessTokenSet(string accessToken)
		{
			EventHandler<AccessTokenEventArgs> onAccessTokenSet = OnAccessTokenSet;
			if (onAccessTokenSet != null)
			{
				onAccessTokenSet(this, new AccessTokenEventArgs(accessToken));
			}
		}
        /// <summary>
        /// Renews the access token only once its expiry has passed. A token whose expires_in could
        /// not be parsed counts as expired at once.
        /// </summary>
        public async Task RefreshCredentialsIfExpired()
        {
            if (AccessTokenExpirationDate <= DateTime.Now)
            {
                if (!string.IsNullOrWhiteSpace(_authenticationApiHttpClient.BaseAddress) )
                {
                    ApiResult<LoginModel> result = await _authenticationApiHttpClient.RefreshCredential(RefreshToken);
                    if (result.StatusCode == HttpStatusCode.BadRequest)
                    {
                        // BadRequest is treated as a rejected refresh token and triggers logout
                        // through the navigation service; the Result check below still runs
                        // afterwards.
                        await Xamarin.Forms.DependencyService.Get<IContainer>().Resolve<INavigationService>().LogoutOnRefreshTokenExpire();
                    }
                    if (result.Result)
                    {
                        // Success reuses the full login path, which also stores the new refresh
                        // token.
                        SetAuthorizationInfo(result.Data);
                    }
                    else
                    {
                        _logger.LogWarning($"Error getting refresh token. {result.Exception}");
                    }
                }
                else
                {
                    _logger.LogWarning($"_baseAddress is empty when trying to refresh credentials");
                }
            }
        }
		/// <summary>
		/// Applies a login or refresh response. UserId is assigned first because PersistSecureData
		/// stamps each secure record with it, so the refresh token and PIN requirement are saved
		/// under the new user.
		/// </summary>
		public void SetAuthorizationInfo(LoginModel loginModel)
		{
			if (loginModel == null)
			{
                _logger.LogWarning($"Skipped SetAuthorizationInfo() because loginModel is null");
				return;
			}

			UserId = loginModel.UserId;

			AccessToken = loginModel.access_token;
			InvokeOnAccessTokenSet(AccessToken);
			AccessTokenExpirationDate = ParseTokenExpiration(loginModel.expires_in);

			// Each service URL gets a trailing slash if it lacks one: api/v1 becomes api/v1/, and
			// api/v1/ is unchanged.
			var messagingApiUrl = loginModel.MessagingUrl + (loginModel.MessagingUrl.EndsWith("/") ? "" : "/");
			var handoffApiUrl = loginModel.HandoffUrl + (loginModel.HandoffUrl.EndsWith("/") ? "" : "/");
			// The mass notification URL is optional; without it, the empty string goes to
			// MassNotificationApiUrl and its client.
			string massNotificationApiUrl = ""; 

			if (loginModel.MassNotificationUrl != null)
			{
				massNotificationApiUrl = loginModel.MassNotificationUrl + (loginModel.MassNotificationUrl.EndsWith("/") ? "" : "/");
			}

			_urlService.SetApiUrls(
				messagingApiUrl, loginModel.MessagingApiVersion,
				loginModel.MassNotificationUrl,
				loginModel.ForceMessagingApiVersion,
				handoffApiUrl, loginModel.HandoffApiVersion,
				loginModel.ForceHandoffApiVersion);

			MessagingApiUrl = messagingApiUrl;
			HandoffApiUrl = handoffApiUrl;
			MassNotificationApiUrl = massNotificationApiUrl;

			CurrentTimeZone = loginModel.CurrentTimeZone;
			DefaultMessagePriority = loginModel.DefaultMessagePriority;
			CDNUrl = loginModel.CDNUrl;
			MaxAllowedRecipient = loginModel.MaxAllowedRecipient;

			_storageService.Save(KeyLastUserId, loginModel.UserId.ToString());
			// Saves whatever AuthenticationApiUrl currently holds, since the login model does not
			// supply it.
			_storageService.Save(KeyLastAuthenticationApiUrl, AuthenticationApiUrl);

			PersistSecureData<RefreshToken>(loginModel.refresh_token);
			// The PIN requirement is stored as bool text ("True" or "False"), which IsPinRequired
			// parses back.
			PersistSecureData<PinRequirementSetting>(ParsePinRequirementSetting(loginModel.PinRequirement).ToString());
		}

        /// <summary>
        /// Replaces the licenses in memory and in storage, as comma-joined enum names in the format
        /// the constructor parses.
        /// </summary>
        public void SetLicenses(List<LicenseType> list)
        {
            Licenses = list;
            _storageService.Save(KeyLastUserLicenses, string.Join(",", list));
        }

        /// <summary>
        /// A missing or unparsable expires_in leaves seconds at 0, so the token expires
        /// immediately; "3600" gives an expiry one hour from now in local time.
        /// </summary>
        private DateTime ParseTokenExpiration(string expireInSeconds)
		{
            double seconds = 0;
            double.TryParse(expireInSeconds, out seconds);
            return DateTime.Now.AddSeconds(seconds);
		}

		/// <summary>
		/// Returns true only when the parsed option equals Required; when parsing fails, option
		/// holds the enum's default value.
		/// </summary>
		private bool ParsePinRequirementSetting(string pinRequirementRaw)
		{
            WelneRa.Api.Contract.Enums.PinRequirementOptionsDto option;
			System.Enum.TryParse(pinRequirementRaw, out option);
			return option == WelneRa.Api.Contract.Enums.PinRequirementOptionsDto.Required;
		}

		/// <summary>
		/// Builds a secure record of type T stamped with the current UserId, so callers must set
		/// UserId first.
		/// </summary>
		private void PersistSecureData<T>(string value) where T: ISecureData, new()
		{
			var secureData = new T();
			secureData.UserId = UserId;
			secureData.Value = value;
			_secureDataWriter.Save(secureData);
		}

		private void DeleteSecureData<T>(string value) where T : ISecureData, new()
        {
			var secureData = new T();
            _secureDataWriter.Delete(secureData);
        }

        /// <summary>
        /// Loads the PIN from secure storage for the current user when needed. When UserId is empty
        /// nothing is loaded and the cached value, possibly null, is returned.
        /// </summary>
        public UserPin UserPin
        {
			get
			{
                if(_userPin == null || _userPin.Value == null || _userPin.UserId != UserId)
                {
                    if(UserId != Guid.Empty)
                    {
                        _userPin = _secureDataReader.Get<UserPin>(UserId);
                    }
                }
                return _userPin;
			}

        }

        public void SetCurrentUserPin(string pin)
        {
            // Requires the getter to yield a non-null record, which means a non-empty UserId with
            // a stored PIN record.
            UserPin.Value = pin;
            _secureDataWriter.Save(UserPin);
        }

        public void DeleteCurrentUserPin()
        {
            if(UserPin != null)
            {
                _secureDataWriter.Delete(UserPin);
            }
            // Cleared even when nothing was deleted, so the next read reloads from storage.
            _userPin = null;
        }

		/// <summary>
		/// Deletes the refresh token before UserId is reset, because that record is identified by
		/// the id. Afterwards RefreshToken reads as empty and the expiry is DateTime.MinValue, so
		/// any refresh check sees an expired token.
		/// </summary>
		public void Logout()
		{
			if (UserId != Guid.Empty)
			{
				_secureDataWriter.Delete(new RefreshToken("", UserId));
			}

            _userPin = null;
			AccessToken = "";
			AccessTokenExpirationDate = new DateTime();
			Name = "";
			BadgeCount = 0;
			UserId = new Guid();
            ClearConversationIdFromPushNotification();
		}

		/// <summary>
		/// Restores a session at startup. No user or no refresh token gives (false, false, false).
		/// A still-valid token or a successful refresh gives (true, true, false) and publishes
		/// UserInitializedEvent. BadRequest logs out and gives (true, false, true), and any other
		/// failure or exception gives (true, false, false).
		/// </summary>
		public async Task<HydrateSessionResponse> TryHydrateSession()
		{
			if (UserId == new Guid())
			{
                _logger.LogInfo($"TryHydrateSession(): UserId is null.");
                return new HydrateSessionResponse(
									refreshTokenExisted: false,
									hydrateSuccess: false,
									accessTokenExpired: false);
			}

			var refreshToken = RefreshToken;
			if (string.IsNullOrWhiteSpace(refreshToken))
			{
                _logger.LogInfo($"TryHydrateSession(): RefreshToken is null or empty.");
				return new HydrateSessionResponse(
									refreshTokenExisted: false,
									hydrateSuccess: false,
									accessTokenExpired: false);
			}

			if (AccessTokenExpirationDate > DateTime.Now)
			{
                _logger.LogInfo($"TryHydrateSession(): Access token is still valid. Expires on: {AccessTokenExpirationDate}");
                _eventPublisher.Publish<UserInitializedEvent, ICurrentUser>(this);
                return new HydrateSessionResponse(
									refreshTokenExisted: true,
									hydrateSuccess: true,
									accessTokenExpired: false);
			}

            _logger.LogInfo($"TryHydrateSession(): Access token has expired. Refreshing the token...");

			try
			{
				var result = await _authenticationApiHttpClient.RefreshCredential(refreshToken);

                if(result.StatusCode == HttpStatusCode.BadRequest)
                {
					// BadRequest discards the local session; other failures leave the session and
					// refresh token in place.
					Logout();
					_logger.LogWarning($"TryHydrateSession(): RefreshCredential() result.Result returned false. StatusCode: {result.StatusCode}");
					return new HydrateSessionResponse(
										 refreshTokenExisted: true,
										 hydrateSuccess: false,
										 accessTokenExpired: true);
                }

                if (!result.Result || result.Data == null)
				{
					_logger.LogError($"TryHydrateSession(): RefreshCredential() result.Data = null. StatusCode: {result.StatusCode}");
					return new HydrateSessionResponse(
										 refreshTokenExisted: true,
										 hydrateSuccess: false,
										 accessTokenExpired: false);
				}

				SetAuthorizationInfo(result.Data);
                _eventPublisher.Publish<UserInitializedEvent, ICurrentUser>(this);
				return new HydrateSessionResponse(
									refreshTokenExisted: true,
									hydrateSuccess: true,
									accessTokenExpired: false);
			}
			catch(Exception e)
			{
                _logger.LogError($"TryHydrateSession(): Exception occured while refreshing credential. {e}");
				return new HydrateSessionResponse(
									refreshTokenExisted: true,
									hydrateSuccess: false,
									accessTokenExpired: false);
			}
        }


        /// <summary>
        /// Picks the running platform's latest and minimum versions. A null model, or version text
        /// that System.Version cannot parse, sets both to 0.0.0.0.
        /// </summary>
        public void SetMobileVersionInfo(MobileVersionInfo mobileVersionInfo)
        {
            if (mobileVersionInfo == null)
            {
                LatestVersion = new Version(0, 0, 0, 0);
                MinimumVersion = new Version(0, 0, 0, 0);
                _logger.LogWarning($"Skipped SetMobileVersionInfo() because mobileVersionInfo is null");
                return;
            }

            var isIOS = Xamarin.Forms.Device.OS == TargetPlatform.iOS;

            try
            {
                LatestVersion = new Version(isIOS ? mobileVersionInfo.IOSVersion : mobileVersionInfo.AndroidVersion);
                MinimumVersion = new Version(isIOS ? mobileVersionInfo.IOSMinVersion : mobileVersionInfo.AndroidMinVersion);
            }
            catch
            {
                LatestVersion = new Version(0, 0, 0, 0);
                MinimumVersion = new Version(0, 0, 0, 0);
            }

            // The download URL is set even when version parsing fell back to zeros.
            AppDownloadUrl = isIOS ? mobileVersionInfo.IOSDownloadUrl : mobileVersionInfo.AndroidDownloadUrl;
        }

		public DeviceInfo Device
		{
			get
			{
				return _deviceInfo;
			}
		}

		public Guid ConversationIdFromPushNotification { get; set; }
        public MessageType MessageTypeFromPushNotification{ get; set; }

        /// <summary>
        /// Resets to Guid.Empty and MessageType.None; Logout also calls this.
        /// </summary>
        public void ClearConversationIdFromPushNotification()
        {
            ConversationIdFromPushNotification = new Guid();
            MessageTypeFromPushNotification = MessageType.None; 
        }

        public UserInCall UserCallFromPushNotification { get; set; }
        public bool VoiceOnlyFromPushNotification { get; set; }

        /// <summary>
        /// Clears the pending call taken from a push notification along with its voice-only flag.
        /// </summary>
        public void ClearCallUserFromPushNotification()
		{
            UserCallFromPushNotification = null;
            VoiceOnlyFromPushNotification = false;
		}

        public string LastLogOnUsername
        {
            get
            {
                string lastLogOnUsername = "";
                _storageService.TryGet(KeyLastLogOnUsername, out lastLogOnUsername);
                return lastLogOnUsername;

            }
        }

        public void SetLastLogOnUsername (string username)
        {
            _storageService.Save(KeyLastLogOnUsername, username);
        }

        public UserPreferences Preferences {get; set;}
        public List<LicenseType> Licenses {get; set;}

        /// <summary>
        /// True when any stored license shares at least one bit with type, so LicenseType values
        /// are combined as flags. A license carrying type's bit plus other bits still matches.
        /// </summary>
        public bool HasLicense(LicenseType type)
        {
            return Licenses.Any(a => (a & type) != (LicenseType)0);
        }

		public override string ToString()
		{
			return $"{Name} - {UserId}";
		}

        public bool IsSuperAdmin {get; set; }
        public bool IsTeamManagerAdmin {get; set; }
        public bool IsCareTeamAdmin {get; set; }
        public bool NeedsToShowWizard { get; set; }
        public IEnumerable<UserPermissionModel> Permissions { get; set; }
        public bool IsTokenGenerated { get; set; }
        /// <summary>
        /// Read from secure storage on each access, keyed by UserId; empty when no user is set.
        /// </summary>
        public string RefreshToken => UserId != Guid.Empty
                                                ? _secureDataReader.Get<RefreshToken>(UserId).Value
                                                : "";
        public bool IsPinRequired
        {
            get
            {
                bool setting;
                // An unparsable stored value leaves setting false, so no PIN is required.
                bool.TryParse(_secureDataReader.Get<PinRequirementSetting>(UserId).Value, out setting);
                return setting;
            }
        }

        public bool IsUserDisabled
        {
            get
            {
                string disabled = "";
                bool isUserDisabled = false;
                // SetIsUserDisabled stores the flag as bool text; when the key is absent, the user
                // counts as not disabled.
                if (_storageService.TryGet(KeyIsUserDisabled, out disabled))
                {
                    isUserDisabled = bool.Parse(disabled);
                }
                else
                {
                    isUserDisabled = false;
                }

                return isUserDisabled;

            }
        }

		public bool IsCallComingFromPushNotification { get; set; }

        public void SetIsUserDisabled(bool isUserDisabled)
        {
            _storageService.Save(KeyIsUserDisabled, isUserDisabled.ToString());
        }

    }
}
