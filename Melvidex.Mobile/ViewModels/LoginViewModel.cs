/*
 * Drives the sign-on screen. It holds the typed username and password, keeps CanSignOn and the
 * error flags in step with them, and sizes the header image for small screens. LogIn runs the
 * sign-on steps in a fixed order: input check, authentication, storing the authorization info,
 * fetching the profile, a license check, starting the conversation hub, publishing an event and
 * clearing stored PIN attempts. It stops at the first failing step and returns a LogInResult
 * naming that step.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.Security;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class LoginViewModel : MelvidexBaseViewModel
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IUserService _userService;
        private readonly ICurrentUser _currentUser;
        private readonly ICurrentUserManager _currentUserManager;
        private readonly ILogService _logger;
        private readonly IEventPublisher _eventPublisher;
        private readonly IConversationHub _conversationHub;
        private readonly IStorageService _storageService;

        public LoginViewModel(IAuthenticationService authenticationService,
                                IUserService userService,
                                ICurrentUser currentUser,
                                ILogService logger,
                                IEventPublisher eventPublisher,
                                IConversationHub conversationHub,
                                IStorageService storageService,
                                ICurrentUserManager currentUserManager)
        {
            _eventPublisher = eventPublisher;
            _logger = logger;
            _currentUser = currentUser;
            _userService = userService;
            _authenticationService = authenticationService;
            _conversationHub = conversationHub;
            _storageService = storageService;
            _currentUserManager = currentUserManager;

            // Both error flags start true. LogIn clears them before it validates anything.
            UsernameError = PasswordError = true;
        }

        private string _username = "";
        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                _username = value;
                // CanSignOn is recalculated on every keystroke, before the Username change is
                // announced.
                ManageSignOnButton();
                RaisePropertyChanged(() => Username);
            }
        }

        private string _password = "";
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                ManageSignOnButton();
                RaisePropertyChanged(() => Password);
            }
        }

        private string _errorMessage = "";
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
                // ShowErrorMessageBox depends on ErrorMessage, so it is re-announced with every
                // change.
                RaisePropertyChanged(() => ShowErrorMessageBox);
            }
        }

        public Thickness HeaderImagePadding
        {
            get
            {
                // Small screens get less padding (30/10 instead of 45/20) and a shorter image (72
                // instead of 97).
                if (!App.IsSmallScreen)
                {
                    return new Thickness(0, 45, 0, 20);
                }
                return new Thickness(0, 30, 0, 10);
            }
        }

        public GridLength HeaderImageHeight
        {
            get
            {
                if (!App.IsSmallScreen)
                {
                    return new GridLength(97);
                }
                return new GridLength(72);
            }
        }

        public const string ShowErrorMessageBoxPropertyName = "ShowErrorMessageBox";
        public bool ShowErrorMessageBox
        {
            get
            {
                // Even on small devices, if there is an error, we need to display it
                return !App.IsSmallScreen || !string.IsNullOrWhiteSpace(ErrorMessage);
            }
        }


        private bool _usernameError;
        public bool UsernameError
        {
            get
            {
                return _usernameError;
            }
            set
            {
                _usernameError = value;
                RaisePropertyChanged(() => UsernameError);
            }
        }

        private bool _passwordError;
        public bool PasswordError
        {
            get
            {
                return _passwordError;
            }
            set
            {
                _passwordError = value;
                RaisePropertyChanged(() => PasswordError);
            }
        }

        private bool _canSignOn;
        public bool CanSignOn
        {
            get
            {
                return _canSignOn;
            }
            set
            {
                _canSignOn = value;
                RaisePropertyChanged(() => CanSignOn);
            }
        }

        private void ManageSignOnButton()
        {
            // Whitespace-only input counts as empty, so "   " in either field keeps the button
            // disabled.
            CanSignOn = !string.IsNullOrWhiteSpace(Username) && !string.IsNullOrWhiteSpace(Password);
        }

        /// <summary>
        /// Tells the caller which step of LogIn failed. None means success.
        /// </summary>
        public enum ErrorField
        {
            None = 0,
            Username = 1,
            Password = 2,
            ErrorContactingServer = 3,
            ResultError = 4,
            NoLicenses = 5
        }

        /// <summary>
        /// A LogInResult created without setting ErrorField has None, so it counts as a success.
        /// </summary>
        public class LogInResult
        {
            public bool IsError
            {
                get
                {
                    return ErrorField != ErrorField.None;
                }
            }
            public ErrorField ErrorField { get; set; }
        }

        private LogInResult ValidateInput()
        {
            // Username is checked first, so only one missing field is reported at a time.
            if (string.IsNullOrWhiteSpace(Username))
            {
                UsernameError = true;
                ErrorMessage = "Please enter your username.";
                return new LogInResult { ErrorField = ErrorField.Username };
            }

            if (string.IsNullOrWhiteSpace(Password))
            {
                PasswordError = true;
                ErrorMessage = "Please enter your password.";
                return new LogInResult { ErrorField = ErrorField.Password };
            }

            return new LogInResult();
        }

        public async Task<LogInResult> LogIn()
        {
            PasswordError = UsernameError = false;

            // 1. Validate inputs
            var r = ValidateInput();
            // Stops before any network call when a field is empty.
            if (r.IsError)
            {
                return r;
            }

            // 2. Authorize
            var r1 = await _authenticationService.AuthenticateAsync(Username, Password);
            // A 400 or 401 response means the credentials were rejected. This is reported as a
            // password error.
            if (!r1.Result && (r1.StatusCode == HttpStatusCode.BadRequest || r1.StatusCode == HttpStatusCode.Unauthorized))
            {
                ErrorMessage = "Invalid username or password.";
                _logger.LogInfo("LogIn() User typed invalid username or password. HttpStatusCode: " + r1.StatusCode.ToString());
                PasswordError = true;
                return new LogInResult { ErrorField = ErrorField.Password };
            }
            // Any other failure, or a success response with no data, is reported as a server
            // problem.
            if (!r1.Result || r1.Data == null)
            {
                ErrorMessage = "Server response failure. Try again.";
                // The log line tells apart a failed result from a success response that carried no
                // data.
                if (!r1.Result)
                    _logger.LogWarning("LogIn() Server returned Result FALSE .");
                else
                    _logger.LogWarning("LogIn() Server returned result.Data as the response on logging in.");
                return new LogInResult { ErrorField = ErrorField.ErrorContactingServer };
            }

            // 3. Set the access token
            _currentUser.SetAuthorizationInfo(r1.Data);
            // The authorization info and the last username are stored before the profile request
            // and the later steps run.
            _currentUser.SetLastLogOnUsername(Username);

            // 4. Get User profile info
            if (!await _currentUserManager.GetUserInfo())
            {
                // ErrorMessage is not set on this path, so the caller must act on
                // ErrorField.ResultError.
                _logger.LogWarning("LogIn() Server returned userInfo = null");
                return new LogInResult { ErrorField = ErrorField.ResultError };
            }

            //5. Check to see if user has any licenses. 
            if (!(_currentUser.HasLicense(LicenseType.PatientMessaging) || _currentUser.HasLicense(LicenseType.DirectMessaging) || _currentUser.HasLicense(LicenseType.MassNotification)))
            {
                // The user needs at least one of the three licenses. Without one, the stored
                // sign-on is discarded through Logout before returning NoLicenses, so an
                // unlicensed session is not kept.
                _currentUser.Logout();
                _logger.LogWarning("LogIn() user does not have licenses");
                return new LogInResult { ErrorField = ErrorField.NoLicenses };
            }

            //6. start & stay connected to the signalR hub
            await _conversationHub.Start();

            // 7. Log to Arc
            _eventPublisher.Publish<UserInitializedEvent, ICurrentUser>(_currentUser);

            // Runs only after every earlier step has passed. It clears the stored PIN attempt
            // count for the newly signed-in user.
            _storageService.Remove(PinViewModel.PinAttemptsStorageKey);

            return new LogInResult();
        }

        public override void Dispose()
        {
        }
    }
}
