/*
 * Supplies HTML text for a label on iOS and a URL source for a web view elsewhere. SetHTMLContent
 * fetches the page only on iOS and clears the text on other platforms; WebUrl should be set before
 * it is called.
 */
using Melvidex.Mobile.Constants;
using Melvidex.Mobile.Helpers;
using System;
using Xamarin.Forms;

namespace Melvidex.Mobile.ViewModels
{
    public class WebViewPageViewModel : MelvidexBaseViewModel
    {
        private string _htmlText;
        private UrlWebViewSource _source;

        public string HTMLText
        {
            get { return _htmlText; }
            set
            {
                _htmlText = value;
                RaisePropertyChanged("HTMLText");
            }
        }

        public async void SetHTMLContent()
        {
            LoadingText = ApplicationConstants.Loading;
            IsLoading = true;

            try
            {
                // Any fetch error, including a null WebUrl, lands in the catch block and leaves
                // HTMLText empty instead of escaping the async void method.
                HTMLText = IsWebViewVisible ? string.Empty : await HTMLHelper.FetchHTML(WebUrl.Url);
            }
            catch (Exception)
            {
                HTMLText = string.Empty;
            }
            finally
            {
                IsLoading = false;
                LoadingText = string.Empty;
            }
        }

        /// <summary>
        /// These two flags are always opposites, so exactly one of the web view and the HTML label
        /// is shown.
        /// </summary>
        public bool IsWebViewVisible => Device.RuntimePlatform != "iOS";

        public bool IsHTMLLabelVisible => Device.RuntimePlatform == "iOS";

        public UrlWebViewSource WebUrl
        {
            get { return _source; }
            set
            {
                _source = value;
                RaisePropertyChanged("WebUrl");
            }
        }

        public override void Dispose()
        {
        }
    }
}
