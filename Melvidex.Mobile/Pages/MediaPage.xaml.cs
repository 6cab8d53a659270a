/*
 * Shows one media item whose address must carry the current user's access token. The constructor
 * builds the platform's viewer through SetUIControl, then starts SetWebViewURL without waiting for
 * it, so the viewer is filled only after the credential refresh completes. Android gets a web view
 * and other platforms get an Image inside a StackLayout. SetWebViewURL and LayoutChildren pick the
 * same branch by checking the runtime platform again. Word files, and text files on iOS, are also
 * handed to Device.OpenUri.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MediaPage : Views.CustomRenderers.MelvidexContentPage
	{
        Views.CustomRenderers.MelvidexWebView _webView;

        StackLayout rootStackLayout;
        Image imageControl;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;



        public MediaPage (string imageUrl, string fileName, ICurrentUser currentUser)
		{
            Title = "Media";
            InitializeComponent();
            // This must run before SetWebViewURL, which writes to _webView or imageControl
            // depending on the platform.
            SetUIControl();
            UrlWebViewSource source = new UrlWebViewSource { Url = imageUrl };
            SetWebViewURL(currentUser, source, fileName);
        }

        private void SetUIControl()
        {
            if (Device.RuntimePlatform == "Android")
            {
                _webView = new Views.CustomRenderers.MelvidexWebView();
                // These zero proportional bounds are placeholders that LayoutChildren replaces
                // with the page rectangle.
                AbsoluteLayout.SetLayoutBounds(_webView, new Rectangle(0f, 0f, 0f, 0f));
                AbsoluteLayout.SetLayoutFlags(_webView, AbsoluteLayoutFlags.All);
                _rootAbsoluteLayout.Children.Add(_webView);
            }
            else
            {
                rootStackLayout = new StackLayout();
                imageControl = new Image();
                imageControl.VerticalOptions = LayoutOptions.CenterAndExpand;
                imageControl.HorizontalOptions = LayoutOptions.CenterAndExpand;
                imageControl.Aspect = Aspect.AspectFit;
                rootStackLayout.Children.Add(imageControl);
                AbsoluteLayout.SetLayoutBounds(rootStackLayout, new Rectangle(0f, 0f, 0f, 0f));
                AbsoluteLayout.SetLayoutFlags(rootStackLayout, AbsoluteLayoutFlags.All);
                _rootAbsoluteLayout.Children.Add(rootStackLayout);
            }
        }

        async void SetWebViewURL(ICurrentUser currentUser, UrlWebViewSource source, string fileName)
        {
            await currentUser.RefreshCredentialsIfExpired();
            var tk = currentUser.AccessToken;
            var url = source.Url.Split('?')[0] + string.Format("?bearer_token={0}", tk);
            source.Url = url;
            if (Device.RuntimePlatform == "Android")
            {
                _webView.Source = source;
            } else
            {
                imageControl.Source = url;
            }
            var uri = new Uri(source.Url);
            if (fileName != null)
            {
                // A name without an extension yields an empty string, which matches no case below.
                // The comparisons are lowercased, so ".DOCX" also matches.
                var extension = Path.GetExtension(fileName).Trim();
                if (extension.ToLower().Equals(".doc") || extension.ToLower().Equals(".docx") || (extension.ToLower().Equals(".txt") && Device.RuntimePlatform == "iOS"))
                {
                    Device.OpenUri(uri);
                }
            }
        }

        /// <summary>
        /// On each layout pass the active viewer is sized to the full area with absolute bounds
        /// before the base class lays out the children.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            if (Device.RuntimePlatform == "Android"){
                _webView.WidthRequest = width;
                _webView.HeightRequest = height;
                AbsoluteLayout.SetLayoutBounds(_webView, new Rectangle(x, y, width, height));
                AbsoluteLayout.SetLayoutFlags(_webView, AbsoluteLayoutFlags.None);
            } else {
                rootStackLayout.WidthRequest = width;
                rootStackLayout.HeightRequest = height;
                AbsoluteLayout.SetLayoutBounds(rootStackLayout, new Rectangle(x, y, width, height));
                AbsoluteLayout.SetLayoutFlags(rootStackLayout, AbsoluteLayoutFlags.None);
            }
            base.LayoutChildren(x, y, width, height);
        }
    }
}
