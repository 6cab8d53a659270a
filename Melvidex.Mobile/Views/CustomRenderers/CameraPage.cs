/*
 * A page that delivers a captured image to a one-shot callback and then pops itself. OnFinished
 * takes effect at most once per page. Whichever call comes first, an explicit one or
 * OnDisappearing's with null data, sets _finishedCalled, hands the data to the callback and pops
 * the page unless skipPop is set.
 */
using System;
using Melvidex.Mobile.Contracts;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class CameraPage : ContentPage
    {
        readonly INavigationService _navigationService;
        private Action<byte[]> _finishedCallback;
		private bool _finishedCalled;

        public CameraPage(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void SetFinishedCallback(Action<byte[]> finishedCallback)
        {
            _finishedCallback = finishedCallback;
        }

		public void OnFinished(byte[] imageData)
		{
            OnFinished(imageData, false);
        }

        void OnFinished(byte[] imageData, bool skipPop)
        {
            if (_finishedCalled)
                return;
            
            _finishedCalled = true;

            if (_finishedCallback != null)
            {
                var callback = _finishedCallback;
				// Clearing the field before invoking drops the page's reference to the delegate
				// once it has been used.
				_finishedCallback = null;
                callback(imageData);
            }

            if (!skipPop)
				_navigationService.PopPageAsync(true);
        }

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// skipPop is true here so a page that is already disappearing is not popped again. If
			// no image was delivered earlier, the callback receives null.
			OnFinished(null, true);
		}
    }
}
