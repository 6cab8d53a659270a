/*
 * Shows a view model's contact methods in a divider list and rebuilds that list whenever the view
 * model's EditMode changes, so the matching view or edit template from the page resources is used.
 * When an entry loses focus, its text is checked and reformatted, and a changed value is written
 * back to its contact method before the view model's UpdateContactMethods runs. Email entries are
 * given focus shortly after their binding context is set, except on Android.
 */
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.CustomRenderers;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.Preferences
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreferenceDetailPage : MelvidexContentPage
    {
        private ListViewWithDivider _listView;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

        private PreferenceDetailViewModel ViewModel => BindingContext as PreferenceDetailViewModel;

        public PreferenceDetailPage(PreferenceDetailViewModel vm)
        {
            BindingContext = vm;
            // The ViewModel property casts BindingContext, so BindingContext must be assigned
            // before this call or ViewModel would be null.
            ViewModel.Init();

            Title = ManagePreferenceModeConverter.GetTitle(ManagePreferenceMode.ViewContactMethod);

            InitializeComponent();

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // This runs after InitializeComponent because it uses _stackLayout and the templates
            // in Resources, which only exist once the XAML has loaded.
            UpdateListView();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PreferenceDetailViewModel.EditMode))
            {
                UpdateListView();
            }
        }

        private void UpdateListView()
        {
            // The old list is taken out first so the stack layout holds only one list at a time.
            if (this._listView != null)
            {
                _stackLayout.Children.Remove(_listView);
                _listView = null;
            }

            this._listView = new ListViewWithDivider
            {
                ItemsSource = ViewModel.ContactMethods,
                BackgroundColor = ColorResources.White,
                VerticalOptions = LayoutOptions.Fill,
                RowHeight = 55,
                ItemTemplate = ViewModel.EditMode ? (DataTemplate)Resources["EditListViewTemplate"] : (DataTemplate)Resources["ViewListViewTemplate"],
                AndroidNonClickable = true
            };
            // Clearing the selection right away keeps tapped rows from staying selected.
            this._listView.ItemSelected += (sender, e) =>
            {
                _listView.SelectedItem = null;
            };

            _stackLayout.Children.Add(_listView);
        }


        private void BindingContextChangedFocus(object sender, EventArgs e)
        {
            var entry = (BaseEntry)sender;
            if (entry.BindingContext is Models.User.ContactMethod contactMethod
                    && contactMethod.Type == Models.User.ContactMethod.ContactMethodType.Email
                    && Device.OS != TargetPlatform.Android)
            {
                // The 50 ms wait runs off the UI thread, and focus is then set on the main thread.
                Task.Run(() =>
                {
                    Task.Delay(50).Wait();
                    Device.BeginInvokeOnMainThread(new Action(() =>
                    {
                        // A null Parent means the entry is no longer in the tree, for example
                        // because the list was rebuilt during the wait, so it is not focused.
                        if (entry.Parent != null)
                        {
                            entry.Focus();
                        }
                    }));
                });
            }
        }

        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = (BaseEntry)sender;
            var cm = (Models.User.ContactMethod)entry.BindingContext;

            // Validation fails only for null text, and in that case the entry is reset to the
            // stored value.
            var validated = ValidateText(cm.Type, entry.Text, out string newText);
            if (validated)
            {
                // UpdateContactMethods runs only when the formatted text actually differs from the
                // stored value.
                if (cm.Value != newText)
                {
                    cm.Value = newText;
                    this.ViewModel.UpdateContactMethods();
                }
            }
            else
            {
                entry.Text = cm.Value;
            }
        }


        public static bool ValidateText(Models.User.ContactMethod.ContactMethodType type, string text, out string newText)
        {
            if (text == null)
            {
                newText = null;
                return false;
            }

            // validate phone number and format it
            if (type == Models.User.ContactMethod.ContactMethodType.Email)
            {
                newText = text.Trim();
                return true;
            }
            else
            {
                // For example, "555.123.4567" gives the 10 digits "5551234567", which becomes
                // "(555) 123-4567". "15551234567" becomes "1 (555) 123-4567".
                var onlyNumbers = new string(text.ToCharArray().Where(char.IsDigit).ToArray());
                if(long.TryParse(onlyNumbers, out long number))
                {
                    if (onlyNumbers.Length == 7)
                    {
                        newText = $"{number:###-####}";
                    }
                    else if (onlyNumbers.Length == 10)
                    {
                        newText = $"{number:(###) ###-####}";
                    }
                    else if (onlyNumbers.Length == 11 && onlyNumbers[0] == '1')
                    {
                        newText = $"{number:# (###) ###-####}";
                    }
                    else
                    {
                        // Other digit counts keep the trimmed input as typed. So does no digits at
                        // all, or too many for a long, because TryParse then fails.
                        newText = text.Trim();
                    }
                }
                else
                {
                    newText = text.Trim();
                }
                // Non-email text is always accepted, whether or not it was reformatted.
                return true;
            }
        }
    }
}
