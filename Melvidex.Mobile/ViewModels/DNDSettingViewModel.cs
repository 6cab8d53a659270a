/*
 * Holds the do-not-disturb settings for the current user, loading the DND flag and optional end
 * date from that user's preferences when constructed. Two pairs of bindable flags are kept as
 * opposites: DND on against disabled, and date-time pickers shown against manual selected.
 * UpdateDNDPreferencesValues writes new values into the shared preferences object and then sends
 * them to the user service on a background task.
 */
namespace Melvidex.Mobile.ViewModels
{
    #region Using Directives

    using System;
    using Xamarin.Forms;
    using Melvidex.Mobile.Contracts;
    using Melvidex.Mobile.Contracts.Api;
    using System.Threading.Tasks;

    #endregion Using Directives

    public class DNDSettingViewModel : MelvidexBaseViewModel
    {
        #region Fields

        private bool _doNotDisturbMode;
        private bool _doNotDisturbModeDisabled;
        private readonly ICurrentUser _currentUser;
        private readonly ILogService _logger;
        private readonly ICurrentUserManager _currentUserManager;
        private readonly IUserService _userService;
        private bool _dndManualSelected;

        public const string ShowDateTimePickersPropertyName = "ShowDateTimePickers";
        private bool _showDateTimePickers;

        #endregion Fields

        #region Constructors

        public DNDSettingViewModel(ICurrentUser currentUser, IUserService userService, ICurrentUserManager currentUserManager, ILogService logger)
        {
            _currentUser = currentUser;
            _userService = userService;
            _currentUserManager = currentUserManager;
            _logger = logger;
            init();
        }

        #endregion Constructors

        #region Additional Functionality

        /// <summary>
        /// Runs from the constructor after the services are stored, because it reads _currentUser.
        /// A stored end date shows the pickers and copies the date. With no end date the pickers
        /// are hidden, which sets DNDManualSelected to true, and DNDEndDate stays null.
        /// </summary>
        private void init()
        {
            DoNotDisturbMode = _currentUser.Preferences.DND;
            if (_currentUser.Preferences.DNDEndDate.HasValue)
            {
                ShowDateTimePickers = true;
                DNDEndDate = _currentUser.Preferences.DNDEndDate;
            }
            else
            {
                ShowDateTimePickers = false;
            }
        }

        #endregion Additional Functionality

        #region Properties

        public bool DoNotDisturbMode
        {
            get { return _doNotDisturbMode; }
            set
            {
                _doNotDisturbMode = value;
                // Keeps the disabled flag the inverse of the mode, so setting DoNotDisturbMode to
                // true also raises a change for DoNotDisturbModeDisabled with false.
                DoNotDisturbModeDisabled = !_doNotDisturbMode;
                RaisePropertyChanged("DoNotDisturbMode");
            }
        }
        public bool DoNotDisturbModeDisabled
        {
            get { return _doNotDisturbModeDisabled; }
            set
            {
                _doNotDisturbModeDisabled = value;
                RaisePropertyChanged("DoNotDisturbModeDisabled");
            }
        }


        public string TimeZone
        {
            get
            {
                return _currentUser.CurrentTimeZone;
            }
        }
        public DateTime? InitialDNDEndDate { get; set; }
        /// <summary>
        /// These are plain auto-properties, so changing DNDEndDate raises no PropertyChanged and
        /// bound views won't refresh on their own.
        /// </summary>
        public DateTime? DNDEndDate { get; set; }

        public bool DNDManualSelected
        {
            get { return _dndManualSelected; }
            set
            {
                _dndManualSelected = value;
                RaisePropertyChanged("DNDManualSelected");
            }
        }

        public bool ShowDateTimePickers
        {
            get { return _showDateTimePickers; }
            set
            {
                _showDateTimePickers = value;
                // Showing the pickers clears DNDManualSelected and hiding them sets it. The nested
                // setter raises its own change before this one.
                DNDManualSelected = !_showDateTimePickers;
                RaisePropertyChanged(ShowDateTimePickersPropertyName);
            }
        }

        #endregion Properties

        #region Events

        #endregion Events

        #region Public Methods

        public void UpdateDNDPreferencesValues(bool DNDValue, DateTime? newDateTime)
        {
            _currentUser.Preferences.DND = DNDValue;
            _currentUser.Preferences.DNDEndDate = newDateTime;
            // The service call runs on a thread-pool task that is not awaited, so this method
            // returns before the update is sent. The task reads DND and DNDEndDate from the shared
            // preferences when it runs, not from the parameters.
            Task.Factory.StartNew(() =>
            {
                _userService.UpdateDNDPreference(_currentUser.Preferences.DND, _currentUser.Preferences.DNDEndDate);
            });
        }

        public override void Dispose()
        {
            
        }
        #endregion Public Methods

        #region Private Methods



        #endregion
    }
}
