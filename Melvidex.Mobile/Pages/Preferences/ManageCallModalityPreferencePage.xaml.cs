using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages.Preferences
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageCallModalityPreferencePage : MelvidexContentPage
    {
        private ListViewWithDivider _listView;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

        ViewModels.ManageCallModalityPreferenceViewModel ViewModel => BindingContext as ViewModels.ManageCallModalityPreferenceViewModel;

        public ManageCallModalityPreferencePage(
        ViewModels.ManageCallModalityPreferenceViewModel vm,
            ManagePreferenceMode mode)
        {
            // Set the binding context for the whole view
            BindingContext = vm;

            // Set the view model to edit calls
            ViewModel.Init(mode);

            // Change the title according to the mode
            Title = ManagePreferenceModeConverter.GetTitle(vm.Mode);

            // Build the list
            InitializeComponent();
            // Subscribed after InitializeComponent, because UpdateList needs _stackLayout and the
            // XAML resources to exist.
            ViewModel.PropertyChanged += HandlePropertyChanged;
            UpdateList();
        }

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change notification for CallOrders itself rebuilds the list. Changes inside
            // the collection do not reach this handler.
            if (e.PropertyName == nameof(ViewModel.CallOrders))
                UpdateList();
        }

        private void UpdateList()
        {
            // iOS
            // Bug fix. The list view needs to be recreated when items are removed or added, otherwise there is an exception (XCode version < 9.0)
            if (Device.OS == TargetPlatform.iOS)
            {
                // The list is looked up in the layout, not taken from the field, so the one
                // actually shown is removed. This keeps a single list in the layout.
                _listView = _stackLayout.Children.OfType<ListViewWithDivider>().FirstOrDefault();
                if (_listView != null)
                    _stackLayout.Children.Remove(_listView);
                _listView = new ListViewWithDivider
                {
                    // Fill the page minus the other controls
                    BackgroundColor = ColorResources.White,
                    RowHeight = 55,
                    ItemTemplate = Resources["ListViewDataTemplate"] as DataTemplate,
                    ItemsSource = ViewModel.CallOrders
                };
                _stackLayout.Children.Add(_listView);
            }
            // Android
            else
            {
                // Android builds the list once and afterwards only swaps its ItemsSource.
                if (_listView == null)
                {
                    _listView = new ListViewWithDivider
                    {
                        // Fill the page minus the other controls
                        BackgroundColor = ColorResources.White,
                        RowHeight = 55,
                        ItemTemplate = Resources["ListViewDataTemplate"] as DataTemplate,
                    };
                    _stackLayout.Children.Add(_listView);
                }
                _listView.ItemsSource = ViewModel.CallOrders;
            }
        }

        private void HandleItemTapped(object sender, ItemTappedEventArgs e)
        {
            // iOS
            // Bug fix. Must unselect immediately after tapping, to avoid exceptions (XCode version < 9.0)
            var _listView = _stackLayout.Children.OfType<ListViewWithDivider>().FirstOrDefault();
            // This local hides the field and takes the list currently in the layout, which on iOS
            // may have been replaced since the last update.
            _listView.SelectedItem = null;
        }
    }
}
