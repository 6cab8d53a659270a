/*
 * Shows a no-connection page with a platform-sized top bar that blocks back navigation.
 */
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NoInternetPage : MelvidexContentPage
	{
		protected override AbsoluteLayout RootLayout => null;

		public NoInternetPage()
		{
			InitializeComponent();
			// Arguments are iOS, Android, Windows Phone, so iOS gets an 80 height and 30 top
			// padding.
			_topBar.HeightRequest = Device.OnPlatform(80, 50, 50);
			_titleContentView.Padding = new Thickness(0, Device.OnPlatform(30, 0, 0), 0, 0);
		}

		protected override bool OnBackButtonPressed()
		{
			// True consumes the press, keeping the user here.
			return true;
		}
	}
}
