/*
 * Backs a PIN entry screen: it exposes the current user's PIN, saves a newly chosen PIN, and
 * counts failed entries in persistent storage so the count outlives the view model. OnLogin and
 * Logout both clear the counter, and each failure raises it before deciding whether another try is
 * allowed. Layout properties size the number pad and header by whether the screen is small.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Security;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class PinViewModel : MelvidexBaseViewModel
    {
        private readonly ICurrentUser _currentUser;
        private readonly IStorageService _storageService;
        private readonly ILogService _logger;
        /// <summary>
        /// Null when no current user was supplied.
        /// </summary>
        public UserPin UserPin => _currentUser != null ? _currentUser.UserPin : null;

        public const int PinLength = 4;
        public const int MaxFailureAttempts = 3;
        /// <summary>
        /// Storage key for the failure count, which is kept as a decimal string.
        /// </summary>
        public static string PinAttemptsStorageKey = "PinAttemptsStorageKeyb80dc381-02fe-4515-a69c-70521379aa1e";
        public void OnLogin()
        {
            _storageService.Remove(PinAttemptsStorageKey);
        }

        /// <summary>
        /// Counts the current failure before checking, so with a limit of 3 the counts 1 and 2
        /// return true and count 3 returns false.
        /// </summary>
        public bool CanRetryAfterFailure()
        {
            int attempts = 0;
            if(_storageService.TryGet(PinAttemptsStorageKey, out string data))
            {
                attempts = int.Parse(data);
            }

            // The counter is never reset here; only OnLogin or Logout removes it.
            attempts++;
            _storageService.Save(PinAttemptsStorageKey, attempts.ToString());

            return attempts < MaxFailureAttempts;
        }

        private string _pageTitle = "";
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                // Notifies bindings so the displayed title follows the new value.
                RaisePropertyChanged(nameof(PageTitle));
            }
        }

        public PinViewModel(
            ICurrentUser currentUser,
            IStorageService storageService,
            ILogService logger)
        {
            _logger = logger;
            _currentUser = currentUser;
            _storageService = storageService;
        }

        public void SaveUserPin(string userPin)
        {
            _currentUser.SetCurrentUserPin(userPin);
        }

        public void Logout()
        {
            _logger.Track("Logged Out Pin Screen");
            _storageService.Remove(PinAttemptsStorageKey);
        }

        public int NumPadSpacing
        {
            get
            {
                return App.IsSmallScreen ? 12 : 20;
            }
        }
        public int NumPadRowHeight
        {
            get
            {
                // Three gaps plus a fixed 296: 332 on small screens, 356 otherwise.
                return NumPadSpacing * 3 + 296;
            }
        }

        public int NumPadRowWidth
        {
            get
            {
                // Two gaps plus a fixed 222: 246 on small screens, 262 otherwise.
                return NumPadSpacing * 2 + 222;
            }
        }

        public Xamarin.Forms.Thickness HeaderImagePadding
        {
            get
            {
                return App.IsSmallScreen ? new Thickness(0, 30, 0, 10) : new Thickness(0, 45, 0, 20);
            }
        }

        public int HeaderRowHeight
        {
            get
            {
                // Header padding plus 32: 30+10+32 = 72 on small screens, 45+20+32 = 97 otherwise.
                return (int)(HeaderImagePadding.Top + HeaderImagePadding.Bottom + 32);
            }
        }

        public override void Dispose()
        {}
    }
}
