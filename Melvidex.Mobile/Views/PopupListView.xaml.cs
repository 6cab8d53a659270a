/*
 * The code-behind only initializes the compiled XAML, which defines all of this view's content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupListView : ContentView
    {
        public PopupListView()
        {
            InitializeComponent();
        }
    }
}
