/*
 * Code-behind for a content view that only loads its compiled XAML.
 */
using Melvidex.Mobile.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoadingSwirlyView : ContentView
	{
		public LoadingSwirlyView()
		{
			InitializeComponent();
		}
	}
}
