/*
 * Code-behind for a Xamarin.Forms view whose layout comes entirely from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melvidex.Mobile.Views.MessageSender
{
	[XamlFilePath ("Views\\MessageSender\\MessageSenderButtonView.xaml")]
	public partial class MessageSenderButtonView : ContentView
	{
		public MessageSenderButtonView ()
		{
			// Loads the XAML layout; named children are unset until this runs.
			InitializeComponent ();
		}
	}
}
