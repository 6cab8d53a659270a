/*
 * A filter page bound to the passed message list view model, which supplies the base page its root
 * layout and drops that binding on disposal.
 */
using Melvidex.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FilterMessagesPage : MelvidexContentPage
    {
        private MessageSummaryListViewModel ParentViewModel => BindingContext as MessageSummaryListViewModel;

        protected override AbsoluteLayout RootLayout => _rootAbsoluteLayout;

        public FilterMessagesPage(MessageSummaryListViewModel messageSummaryListViewModel)
		{
            Title = "Filters";

            // Set before InitializeComponent so the XAML bindings resolve against this view model
            // when they are created.
            BindingContext = messageSummaryListViewModel;
			InitializeComponent ();
        }

        public override void Dispose()
        {
            // Detaches this page's bindings from the shared view model before base disposal.
            BindingContext = null;
            base.Dispose();
        }
    }
}
