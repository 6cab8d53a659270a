/*
 * Shows a page whose back button press is swallowed; after the XAML loads, the constructor sets
 * top bar height and title padding per platform.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MelvidexServerDownPage : MelvidexContentPage
	{
		protected override AbsoluteLayout RootLayout => null;

		public MelvidexServerDownPage()
		{
			InitializeComponent();

			// Device.OnPlatform takes iOS, Android, then WinPhone values, so iOS gets an 80-high
			// bar and 30 top padding, others 50 and 0.
			_topBar.HeightRequest = Device.OnPlatform<double>(80, 50, 50);
			_titleContentView.Padding = new Thickness(0, 
			                                         Device.OnPlatform<double>(30, 0, 0), 
			                                         0, 
			                                         0);
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the press as handled, so the page stays open.
			return true;
		}
	}
}
