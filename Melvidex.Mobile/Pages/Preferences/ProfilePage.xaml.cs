/*
 * Shows the user's contact info and switches it between read-only and edit modes through the view
 * model's IsEditMode flag. Edit copies the view model's values into the entry fields. Save builds
 * a WizardData from those fields and hands it to the view model to validate and save. Cancel only
 * leaves edit mode.
 */
using System;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Wizard;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.Preferences
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : MelvidexContentPage
    {
        private readonly INavigationService _navigationService;
        private readonly ICurrentUser _currentUser;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;
        public ProfileViewModel ViewModel => BindingContext as ProfileViewModel;

        public ProfilePage(ProfileViewModel vm, INavigationService navigationService, ICurrentUser currentUser)
        {
            Title = "Contact Info";
            // Edit mode is cleared before binding, so the page always opens read-only.
            vm.IsEditMode = false;
            BindingContext = vm;
            _navigationService = navigationService;
            _currentUser = currentUser;

            InitializeComponent();
        }

        public void HandleCancelClicked(object sender, EventArgs e)
        {
            ViewModel.IsEditMode = false;
            BindingContext = ViewModel;
        }

        public void HandleEditClicked(object sender, EventArgs e)
        {
            ViewModel.IsEditMode = true;

            // Refilling the entries here discards any text left over from an earlier cancelled
            // edit.
            cellPhoneEntry.Text = ViewModel.CellPhone;
            officePhoneEntry.Text = ViewModel.OfficePhone;
            emailEntry.Text = ViewModel.Email;
            pagerEntry.Text = ViewModel.Pager;
        }

        public void HandleSaveClicked(object sender, EventArgs e)
        {
            var wizardData = CreateProfile();
            // If validation fails, the page stays in edit mode and keeps the typed text.
            if (ViewModel.ValidateInputs(wizardData))
            {
                ViewModel.SaveData(wizardData);
                ViewModel.IsEditMode = false;
            }
        }

        private WizardData CreateProfile()
        {
            // The cell phone entry fills the Phone field.
            return new WizardData
            {
                Phone = cellPhoneEntry.Text,
                OfficePhone = officePhoneEntry.Text,
                Email = emailEntry.Text,
                Pager = pagerEntry.Text
            };
        }
    }
}
