/*
 * Shows the signed-in user's contact details and saves edits to them. The constructor starts
 * GetData, which fills the bindable properties from the wizard service and current-user
 * preferences. The view is expected to call ValidateInputs before SaveData; SaveData copies the
 * four contact fields back only after a successful save. Every failure is reported through the
 * dialog service rather than thrown.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Wizard;
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Melvidex.Mobile.ViewModels
{
    public class ProfileViewModel : MelvidexBaseViewModel
    {
        private readonly ICurrentUser _currentUser;
        private readonly IUrlService _urlService;
        private readonly IWizardService _wizardService;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Accepts ten digits in groups of 3, 3 and 4, with optional parentheses and one optional
        /// "-", "." or space between groups: "(555) 123-4567" and "555.123.4567" match, "5551234"
        /// does not.
        /// </summary>
        private const string phoneRegex = @"^\(?([0-9]{3})\)?[-. ]?([0-9]{3})[-. ]?([0-9]{4})$";
        private const string emailRegex = @"^[a-zA-Z0-9.!#$%&'*+\/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)*$";

        private bool _isEditMode, _isEditModeDisabled;
        private string _melvidex, _cellPhone, _officePhone, _email, _pager, _tags, _teams, _roles;
        public bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                // Setting edit mode also sets IsEditModeDisabled to the inverse, so bindings can
                // use either flag without a converter.
                _isEditMode = value;
                IsEditModeDisabled = !_isEditMode;
                RaisePropertyChanged("IsEditMode");
            }
        }

        public bool IsEditModeDisabled
        {
            get { return _isEditModeDisabled; }
            set
            {
                _isEditModeDisabled = value;
                RaisePropertyChanged("IsEditModeDisabled");
            }
        }

        public ProfileViewModel(
            ICurrentUser currentUser,
            IUrlService urlService,
            IWizardService wizardService,
            IDialogService dialogService
            )
        {
            _urlService = urlService;
            _currentUser = currentUser;
            _wizardService = wizardService;
            _dialogService = dialogService;

            GetData();
        }

        public async Task GetData()
        {
            // IsLoading is cleared in the finally block, so the busy indicator ends on success, on
            // a null result and on an exception.
            IsLoading = true;

            try
            {
                var wizardInfo = await _wizardService.GetUsersWizardInfo();
                // Set before the null check, so the device status shows even when contact info
                // fails to load.
                Melvidex = _currentUser.Preferences.CanGetMelvidexNotifications ? "Device Registered" : "No Device Registered";

                if (wizardInfo == null)
                {
                    _dialogService.ShowError("Error", "Failed to load Contact Info. Please contact support.", "Ok", () => { });
                    return;
                }

                CellPhone = wizardInfo.Phone;
                OfficePhone = wizardInfo.OfficePhone;
                Email = wizardInfo.Email;
                Pager = wizardInfo.Pager;
                // Names are joined with a comma and a space, so tags "A" and "B" give "A, B"; a
                // null list gives an empty string.
                Tags = wizardInfo.Tags == null ? "" : string.Join(", ", wizardInfo.Tags.Select(a => a.Name));
                Teams = wizardInfo.Teams == null ? "" : string.Join(", ", wizardInfo.Teams.Select(a => a.Name));
                Roles = wizardInfo.Roles == null ? "" : string.Join(", ", wizardInfo.Roles.Select(a => a.Name));
            }
            catch (Exception)
            {
                _dialogService.ShowError("Error", "Failed to load Contact Info. Please contact support.", "Ok", () => { });
            }
            finally
            {
                IsLoading = false;
            }
        }

        public bool ValidateInputs(WizardData wizardData)
        {
            var errortext = string.Empty;

            // Empty or null fields are skipped, so the user may leave any of them blank; Pager is
            // not checked here.
            if (!string.IsNullOrEmpty(wizardData.Phone) && !Regex.IsMatch(wizardData.Phone, phoneRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
            {
                errortext += "Invalid Cell Phone Number";
            }

            if (!string.IsNullOrEmpty(wizardData.OfficePhone) && !Regex.IsMatch(wizardData.OfficePhone, phoneRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
            {
                // A separator is added only if a message is already present, so an invalid cell
                // phone and an invalid email give "Invalid Cell Phone Number, Invalid Email
                // Address".
                if (!String.IsNullOrEmpty(errortext))
                {
                    errortext += ", ";
                }
                errortext += "Invalid Office Phone Number";
            }

            if (!string.IsNullOrEmpty(wizardData.Email) && !Regex.IsMatch(wizardData.Email, emailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
            {
                if (!String.IsNullOrEmpty(errortext))
                {
                    errortext += ", ";
                }
                errortext += "Invalid Email Address";
            }
            // All messages are shown in one dialog, and the method returns false whenever any
            // message was added.
            if (!string.IsNullOrEmpty(errortext))
            {
                _dialogService.ShowError("MELVIDEX", errortext, "Ok", () => { });
            }
            if (errortext == string.Empty)
                return true;
            else
                return false;
        }

        public async Task SaveData(WizardData wizardData)
        {
            var result = await _wizardService.Save(wizardData);
            // Only 202 Accepted counts as success; a null response or any other status, including
            // 200 OK, shows the failure dialog and leaves the displayed values unchanged.
            if (result != null && result.StatusCode == HttpStatusCode.Accepted)
            {
                // Only the four editable fields are refreshed; tags, teams and roles keep the
                // values from the last GetData.
                CellPhone = wizardData.Phone;
                OfficePhone = wizardData.OfficePhone;
                Email = wizardData.Email;
                Pager = wizardData.Pager;
                _dialogService.ShowMessage("MELVIDEX", "Contact Info Updated.");
            }
            else
            {
                _dialogService.ShowError("Error", "Failed to save Contact Info. Please contact support.", "Ok", () => { });
            }
        }

        public string Melvidex
        {
            get { return _melvidex; }
            set
            {
                _melvidex = value;
                RaisePropertyChanged("Melvidex");
            }
        }

        public string CellPhone
        {
            get { return _cellPhone; }
            set
            {
                _cellPhone = value;
                RaisePropertyChanged("CellPhone");
            }
        }

        public string OfficePhone
        {
            get { return _officePhone; }
            set
            {
                _officePhone = value;
                RaisePropertyChanged("OfficePhone");
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaisePropertyChanged("Email");
            }
        }

        public string Pager
        {
            get { return _pager; }
            set
            {
                _pager = value;
                RaisePropertyChanged("Pager");
            }
        }
        public string Tags
        {
            get { return _tags; }
            set
            {
                _tags = value;
                RaisePropertyChanged("Tags");
            }
        }

        public string Teams
        {
            get { return _teams; }
            set
            {
                _teams = value;
                RaisePropertyChanged("Teams");
            }
        }

        public string Roles
        {
            get { return _roles; }
            set
            {
                _roles = value;
                RaisePropertyChanged("Roles");
            }
        }

        public override void Dispose()
        {
        }
    }
}
