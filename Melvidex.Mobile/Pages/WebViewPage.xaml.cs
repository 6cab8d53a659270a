/*
 * Shows web content at a caller-given URL and title, binding the view model before the XAML loads,
 * then adding a loading view and filling HTML content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WebViewPage : MelvidexContentPage
	{
		protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

		public ViewModels.WebViewPageViewModel ViewModel => BindingContext as ViewModels.WebViewPageViewModel;

		public WebViewPage(string title, string url, ViewModels.WebViewPageViewModel webViewPageViewModel)
		{
			Title = title;
			BindingContext = webViewPageViewModel;
			// ViewModel casts BindingContext, so a null argument throws here.
			ViewModel.WebUrl = new UrlWebViewSource { Url = url };

			InitializeComponent();

			// Runs after InitializeComponent, which creates the _rootAbsoluteLayout that
			// RootLayout returns.
			AddLoadingView();
			ViewModel.SetHTMLContent();
		}
	}
}
