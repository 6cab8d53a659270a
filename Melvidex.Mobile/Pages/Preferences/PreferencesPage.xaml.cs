/*
 * Code-behind for a preferences screen. The constructor wires up the view model and services,
 * sizes two list views to fit their rows, hooks a tap on the info icon, and then starts the view
 * model. Switch and picker handlers first write the change into the current user's preferences and
 * refresh the view model's DND text. They then send the update to the user service on a background
 * task that is not awaited. Navigation handlers share the `_buttonPressed` and
 * `_profileButtonPressed` flags, so taps are dropped while a push or confirmation dialog is still
 * in progress.
 */
using System;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.Preferences
{
    public partial class PreferencesPage : MelvidexContentPage
    {
        private readonly ICurrentUser _currentUser;
        private readonly INavigationService _navigationService;
        private readonly IUserService _userService;
        private readonly ILogService _logger;
        private readonly IDialogService _dialogService;
        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;
        public PreferenceViewModel ViewModel => BindingContext as PreferenceViewModel;
        private bool _itemTapped;
        /// <summary>
        /// Set while a profile page push is running, whether it came from the profile button or the
        /// ViewContactMethod list row, so the two routes share one guard.
        /// </summary>
        private bool _profileButtonPressed; 
        /// <summary>
        /// Guards list-row navigation, logout, logout-and-deregister and PIN reset, so a second tap
        /// before the first finishes returns early.
        /// </summary>
        private bool _buttonPressed;        
        
        public PreferencesPage(
            PreferenceViewModel viewModel,
            ICurrentUser currentUser,
            IUserService userService,
            INavigationService navigationService,
            ILogService logger,
            IDialogService dialogService)
        {
            BindingContext = viewModel;
            _navigationService = navigationService;
            _currentUser = currentUser;
            _userService = userService;
            _logger = logger;
            _dialogService = dialogService;
            // On Android the title gets two leading spaces; on other platforms it is just
            // "Preferences".
            Title = (Device.OS == TargetPlatform.Android ? "  " : "") + "Preferences";
            _logger.Track("Opened Preferences Page.");

            // The named XAML elements used below (_systemMenuListView, _messagePreferences,
            // infoIcon) are only assigned here, so this must run before they are touched.
            InitializeComponent();
            // Height is row height times item count, e.g. 4 system menu items at 55 give a
            // HeightRequest of 220, so every row fits without the list scrolling.
            ResizeListView(_systemMenuListView, 55, ViewModel.SystemMenus.Count);
            _systemMenuListView.Effects.Add(Effect.Resolve("Melvidex.NotScrollableListViewEffect"));
            ResizeListView(_messagePreferences, 55, ViewModel.MessagePreferences.Count);
            _messagePreferences.Effects.Add(Effect.Resolve("Melvidex.NotScrollableListViewEffect"));
            // Users holding the PatientMessaging license get 46 units of bottom padding; everyone
            // else gets none.
            if (_currentUser.HasLicense(LicenseType.PatientMessaging))
                Padding = new Thickness(0, 0, 0, 46);
            else
            {
                Padding = new Thickness(0, 0, 0, 0);
            }
            AddLoadingView();
            var _dndInfoIconTapRecogniser = new TapGestureRecognizer();
            _dndInfoIconTapRecogniser.Tapped += IconTap_Tapped;
            infoIcon.GestureRecognizers.Add(_dndInfoIconTapRecogniser);
            // Init runs last, after the view is built and its handlers attached.
            ViewModel.Init();
        }


        public void OnDNDTapped(Object sender, EventArgs e)
        {
            _navigationService.PushDNDPage();
        }

        void IconTap_Tapped(object sender, EventArgs e)
        {
            _dialogService.ShowMessage("Do Not Disturb", "While DND mode is on you will not receive notifications for any MELVIDEX calls or messages.");
        }


        private void ResizeListView(ListView listview, int rowHeight, int itemsCount)
        {
            listview.HeightRequest = rowHeight * itemsCount;
        }

        
        void HandleReceiveDirectMessageNotificationToggled(object sender, ToggledEventArgs e)
        {
            // Returns early when the switch reports the value already stored, so no redundant
            // update is sent.
            if (_currentUser.Preferences.ReceiveDirectMessageAlerts == e.Value)
            {
                return;
            }

            _currentUser.Preferences.ReceiveDirectMessageAlerts = e.Value;
            
            // The stored preference is changed first, so the UI reflects it at once; the service
            // call runs on a thread-pool task that is not awaited.
            Task.Factory.StartNew(() => _userService.UpdateDirectMessageNotificationPreference(e.Value));
        }
        
        void HandleDoNotDisturbModeToggled(object sender, ToggledEventArgs e)
        {
            if (_currentUser.Preferences.DND == e.Value)
            {
                return;
            }
            
            _currentUser.Preferences.DND = e.Value;
            // Turning DND on or off clears the end date, so DND starts open-ended until
            // EditDateClicked seeds one.
            _currentUser.Preferences.DNDEndDate = null;
            ViewModel.UpdateDNDDateTimeString();
            
            Task.Factory.StartNew(() => _userService.UpdateDNDPreference(e.Value, _currentUser.Preferences.DNDEndDate));
        }
        
        void EditDateClicked(object sender, EventArgs e)
        {            
            // With no end date yet, it is seeded from DNDMinDate and the text refreshed; an
            // existing end date is kept and simply re-sent.
            if(!_currentUser.Preferences.DNDEndDate.HasValue)
            {
                _currentUser.Preferences.DNDEndDate = _currentUser.Preferences.DNDMinDate;
                ViewModel.UpdateDNDDateTimeString();
            }
            
            Task.Factory.StartNew(() => _userService.UpdateDNDPreference(_currentUser.Preferences.DND, _currentUser.Preferences.DNDEndDate));
        }
        
        void _datePicker_DateSelected(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {       
            // Only the calendar date is compared, and picking the current day does nothing.
            // Otherwise the old time of day is kept: an end of day 10 at 18:30 becomes day 12 at
            // 18:30 when day 12 is picked.
            if (e.NewDate != _currentUser.Preferences.DNDEndDate.Value.Date)
            {
                var newDateTime = e.NewDate.Add(_currentUser.Preferences.DNDEndDate.Value.TimeOfDay);
                UpdateDNDEndTime(newDateTime);
            }
        }

        void _timePicker_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
        
        /// <summary>
        /// Stores a full date and time, refreshes the DND text, and then sends the current DND
        /// state together with the new end.
        /// </summary>
        public void UpdateDNDEndTime(DateTime newDateTime)
        {
            _currentUser.Preferences.DNDEndDate = newDateTime;
            ViewModel.UpdateDNDDateTimeString();
            
            Task.Factory.StartNew(() => _userService.UpdateDNDPreference(_currentUser.Preferences.DND, _currentUser.Preferences.DNDEndDate));
        }
        
        void HandleItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps on anything other than a PreferenceItem are ignored.
            if(!(e.Item is ViewModels.PreferenceViewModel.PreferenceItem item))
            {
                return;
            }

            if (sender is ListView listView)
            {
                // Clearing the selection keeps the tapped row from staying highlighted.
                listView.SelectedItem = null;
            }

            // Not awaited; the flags inside keep repeated taps from starting a second navigation.
            HandleItemTappedAsync(item.DetailMode);
        }

        async Task HandleItemTappedAsync(ManagePreferenceMode mode)
        {
            if(_buttonPressed)
            {
                return;
            }
            _buttonPressed = true;
            switch (mode)
            {
                case ManagePreferenceMode.ChangeMessageDelegation:
                    await _navigationService.PushManageMessageDeliveryPreferencePage();
                    break;
                case ManagePreferenceMode.ChangeMassNotificationOrder:
                    await _navigationService.PushPreferencesChangeMassNotificationOrderPage();
                    break;
                case ManagePreferenceMode.ChangeSecondCallModality:
                    await _navigationService.PushPreferencesChangeSecondCallModalityPage();
                    break;
                case ManagePreferenceMode.ViewContactMethod:
                    // The profile guard is shared with HandleProfileClicked, so the header button
                    // and this row cannot push two profile pages at once.
                    if (_profileButtonPressed)
                        break;
                    _profileButtonPressed = true;
                    await _navigationService.PushProfilePage();
                    _profileButtonPressed = false;
                    break;              
                case ManagePreferenceMode.About:
                    await _navigationService.PushAboutPage();
                    break;
                    
            }
            // Cleared only after the awaited push completes; a mode with no case clears it
            // immediately.
            _buttonPressed = false;
        }
        
        private void HandleProfileClicked(object sender, EventArgs e)
        {
            if(_profileButtonPressed)
            {
                return;
            }

            // The flag is set synchronously before the async push starts, so a click during the
            // push returns at the guard above.
            _profileButtonPressed = true;
            HandleProfileClickedAsync();
        }
        
        private async Task HandleProfileClickedAsync()
        {
            _logger.Track("HandleProfileClicked()");
            await _navigationService.PushProfilePage();
            _profileButtonPressed = false;
        }
        
        private void HandleLogoutClicked(object sender, EventArgs e)
        {
            _logger.Track("HandleLogoutClicked()");
            if(_buttonPressed)
            {
                return;
            }
            _buttonPressed = true;
            _logger.Track("Logged Out Preferences");
            // The logout itself is left to the navigation service.
            _navigationService.LogOut();
        }

        private void HandleLogoutAndDeregisterClicked(object sender, EventArgs e)
        {
            // The loading overlay and its text are shown as soon as the button is clicked.
            ViewModel.LoadingText = "Logging out and Deregistering device";
            ViewModel.IsLoading = true;
            
            _logger.Track("HandleLogoutAndDeregisterClicked()");
            if(_buttonPressed)
            {
                return;
            }
            _buttonPressed = true;
            _logger.Track("Logged Out and Deregistered Preferences");
            _navigationService.LogOutAndDeRegister();
        }
        
        private void HandleResetPinClicked(object sender, EventArgs e)
        {
            _logger.Track("HandleResetPinClicked()");
            HandleResetPinClickedAsync();
        }
        
        private async Task HandleResetPinClickedAsync()
        {
            if (_buttonPressed)
                return;

            _buttonPressed = true;

            // The flag stays set while the confirmation is open. The callback clears it on Cancel,
            // or after acceptance once the PIN setup page is shown.
            _dialogService.ShowMessage(null, "Are you sure you want to reset your PIN?", "Yes", "Cancel", accepted =>
            {
            if(accepted)
            {
                // The stored PIN is deleted before the setup page is shown, and that navigation is
                // posted to the main thread.
                _currentUser.DeleteCurrentUserPin();
                Device.BeginInvokeOnMainThread(() =>
                {
                    _navigationService.ShowPinSetupPage();
                    _buttonPressed = false; 
                });
            }
            else
                _buttonPressed = false; 
        });
        }
    }
}
