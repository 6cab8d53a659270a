/*
 * Backs the main preferences screen: the do-not-disturb label and flag, the direct message alert
 * setting, and two menus of preference entries. The constructor fills the menus with plain
 * entries. Init then awaits the user manager's preference fetch and reads the result from the
 * current user. It rebuilds the message menu with the delegation value and alert state, and
 * subscribes to DND and message preference change events that update the label and rebuild that
 * menu.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Constants;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Services;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class PreferenceViewModel : MelvidexBaseViewModel
    {
        private string _dndLabel;
        private readonly IDialogService _dialogService;
        private readonly ICurrentUser _currentUser;
        private readonly ILogService _logger;
        private readonly ICurrentUserManager _currentUserManager;
        IContainer MelvidexContainer => DependencyService.Get<IContainer>();
        /// <summary>
        /// Resolved through the dependency service container each time it is read.
        /// </summary>
        IEventSubscriber EventSubscriber => MelvidexContainer.Resolve<IEventSubscriber>();

        public string DNDLabel
        {
            get => _dndLabel;
            set
            {
                _dndLabel = value;
                RaisePropertyChanged(nameof(DNDLabel));
            }
        }

        private bool _receiveDirectMessageNotifications;

        public bool ReceiveDirectMessageNotifications
        {
            get => _receiveDirectMessageNotifications;
            set
            {
                _receiveDirectMessageNotifications = value;
                RaisePropertyChanged(nameof(ReceiveDirectMessageNotifications));
            }
        }


        private bool _doNotDisturbMode;
        public bool DoNotDisturbMode
        {
            get => _doNotDisturbMode;
            set
            {
                _doNotDisturbMode = value;
                RaisePropertyChanged(nameof(DoNotDisturbMode));
            }
        }

        public const string HideDateTimePickersPropertyName = "HideDateTimePickers";
        /// <summary>
        /// Both picker flags are derived from DNDEndDate, so bound views see a change only when
        /// UpdateDNDDateTimeString announces them.
        /// </summary>
        public bool HideDateTimePickers => !_currentUser.Preferences.DNDEndDate.HasValue;

        public const string ShowDateTimePickersPropertyName = "ShowDateTimePickers";
        public bool ShowDateTimePickers => _currentUser.Preferences.DNDEndDate.HasValue;

        /// <summary>
        /// Raises both picker flags, which are computed and have no setter of their own to announce
        /// a changed end date.
        /// </summary>
        public void UpdateDNDDateTimeString()
        {
            RaisePropertyChanged(HideDateTimePickersPropertyName);
            RaisePropertyChanged(ShowDateTimePickersPropertyName);
        }

        ObservableCollection<PreferenceItem> _preferenceItems = new ObservableCollection<PreferenceItem>();
        public ObservableCollection<PreferenceItem> MessagePreferences
        {
            get { return _preferenceItems; }
            set
            {
                _preferenceItems = value;
                RaisePropertyChanged(nameof(MessagePreferences));
            }
        }

        ObservableCollection<PreferenceItem> _systemMenus = new ObservableCollection<PreferenceItem>();
        public ObservableCollection<PreferenceItem> SystemMenus
        {
            get { return _systemMenus; }
            set
            {
                _systemMenus = value;
                RaisePropertyChanged(nameof(SystemMenus));
            }
        }

        public PreferenceViewModel(
            ICurrentUser currentUser,
            ICurrentUserManager currentUserManager,
            ILogService logger,
            IDialogService dialogService)
        {
            _currentUser = currentUser;
            _currentUserManager = currentUserManager;
            _logger = logger;
            _dialogService = dialogService;
            // The menus are built here without preference values, so the screen has entries before
            // Init finishes loading.
            InitCells();
        }

        public void InitCells()
        {
            var dirMenus = new ObservableCollection<PreferenceItem>()
            {
                new PreferenceItem(ManagePreferenceMode.ChangeMessageDelegation),
                new PreferenceItem(ManagePreferenceMode.ChangeSecondCallModality),
                new PreferenceItem(ManagePreferenceMode.ChangeMassNotificationOrder)
            };
            this.MessagePreferences = dirMenus;

            this.SystemMenus = new ObservableCollection<PreferenceItem>()
            {
                new PreferenceItem(ManagePreferenceMode.ViewContactMethod),
                new PreferenceItem(ManagePreferenceMode.About)
            };
        }

        public async Task Init()
        {
            IsLoading = true;
            LoadingText = "Loading Preferences...";

             // The fetched preferences are read from _currentUser afterwards rather than from a
             // return value.
             await _currentUserManager.GetUserPreferences();

            // Null preferences stop here after logging. This leaves the menus from the constructor
            // and registers no event handlers.
            if (_currentUser.Preferences == null)
            {
                _logger.LogFatal($"GetPreferences() return null.");
                IsLoading = false;
                LoadingText = "";
                return;
            }

            // For example, DND true shows "On". Later DNDValueChangedEvent payloads replace this
            // label text directly.
            DNDLabel = _currentUser.Preferences.DND ? "On" : "Off";
            DoNotDisturbMode = _currentUser.Preferences.DND;
            ReceiveDirectMessageNotifications = _currentUser.Preferences.ReceiveDirectMessageAlerts;

            InitMessagePreferences();
            // Subscriptions happen only after preferences have loaded. The message handler
            // rebuilds the menu from those preferences.
            EventSubscriber.SubscribesTo<DNDValueChangedEvent, string>(this, HandleDNDValueChangedEvent);
            EventSubscriber.SubscribesTo<MessagePreferencesChangedEvent, bool>(this, HandleMessagePreferencesChangeEvent);
            IsLoading = false;
            LoadingText = "";
        }

        private void HandleMessagePreferencesChangeEvent(bool obj)
        {
            InitMessagePreferences();
        }

        /// <summary>
        /// True only when messages are copied or delegated and the delegate staff member is
        /// disabled. For example, option Delegate with IsDelegateStaffDisabled true gives true,
        /// while any other receiving option gives false.
        /// </summary>
        public bool IsAlertToBeShown
        {
            get
            {
                return (_currentUser.Preferences.MessagePreference.ReceivingOption == MessagePreference.ReceivingOptions.Copy
                    || _currentUser.Preferences.MessagePreference.ReceivingOption == MessagePreference.ReceivingOptions.Delegate)
                    && _currentUser.Preferences.IsDelegateStaffDisabled;
            }
        }

        /// <summary>
        /// Replaces the whole collection rather than editing the first entry. The setter then
        /// raises MessagePreferences, and bound views reload with the new value and alert state.
        /// </summary>
        public void InitMessagePreferences()
        {
            var dirMenus = new ObservableCollection<PreferenceItem>()
            {
                new PreferenceItem(ManagePreferenceMode.ChangeMessageDelegation) { Value = _currentUser.Preferences.MessagePreference.ToString(), IsAlertToBeShown = IsAlertToBeShown,
                    ShowMessagePreferenceAlert= new Command(() =>
                    {
                        // Tapping the alert shows a fixed header and message from
                        // ApplicationConstants. The entry's Value is the message preference's
                        // string form.
                        _dialogService.ShowMessage(ApplicationConstants.SendMyMessageToAlertHeader, ApplicationConstants.SendMyMessageToAlertMessage);
                    })
                },

                new PreferenceItem(ManagePreferenceMode.ChangeSecondCallModality),
                new PreferenceItem(ManagePreferenceMode.ChangeMassNotificationOrder)

            };
            this.MessagePreferences = dirMenus;
        }

        private void HandleDNDValueChangedEvent(string dndValue)
        {
            DNDLabel = dndValue;
        }

        private string ContactMethodDisplayText
        {
            get
            {
                int number = _currentUser.Preferences.ContactMethods.Count(c => c.HasValue);
                int nonBlankOutOf = _currentUser.Preferences.ContactMethods.Count();

                return $"{number} of {nonBlankOutOf}";
            }
        }

        public override void Dispose()
        {

        }

        /// <summary>
        /// Row model for a preference menu entry. In InitMessagePreferences, only the delegation
        /// entry sets Value, the alert flag and the alert command.
        /// </summary>
        public class PreferenceItem
        {
            public PreferenceItem(ManagePreferenceMode mode)
            {
                this.DetailMode = mode;
            }

            public ManagePreferenceMode DetailMode { get; set; }

            public string Title
            {
                // Looked up from DetailMode on every read, so changing DetailMode changes the
                // title, though without a change notification.
                get { return DetailMode.GetTitle(); }
            }

            public bool IsAlertToBeShown { get; set; } = false;
            public Xamarin.Forms.Command ShowMessagePreferenceAlert { get; set; }
            public string Value { get; set; }
        }
    }
}
