/*
 * Displays a Xamarin.Forms PatientCensusListView as a native Android ListView inside a
 * SwipeRefreshLayout. When an element attaches, the renderer builds the list, makes it the
 * Control, and attaches an adapter over the element. It then subscribes to item clicks and to the
 * element's collection and list change events. A pull gesture is forwarded to the element, and the
 * element's IsRefreshing value drives the spinner. Item-level collection changes update the
 * adapter in place on the main thread, while a new Items value or ListChanged replaces the
 * adapter.
 */
namespace Melvidex.Mobile.Android.Views.CustomRenderers.PatientCensus
{
    using global::Android.Content;
    using global::Android.Graphics.Drawables;
    using global::Android.Support.V4.Widget;
    using global::Android.Views;
    using global::Android.Widget;
    using Melvidex.Mobile.Resources;
    using Melvidex.Mobile.ViewModels;
    using Melvidex.Mobile.Views.CustomRenderers;
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using ListView = global::Android.Widget.ListView;
    
    public class PatientCensusListViewRenderer : ViewRenderer<PatientCensusListView, ListView>, SwipeRefreshLayout.IOnRefreshListener
    {
    	/// <summary>
    	/// Created in OnElementChanged; UpdateIsRefreshing reads it, so it must exist before
    	/// IsRefreshing changes.
    	/// </summary>
    	private SwipeRefreshLayout _swipeRefreshLayout;

        public PatientCensusListViewRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<PatientCensusListView> e)
        {
            base.OnElementChanged(e);
    
            if (e.NewElement != null)
            {
                var listView = new ListView(Forms.Context)
                {
                    Divider = new ColorDrawable(ColorResources.ListDividerColor.ToAndroid()),
                    DividerHeight = AndroidConverters.ConvertDPToPixels(1)
                };
    
                listView.SetBackgroundColor(ColorResources.WhiteListBackground.ToAndroid());

                _swipeRefreshLayout = new SwipeRefreshLayout(this.Context);
				_swipeRefreshLayout.SetOnRefreshListener(this);
				_swipeRefreshLayout.AddView(listView, ViewGroup.LayoutParams.MatchParent);
    
                // Calls the non-public SetNativeControl overload that takes a ListView and a
                // ViewGroup, passing the swipe layout as the ViewGroup argument; afterwards
                // Control is listView.
                typeof(ViewRenderer<PatientCensusListView, ListView>)
                    .GetMethod("SetNativeControl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly, null, new[] {typeof(ListView), typeof(ViewGroup)}, null)
                    .Invoke(this, new object[] {listView, ((_swipeRefreshLayout))});
    
                // The "as" cast gives null when Forms.Context is not an Activity.
                Control.Adapter = new PatientCensusListViewAdapter(Forms.Context as global::Android.App.Activity, e.NewElement);
                Control.ItemClick += OnItemClicked;

                Element.CollectionChanged += HandleCollectionChanged;
                Element.ListChanged += HandleListChanged;    
    
                // These override the divider set when the list was built, so rows show no divider.
                Control.Divider = null;
                Control.DividerHeight = 0;
            }
        }
    
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
    
            // IsRefreshing changes only toggle the spinner; a new Items value replaces the whole
            // adapter.
            if (e.PropertyName == PatientCensusListView.IsRefreshingProperty.PropertyName)
            {
                this.UpdateIsRefreshing();
            }
            else if (e.PropertyName == PatientCensusListView.ItemsProperty.PropertyName)
            {
            	Control.Adapter = new PatientCensusListViewAdapter(Forms.Context as global::Android.App.Activity, Element);
            }
        }
    
        private void UpdateIsRefreshing()
        {
        	_swipeRefreshLayout.Refreshing = Element.IsRefreshing;
        }
    
        /// <summary>
        /// Raised by a pull gesture; the element decides when to clear IsRefreshing, which then
        /// stops the spinner through UpdateIsRefreshing.
        /// </summary>
        void SwipeRefreshLayout.IOnRefreshListener.OnRefresh()
        {
        	Element.SendRefreshing ();
        }
    
        private void HandleListChanged(object sender, EventArgs e)
        {
            // Runs on the UI thread, and Control is checked inside the callback because the
            // callback runs later.
            Device.BeginInvokeOnMainThread(() =>
                {
                    if(Control != null)
                    {
                        Control.Adapter = new PatientCensusListViewAdapter(Forms.Context as global::Android.App.Activity, Element);                       
                    }
                }
            );
        }
    
        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes that arrive before the adapter exists are dropped, because the adapter is
            // later built from the element's current contents.
            if(Control == null || Control.Adapter == null)
            {
                return;
            }
    
    
            Device.BeginInvokeOnMainThread(() =>
                {
                    switch (e.Action)
                    {
                        // Only NewItems[0] is inserted, at NewStartingIndex; for example, an add
                        // at index 2 puts that item at adapter position 2.
                        case NotifyCollectionChangedAction.Add:
                            ((PatientCensusListViewAdapter)Control.Adapter).InsertItem(e.NewStartingIndex, (PatientCensusListItemViewModel)e.NewItems[0]);
                            ((PatientCensusListViewAdapter)Control.Adapter).NotifyDataSetChanged();
                        break;
                        // Removes the single row at OldStartingIndex.
                        case NotifyCollectionChangedAction.Remove:
    
                            ((PatientCensusListViewAdapter)Control.Adapter).RemoveItem(e.OldStartingIndex);
                            ((PatientCensusListViewAdapter)Control.Adapter).NotifyDataSetChanged();
                        break;
                        case NotifyCollectionChangedAction.Reset:
                            ((PatientCensusListViewAdapter)Control.Adapter).Reset();
                            ((PatientCensusListViewAdapter)Control.Adapter).NotifyDataSetChanged();
                        break;
                        // The adapter is not modified here; the list is only redrawn.
                        case NotifyCollectionChangedAction.Replace:
                            ((PatientCensusListViewAdapter)Control.Adapter).NotifyDataSetChanged();
                        break;
                        case NotifyCollectionChangedAction.Move:
                            // This is thrown inside the main-thread callback, not back to the code
                            // that raised the event.
                            throw new NotSupportedException();
                    }
                }
            );
        }
    
        private void OnItemClicked(Object sender, AdapterView.ItemClickEventArgs e)
        {
            // The click position is used as an index into Element.Items, so the adapter's order
            // must match the order of Items.
            Element.NotifyItemSelected(Element.Items.ElementAt(e.Position));
        }
    }
}
