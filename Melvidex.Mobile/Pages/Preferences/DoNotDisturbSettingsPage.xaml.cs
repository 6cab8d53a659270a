/*
 * Lets the user turn Do Not Disturb on or off and, when the date and time pickers are shown,
 * choose when it ends. Picker changes and mode taps write into the DNDSettingViewModel, then
 * compare it with the current user's saved preferences, so the save button is enabled only while
 * they differ. Saving checks the chosen end time against a clock estimated from the
 * server-supplied minimum date, passes the values to the view model, publishes a
 * DNDValueChangedEvent and pops the page. Closing through the overridden back button asks for
 * confirmation while unsaved differences remain.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Events;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.Preferences
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoNotDisturbSettingsPage : MelvidexContentPage, IOverrideBackBarButton
    {
        #region Private Fields
        private readonly ICurrentUser _currentUser;
        private readonly INavigationService _navigationService;
        private readonly IUserService _userService;
        private readonly ILogService _logger;
        private readonly IDialogService _dialogService;
        #endregion Private Fields
        /// <summary>
        /// Looked up through DependencyService on every access rather than stored in a field.
        /// </summary>
        private IContainer MelvidexContainer
        {
            get
            {
                return DependencyService.Get<IContainer>();
            }
        }

        /// <summary>
        /// Resolved from the container each time it is read, so a publisher is fetched only when a
        /// save publishes an event.
        /// </summary>
        private IEventPublisher EventPublisher
        {
            get { return MelvidexContainer.Resolve<IEventPublisher>(); }
        }

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

        /// <summary>
        /// Null when the binding context is not a DNDSettingViewModel, and the handlers below
        /// assume it is one.
        /// </summary>
        public DNDSettingViewModel ViewModel => BindingContext as DNDSettingViewModel;

        public DoNotDisturbSettingsPage(DNDSettingViewModel viewModel, ICurrentUser currentUser, IUserService userService, INavigationService navigationService, ILogService logger, IDialogService dialogService, PreferenceViewModel preferenceViewModel)
        {
            BindingContext = viewModel;
            _navigationService = navigationService;
            _currentUser = currentUser;
            _userService = userService;
            _logger = logger;
            _dialogService = dialogService;
            // InitializeComponent must run before Init, because Init wires handlers onto the
            // pickers and save button created from the XAML.
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            // On Android the title gets two leading spaces, while other platforms use it
            // unchanged.
            Title = (Device.OS == TargetPlatform.Android ? "  " : "") + "Do Not Disturb Settings";
            _logger.Track("Opened DND Settings Page.");
            _datePicker.DateSelected += DatePickerDateSelected;
            _datePicker.PropertyChanged += DatePickerPropertyChanged;
            _timePicker.PropertyChanged += TimePickerPropertyChanged;

            _saveButton.BackgroundColorDisabled = ColorResources.GreyBackgroundColor;
            _saveButton.FontColorDisabled = ColorResources.White;
            // The pickers are filled from the saved value only when DND is saved as on with an end
            // date. In that case the ternary always yields false, which selects the automatic
            // path.
            if (_currentUser.Preferences.DND)
                if (_currentUser.Preferences.DNDEndDate.HasValue)
                    SetDNDDateTimeValues(_currentUser.Preferences.DNDEndDate.HasValue ? false : true);
        }

        private void DatePickerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to MinimumDate changes, which SetDNDDateTimeValues makes after setting
            // Date and Time, so the end date is rebuilt from both pickers.
            if(e.PropertyName.Equals(DatePicker.MinimumDateProperty.PropertyName))
            {
                ViewModel.DNDEndDate = _datePicker.Date.Add(_timePicker.Time);
                SetSaveButtonEnableDisable();
            }
        }

        private void DatePickerDateSelected(object sender, DateChangedEventArgs e)
        {
            ViewModel.DNDEndDate = _datePicker.Date.Add(_timePicker.Time);
            SetSaveButtonEnableDisable();
        }

        private void SetSaveButtonEnableDisable()
        {
            if (CheckIfValuesNotSaved())
                _saveButton.IsEnabled = true;
            else
                _saveButton.IsEnabled = false;
        }
        /// <summary>
        /// True when the mode or end date in the view model differs from the saved preferences, and
        /// two null end dates compare as equal.
        /// </summary>
        private bool CheckIfValuesNotSaved()
        {
            var valueNotSaved = false;
            if (_currentUser.Preferences.DND != ViewModel.DoNotDisturbMode || _currentUser.Preferences.DNDEndDate != ViewModel.DNDEndDate)
                valueNotSaved = true;
            return valueNotSaved;
        }

        private bool IsDNDDateAndTimeValid()
        {
            // Estimates the current time on the DNDMinDate clock as DNDMinDate plus the local time
            // elapsed since the API call. For example, DNDMinDate 10:00 and a call five minutes
            // ago give 10:05, so the end must be 10:06 or later. DNDMinDate must have a value.
            var timeAtTimeOfAPIHit = _currentUser.Preferences.DNDMinDate.Value.Add(DateTime.Now.Subtract(_currentUser.Preferences.TimeAtTimeOfAPIHit));
            DateTime dndEndDateAndTime = _datePicker.Date.Add(_timePicker.Time);
            if (dndEndDateAndTime < timeAtTimeOfAPIHit.AddMinutes(1))
            {
                _dialogService.ShowMessage("Do Not Disturb Time Error", "DND date cannot be in the past. Please select a future date.");
                return false;
            }
            return true;
        }

        private void TimePickerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
            {
                ViewModel.DNDEndDate = _datePicker.Date.Add(_timePicker.Time);
                SetSaveButtonEnableDisable();
            }
        }

        /// <summary>
        /// Automatic mode shows the pickers and fills them from the saved end date or a default.
        /// </summary>
        public void OnDNDAutomaticTapped(object sender, System.EventArgs e)
        {
            ViewModel.ShowDateTimePickers = true;
            SetDNDDateTimeValues(false);
            SetSaveButtonEnableDisable();
        }
        /// <summary>
        /// Manual mode hides the pickers and clears the end date, so DND is left without an end
        /// time.
        /// </summary>
        public void OnDNDManualTapped(object sender, System.EventArgs e)
        {
            ViewModel.ShowDateTimePickers = false;
            SetDNDDateTimeValues(true);
            SetSaveButtonEnableDisable();
        }

        private void SetDNDDateTimeValues(bool isManual)
        {

            if (isManual)
                ViewModel.DNDEndDate = null;
            else
            {
                // Without a saved end date, the default is one hour past DNDMinDate, so 14:30
                // gives 15:30.
                if (!_currentUser.Preferences.DNDEndDate.HasValue)
                    ViewModel.InitialDNDEndDate = _currentUser.Preferences.DNDMinDate.Value.AddHours(1);
                else
                    ViewModel.InitialDNDEndDate = _currentUser.Preferences.DNDEndDate;
                _datePicker.Date = ViewModel.InitialDNDEndDate.Value;
                _timePicker.Time = ViewModel.InitialDNDEndDate.Value.TimeOfDay;
                // Set last so that its change handler rebuilds DNDEndDate from the date and time
                // already placed in the pickers.
                _datePicker.MinimumDate = _currentUser.Preferences.DNDMinDate.Value;
            }
        }
        private void SaveButtonClicked(object sender, System.EventArgs e)
        {
            if (ValidateDNDValues())
            {
                // Reads the pickers again so the saved end date matches what is shown on screen.
                if (ViewModel.ShowDateTimePickers)
                    ViewModel.DNDEndDate = _datePicker.Date.Add(_timePicker.Time);
                ViewModel.UpdateDNDPreferencesValues(ViewModel.DoNotDisturbMode, ViewModel.DNDEndDate);
                DNDValueChanged();
                _navigationService.PopPageAsync(true);
            }
        }

        private void DNDValueChanged()
        {
            // Sends "On" or "Off" based on the user's preferences as read after
            // UpdateDNDPreferencesValues has run.
            EventPublisher.Publish<DNDValueChangedEvent, string>(_currentUser.Preferences.DND ? "On" : "Off");
        }

        private bool ValidateDNDValues()
        {
            bool isValid = true;
            // Only an enabled DND with visible pickers needs the end-time check, and every other
            // combination passes.
            if (ViewModel.DoNotDisturbMode && ViewModel.ShowDateTimePickers)
                isValid = IsDNDDateAndTimeValid();
            return isValid;
        }

        private void OnDNDEnableTapped(object sender, System.EventArgs e)
        {
            // Enabling here hides the pickers and leaves DNDEndDate as it was.
            ViewModel.DoNotDisturbMode = true;
            ViewModel.ShowDateTimePickers = false;
            SetSaveButtonEnableDisable();
        }

        private void OnDNDDisableTapped(object sender, System.EventArgs e)
        {
            ViewModel.DoNotDisturbMode = false;
            ViewModel.ShowDateTimePickers = false;
            SetSaveButtonEnableDisable();
        }

        /// <summary>
        /// Called in place of the default back action. The dialog is awaited on the main thread,
        /// and the page stays open if the user answers No.
        /// </summary>
        public void OnCloseButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (CheckIfValuesNotSaved())
                {
                    var exitWithoutSaving = await DisplayAlert("Do Not Disturb Setting", "You have unsaved changes. Are you sure you want to exit this page?",
                        "Yes", "No");
                    if (exitWithoutSaving)
                        _navigationService.PopPageAsync(true);
                }
                else
                    _navigationService.PopPageAsync(true);
            });
        }
    }
}
