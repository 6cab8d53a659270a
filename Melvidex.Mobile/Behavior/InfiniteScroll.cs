/*
 * Runs a bound load-more command when the last item of a ListView's source comes into view, giving
 * the list endless paging. OnAttachedTo keeps the list and subscribes to its binding-context and
 * item-appearing events, and OnDetachingFrom removes both handlers. The behavior copies the list's
 * binding context onto itself so that LoadMoreCommand can bind to the same view model as the list.
 */
using System.Windows.Input;
using Melvidex.Mobile.Models.Messages;
using Xamarin.Forms;

namespace Melvidex.Mobile.Behavior
{
	public class InfiniteScroll : Xamarin.Forms.Behavior<ListView>
	{
		public static readonly BindableProperty LoadMoreCommandProperty =
			BindableProperty.Create("LoadMoreCommand", typeof(ICommand), typeof(InfiniteScroll), null, BindingMode.OneWay);

		public ICommand LoadMoreCommand
		{
			get { return (ICommand)GetValue(LoadMoreCommandProperty); }
			set { SetValue(LoadMoreCommandProperty, value); }
		}

		public ListView AssociatedObject { get; private set; }

		protected override void OnAttachedTo(ListView bindable)
		{
			base.OnAttachedTo(bindable);
			AssociatedObject = bindable;
			bindable.BindingContextChanged += Bindable_BindingContextChanged;
			bindable.ItemAppearing += InfiniteListView_ItemAppearing;
		}

		void Bindable_BindingContextChanged(object sender, System.EventArgs e)
		{
			OnBindingContextChanged();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Copying the list's context here is what gives bindings set on this behavior, such as
			// LoadMoreCommand, a source to resolve against.
			BindingContext = AssociatedObject.BindingContext;
		}

		protected override void OnDetachingFrom(ListView bindable)
		{
			base.OnDetachingFrom(bindable);
			bindable.BindingContextChanged -= Bindable_BindingContextChanged;
			bindable.ItemAppearing -= InfiniteListView_ItemAppearing;
		}

		void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			// Only an ItemsSource that is an IList<MessageSummary> is handled; any other source
			// gives null and nothing is loaded.
			var viewmodels = AssociatedObject.ItemsSource as System.Collections.Generic.IList<MessageSummary>;

			// The command fires only for the last element, e.g. when item 20 of a 20-item list
			// appears.
			if (viewmodels != null && e.Item == viewmodels[viewmodels.Count - 1])
			{
				if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
				{
					LoadMoreCommand.Execute(null);
				}

			}
		}
	}
}
