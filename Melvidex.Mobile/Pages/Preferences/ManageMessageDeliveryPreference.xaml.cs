/*
 * Shows the message delivery preference choices and the users they can be delegated to, handing
 * each tap to the view model. Tapping a delivery option or a delegated user records the selection
 * in the view model and marks that item selected; choosing the Org option or any delegated user
 * also enables the delegate staff controls.
 */
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Melvidex.Mobile.Pages.Preferences
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageMessageDeliveryPreferencePage
    {
        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

        ManageMessageDeliveryPreferenceViewModel ViewModel => BindingContext as ManageMessageDeliveryPreferenceViewModel;

        public ManageMessageDeliveryPreferencePage(ManageMessageDeliveryPreferenceViewModel vm)
        {
            BindingContext = vm;
            Title = ManagePreferenceModeConverter.GetTitle(ManagePreferenceMode.ChangeMessageDelegation);

            InitializeComponent();
            // This must follow InitializeComponent, because _listView is only created there.
            _listView.Effects.Add(Effect.Resolve("Melvidex.NotScrollableListViewEffect"));
        }

        void HandleItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is ManageMessageDeliveryPreferenceViewModel.DeliveryPreference)
            {
                var item = e.Item as ManageMessageDeliveryPreferenceViewModel.DeliveryPreference;

                ViewModel.SetSelectedDeliveryPreference(item);
                item.IsSelected = true;

                // Only the Org option enables delegation here; other options leave
                // IsDelegateStaffDisabled as it was.
                if (item.Option == Models.User.MessagePreference.ReceivingOptions.Org)
                {
                    ViewModel.IsDelegateStaffDisabled = false;
                }
            }
            else if (e.Item is ManageMessageDeliveryPreferenceViewModel.DelegatedUser)
            {
                var item = e.Item as ManageMessageDeliveryPreferenceViewModel.DelegatedUser;

                ViewModel.IsDelegateStaffDisabled = false;
                ViewModel.SetSelectedDelegatedUser(item);
                item.IsSelected = true;
            }
        }
    }
}
