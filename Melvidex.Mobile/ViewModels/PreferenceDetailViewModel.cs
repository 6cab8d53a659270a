/*
 * Holds the viewer's contact methods for a preferences detail screen and tracks whether that
 * screen is in edit mode. Init copies the methods from the current user's preferences in sort
 * order. The edit and done commands flip EditMode, and UpdateContactMethods sends the list as it
 * stands to the user service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.User;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class PreferenceDetailViewModel : MelvidexBaseViewModel
    {

        private readonly ICommand _editModeClickedCommand;
        public ICommand EditModeClickedCommand => _editModeClickedCommand;

        private readonly ICommand _doneEditingClickedCommand;
        public ICommand DoneEditingClickedCommand => _doneEditingClickedCommand;

        public const string EditModePropertyName = nameof(EditMode);
        private bool _editMode;

        private readonly ICurrentUser _currentUser;
        private readonly IUserService _userService;

        public PreferenceDetailViewModel(
            ICurrentUser currentUser,
            IUserService userService)
        {
            _currentUser = currentUser;
            _userService = userService;

            this._editModeClickedCommand = new Command(OnEditModeClicked);
            this._doneEditingClickedCommand = new Command(OnDoneEditingClicked);
        }

        public void Init()
        {
            var data = _currentUser.Preferences;
            // OrderBy followed by ToList makes a new list, so reordering ContactMethods does not
            // change the order held in the preferences object.
            ContactMethods = data.ContactMethods.OrderBy(o => o.SortOrder).ToList();
        }

        public override void Dispose()
        {
        }

        public List<ContactMethod> ContactMethods { get; set; }

        public void UpdateContactMethods()
        {
            // Sends whatever ContactMethods holds at call time. Init must have run first, or the
            // list is still null.
            _userService.UpdateContactInfoPreferences(ContactMethods);
        }

        public bool ShowEditButton => !_editMode;
        public bool ShowDoneButton => _editMode;

        public bool EditMode
        {
            get => _editMode;
            set
            {
                // Raising all three names keeps both button visibility flags in step, since they
                // are computed from _editMode and have no setters.
                _editMode = value;
                RaisePropertyChanged(EditModePropertyName);
                RaisePropertyChanged(nameof(ShowDoneButton));
                RaisePropertyChanged(nameof(ShowEditButton));
            }
        }

        private void OnEditModeClicked()
        {
            EditMode = true;
        }

        private void OnDoneEditingClicked()
        {
            EditMode = false;
        }
    }
}
