/*
 * Forwards the activity's MelvidexBackPressed event to the page's back-button handling. Its
 * Context must be a MainActivity.
 */
using System;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms.Platform.Android;


namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public class MelvidexContentPageRenderer : PageRenderer
	{
		public MelvidexContentPageRenderer()
		{
			((MainActivity)Context).MelvidexBackPressed += MelvidexBackPressed;
		}

		void MelvidexBackPressed(object sender, EventArgs e)
		{
			Element.SendBackButtonPressed();
		}

		/// <summary>
		/// Unsubscribing stops the activity from keeping a disposed renderer reachable.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				((MainActivity)Context).MelvidexBackPressed -= MelvidexBackPressed;
			}
			base.Dispose(disposing);
		}
	}
}
