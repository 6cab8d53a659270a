/*
 * Drives the sign-in screen: the login button is enabled only when both entries hold text, the
 * active organization can be swapped through a list built on demand, and sign-in runs through the
 * view model. Tapping the organization button hides the main layout and builds a list of saved
 * organizations plus an "Add New Organization" entry. Picking a saved one sets it as current and
 * tears the list down. Sign-in is guarded by a flag so repeated taps are ignored, and its result
 * decides which entry gets focus, whether a message is shown, or whether the page navigates away.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Org;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : MelvidexContentPage
	{
		readonly LoginViewModel ViewModel;
		readonly INavigationService _navigationService;
		readonly IDialogService _dialogService;
		readonly IOrgService _orgService;

		ListView _listView;
		bool _inListView;
		bool _buttonPressed;

		protected override AbsoluteLayout RootLayout => null; //IMPORTANT NOTE: xaml used for this, this should always be null

		public LoginPage(LoginViewModel vm, INavigationService navigationService, IDialogService dialogService, IOrgService orgService)
		{
            ViewModel = vm;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _orgService = orgService;
			InitializeComponent ();

            _orgLabel.Text = orgService.GetCurrentOrg.Name;

			BindingContext = ViewModel;

            _usernameEntry.Keyboard = Keyboard.Create(KeyboardFlags.None);
            _passwordEntry.Keyboard = Keyboard.Create(KeyboardFlags.None);

			// Sets the starting button state from the entries' current text, since no text-changed
			// event has fired yet.
			UpdateLoginButton();
		}

		void HandleTextChanged(object sender, TextChangedEventArgs e)
		{
			// A change from null to empty is not a real edit, so it is skipped; any other change
			// recomputes the button.
			if (e.OldTextValue == null && e.NewTextValue == "")
				return;

			UpdateLoginButton();
		}

        void UpdateLoginButton()
        {
            // The username needs a non-whitespace character, while the password only has to be
            // non-empty, so a password of spaces still enables the button.
            if (string.IsNullOrWhiteSpace(_usernameEntry.Text) || string.IsNullOrEmpty(_passwordEntry.Text))
            {
                _loginButton.IsEnabled = false;
                return;
            }

            _loginButton.IsEnabled = true;
        }
				
		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Clears error flags left over from an earlier attempt each time the page shows.
			ViewModel.UsernameError = ViewModel.PasswordError = false;
			_usernameEntry.Focus();

		}		

	    protected override void OnDisappearing()
	    {
            base.OnDisappearing();
			_usernameEntry.Unfocus();
			_passwordEntry.Unfocus();
	    }

		void OnOrgButtonClicked(object sender, EventArgs e)
		{
			// Stops a second list from being built while the first is already on screen.
			if (_inListView)
				return;

			_inListView = true; 			
			_mainLayout.IsVisible = false;
			_orgListViewContainer.IsVisible = true;

			_listView = new ListViewWithDivider() 
			{
				BackgroundColor = Color.White
			};
			_listView.SetValue(Grid.RowProperty, 1);

			_listView.ItemSelected += HandleItemSelected;		
			_listView.ItemTemplate = (DataTemplate)Resources["ListViewDataTemplate"];
			// The appended entry has an empty Id and no AuthenticationUrl, which is how
			// HandleItemSelected recognizes it.
			_listView.ItemsSource = _orgService.GetSavedOrgs().Concat(new Customer[] { new Customer() { Name = "Add New Organization" } });
			_orgListViewContainer.Children.Add(_listView);
		}

		void HandleItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var listItem = e.SelectedItem as Customer;
			if (listItem == null)
				return;

			if (_listView == null)
				return;

			//if we need to go to add a new company, navigate to org page
            if (listItem.AuthenticationUrl == null && listItem.Id == Guid.Empty)
			{
				// The list and _inListView stay as they are here.
				_navigationService.ShowOrgPage();
				return;
			}
            
			//flip back to the main stacklayout, set the current org
            _orgService.SetCurrentOrg(listItem);
		    _orgLabel.Text = listItem.Name;
			_mainLayout.IsVisible = true;
			_orgListViewContainer.IsVisible = false;
			// Clearing the selection raises ItemSelected again with a null item, which the null
			// check above ignores.
			_listView.SelectedItem = null;
			_orgListViewContainer.Children.Remove(_listView);
            _listView = null;
			_inListView = false;
		}

		void OnSignOnButtonClicked (object sender, EventArgs e)
		{
			// The task is not awaited; the async method manages the button, indicator and flag
			// itself.
			OnSignOnButtonClickedAsync();
		}
        
		async Task OnSignOnButtonClickedAsync ()
		{
            // The flag blocks re-entry while the login call is still pending.
            if (_buttonPressed)
                return;

            _buttonPressed = true;
            _loginButton.IsEnabled = false;
            _loadingIndicator.IsVisible = true;
            _usernameEntry.Unfocus();
            _passwordEntry.Unfocus();

			LoginViewModel.LogInResult result = await ViewModel.LogIn();

			if (result.IsError)
			{                
			    if (result.ErrorField == LoginViewModel.ErrorField.Password)
				{
					_passwordEntry.Text = "";
					_passwordEntry.Focus();
				}
			    else if (result.ErrorField == LoginViewModel.ErrorField.Username)
			    {
                    _usernameEntry.Focus();
			    }
                else if (result.ErrorField == LoginViewModel.ErrorField.NoLicenses)
                {
                    _dialogService.ShowMessage(null, "There are no licenses associated with your account. Please contact your support department.");
                }
                else if (result.ErrorField == LoginViewModel.ErrorField.ErrorContactingServer)
                {
                    _passwordEntry.Focus();
                }
                else
			    {
			        _passwordEntry.Text = "";
			        _passwordEntry.Focus();
			    }

                // After an error, the button is re-enabled according to the entries' contents,
                // since the password may have just been cleared.
                UpdateLoginButton();
			}
            else
			{
                await _navigationService.NavigateFrom(MelvidexPages.LoginPage);
			}

            // Reached after both outcomes; on success this happens only once navigation has
            // completed.
            _loadingIndicator.IsVisible = false;
            _buttonPressed = false;

		}
	}
}
